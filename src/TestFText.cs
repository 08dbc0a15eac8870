/*
 * createFText loads the gate_num atlas JSON from Resources, builds an FTextFactory from it and the
 * assigned texture, and places the number 17 under this object.
 */
using UnityEngine;

public class TestFText : MonoBehaviour {
	public Texture2D m_texture2d;

	void Start () {
	
	}
	
	void Update () {
	
	}

	FText createFText () {
		Object jtObj = Resources.Load ("json/gate_num");
		FTextFactory factory = new FTextFactory (m_texture2d, jtObj.ToString ());
		FText root = factory.createFTextObjectByInt (17, false, this.gameObject);
		root.transform.localPosition = new Vector3 (0, 0.174f, -0.095f);
		return root;
	}
}
