/*
 * Loads the Scene table into datas keyed by id. get returns the scene, or null if the id was not
 * loaded.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class SceneData
	{
		public static Dictionary<int, Scene> datas = new Dictionary<int, Scene> ();

		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Scene.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			// Each Scene.read consumes exactly one record, so count must match the number of
			// records in the data.
			for (int i = 0; i < count; i++) {
				Scene data = Scene.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Scene get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}

}
