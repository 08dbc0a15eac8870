/*
 * One Lang row: an int id and two strings, ch then en, read in that order and printed by ToString.
 * NAME is the table name.
 */
namespace Data
{
	/**
	 * @class Lang.cs
     */
    public class Lang
    {
		public int id;//编号
		public string ch;//中文
		public string en;//英文
		public static string NAME = "Lang";

		public static Lang read(System.IO.BinaryReader reader)
		{			
			return new Lang(){
			 id = reader.ReadInt32(),
			 ch = reader.ReadString(),
			 en = reader.ReadString()
			};
		}
		

		public override string ToString()
		{
			string c = "Lang{";
			c = c +  "id=" + id;
			c = c +  ",ch=" + ch;
			c = c +  ",en=" + en;
			c += "}";
			return c;
		}
	}
}
