/*
 * On click, logs and disables the collider, then Invoke re-enables it by method name two seconds
 * later.
 */
using UnityEngine;

public class TestBoxCollider : MonoBehaviour {
	public BoxCollider m_boxCollider;

	void Start () {
	
	}

	void Update () {
	
	}

	void OnClick () {
		Debug.Log (Random.Range(0f, 1f) + "Click....");
		m_boxCollider.enabled = false;
		Invoke ("boxColliderE", 2);
	}

	void boxColliderE () {
		m_boxCollider.enabled = true;
	}
}
