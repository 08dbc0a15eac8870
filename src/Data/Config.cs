/*
 * One row of the Config table. read takes an int id and then three strings in field order, and
 * ToString prints them; every value, val included, is kept as a string.
 */
namespace Data
{
	/**
	 * @class Config.cs
     */
    public class Config
    {
		public int id;//编号
		public string name;//参数名
		public string type;//参数类型
		public string val;//参数值
		public static string NAME = "Config";

		public static Config read(System.IO.BinaryReader reader)
		{			
			return new Config(){
			 id = reader.ReadInt32(),
			 name = reader.ReadString(),
			 type = reader.ReadString(),
			 val = reader.ReadString()
			};
		}
		

		public override string ToString()
		{
			string c = "Config{";
			c = c +  "id=" + id;
			c = c +  ",name=" + name;
			c = c +  ",type=" + type;
			c = c +  ",val=" + val;
			c += "}";
			return c;
		}
	}
}
