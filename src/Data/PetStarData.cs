/*
 * Loads the PetStar table into datas keyed by id. Rows can also be found by elementId and star
 * through a linear scan that returns the first match in dictionary order, or null.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class PetStarData
	{
		public static Dictionary<int, PetStar> datas = new Dictionary<int, PetStar> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (PetStar.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				PetStar data = PetStar.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static PetStar get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
		
		/// <summary>
		/// With no star given, this matches star 0, the same as calling the two-argument overload
		/// with star 0.
		/// </summary>
		public static PetStar getByElementIdAndStar(int elementId)
		{
			foreach(PetStar data in datas.Values)
			{
				if(data.elementId == elementId && data.star == 0)
				{
					return data;
				}
			}
			return null;
		}
		
		public static PetStar getByElementIdAndStar(int elementId, int star)
		{
			foreach(PetStar data in datas.Values)
			{
				if(data.elementId == elementId && data.star == star)
				{
					return data;
				}
			}
			return null;
		}
		
	}
}
