/*
 * Holds one row of the StarExchange table and reads it from a binary stream.
 */
using System.IO;

namespace Data
{
	/**
	 * 部队兑换
	 */
	public class StarExchange
	{
		public int id;
		public string name;
		public int type;
		public int paramID;
		public int num;
		public int orders;
		public int levelID;
		public static string NAME = "StarExchange";
		/// <summary>
		/// Reads id, then name as a length-prefixed string, then five Int32 values. The order must
		/// match how the table was written, because the stream has no field markers.
		/// </summary>
		public static StarExchange read (BinaryReader reader)
		{
			StarExchange data = new StarExchange ();
			data.id = reader.ReadInt32 ();
			data.name = reader.ReadString ();
			data.type = reader.ReadInt32 ();
			data.paramID = reader.ReadInt32 ();
			data.num = reader.ReadInt32 ();
			data.orders = reader.ReadInt32 ();
			data.levelID = reader.ReadInt32 ();
			return data;
		}
		/// <summary>
		/// Joins all fields into one line, such as StarExchange{id=1,name=...}.
		/// </summary>
		public override string ToString ()
		{
			string result = "StarExchange{";
			result += "id=" + id;
			result += ",name=" + name;
			result += ",type=" + type;
			result += ",paramID=" + paramID;
			result += ",num=" + num;
			result += ",orders=" + orders;
			result += ",levelID=" + levelID;
			result += "}";
			return result;
		}
	}
}
