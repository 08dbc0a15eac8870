/*
 * Loads the Monstor table into datas keyed by id and offers lookup either by id or by levelId.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class MonstorData
	{
		public static Dictionary<int, Monstor> datas = new Dictionary<int, Monstor> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Monstor.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Monstor data = Monstor.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Monstor get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
		
		/// <summary>
		/// Scans every row on each call and returns a new list. The list is empty if no row has
		/// this levelId, and its order follows the dictionary.
		/// </summary>
		public static List<Monstor> getLevelMonstor(int levelId)
		{
			List<Monstor> list = new List<Monstor>();
			foreach(Monstor one in datas.Values)
			{
				if(one.levelId == levelId)
				{
					list.Add(one);
				}
			}
			return list;
		}
	}
}
