using UnityEngine;

/// <summary>
/// A tap on the background, or enabling it, closes any open sign-in tip.
/// </summary>
public class UISignInBackGround : MonoBehaviour {

    public UISignInTips tips;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        tips.hide();
    }
    
    void OnClick()
    {
        tips.hide();
    }
}
