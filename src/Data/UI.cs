/*
 * Holds one row of the UI table and reads it from a binary stream.
 */
using System.IO;

namespace Data
{
	/**
	 * UI配置表
	 */
	public class UI
	{
		/**
		 * UIid&#40;ID规则:1-90普通UI按钮,200-234按钮状态图标,300-1000道具小图标)&#41;
		 */
		public int id;
		/**
		 * 打开界面class&#40;空为直接修改图标&#41;
		 */
		public string className;
		public string sprite;
		public bool popup;
		/// <summary>
		/// area is the index into UIData.areas, and pos sets the order within that area.
		/// </summary>
		public int area;
		public int pos;
		public bool openWithNetwork;
		public static string NAME = "UI";
		/// <summary>
		/// Field order must match the table: id, two strings, a byte, two Int32 values, then a
		/// byte.
		/// </summary>
		public static UI read (BinaryReader reader)
		{
			UI data = new UI ();
			data.id = reader.ReadInt32 ();
			data.className = reader.ReadString ();
			data.sprite = reader.ReadString ();
			// A boolean is stored as one byte, and any nonzero byte reads as true.
			data.popup = reader.ReadByte () != 0;
			data.area = reader.ReadInt32 ();
			data.pos = reader.ReadInt32 ();
			data.openWithNetwork = reader.ReadByte () != 0;
			return data;
		}
		public override string ToString ()
		{
			string result = "UI{";
			result += "id=" + id;
			result += ",className=" + className;
			result += ",sprite=" + sprite;
			result += ",popup=" + popup;
			result += ",area=" + area;
			result += ",pos=" + pos;
			result += ",openWithNetwork=" + openWithNetwork;
			result += "}";
			return result;
		}
	}
}
