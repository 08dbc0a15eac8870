/*
 * Shows a message box whose callbacks and parameter come from static fields that callers set
 * before opening it. onClose resets them all, so they must be set again for each opening.
 */
using UnityEngine;

public class UIMsgBoxPanel : UIBase {
	public GameObject ok;
	public GameObject cancel;
	public UILabel text;
	
	public delegate void MsgBoxOKEvent(object param);
	public static MsgBoxOKEvent okEvent = null;

	public delegate void MsgBoxCancelEvent(object param);
	public static MsgBoxCancelEvent cancelEvent = null;
	public static object eventParam = null;

	public static bool upper = false;

	void Start () {
	}
	
	void Update () {
	}

	protected override void onInit() {
	}
	
	protected override void onOpen(object param) {
		this.text.text = param + string.Empty;
		// Without an OK handler the box is a plain notice, and both buttons are hidden.
		if(okEvent == null) {
			ok.SetActive(false);
			cancel.SetActive(false);
		} else {
			ok.SetActive(true);
			cancel.SetActive(true);
		}
		Vector3 pos = this.transform.localPosition;
		if(upper) {
			pos.y = 280;
		}else {
			pos.y = 80;
		}
		this.transform.localPosition = pos;
	}
	
	protected override void onClose() {
		okEvent = null;
		cancelEvent = null;
		eventParam = null;
		upper = false;
	}

	public void onOK() {
		// The handler and parameter are read before closing, because onClose clears these statics
		// and closing may run it.
		MsgBoxOKEvent handler = okEvent;
		object param = eventParam;
		closeSelf();
		if(handler != null) {
			handler(param);
		}
	}

	public void onCancel() {
		MsgBoxCancelEvent handler = cancelEvent;
		object param = eventParam;
		closeSelf();
		if(handler != null) {
			handler(param);
		}
	}

	public override void onSystemBtnBackClick ()
	{
		onCancel();
	}
}
