/*
 * Logs EasyTouch swipe start, swipe and swipe end events. It subscribes in OnEnable and
 * unsubscribes in OnDisable, so a disabled or destroyed object stops receiving these static event
 * callbacks.
 */
using UnityEngine;

public class TestEasyTouch : MonoBehaviour {
	
	void Start () {
	
	}

	void OnEnable(){
		EasyTouch.On_Swipe += onDrag;
		EasyTouch.On_SwipeEnd += onDragEnd;
		EasyTouch.On_SwipeStart += onDragStart;
	}

	void onSwipetStart(Gesture gesture) {
		Debug.Log (Random.Range(0f, 1f) + "... onSwipetStart");
	}

	void onTouchStart (Gesture gesture) {
		Debug.Log (Random.Range(0f, 1f) + "... onTouchStart");
	}
	
	void OnDisable(){
		// Removing a handler that was never added leaves a C# event unchanged.
		EasyTouch.On_TouchStart -= onTouchStart;
		EasyTouch.On_Swipe -= onDrag;
		EasyTouch.On_SwipeEnd -= onDragEnd;
		EasyTouch.On_SwipeStart -= onDragStart;
	}

	void onDragStart (Gesture gesture) {
		Debug.Log (Random.Range(0f, 1f) + "... onDragStart");
	}

	void onDragEnd (Gesture gesture) {
		Debug.Log (Random.Range(0f, 1f) + "... onDragEnd");
	}

	void onDrag(Gesture gesture) {
		Debug.Log (Random.Range(0f, 1f) + "... onDrag");
	}

	void Update () {
	
	}
}
