/*
 * One PetStar row: eight ints, the skillArea string, then four ints. They are read in field order
 * and printed by ToString for logging.
 */
namespace Data
{
	/**
	 * @class PetStar.cs
     */
    public class PetStar
    {
		public int id;//编号
		public int type;//宠物ID
		public int star;//星级
		public int starUpGold;//升星费用
		public int convertID;//转换金币
		public int starUpItemId;//升星所需物品ID
		public int starUpItemNum;//升星所需数量
		public int elementId;//物质类型
		/// <summary>
		/// The single string in the row. Its length prefix is why the row size varies, even though
		/// every other field is a fixed 4 bytes.
		/// </summary>
		public string skillArea;//技能范围
		public int skillAttack;//技能攻击力
		public int weaponModelId;//武器模型ID
		/// <summary>
		/// Kept as a plain int; nothing here follows it to the next row or checks that it exists.
		/// </summary>
		public int nextStarId;//下一星级
		public int maxEnergy;//精灵卡牌的最大能量值
		public static string NAME = "PetStar";

		/// <summary>
		/// Thirteen reads per row. Reading one field too few leaves the stream misaligned for every
		/// row after it.
		/// </summary>
		public static PetStar read(System.IO.BinaryReader reader)
		{			
			return new PetStar(){
			 id = reader.ReadInt32(),
			 type = reader.ReadInt32(),
			 star = reader.ReadInt32(),
			 starUpGold = reader.ReadInt32(),
			 convertID = reader.ReadInt32(),
			 starUpItemId = reader.ReadInt32(),
			 starUpItemNum = reader.ReadInt32(),
			 elementId = reader.ReadInt32(),
			 skillArea = reader.ReadString(),
			 skillAttack = reader.ReadInt32(),
			 weaponModelId = reader.ReadInt32(),
			 nextStarId = reader.ReadInt32(),
			 maxEnergy = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "PetStar{";
			c = c +  "id=" + id;
			c = c +  ",type=" + type;
			c = c +  ",star=" + star;
			c = c +  ",starUpGold=" + starUpGold;
			c = c +  ",convertID=" + convertID;
			c = c +  ",starUpItemId=" + starUpItemId;
			c = c +  ",starUpItemNum=" + starUpItemNum;
			c = c +  ",elementId=" + elementId;
			c = c +  ",skillArea=" + skillArea;
			c = c +  ",skillAttack=" + skillAttack;
			c = c +  ",weaponModelId=" + weaponModelId;
			c = c +  ",nextStarId=" + nextStarId;
			c = c +  ",maxEnergy=" + maxEnergy;
			c += "}";
			return c;
		}
	}
}
