/*
 * Loads the Shop table into datas. init then splits rows by type into packs and items, each
 * ordered by ascending orders. Rows of any other type are kept only in datas.
 */
using System.IO;
using System.Collections.Generic;
using System;

namespace Data
{
	public class ShopData
	{
		public static Dictionary<int, Shop> datas = new Dictionary<int, Shop> ();
		public static List<Shop> packs = new List<Shop> ();
		public static List<Shop> items = new List<Shop> ();
		
		public static void init ()
		{	
			loadAll ();
			foreach (Shop data in datas.Values) {
				switch (data.type) {
				case Constants.SHOP_TYPE_PACK:
					packs.Add (data);
					break;
				case Constants.SHOP_TYPE_ITEM:
					items.Add (data);
					break;
				}
			}
			
			// Sorts by ascending orders, so rows with orders 2, 1, 3 end up as 1, 2, 3. The sort
			// is not stable, so rows with equal orders have no fixed order.
			packs.Sort (new Comparison<Shop> (comprare));
			items.Sort (new Comparison<Shop> (comprare));
		}
		
		static int comprare (Shop a, Shop b)
		{
			return a.orders - b.orders;
		}

		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Shop.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Shop data = Shop.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		
		public static Shop get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}

	}
}
