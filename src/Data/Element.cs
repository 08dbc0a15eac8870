/*
 * One row of the Element table, rebuilt in field order by read and printed by ToString. The stream
 * mixes three encodings: 32-bit ints, length-prefixed strings and a single byte for each bool. A
 * change to any field's type or place shifts every later read and must match the data file.
 */
namespace Data
{
	/**
	 * @class Element.cs
     */
    public class Element
    {
		public int id;//编号
		public string resouceID;//资源ID
		public int type;//物品类型
		public int displayType;//显示类型
		public string soundCreate;//生成的音效
		public string soundDispear;//消除的音效
		public string effectID;//特效ID
		public string typeParam;//逻辑参数
		public string devourParam;//吞噬参数
		public int color;//颜色类型
		/// <summary>
		/// Each bool here and below is one byte on disk; zero gives false and any other value gives
		/// true, so a byte of 2 still reads as true.
		/// </summary>
		public bool canFall;//可下落
		public bool canSlide;//是否可横岸
		public bool canDetonate;//引爆能力
		public bool canBeDetonate;//被引爆能力
		public bool canBeHighLight;//可高亮
		public int detonateChangeId;//引爆转化ID
		public bool canBeBomb;//炸弹能力
		public int bombChangeId;//炸弹转化ID
		/// <summary>
		/// itemId and itemNum are read as strings, not ints, so their content is kept exactly as
		/// written.
		/// </summary>
		public string itemId;//获得物品ID
		public string itemNum;//获得物品数量
		public bool throughable;//可穿透
		public bool canResetMove;//主动移动
		public bool canBeConvert;//可被转化
		public static string NAME = "Element";

		/// <summary>
		/// Reads 23 values. A row's byte size is not fixed, because each string carries its own
		/// length.
		/// </summary>
		public static Element read(System.IO.BinaryReader reader)
		{			
			return new Element(){
			 id = reader.ReadInt32(),
			 resouceID = reader.ReadString(),
			 type = reader.ReadInt32(),
			 displayType = reader.ReadInt32(),
			 soundCreate = reader.ReadString(),
			 soundDispear = reader.ReadString(),
			 effectID = reader.ReadString(),
			 typeParam = reader.ReadString(),
			 devourParam = reader.ReadString(),
			 color = reader.ReadInt32(),
			 canFall = reader.ReadByte() != 0,
			 canSlide = reader.ReadByte() != 0,
			 canDetonate = reader.ReadByte() != 0,
			 canBeDetonate = reader.ReadByte() != 0,
			 canBeHighLight = reader.ReadByte() != 0,
			 detonateChangeId = reader.ReadInt32(),
			 canBeBomb = reader.ReadByte() != 0,
			 bombChangeId = reader.ReadInt32(),
			 itemId = reader.ReadString(),
			 itemNum = reader.ReadString(),
			 throughable = reader.ReadByte() != 0,
			 canResetMove = reader.ReadByte() != 0,
			 canBeConvert = reader.ReadByte() != 0
			};
		}
		

		/// <summary>
		/// Bool fields print as True or False, as bool.ToString gives them.
		/// </summary>
		public override string ToString()
		{
			string c = "Element{";
			c = c +  "id=" + id;
			c = c +  ",resouceID=" + resouceID;
			c = c +  ",type=" + type;
			c = c +  ",displayType=" + displayType;
			c = c +  ",soundCreate=" + soundCreate;
			c = c +  ",soundDispear=" + soundDispear;
			c = c +  ",effectID=" + effectID;
			c = c +  ",typeParam=" + typeParam;
			c = c +  ",devourParam=" + devourParam;
			c = c +  ",color=" + color;
			c = c +  ",canFall=" + canFall;
			c = c +  ",canSlide=" + canSlide;
			c = c +  ",canDetonate=" + canDetonate;
			c = c +  ",canBeDetonate=" + canBeDetonate;
			c = c +  ",canBeHighLight=" + canBeHighLight;
			c = c +  ",detonateChangeId=" + detonateChangeId;
			c = c +  ",canBeBomb=" + canBeBomb;
			c = c +  ",bombChangeId=" + bombChangeId;
			c = c +  ",itemId=" + itemId;
			c = c +  ",itemNum=" + itemNum;
			c = c +  ",throughable=" + throughable;
			c = c +  ",canResetMove=" + canResetMove;
			c = c +  ",canBeConvert=" + canBeConvert;
			c += "}";
			return c;
		}
	}
}
