/*
 * Loads the PetInstance table from DB into datas keyed by id. get returns the row, or null for an
 * unknown id.
 */
using System.IO;
using System.Collections.Generic;

namespace Data
{
	public class PetInstanceData
	{
		public static Dictionary<int, PetInstance> datas = new Dictionary<int, PetInstance> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (PetInstance.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			// Rows are added in table order, and a repeated id makes Add throw.
			for (int i = 0; i < count; i++) {
				PetInstance data = PetInstance.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static PetInstance get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
