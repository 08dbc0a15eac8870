/*
 * One Pet row: an int id, the name string, then five ints. They are read in that field order and
 * printed by ToString for logging.
 */
namespace Data
{
	/**
	 * @class Pet.cs
     */
    public class Pet
    {
		public int id;//编号
		public string name;//名称
		public int color;//颜色类型
		public int type;//特性ID
		public int model;//模型ID
		public int orders;//排序
		/// <summary>
		/// orders and ordersInColor are separate ints read back to back; nothing here checks their
		/// range.
		/// </summary>
		public int ordersInColor;//同属性内排序
		public static string NAME = "Pet";

		public static Pet read(System.IO.BinaryReader reader)
		{			
			return new Pet(){
			 id = reader.ReadInt32(),
			 name = reader.ReadString(),
			 color = reader.ReadInt32(),
			 type = reader.ReadInt32(),
			 model = reader.ReadInt32(),
			 orders = reader.ReadInt32(),
			 ordersInColor = reader.ReadInt32()
			};
		}
		

		public override string ToString()
		{
			string c = "Pet{";
			c = c +  "id=" + id;
			c = c +  ",name=" + name;
			c = c +  ",color=" + color;
			c = c +  ",type=" + type;
			c = c +  ",model=" + model;
			c = c +  ",orders=" + orders;
			c = c +  ",ordersInColor=" + ordersInColor;
			c += "}";
			return c;
		}
	}
}
