/*
 * Reads the Signin table and splits rows by loop into firstMonth and otherMonth, each keyed by
 * day. It counts the rows in each group and lists the rows with pointOut above 0 in firstBigs or
 * otherBigs. Rows with any other loop value are dropped. This table has no get by id.
 */
using System.IO;
using System.Collections.Generic;
namespace Data
{
	public class SigninData
	{
		public static int FIRST_MONTH_COUNT = 0;
		public static int OTHER_MONTH_COUNT = 0;
		public static Dictionary<int, Signin> firstMonth = new Dictionary<int, Signin> ();
		public static Dictionary<int, Signin> otherMonth = new Dictionary<int, Signin> ();
		public static List<Signin> firstBigs = new List<Signin> ();
		public static List<Signin> otherBigs = new List<Signin> ();
		public static void init ()
		{
			loadAll ();
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Signin.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Signin data = Signin.read (reader);
				if (data.loop == Constants.SIGN_LOOP_FIRST) {
					// A second row with the same day in the same loop makes Add throw.
					firstMonth.Add (data.day, data);
					FIRST_MONTH_COUNT++;
					if (data.pointOut > 0) {
						firstBigs.Add (data);
					}
				} else if (data.loop == Constants.SIGN_LOOP_OTHER) {
					otherMonth.Add (data.day, data);
					OTHER_MONTH_COUNT++;
					if (data.pointOut > 0) {
						otherBigs.Add (data);
					}
				}
			}
			
			reader.Close ();
			ms.Close ();
		}
	}
}
