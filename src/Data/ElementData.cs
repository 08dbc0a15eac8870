/*
 * Loads the Element table into datas keyed by id and answers lookups by id, by type, and by type,
 * display type and color. getIdsByType builds an id array for a type on first request and caches
 * it in typeDic, so later calls return that same array instance.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
namespace Data
{
	public class ElementData
	{
		public static Dictionary<int, Element> datas = new Dictionary<int, Element> ();
		/// <summary>
		/// Entries are built once per type and are not rebuilt afterwards.
		/// </summary>
		private static Dictionary<int, int[]> typeDic = new Dictionary<int, int[]> ();
		
		public static void init ()
		{
			loadAll ();
		}
		
		/// <summary>
		/// A type with no elements still caches and returns an empty array. Callers share the
		/// cached array, so writing into it changes later results.
		/// </summary>
		public static int[] getIdsByType (int type)
		{
			if (typeDic.ContainsKey (type)) {
				return typeDic [type];
			}
			
			IList<int> list = new List<int> ();
			foreach (Element one in datas.Values) {
				if (one.type == type) {
					list.Add (one.id);
				}
			}
			int length = list.Count;
			int[] result = new int[length];
			for (int i = 0; i < length; i++) {
				result [i] = list [i];
			}
			typeDic.Add (type, result);
			return result;
		}
		
		/// <summary>
		/// Fixes displayType to 1. The first match in dictionary order wins, and null means no
		/// match.
		/// </summary>
		public static Element getElementByTypeColor (int type, int color)
		{
			return getElementByTypeDisplayColor (type, 1, color);
		}
		
		public static Element getElementByTypeDisplayColor (int type, int displayType, int color)
		{
			foreach (Element data in datas.Values) {
				if (data.type == type && data.displayType == displayType && data.color == color) {
					return data;
				}
			}
			return null;
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Element.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Element data = Element.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Element get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}
}
