/*
 * Each frame rotates this object to look along a's position, taken as a direction, with b's
 * position as up. It also draws c's local up and forward axes as yellow and red lines.
 */
using UnityEngine;

public class TestQuaterntion : MonoBehaviour {
	public Transform a;
	public Transform b;
	public Transform c;
	private  Quaternion q = Quaternion.identity;

	void Start () {
		Debug.Log (Quaternion.identity);
	}

	void Update () {
		q.SetLookRotation(a.position, b.position);
		transform.rotation = q;
		
		Debug.DrawLine(c.position, c.TransformPoint(Vector3.up * 1.5f), Color.yellow);
		Debug.DrawLine(c.position, c.TransformPoint(Vector3.forward * 1.5f), Color.red);
	}
}
