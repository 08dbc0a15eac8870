/*
 * One row of the Item table. read fills the fields in the order listed, mixing ints,
 * length-prefixed strings and one byte per bool, and ToString prints them all. The stream layout
 * has to follow that same order.
 */
namespace Data
{
	/**
	 * @class Item.cs
     */
    public class Item
    {
		public int id;//编号
		public string iconId;//图标ID
		public string name;//名称
		public int type;//物品类型
		public string desc;//描述
		public int tab;//显示底纹类型
		/// <summary>
		/// Each of these three flags takes one byte; any nonzero byte reads as true.
		/// </summary>
		public bool canInBag;//可进背包
		public bool canUseInBag;//使用是否消失
		public bool autoUse;//直接使用
		public int elementID;//是否可放格子中
		public int chargeID;//计费点
		public int logic;//逻辑类型
		/// <summary>
		/// logicParam and output come in as raw strings and are not split or checked here.
		/// </summary>
		public string logicParam;//逻辑参数
		public string output;//逻辑产出
		public int color;//绑定颜色
		public int orders;//排序
		public static string NAME = "Item";

		/// <summary>
		/// Sixteen reads per row. One field too many or too few misaligns every later row in the
		/// same stream.
		/// </summary>
		public static Item read(System.IO.BinaryReader reader)
		{			
			return new Item(){
			 id = reader.ReadInt32(),
			 iconId = reader.ReadString(),
			 name = reader.ReadString(),
			 type = reader.ReadInt32(),
			 desc = reader.ReadString(),
			 tab = reader.ReadInt32(),
			 canInBag = reader.ReadByte() != 0,
			 canUseInBag = reader.ReadByte() != 0,
			 autoUse = reader.ReadByte() != 0,
			 elementID = reader.ReadInt32(),
			 chargeID = reader.ReadInt32(),
			 logic = reader.ReadInt32(),
			 logicParam = reader.ReadString(),
			 output = reader.ReadString(),
			 color = reader.ReadInt32(),
			 orders = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "Item{";
			c = c +  "id=" + id;
			c = c +  ",iconId=" + iconId;
			c = c +  ",name=" + name;
			c = c +  ",type=" + type;
			c = c +  ",desc=" + desc;
			c = c +  ",tab=" + tab;
			c = c +  ",canInBag=" + canInBag;
			c = c +  ",canUseInBag=" + canUseInBag;
			c = c +  ",autoUse=" + autoUse;
			c = c +  ",elementID=" + elementID;
			c = c +  ",chargeID=" + chargeID;
			c = c +  ",logic=" + logic;
			c = c +  ",logicParam=" + logicParam;
			c = c +  ",output=" + output;
			c = c +  ",color=" + color;
			c = c +  ",orders=" + orders;
			c += "}";
			return c;
		}
	}
}
