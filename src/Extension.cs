/*
 * Stateless extension helpers: linear index lookups in arrays, joining and copying collections,
 * random reordering, index-array membership tests, converting world positions to UI camera
 * positions, Spine bone offsets, and an outlined IMGUI label.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;

public static class Extension {
	public static int indexOf (this string[] list, string value) {
		for (int i = 0; i < list.Length; i ++) {
			if (list [i] == value) {
				return i;
			}
		}
		return -1;
	}
	public static int indexOf (this int[] list, int value) {
		for (int i = 0; i < list.Length; i ++) {
			if (list [i] == value) {
				return i;
			}
		}
		return -1;
	}
	
	public static string ListToString (this ICollection<string> list,char c) {
		string r = string.Empty;
		foreach (string k in list) {
			r += k + c;
		}
		if (r.Length > 0) {
			// Drops the trailing separator, so {"a","b"} with ',' goes from "a,b," to "a,b". An
			// empty collection gives "".
			r = r.Substring (0,r.Length-1);
		}
		return r;
	}

	public static List<T> ToList<T> (this ICollection<T> list) {
		List<T> r = new List<T>();
		foreach (T k in list) {
			r.Add (k);
		}
		return r;
	}

	public static List<T> ToRandomSort<T> (this List<T> list) {
		List<T> r = new List<T> ();
		foreach (T k in list) {
			// Each item is inserted at a random slot from 0 to the current count inclusive,
			// because the int Range excludes its max. This builds a shuffled new list and leaves
			// the input unchanged.
			r.Insert (Random.Range (0, r.Count + 1), k);
		}
		return r;
	}
	
	
	/// <summary>
	/// Only the first index.Length values of each stored array are compared, so a longer stored
	/// array matches on its prefix.
	/// </summary>
	public static bool IsHaveByList (this List<int[]> list, int[] index) {
		for (int i = 0; i < list.Count; i ++) {
			bool result = true;
			for (int j = 0; j < index.Length; j ++) {
				if (list [i] [j] != index [j]) {
					result = false;
					break;
				}
			}
			if (result) {
				return true;
			}
		}
		return false;
	}

	public static Vector3 GetNGUIPosByWorldPos(this Vector3 pos, Camera mainCamera, Camera uiCamera) {
		pos = mainCamera.WorldToScreenPoint (pos);
		// Depth is cleared, so the screen point is projected at zero distance from the UI camera.
		pos.z = 0;
		pos = uiCamera.ScreenToWorldPoint (pos);
		return pos;
	}
	
	/// <summary>
	/// Subtracts the bone's scaled x and adds its y. GetBonePos2 adds both. A null bone returns pos
	/// unchanged.
	/// </summary>
	public static Vector3 GetBonePos(this Vector3 pos, Bone bone, Vector3 scale) {
		if (bone != null) {
			pos = new Vector3 (pos.x - bone.worldX * scale.x, pos.y + bone.worldY * scale.y, pos.z);
		}
		return pos;
	}

	public static Vector3 GetBonePos2(this Vector3 pos, Bone bone, Vector3 scale) {
		if (bone != null) {
			pos = new Vector3 (pos.x + bone.worldX * scale.x, pos.y + bone.worldY * scale.y, pos.z);
		}
		return pos;
	}
	
	/// <summary>
	/// Draws the text four times in the outline colour, shifted up, down, left and right by
	/// outlineWidth, then once in txtColor at the original spot. The style keeps txtColor
	/// afterwards.
	/// </summary>
	public static void MakeStroke(Rect position, string txtString, Color txtColor, Color outlineColor, int outlineWidth, GUIStyle style) {
		//create text outline
		position.y -= outlineWidth;
		style.normal.textColor = outlineColor;//set the text as starkColor
		GUI.Label(position, txtString, style);//create a client to be posed
		
		//pay attention to offset
		position.y += outlineWidth * 2;
		GUI.Label(position, txtString, style);
		
		//x axil
		position.y -= outlineWidth;//mentainance origin position
		position.x -= outlineWidth;
		GUI.Label(position, txtString, style);
		
		position.x += outlineWidth*2;
		GUI.Label(position, txtString, style);
		
		//recovery
		position.x -= outlineWidth;
		style.normal.textColor = txtColor;
		GUI.Label(position, txtString, style);//set the color of text as user setting,too.
	}
}
