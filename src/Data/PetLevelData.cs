/*
 * Loads the PetLevel table from DB into datas keyed by id. get returns the row, or null for an
 * unknown id.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class PetLevelData
	{
		public static Dictionary<int, PetLevel> datas = new Dictionary<int, PetLevel> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (PetLevel.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				PetLevel data = PetLevel.read (reader);
				// A repeated id makes Add throw, which ends the load partway.
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static PetLevel get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
