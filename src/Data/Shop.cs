/*
 * One Shop row, rebuilt by read from the stream in field order and printed by ToString. The order
 * is an int, a string, eight ints, a one-byte bool, three strings and a final int, and the data
 * file must match it value for value.
 */
namespace Data
{
	/**
	 * @class Shop.cs
     */
    public class Shop
    {
		public int id;//编号
		public string name;//名称
		public int type;//统计类型
		public int itemID;//物品ID
		public int itemCount;//物品数量
		public int iconId;//物品图标
		/// <summary>
		/// originalPrice, discount and nowPrice are each read as stored; none of them is computed
		/// from the others here.
		/// </summary>
		public int originalPrice;//原价
		public int discount;//折扣
		public int nowPrice;//当前售价
		/// <summary>
		/// isLimited is a 4-byte int, unlike isIntroduction beside it, which is a one-byte bool.
		/// </summary>
		public int isLimited;//限时产品
		public bool isIntroduction;//需要说明
		public string introduction;//补充说明
		public string demo;//建议
		public string image;//展示图
		public int orders;//排序
		public static string NAME = "Shop";

		public static Shop read(System.IO.BinaryReader reader)
		{			
			return new Shop(){
			 id = reader.ReadInt32(),
			 name = reader.ReadString(),
			 type = reader.ReadInt32(),
			 itemID = reader.ReadInt32(),
			 itemCount = reader.ReadInt32(),
			 iconId = reader.ReadInt32(),
			 originalPrice = reader.ReadInt32(),
			 discount = reader.ReadInt32(),
			 nowPrice = reader.ReadInt32(),
			 isLimited = reader.ReadInt32(),
			 isIntroduction = reader.ReadByte() != 0,
			 introduction = reader.ReadString(),
			 demo = reader.ReadString(),
			 image = reader.ReadString(),
			 orders = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "Shop{";
			c = c +  "id=" + id;
			c = c +  ",name=" + name;
			c = c +  ",type=" + type;
			c = c +  ",itemID=" + itemID;
			c = c +  ",itemCount=" + itemCount;
			c = c +  ",iconId=" + iconId;
			c = c +  ",originalPrice=" + originalPrice;
			c = c +  ",discount=" + discount;
			c = c +  ",nowPrice=" + nowPrice;
			c = c +  ",isLimited=" + isLimited;
			c = c +  ",isIntroduction=" + isIntroduction;
			c = c +  ",introduction=" + introduction;
			c = c +  ",demo=" + demo;
			c = c +  ",image=" + image;
			c = c +  ",orders=" + orders;
			c += "}";
			return c;
		}
	}
}
