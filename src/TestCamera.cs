/*
 * Moves camera m_camera along world z every frame by an amount scaled by frame time.
 */
using UnityEngine;

public class TestCamera : MonoBehaviour {
	public Camera m_camera;
	const float speed = 2f;
	void Start () {
	}

	void Update () {
		float speed = TestCamera.speed*Time.deltaTime;
		Vector3 p = m_camera.transform.position;
		p = new Vector3(p.x, p.y, p.z + TestCamera.speed * speed);
		m_camera.transform.position = p;
	}
}
