/*
 * One row of the Charge table, rebuilt from a binary stream by read and printed field by field by
 * ToString for logging. Object initializer assignments run in the order written, so the stream
 * must hold seven ints, a string, an int and then four strings, exactly as listed.
 */
namespace Data
{
	/**
	 * @class Charge.cs
     */
    public class Charge
    {
		public int id;//编号
		public int type;//充值类型
		public int itemID;//物品ID
		public int itemCount;//物品数量
		public int iconId;//图片地址
		public int Price;//价格
		public int PlayCount;//出现次数
		public string introduction;//补充说明
		public int orders;//排序
		public string jd_param;//计费点 这个点的计费的。计费点是按钮的字段
		public string mm_param;//计费点
		public string wo_param;//计费点
		public string ai_Param;//计费点
		public static string NAME = "Charge";

		/// <summary>
		/// Each ReadString takes a length-prefixed string. A stream that ends partway through a row
		/// throws EndOfStreamException and yields no row.
		/// </summary>
		public static Charge read(System.IO.BinaryReader reader)
		{			
			return new Charge(){
			 id = reader.ReadInt32(),
			 type = reader.ReadInt32(),
			 itemID = reader.ReadInt32(),
			 itemCount = reader.ReadInt32(),
			 iconId = reader.ReadInt32(),
			 Price = reader.ReadInt32(),
			 PlayCount = reader.ReadInt32(),
			 introduction = reader.ReadString(),
			 orders = reader.ReadInt32(),
			 jd_param = reader.ReadString(),
			 mm_param = reader.ReadString(),
			 wo_param = reader.ReadString(),
			 ai_Param = reader.ReadString()
			};
		}
		

		public override string ToString()
		{
			string c = "Charge{";
			c = c +  "id=" + id;
			c = c +  ",type=" + type;
			c = c +  ",itemID=" + itemID;
			c = c +  ",itemCount=" + itemCount;
			c = c +  ",iconId=" + iconId;
			c = c +  ",Price=" + Price;
			c = c +  ",PlayCount=" + PlayCount;
			c = c +  ",introduction=" + introduction;
			c = c +  ",orders=" + orders;
			c = c +  ",jd_param=" + jd_param;
			c = c +  ",mm_param=" + mm_param;
			c = c +  ",wo_param=" + wo_param;
			c = c +  ",ai_Param=" + ai_Param;
			c += "}";
			return c;
		}
	}
}
