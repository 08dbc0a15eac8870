/*
 * Logs the component-wise sum of two vectors, which is (14, 22, -5).
 */
using UnityEngine;

public class TestPosition : MonoBehaviour {

	void Start () {
		Vector3 pos1 = new Vector3 (10, 13, 4);
		Vector3 pos2 = new Vector3 (4, 9, -9);
		Vector3 pos3 = pos1 + pos2;
		Debug.Log ("test: " + pos3);
	}
	
	void Update () {
	
	}
}
