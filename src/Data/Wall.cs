/*
 * Holds one row of the Wall table and reads it field by field from a binary stream.
 */
using System.IO;

namespace Data
{
	/**
	 * 墙壁数据
	 */
	public class Wall
	{
		public int id;
		/**
		 * 方向(1-上,5-下,3-右,7-左,0-直接)
		 */
		public int direction;
		/**
		 * 是否可被引爆
		 */
		public bool canBeDetonate;
		/**
		 * 被引爆后改变类型
		 */
		public int detonateChangeId;
		/**
		 * 是否可被炸弹直接炸掉
		 */
		public bool canBeBomb;
		/// <summary>
		/// effectID is read as a string between canBeBomb and bombChangeId.
		/// </summary>
		public string effectID;
		/**
		 * 被炸弹直接炸掉后改变类型
		 */
		public int bombChangeId;
		public static string NAME = "Wall";
		/// <summary>
		/// Reads Int32, Int32, byte, Int32, byte, string and Int32 in that order. The two flag
		/// bytes become true when nonzero, and the stream must have been written in this same
		/// order.
		/// </summary>
		public static Wall read (BinaryReader reader)
		{
			Wall data = new Wall ();
			data.id = reader.ReadInt32 ();
			data.direction = reader.ReadInt32 ();
			data.canBeDetonate = reader.ReadByte () != 0;
			data.detonateChangeId = reader.ReadInt32 ();
			data.canBeBomb = reader.ReadByte () != 0;
			data.effectID = reader.ReadString ();
			data.bombChangeId = reader.ReadInt32 ();
			return data;
		}
		public override string ToString ()
		{
			string result = "Wall{";
			result += "id=" + id;
			result += ",direction=" + direction;
			result += ",canBeDetonate=" + canBeDetonate;
			result += ",detonateChangeId=" + detonateChangeId;
			result += ",canBeBomb=" + canBeBomb;
			result += ",effectID=" + effectID;
			result += ",bombChangeId=" + bombChangeId;
			result += "}";
			return result;
		}
	}
}
