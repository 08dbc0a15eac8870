/*
 * One EggItem row. read takes four ints and then the single string, in field order, and ToString
 * prints them all.
 */
namespace Data
{
	/**
	 * @class EggItem.cs
     */
    public class EggItem
    {
		public int id;//编号
		public int eggGroupId;//蛋ID
		public int rate;//概率
		public int rewardType;//奖励类型
		/// <summary>
		/// The only string of the row and the last value read, so it ends each row in the stream.
		/// </summary>
		public string reword;//奖励内容
		public static string NAME = "EggItem";

		public static EggItem read(System.IO.BinaryReader reader)
		{			
			return new EggItem(){
			 id = reader.ReadInt32(),
			 eggGroupId = reader.ReadInt32(),
			 rate = reader.ReadInt32(),
			 rewardType = reader.ReadInt32(),
			 reword = reader.ReadString()
			};
		}
		

		public override string ToString()
		{
			string c = "EggItem{";
			c = c +  "id=" + id;
			c = c +  ",eggGroupId=" + eggGroupId;
			c = c +  ",rate=" + rate;
			c = c +  ",rewardType=" + rewardType;
			c = c +  ",reword=" + reword;
			c += "}";
			return c;
		}
	}
}
