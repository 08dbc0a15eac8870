/*
 * A button that loads its UI entry by uiId on Start and opens that system when clicked. The "Sign"
 * entry's button is hidden when isRegDay returns true, and every other entry is always shown.
 */
using UnityEngine;
using Data;

public class UISysBtn : MonoBehaviour {

    public int uiId;
    public UI data;

	// Use this for initialization
	void Start () {
        init(UIData.get(uiId));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    bool canShow(string sysName) {
        if (sysName.Equals("Sign"))
            return !GameService.Instance.SignInService.isRegDay();
		
		return true;
    }

    public void init(UI _data) {
        // A hidden button never stores its data.
        if (!canShow(_data.className)) {
			gameObject.SetActive(false);
            return;
        }
		
        data = _data;
    }

    public void onClick() {
        UIControler.instance.openSystem(data.className, data.popup);
    }

}
