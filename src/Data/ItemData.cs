/*
 * Reads the Item table once into datas keyed by id. get returns null for a missing id instead of
 * throwing.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class ItemData
	{
		public static Dictionary<int, Item> datas = new Dictionary<int, Item> ();
		
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Item.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			// The table begins with an Int32 row count, followed by that many records in the field
			// order of Item.read.
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Item data = Item.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Item get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
