using UnityEngine;

/// <summary>
/// A click on the drag area closes any open item tip.
/// </summary>
public class UIBagDragView : MonoBehaviour {
	public UIBagTip tips;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnClick()
    {
        tips.hide();
    }
}
