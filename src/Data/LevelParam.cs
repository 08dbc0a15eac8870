/*
 * One LevelParam row: three groups of an element id, an int percent and a float rate, then a
 * string and the star requirement. They are read in field order and printed by ToString.
 */
namespace Data
{
	/**
	 * @class LevelParam.cs
     */
    public class LevelParam
    {
		public int id;//编号
		public int elementID1;//物质1
		public int percent1;//物质1概率
		/// <summary>
		/// The rate fields are 4-byte floats read with ReadSingle, unlike the int percent beside
		/// each of them.
		/// </summary>
		public float rate1;//保底概率
		public int elementID2;//物质2
		public int percent2;//物质2概率
		public float rate2;//保底概率
		public int elementID3;//物质3
		public int percent3;//物质3概率
		public float rate3;//保底概率
		public string itemParam;//道具参数
		/// <summary>
		/// MapLevelPoint unlocks a point when the player's total stars are at least this value.
		/// With starCount 30 and 29 stars, the point stays locked.
		/// </summary>
		public int starCount;//星数要求
		public static string NAME = "LevelParam";

		public static LevelParam read(System.IO.BinaryReader reader)
		{			
			return new LevelParam(){
			 id = reader.ReadInt32(),
			 elementID1 = reader.ReadInt32(),
			 percent1 = reader.ReadInt32(),
			 rate1 = reader.ReadSingle(),
			 elementID2 = reader.ReadInt32(),
			 percent2 = reader.ReadInt32(),
			 rate2 = reader.ReadSingle(),
			 elementID3 = reader.ReadInt32(),
			 percent3 = reader.ReadInt32(),
			 rate3 = reader.ReadSingle(),
			 itemParam = reader.ReadString(),
			 starCount = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "LevelParam{";
			c = c +  "id=" + id;
			c = c +  ",elementID1=" + elementID1;
			c = c +  ",percent1=" + percent1;
			c = c +  ",rate1=" + rate1;
			c = c +  ",elementID2=" + elementID2;
			c = c +  ",percent2=" + percent2;
			c = c +  ",rate2=" + rate2;
			c = c +  ",elementID3=" + elementID3;
			c = c +  ",percent3=" + percent3;
			c = c +  ",rate3=" + rate3;
			c = c +  ",itemParam=" + itemParam;
			c = c +  ",starCount=" + starCount;
			c += "}";
			return c;
		}
	}
}
