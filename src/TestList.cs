/*
 * test2 checks a list of int arrays for an element-wise match, since List.Contains would compare
 * array references. test1 splits a four-item list into halves with GetRange and logs both halves
 * after renaming the first item.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestList : MonoBehaviour {

	void Start () {
		test2 ();
	}

	void Update () {

	}

	private void test2 () {
		List<int[]> l = new List<int[]>();

		l.Add ( new int[]{1,1} );
		
		Debug.Log (Contains (l, new int[]{1,1}));
	}
	
	/// <summary>
	/// Compares only the first index.Length entries of each stored array, so each must be at least
	/// that long; an empty index matches the first element of any non-empty list.
	/// </summary>
	bool Contains (List<int[]> list, int[] index) {
		for (int i = 0; i < list.Count; i ++) {
			bool flag = true;
			for (int j = 0; j < index.Length; j ++) {
				if (list[i][j] != index[j]) {
					flag = false;
					break;
				}
			}
			if (flag) {
				return true;
			}
		}

		return false;
	}

	void test1 () {
		List<ListInfo> arr = new List<ListInfo> ();

		for (int i = 0; i < 4; i ++) {
			ListInfo info1 = new ListInfo ("item_" + (i + 1));
			arr.Add (info1);
		}
		
		int length = arr.Count;
		
		// GetRange copies references, so renaming arr[0] also shows in newArr1[0]; with an odd
		// count, for example 5, the last item would fall in neither half.
		List<ListInfo> newArr1 = arr.GetRange (0, length / 2);
		List<ListInfo> newArr2 = arr.GetRange (length / 2, length / 2);

		arr [0].itemName = "item_" + 100;
		
		for (int i = 0; i < arr.Count; i ++) {
			if (i < newArr1.Count) {
				Debug.Log(Random.Range(0f, 1f) + " left[" + i + "]: " + newArr1[i].itemName);
			}
			if (i < newArr2.Count) {
				Debug.Log(Random.Range(0f, 1f) + " right[" + i + "]: " + newArr2[i].itemName);
			}
		}
	}
}

class ListInfo {
	public string itemName;
	public ListInfo (string name) {
		itemName = name;
	}
}
