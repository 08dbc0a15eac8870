/*
 * Loads the EggItem table into datas keyed by id. getByGroupId gathers the items of one egg group
 * together with their total rate.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{	
	public class EggItemData
	{
		public static Dictionary<int, EggItem> datas = new Dictionary<int, EggItem> ();
		public static void init ()
		{
			loadAll ();
		}
		
		/// <summary>
		/// rateMax is overwritten, not added to: it starts at 0 and sums rate over the matches, so
		/// rates 5, 5 and 10 give 20. The list follows dictionary order.
		/// </summary>
		public static List<EggItem> getByGroupId (int groupId, ref int rateMax)
		{
			List<EggItem> list = new List<EggItem> ();
			rateMax = 0;
			foreach (EggItem one in datas.Values) {
				if (one.eggGroupId == groupId) {
					list.Add (one);
					rateMax += one.rate;
				}
			}
			return list;
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (EggItem.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				EggItem data = EggItem.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static EggItem get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
