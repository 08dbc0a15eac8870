using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class LangData
	{
		public static Dictionary<int, Lang> datas = new Dictionary<int, Lang> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Lang.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Lang data = Lang.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		/// <summary>
		/// Falls back to "Lang-" plus the id for unknown ids. Language 0 returns ch and 1 en, and
		/// any other LANG value also gets the fallback.
		/// </summary>
		public static string get (int id)
		{
			if (datas.ContainsKey (id)) {
				switch (Constants.LANG) {
				case Constants.LANG_CH:
					return datas [id].ch;
				case Constants.LANG_EN:
					return datas [id].en;
				}			
			}
			return "Lang-" + id;
		}
	}
}
