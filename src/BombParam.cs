/*
 * Turns the combo configuration string into a cached table of bomb tiers, then picks a tier by
 * element count or by a threshold value. GetBombParam() splits ConfigData.COMBO_PARAM on '+' and
 * splits each entry on '_' into a count, a param and a colour string. It stores the entries in
 * reverse, so the last config entry sits first. Both lookup overloads scan that array from the
 * front and return a shared default tier (index 0, white text) when nothing matches.
 */
using Data;

public class BombParam {
	
	public static float ItemBombParam = 1;

	private int index;
	private int num;
	private float param;
	private float[] textColor;

	private BombParam () {
	}
	
	public int Index {
		get { return index; }
	}
	
	public int Num {
		get { return num; }
	}
	
	public float Param {
		get { return param; }
	}

	public float[] TextColor {
		get {
			return textColor;
		}
	}
	
	private void initTextColor(string colorStr){
		string[] values= colorStr.Split(","[0]);
		textColor = new float[values.Length];
		for (int i= 0; i<values.Length; i++) {
			// Each comma-separated component is scaled to 0..1, so "255,0,51" becomes {1, 0, 0.2}.
			textColor [i] = float.Parse (values [i])/255;
		}
	}
	
	private static BombParam[] bombParams;
	public static BombParam[] GetBombParam () {
		if (bombParams == null) {
			string[] params_ = ConfigData.COMBO_PARAM.Split ('+');
			bombParams = new BombParam[params_.Length];
			// i walks the config backwards while j fills forwards, and index keeps the config
			// position plus one. For "A+B+C", slot 0 holds C with index 3.
			for (int i = params_.Length - 1, j = 0; i > -1; i--) {
				BombParam bp = new BombParam ();
				string[] rp = params_ [i].Split ('_');
				bp.index = i + 1;
				bp.num = int.Parse (rp [0]);
				bp.param = float.Parse (rp [1], System.Globalization.CultureInfo.InvariantCulture);
				bp.initTextColor (rp [2]);
				bombParams [j++] = bp;
			}
		}
		return bombParams;
	}
	
	public static BombParam GetBombParam (int elementCount) {
		var bombParams = GetBombParam ();
		for (int i = 0; i < bombParams.Length; i ++) {
			// The first tier whose Num is strictly below elementCount wins, so the config's last
			// entry is tested first.
			if (elementCount > bombParams [i].Num) {
				return bombParams [i];
			}
		}
		return GetDefaultBombParam ();
	}

	public static BombParam GetBombParam(float doubleValue) {
		var bombParams = GetBombParam ();
		for (int i = 0; i < bombParams.Length; i ++) {
			if (doubleValue >= bombParams[i].Param ) {
				return bombParams [i];
			}
		}
		return GetDefaultBombParam ();
	}
	
	private static BombParam defaultBp = null;
	private static BombParam GetDefaultBombParam () {
		if (defaultBp == null) {
			defaultBp = new BombParam ();
			defaultBp.index = 0;
			defaultBp.num = 1;
			defaultBp.param = 1;
			defaultBp.textColor = new float[3]{1,1,1};
		}
		return defaultBp;
	}
}
