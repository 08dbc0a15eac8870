/*
 * Logs on Awake and Start; onclick opens the pay choice panel through App.
 */
using UnityEngine;

public class TestNGUI : MonoBehaviour {

	void Awake () {
		Debug.Log (Random.Range(0f, 1f) + " awake....");
	}

	void Start () {
		Debug.Log (Random.Range(0f, 1f) + " Start....");
	}

	public void onclick () {
		App.showPayChoosePanel();
	}
}
