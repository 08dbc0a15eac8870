/*
 * Loads the StarExchange table into datas. init then splits rows by type into pets and pieces,
 * each ordered by ascending orders. Rows of other types stay only in datas.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Data
{
	public class StarExchangeData
	{
		public static Dictionary<int, StarExchange> datas = new Dictionary<int, StarExchange> ();
		public static List<StarExchange> pets = new List<StarExchange> ();
		public static List<StarExchange> pieces = new List<StarExchange> ();
		public static void init ()
		{
			loadAll ();
			// The lists get a defined order only from the sorts that follow.
			foreach (StarExchange data in datas.Values) {
				switch (data.type) {
				case Constants.STAR_EXCHANGE_TYPE_PET:
					pets.Add (data);
					break;
				case Constants.STAR_EXCHANGE_TYPE_PIECE:
					pieces.Add (data);
					break;			
				}
			}
			
			pets.Sort (new Comparison<StarExchange> (comprare));
			pieces.Sort (new Comparison<StarExchange> (comprare));
		}
		
		/// <summary>
		/// Returns a negative value when a.orders is smaller: 4 - 9 = -5 puts a first. Equal orders
		/// return 0, and their relative order is not fixed.
		/// </summary>
		static int comprare (StarExchange a, StarExchange b)
		{
			return a.orders - b.orders;
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (StarExchange.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				StarExchange data = StarExchange.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static StarExchange get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
