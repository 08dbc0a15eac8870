/*
 * Shows how params arrays pass through a delegate. Calling MyTestParams with no extra arguments
 * gives an empty array, not null, so the null branch runs only for an explicit null.
 */
using System;
using UnityEngine;

public class TestParams : MonoBehaviour {
	
	void Start () {
		MyTestParams (MyTestParams2);
	}
	
	void Update () {
	
	}
	
	void MyTestParams (TestFunction function, params UnityEngine.Object[] objects) {
		if (objects == null) {
			function(new UnityEngine.Object[0]);
		} else {
			function(objects);
		}
	}
	
	void MyTestParams2 (params UnityEngine.Object[] objects) {
		Debug.Log (objects == null);
		if (objects != null) {
			Debug.Log ("length:" + objects.Length);
		}
	}
	
	public delegate void TestFunction (params UnityEngine.Object[] aecParams);
}
