/*
 * Loads the LevelParam table into datas keyed by id. get returns the row for an id, or null when
 * none was loaded.
 */
using System.IO;
using System.Collections.Generic;

namespace Data
{
	public class LevelParamData
	{
		public static Dictionary<int, LevelParam> datas = new Dictionary<int, LevelParam> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (LevelParam.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			// count comes from the table's leading Int32. A stream shorter than count records
			// makes a read throw EndOfStreamException.
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				LevelParam data = LevelParam.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static LevelParam get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
