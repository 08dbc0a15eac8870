/*
 * Loads the Charge table from DB into datas keyed by id. init then keeps in list only the rows
 * whose type is 0, ordered by ascending orders.
 */
using System.IO;
using System.Collections.Generic;
using System;

namespace Data
{
	public class ChargeData
	{
		public static Dictionary<int, Charge> datas = new Dictionary<int, Charge> ();
		public static List<Charge> list = new List<Charge> ();
		public static void init ()
		{
			loadAll ();
			foreach (Charge data in datas.Values) {
				if (data.type == 0) {
					list.Add (data);
				}
			}
			// comprare gives ascending orders: orders 3 sorts before 7 because 3 - 7 is negative.
			list.Sort (new Comparison<Charge> (comprare));
		}
		static int comprare (Charge a, Charge b)
		{
			return a.orders - b.orders;
		}
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Charge.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Charge data = Charge.read (reader);
				// A repeated id makes Add throw, which stops the load partway.
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Charge get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
