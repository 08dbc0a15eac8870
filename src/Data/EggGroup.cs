/*
 * One EggGroup row of three ints, read from the stream as id, type and rate in that order and
 * printed by ToString; NAME gives the table name.
 */
namespace Data
{
	/**
	 * @class EggGroup.cs
     */
    public class EggGroup
    {
		public int id;//编号
		public int type;//蛋组类型
		public int rate;//蛋组概率
		public static string NAME = "EggGroup";

		public static EggGroup read(System.IO.BinaryReader reader)
		{			
			return new EggGroup(){
			 id = reader.ReadInt32(),
			 type = reader.ReadInt32(),
			 rate = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "EggGroup{";
			c = c +  "id=" + id;
			c = c +  ",type=" + type;
			c = c +  ",rate=" + rate;
			c += "}";
			return c;
		}
	}
}
