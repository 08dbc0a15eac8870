/*
 * Holds one row of the Signin table and reads it from a binary stream.
 */
using System.IO;

namespace Data
{
	/**
	 * 签到
	 */
	public class Signin
	{
		public int id;
		/**
		 * 当月第几天
		 */
		public int day;
		/**
		 * 循环状态:0-第一个月,1-其它月
		 */
		public int loop;
		/**
		 * 满足次数给的大奖:0-没有,大于0表示类型[1-道具|4-宝石|8-体力|101-皮肤(101-200)|201-宠物(201-300)|301-充值绑定卡(301-400)|401-其它类型-自定义(401以上)
		 */
		public int pointOut;
		/**
		 * 赠送类型[1-道具|4-宝石|8-体力|101-皮肤(101-200)|201-宠物(201-300)|301-充值绑定卡(301-400)|401-其它类型-自定义(401以上)]
		 */
		public string giving;
		public static string NAME = "Signin";
		/// <summary>
		/// Fields are read in the table's column order: four Int32 values, then a length-prefixed
		/// string. Changing this order misreads every later row.
		/// </summary>
		public static Signin read (BinaryReader reader)
		{
			Signin data = new Signin ();
			data.id = reader.ReadInt32 ();
			data.day = reader.ReadInt32 ();
			data.loop = reader.ReadInt32 ();
			data.pointOut = reader.ReadInt32 ();
			// giving is kept as raw text. ReadString expects a length prefix before the
			// characters.
			data.giving = reader.ReadString ();
			return data;
		}
		public override string ToString ()
		{
			string result = "Signin{";
			result += "id=" + id;
			result += ",day=" + day;
			result += ",loop=" + loop;
			result += ",pointOut=" + pointOut;
			result += ",giving=" + giving;
			result += "}";
			return result;
		}
	}
}
