/*
 * On start, fetches sound ele_92 from SoundManager and plays it on camera c's transform.
 */
using UnityEngine;

public class TestAudio : MonoBehaviour {
	public Camera c;

	void Start () {
		SoundManager.instance.getSound ("ele_92").Play (c.gameObject.transform).Play ();
	}
	
	void Update () {
	
	}
}
