/*
 * Drives a camera along a CameraPath. moveToNextPoint resumes the path animator. onStopAtPoint
 * pauses it and forwards the point id to cameraStopAtPointEvent listeners. An on-screen test
 * button also resumes it.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	public GameObject path;
	public int startPoint;
	public CameraPath cameraPath;
	private CameraPathAnimator cameraPathAnimator;
	public int maxPoint = 2;
	public delegate void CameraStopAtPointEvent(int pointId);
	public event CameraStopAtPointEvent cameraStopAtPointEvent;
	
	
	void Start () {
		// Both components are read from the path object, which must carry them before Play or
		// Pause is called.
		cameraPath = path.GetComponent<CameraPath>();
		cameraPathAnimator = path.GetComponent<CameraPathAnimator>();
	}
		
	void Update () {
	}
	
	void OnGUI () {
		if (GUI.Button(new Rect(0, 0, 100, 100), "test")) {
			moveToNextPoint();
		}
	}
	
	public void onStopAtPoint(int pointId)
	{
		Debug.Log("onStopAtPoint: " + pointId);
		cameraPathAnimator.Pause();
		if (cameraStopAtPointEvent != null) {
			cameraStopAtPointEvent(pointId);
		}
	}
	
	public void setStartPoint(int pointId)
	{
	}	
	
	public void moveToNextPoint()
	{
		cameraPathAnimator.Play();
	}	
}
