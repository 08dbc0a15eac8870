/*
 * Cuts sprites out of a texture atlas described by JSON frames, then builds a centred row of digit
 * sprites for an integer. The constructor fills a table keyed by frame filename. getSprite looks a
 * character up with a .png, then .jpg, then .jpeg extension. createFTextObjectByInt measures the
 * total width first, then places each glyph left to right under a new root and returns an FText
 * added to that root.
 */
using System;
using UnityEngine;
using System.Collections;
using Toolkit;

public class FTextFactory
{
	
	/// <summary>
	/// Maps frame filename to Sprite; a duplicate filename in the JSON makes Hashtable.Add throw.
	/// </summary>
	private Hashtable sprites = new  Hashtable ();
	const int FTEXT_SORT_ORDER = 10;
	
	const float pixelsToUnits = 100f;
	
	
	public FTextFactory (Texture2D texture, String json) {
		Hashtable o = (Hashtable)Toolkit.JSON.JsonDecode (json);
		ArrayList frames = (ArrayList)o ["frames"];
		foreach (Hashtable frameInfo in frames) {
			String name = (String)frameInfo ["filename"];
			Hashtable frame = (Hashtable)frameInfo ["frame"];
			float x = float.Parse (frame ["x"].ToString ());
			float y = float.Parse (frame ["y"].ToString ());
			float w = float.Parse (frame ["w"].ToString ());
			float h = float.Parse (frame ["h"].ToString ());
			// JSON y counts from the top while the texture rect counts from the bottom, so with
			// texture height 512, y 10 and h 20 the rect starts at 482; the pivot is bottom-left.
			Sprite sprite = Sprite.Create (texture, new Rect (x, texture.height - (y + h), w, h), new Vector2 (0, 0));
			sprites.Add (name, sprite);

		}
		
	}

	public Sprite getSprite (String key) {
		Sprite sprite = null;
		// The Hashtable indexer returns null for a missing key, so each extension is tried in
		// turn.
		sprite = (Sprite)sprites [key + ".png"];
		if (sprite == null) {
			sprite = (Sprite)sprites [key + ".jpg"];
		}
		if (sprite == null) {
			sprite = (Sprite)sprites [key + ".jpeg"];
		}
		return sprite;
	}
		
	public FText createFTextObjectByInt (int v, bool plus, GameObject parent) {
		String value = v.ToString ();
		// Only positive values get a plus sign; negatives already carry a minus from ToString.
		// Each character, signs included, needs a matching frame, or the width loop below
		// dereferences null.
		if (v > 0 && plus) {
			value = "+" + value;
		}
		char[] cs = value.ToCharArray ();

		//父对象-无sprite
		GameObject root = new GameObject ();
		if (parent != null) {
			root.transform.parent = parent.transform;
		}
		
		//计算宽度
		float width = 0;
		for (int i = 0; i < cs.Length; i++) {
			Sprite sprite = getSprite (cs [i].ToString ());
			width += sprite.rect.width;
		}
		// Pixel width becomes world units at 100 pixels per unit, and starting at -width/2 centres
		// the row, so two 50 pixel glyphs give width 1 and start at -0.5.
		width = width / pixelsToUnits;
		
		Vector3 charPosition = new Vector3 (-width / 2, 0, 0);
		for (int i = 0; i < cs.Length; i++) {
			GameObject go = new GameObject ();
			SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer> ();
			spriteRenderer.sprite = getSprite (cs [i].ToString ());
			go.transform.parent = root.transform;
			go.transform.localPosition = charPosition;
			charPosition.x += spriteRenderer.sprite.rect.width / pixelsToUnits;
			spriteRenderer.sortingOrder = FTEXT_SORT_ORDER;
		}
		
		return root.AddComponent<FText> ();
	}

}
