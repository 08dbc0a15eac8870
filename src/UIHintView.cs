/*
 * Lazily builds a hint popup from the "UIControl/Control-Hint" resource, parenting it under
 * UITopPanel when one exists. Show stores the message and showView displays it over the
 * UIControler dark panel, but only once Start has run, so a Show made before Start is replayed
 * from Start. Touch-to-close is attached 0.1 seconds after showing. Close unsubscribes, hides the
 * popup, clears the message and resets the dark panel.
 */
using UnityEngine;

public class UIHintView : MonoBehaviour {
	
	private static UIHintView instance;
	public UILabel txtMessage;
	private bool isStart;
	private string message;

	public static UIHintView Instance{
		get{
			// Unity's == also reports a destroyed object as null, so a destroyed popup is rebuilt
			// here.
			if(instance == null){
				instance = getUIHint();
			}
			return instance;
		}
	}

	private static UIHintView getUIHint(){
		Object obj = Resources.Load ("UIControl/Control-Hint");

		GameObject go = Object.Instantiate (obj) as GameObject;
		go.name = "UIHintView";
		if(UITopPanel.instance!=null){
			go.transform.parent = UITopPanel.instance.transform;
		}
		go.transform.localScale = new Vector3 (1, 1, 1);
		UIHintView uiHint = go.GetComponent<UIHintView> ();
		return uiHint;
	}

	void Start () {
		isStart = true;
		showView();
	}

	void Update () {
	
	}

	public void Show(string message){
		this.message = message;
		showView();
	}

	void onTouch(){
		EasyTouch.On_TouchDown += new EasyTouch.TouchDownHandler(Close);
	}

	public void Close(Gesture gesture){
		EasyTouch.On_TouchDown -= new EasyTouch.TouchDownHandler(Close);
		this.gameObject.SetActive (false);
		message = null;
		if(UIControler.instance != null){
			UIControler.instance.resetDarkPanel();
		}
	}
	
	private void showView(){
		if(!isStart || message == null){
			return;
		}
		txtMessage.text = message;
		// Without a dark panel the hint is closed at once rather than shown without a backdrop.
		if(UIControler.instance == null || UIControler.instance.darkPanel == null){
			Close(null);
			return;
		}
		UIControler.instance.darkPanel.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		Invoke ("onTouch", 0.1f);
	}

}
