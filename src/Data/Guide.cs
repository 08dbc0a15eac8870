/*
 * One Guide row. read takes four ints, a string, an int and a string in field order, and ToString
 * prints every field for logging.
 */
namespace Data
{
	/**
	 * @class Guide.cs
     */
    public class Guide
    {
		public int id;//编号
		public int type;//二级引导类型
		public int conditions;//操作关卡
		public int giftPet;//二级引导_送宠物
		/// <summary>
		/// giftItems and actionParam are kept as raw strings; nothing in this class parses them.
		/// </summary>
		public string giftItems;//二级引导_送道具
		public int actionType;//动作类型
		public string actionParam;//动作参数
		public static string NAME = "Guide";

		/// <summary>
		/// Throws if the stream ends before the last field.
		/// </summary>
		public static Guide read(System.IO.BinaryReader reader)
		{			
			return new Guide(){
			 id = reader.ReadInt32(),
			 type = reader.ReadInt32(),
			 conditions = reader.ReadInt32(),
			 giftPet = reader.ReadInt32(),
			 giftItems = reader.ReadString(),
			 actionType = reader.ReadInt32(),
			 actionParam = reader.ReadString()
			};
		}
		

		public override string ToString()
		{
			string c = "Guide{";
			c = c +  "id=" + id;
			c = c +  ",type=" + type;
			c = c +  ",conditions=" + conditions;
			c = c +  ",giftPet=" + giftPet;
			c = c +  ",giftItems=" + giftItems;
			c = c +  ",actionType=" + actionType;
			c = c +  ",actionParam=" + actionParam;
			c += "}";
			return c;
		}
	}
}
