/*
 * Static helpers for time and number text, parsing with a fallback, random ints, date strings,
 * encoding JSON bytes, MD5 hex digests and mapping color constants to goal constants.
 */
using System;
using System.Text;

public class Util {
	
	static byte[] ENCODE_KEY = null;
	private static UTF8Encoding utf8Encoding = new UTF8Encoding();

	public static string getSystemDeviceID()
    {
		return "11";
    }
	public static string secToTime(int sec)
	{
		// Only the seconds are padded: 125 gives min 2, s 5, so "2:05".
		int min = sec / 60;
		int s = sec % 60;
		if (s < 10)
			return min + ":0" + s;
		return min + ":" + s;
	}
	public static int toInt(string v, int def)
	{
		try
		{
			// Any parse failure, including null, non-numeric or overflowing text, is logged and
			// def is returned.
			return Int32.Parse(v);
		}
		catch (Exception err)
		{
			UnityEngine.Debug.Log(err.ToString());
			return def;
		}
	}
	public static int randInt(int min, int max)
	{
		// Unity's integer Range excludes max, so randInt(1, 6) yields 1 to 5.
		return UnityEngine.Random.Range(min,max);
	}

	public static string d2s(DateTime d)
	{
		return d.ToString("yyyy-MM-dd HH:mm:ss");
	}

	public static DateTime s2d(string s)
	{
		return DateTime.Parse(s);
	}

	public static DateTime j2d(JSONObject jo)
	{
		return DateTime.Parse(jo.str);
	}


	public static byte[] encodeJSON(string j) {
		UTF8Encoding enc = new UTF8Encoding();
		byte[] rd = enc.GetBytes(j);
		// Outside debug each byte is XORed with the repeating key; XOR undoes itself, so
		// decodeJSON with the same key restores the text.
		if (!Constants.DEBUG) {
			byte[] key = getEncodeKey();
			for (int i = 0; i < rd.Length; i++) {
				rd[i] = (byte)(rd[i] ^ key[i % key.Length]);
			}
		}
		return rd;
	}

	public static string decodeJSON (byte[] arr) {
		if (!Constants.DEBUG) {
			byte[] key = getEncodeKey();
			// The XOR is applied to the caller's array in place.
			for (int i = 0; i < arr.Length; i++) {
				arr[i] = (byte)(arr[i] ^ key[i % key.Length]);
			}
		}
		UTF8Encoding enc = new UTF8Encoding();
		return enc.GetString(arr);
	}

	private static byte[] getEncodeKey() {
		if (ENCODE_KEY == null) {
			ASCIIEncoding aec = new ASCIIEncoding();
			ENCODE_KEY = aec.GetBytes("ENCODE_KEY_PLACEHOLDER");
		}
		return ENCODE_KEY;
	}

	public static string md5(byte[] data) {
		byte[] result = System.Security.Cryptography.MD5.Create().ComputeHash(data);
		// BitConverter gives uppercase pairs joined by dashes; dropping them leaves 32 hex
		// characters.
		return BitConverter.ToString(result).Replace("-", string.Empty);
	}

	public static byte[] unzip (byte[] ziped) {
		return ziped;
	}

	public static byte[] s2b(string s) {
		return utf8Encoding.GetBytes(s);
	}

	public static string b2s(byte[] b) {
		return utf8Encoding.GetString(b);
	}

	public static int colorToGoal(int color) {
		int goal = 0;
		switch(color) {
		case Constants.COLOR_PURPLE:
			goal = Constants.GOAL_PURPLE;
			break;
		case Constants.COLOR_RED:
			goal = Constants.GOAL_RED;
			break;
		case Constants.COLOR_GREEN:
			goal = Constants.GOAL_GREEN;
			break;
		case Constants.COLOR_BLUE:
			goal = Constants.GOAL_BLUE;
			break;
		case Constants.COLOR_YELLOW:
			goal = Constants.GOAL_YELLOW;
			break;
		}
		// Colors not listed above map to 0.
		return goal;
	}
}
