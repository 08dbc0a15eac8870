/*
 * Reads the Config table into datas keyed by id and exposes each setting as a static property that
 * looks up one fixed id. Numeric settings are parsed from the row's val text on first request and
 * cached in values, so later reads skip parsing. String settings return val directly and are not
 * cached. init must run loadAll before any property is read.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
namespace Data
{
	public class ConfigData
	{
		public static Dictionary<int, Config> datas = new Dictionary<int, Config> ();
		
		/// <summary>
		/// Shared cache for getInt and getFloat, keyed by config id. Each entry is a boxed int or
		/// float, so one id must always be read through the same getter, or the unboxing cast
		/// throws.
		/// </summary>
		public static Hashtable values = new Hashtable ();
		
		public static int MAX_ENERGY {
			get { return getInt (1); }
		}
		
		public static int ENERGY_RECOVER_SEC {
			get { return getInt (2); }
		}
		
		public static int ENERGY_RECOVER_VALUE {
			get { return getInt (3); }
		}
		
		public static float GEM_TO_GOLD {
			get { return getFloat (4); }
		}
		
		public static float GEM_TO_RARE {
			get { return getFloat (5); }
		}
		
		public static string INIT_PETS {
			get { return getString (6); }
		}

		public static int DEF_ATTACK {
			get { return getInt (7); }
		}
		
		public static int DEF_GOLD {
			get { return getInt (8); }
		}
		
		public static int DEF_RARE {
			get { return getInt (9); }
		}
		
		public static int DEF_GEM {
			get { return getInt (10); }
		}
		
		public static int COST_ENERGY_PER_LEVEL {
			get { return getInt (11); }
		}
		
		public static int MAX_LEVEL {
			get { return getInt (12); }
		}
		
		public static int MAX_STAR {
			get { return getInt (13); }
		}
		
		public static int BUY_PET_PRICE {
			get { return getInt (14); }
		}
		
		public static int BUY_PET_PRICE_2 {
			get { return getInt (15); }
		}
		
		public static int ATTACK_TYPE_BOMB {
			get { return getInt (16); }
		}
		
		public static int ATTACK_TYPE_COCOON {
			get { return getInt (17); }
		}
		
		public static int ATTACK_TYPE_MUCUS {
			get { return getInt (18); }
		}
		
		public static int ATTACK_TYPE_LOCUST {
			get { return getInt (19); }
		}
		
		public static int ATTACK_TYPE_SLUDGE {
			get { return getInt (20); }
		}
		
		public static int MAX_POINT {
			get { return getInt (21); }
		}
		
		public static string COMBO_PARAM {
			get { return getString (22); }
		}
		
		public static int GOAL_BOX_ELEID {
			get { return getInt (23); }
		}
		
		public static int COST_FULL_ENERGY {
			get { return getInt (24); }
		}
		
		public static int COST_FIVE_ENERGY {
			get { return getInt (25); }
		}
		
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Config.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Config data = Config.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
				
		/// <summary>
		/// An unknown id makes datas[id] throw KeyNotFoundException. Text that is not an integer
		/// makes int.Parse throw FormatException, and nothing is cached in either case.
		/// </summary>
		public static int getInt (int id)
		{
			if (values.Contains (id)) {
				return (int)values [id];
			}
			int result = int.Parse (datas [id].val);
			values.Add (id, result);
			return result;
		}
		
		public static float getFloat (int id)
		{
			// A cached entry is returned without parsing again. For example, val "1.5" is parsed
			// once to 1.5f, stored boxed in values, and unboxed here on every later call.
			if (values.Contains (id)) {
				return (float)values [id];
			}
			// The tables write "1.5" whatever the device's locale.
			float result = float.Parse (datas [id].val, System.Globalization.CultureInfo.InvariantCulture);
			values.Add (id, result);
			return result;

		}
		
		/// <summary>
		/// Returns val exactly as stored, with no parsing or caching. An unknown id throws
		/// KeyNotFoundException.
		/// </summary>
		public static string getString (int id)
		{
			return datas [id].val;
		}

	}
}
