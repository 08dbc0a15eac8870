/*
 * One Monstor row: fifteen ints and two strings, then a float, read in field order and printed by
 * ToString. Any change to the layout must keep read and the data file in step, or every later
 * value is misread.
 */
namespace Data
{
	/**
	 * @class Monstor.cs
     */
    public class Monstor
    {
		public int id;//编号
		public int pos;//位置
		public int levelId;//关卡编号
		public int type;//类型
		public int lvl;//等级
		public int model;//怪物模型ID
		/// <summary>
		/// itemId and itemNum are strings on disk, so they are not numbers until something parses
		/// them.
		/// </summary>
		public string itemId;//击杀掉落物ID
		public string itemNum;//击杀掉落物个数
		/// <summary>
		/// Three separate hp values are read back to back, each a 32-bit int.
		/// </summary>
		public int hp1;//血量
		public int hp2;//血量
		public int hp3;//血量
		public int immunoColor;//免疫颜色属性
		public int skillElement;//技能投放元素
		public int eleCount;//技能每次播放元素数量
		public int attackType;//攻击类型
		public int skillCycle;//技能释放CD值
		public int skillTargetAI;//技能随机概率
		/// <summary>
		/// The only float of the row, read last with ReadSingle. ToString prints it in the current
		/// culture's number format.
		/// </summary>
		public float aiTriggerRate;//技能释放概率
		public static string NAME = "Monstor";

		public static Monstor read(System.IO.BinaryReader reader)
		{			
			return new Monstor(){
			 id = reader.ReadInt32(),
			 pos = reader.ReadInt32(),
			 levelId = reader.ReadInt32(),
			 type = reader.ReadInt32(),
			 lvl = reader.ReadInt32(),
			 model = reader.ReadInt32(),
			 itemId = reader.ReadString(),
			 itemNum = reader.ReadString(),
			 hp1 = reader.ReadInt32(),
			 hp2 = reader.ReadInt32(),
			 hp3 = reader.ReadInt32(),
			 immunoColor = reader.ReadInt32(),
			 skillElement = reader.ReadInt32(),
			 eleCount = reader.ReadInt32(),
			 attackType = reader.ReadInt32(),
			 skillCycle = reader.ReadInt32(),
			 skillTargetAI = reader.ReadInt32(),
			 aiTriggerRate = reader.ReadSingle()
			};
		}
		

		public override string ToString()
		{
			string c = "Monstor{";
			c = c +  "id=" + id;
			c = c +  ",pos=" + pos;
			c = c +  ",levelId=" + levelId;
			c = c +  ",type=" + type;
			c = c +  ",lvl=" + lvl;
			c = c +  ",model=" + model;
			c = c +  ",itemId=" + itemId;
			c = c +  ",itemNum=" + itemNum;
			c = c +  ",hp1=" + hp1;
			c = c +  ",hp2=" + hp2;
			c = c +  ",hp3=" + hp3;
			c = c +  ",immunoColor=" + immunoColor;
			c = c +  ",skillElement=" + skillElement;
			c = c +  ",eleCount=" + eleCount;
			c = c +  ",attackType=" + attackType;
			c = c +  ",skillCycle=" + skillCycle;
			c = c +  ",skillTargetAI=" + skillTargetAI;
			c = c +  ",aiTriggerRate=" + aiTriggerRate;
			c += "}";
			return c;
		}
	}
}
