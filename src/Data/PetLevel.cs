/*
 * One PetLevel row of seven ints, read in field order and printed by ToString.
 */
namespace Data
{
	/**
	 * @class PetLevel.cs
     */
    public class PetLevel
    {
		public int id;//编号
		public int petId;//宠物ID
		public int lvl;//宠物等级
		public int attack;//宠物攻击力
		public int levelUpGold;//升级费用
		public int levelUpRare;//升级材料货币
		/// <summary>
		/// nextLevelId is kept as a plain int. Nothing in this class follows it or checks that it
		/// exists, so a chain of rows is only as sound as the table data.
		/// </summary>
		public int nextLevelId;//下一等级
		public static string NAME = "PetLevel";

		public static PetLevel read(System.IO.BinaryReader reader)
		{			
			return new PetLevel(){
			 id = reader.ReadInt32(),
			 petId = reader.ReadInt32(),
			 lvl = reader.ReadInt32(),
			 attack = reader.ReadInt32(),
			 levelUpGold = reader.ReadInt32(),
			 levelUpRare = reader.ReadInt32(),
			 nextLevelId = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "PetLevel{";
			c = c +  "id=" + id;
			c = c +  ",petId=" + petId;
			c = c +  ",lvl=" + lvl;
			c = c +  ",attack=" + attack;
			c = c +  ",levelUpGold=" + levelUpGold;
			c = c +  ",levelUpRare=" + levelUpRare;
			c = c +  ",nextLevelId=" + nextLevelId;
			c += "}";
			return c;
		}
	}
}
