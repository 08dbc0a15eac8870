/*
 * One PetInstance row of five ints, read in field order and printed by ToString. petLevelId and
 * petStarId hold ids as plain ints, and this class does not look them up, so a missing id is not
 * caught here.
 */
namespace Data
{
	/**
	 * @class PetInstance.cs
     */
    public class PetInstance
    {
		public int id;//编号
		public int petLevelId;//宠物等级配置文件的ID
		public int petStarId;//宠物星级配置文件的ID
		public int itemID;//宠物装备栏里放的物品ID
		public int pieces;//宠物碎片
		public static string NAME = "PetInstance";

		public static PetInstance read(System.IO.BinaryReader reader)
		{			
			return new PetInstance(){
			 id = reader.ReadInt32(),
			 petLevelId = reader.ReadInt32(),
			 petStarId = reader.ReadInt32(),
			 itemID = reader.ReadInt32(),
			 pieces = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "PetInstance{";
			c = c +  "id=" + id;
			c = c +  ",petLevelId=" + petLevelId;
			c = c +  ",petStarId=" + petStarId;
			c = c +  ",itemID=" + itemID;
			c = c +  ",pieces=" + pieces;
			c += "}";
			return c;
		}
	}
}
