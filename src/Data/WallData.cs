/*
 * Loads the Wall table into datas keyed by id. get returns the wall, or null for an unknown id.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class WallData
	{
		public static Dictionary<int, Wall> datas = new Dictionary<int, Wall> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Wall.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Wall data = Wall.read (reader);
				// A repeated id makes Add throw and leaves the load unfinished.
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Wall get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
	
}
