/*
 * Loads the EggGroup table into datas keyed by id. getByType collects the groups of one type and
 * sums their rate values.
 */
using System.IO;
using System.Collections.Generic;

namespace Data
{
	public class EggGroupData
	{
		public static Dictionary<int, EggGroup> datas = new Dictionary<int, EggGroup> ();
		public static void init ()
		{
			loadAll ();
		}
		
		/// <summary>
		/// max is reset to 0 and returned as the sum of rate over the matches: rates 10 and 30 give
		/// max 40. No match gives an empty list and 0.
		/// </summary>
		public static List<EggGroup> getByType(int type, ref int max)
		{
			List<EggGroup> list = new List<EggGroup>();
			max = 0;
			foreach(EggGroup one in datas.Values)
			{
				if (one.type == type) {
					list.Add(one);
					max += one.rate;
				}
			}
			return list;				
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (EggGroup.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				EggGroup data = EggGroup.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static EggGroup get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
