/*
 * Loads the Guide table from DB into datas keyed by id. get returns null when the id is absent.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class GuideData
	{
		public static Dictionary<int, Guide> datas = new Dictionary<int, Guide> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Guide.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Guide data = Guide.read (reader);
				// A repeated id in the table makes Add throw and stops the load partway.
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Guide get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
