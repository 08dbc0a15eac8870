/*
 * Shows exactly one of two objects: yes for true, no for false.
 */
using UnityEngine;

public class UIPetYesNO : MonoBehaviour {

	public GameObject yes;
	public GameObject no;

	void Start () {
		
	}
	
	void Update () {
	
	}

	public void setValue (bool b) {
		yes.SetActive(b);
		no.SetActive(!b);
	}
}
