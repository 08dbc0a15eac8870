/*
 * Holds a game object together with the end index it drops to.
 */
using UnityEngine;

public class ElementDrop {
	public GameObject gameObject;
	public int[] endIndex;

	public ElementDrop(GameObject go, int[] endIndex) {
		gameObject = go;
		this.endIndex = endIndex;
	}
}
