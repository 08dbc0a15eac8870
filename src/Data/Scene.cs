/*
 * One Scene row: an int id, the resource string, an int and a one-byte bool, read in that order
 * and printed by ToString.
 */
namespace Data
{
	/**
	 * @class Scene.cs
     */
    public class Scene
    {
		public int id;//编号
		public string resource;//资源
		public int totalFightPos;//总战斗位置
		/// <summary>
		/// Stored as one byte; any nonzero value reads as true.
		/// </summary>
		public bool isCycle;//可旋转
		public static string NAME = "Scene";

		public static Scene read(System.IO.BinaryReader reader)
		{			
			return new Scene(){
			 id = reader.ReadInt32(),
			 resource = reader.ReadString(),
			 totalFightPos = reader.ReadInt32(),
			 isCycle = reader.ReadByte() != 0
			};
		}
		

		public override string ToString()
		{
			string c = "Scene{";
			c = c +  "id=" + id;
			c = c +  ",resource=" + resource;
			c = c +  ",totalFightPos=" + totalFightPos;
			c = c +  ",isCycle=" + isCycle;
			c += "}";
			return c;
		}
	}
}
