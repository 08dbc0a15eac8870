/*
 * Loads the UI table into datas keyed by id and groups the rows into four area lists by their area
 * value, each ordered by ascending pos. Rows with area 4 or more are left out of every list but
 * can still be reached through get.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Data
{
	public class UIData
	{
		/**
		 * 右下区域
		 */
		public const int AREA_DOWN_RIGHT = 0;
		/**
		 * 右区域
		 */
		public const int AREA_RIGHT = 1;
		/**
		 * 左下区域
		 */
		public const int AREA_DOWN_LEFT = 2;
		/**
		 * 左区域
		 */
		public const int AREA_LEFT = 3;
		public const int AREA_MAX = 4;

		public static Dictionary<int, UI> datas = new Dictionary<int, UI> ();
		/// <summary>
		/// The index is one of the AREA_ constants. The lists are created in init and are null
		/// before it runs.
		/// </summary>
		public static List<UI>[] areas = new List<UI>[AREA_MAX];
		public static void init ()
		{
			loadAll ();
			
			for (int i = 0; i < AREA_MAX; i++) {
				areas [i] = new List<UI> ();
			}

			foreach (UI data in datas.Values) {
				// For example, area 1 goes into areas[1], and area 5 is skipped.
				if (data.area < AREA_MAX) {
					areas [data.area].Add (data);
				}
			}
			
			for (int i = 0; i < AREA_MAX; i++) {
				areas [i].Sort (new Comparison<UI> (compare));			
			}
		}
		
		/// <summary>
		/// The sort is not stable, so buttons with equal pos have no fixed order.
		/// </summary>
		public static int compare (UI a, UI b)
		{
			if (a.pos > b.pos) {
				return 1;
			}
			if (a.pos == b.pos) {
				return 0;
			}
			return -1;
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (UI.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				UI data = UI.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static UI get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
