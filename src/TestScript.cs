using UnityEngine;

public class TestScript: MonoBehaviour {
	private CameraPathAnimator cpa;

	void Start () {
		// get the CameraPathAnimator component
		cpa = GetComponent<CameraPathAnimator>();
		
		// get the CameraPath component
		CameraPath cp = GetComponent<CameraPath>();
		
		// the event list of the camera path
		CameraPathEventList cpelist = cp.eventList;
		int count = cp.realNumberOfPoints;
		// Clamped to the smaller of the path point count and the event count, so cpelist[i] stays
		// in range.
		if (count > cpelist.realNumberOfPoints) {
			count = cpelist.realNumberOfPoints;
		}
		for (int i = 0; i < count; i ++) {
			CameraPathEvent e = cpelist[i];
			
			// Every event now calls StopCamera on this object, pausing at each point until the
			// button resumes play.
			e.type = CameraPathEvent.Types.Call;
			e.target = gameObject;
			e.methodName = "StopCamera";
		}
	}

	void Update () {
	
	}

	// function call to make the animation pause
	public void StopCamera(){
		cpa.Pause();
	}

	void OnGUI () {
		if (GUI.Button (new Rect (0, 0, 100, 50), "继续")) {
			cpa.Play();
		}
	}
}
