using System.IO;
using System.Collections.Generic;

namespace Data
{
	/// <summary>
	/// The levels, keyed by map point id (point id + (star - 1) * 10000), read like the other
	/// tables from DB "Level": an Int32 count, then per level its id, name, rule, step and scene_id,
	/// the goals (count, then id and num each), the falls (count, then element ids), row and col,
	/// row * col cells (each the count of its chained element ids, then the ids, top first; a count
	/// of 0 is an empty cell), row * col h_wall ids, vrow and vcol, and vrow * vcol v_wall ids.
	/// </summary>
	public class LevelData
	{
		public static string NAME = "Level";
		public static Dictionary<int, Level> datas = new Dictionary<int, Level> ();

		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (NAME));
			BinaryReader reader = new BinaryReader (ms);

			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Level data = read (reader);
				datas.Add (data.id, data);
			}

			reader.Close ();
			ms.Close ();
		}

		public static Level get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}

		static Level read (BinaryReader reader)
		{
			Level lv = new Level ();
			lv.id = reader.ReadInt32 ();
			lv.name = reader.ReadString ();
			lv.rule = reader.ReadInt32 ();
			lv.step = reader.ReadInt32 ();
			lv.scene_id = reader.ReadInt32 ();

			lv.goals = new List<Goal> ();
			int goalCount = reader.ReadInt32 ();
			for (int i = 0; i < goalCount; i++) {
				lv.goals.Add (new Goal () { id = reader.ReadInt32 (), num = reader.ReadInt32 () });
			}

			lv.falls = new int[reader.ReadInt32 ()];
			for (int i = 0; i < lv.falls.Length; i++) {
				lv.falls [i] = reader.ReadInt32 ();
			}

			lv.row = reader.ReadInt32 ();
			lv.col = reader.ReadInt32 ();
			lv.elements = new Ele[lv.row, lv.col];
			for (int r = 0; r < lv.row; r++) {
				for (int c = 0; c < lv.col; c++) {
					int chain = reader.ReadInt32 ();
					Ele ele = new Ele ();
					lv.elements [r, c] = ele;
					for (int k = 0; k < chain; k++) {
						if (k > 0) {
							ele.next = new Ele ();
							ele = ele.next;
						}
						ele.id = reader.ReadInt32 ();
					}
				}
			}

			lv.h_wall = readInts (reader, lv.row, lv.col);
			lv.vrow = reader.ReadInt32 ();
			lv.vcol = reader.ReadInt32 ();
			lv.v_wall = readInts (reader, lv.vrow, lv.vcol);
			return lv;
		}

		static int[,] readInts (BinaryReader reader, int row, int col)
		{
			int[,] v = new int[row, col];
			for (int r = 0; r < row; r++) {
				for (int c = 0; c < col; c++) {
					v [r, c] = reader.ReadInt32 ();
				}
			}
			return v;
		}
	}
}
