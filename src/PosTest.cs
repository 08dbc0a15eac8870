/*
 * Logs this object's viewport position in camera ca every frame.
 */
using UnityEngine;

public class PosTest : MonoBehaviour {
	public Camera ca;

	void Start () {
	}

	void Update () {
		Debug.Log(ca.WorldToViewportPoint(this.gameObject.transform.position));
	}
}
