/*
 * Hosts the pet and piece exchange lists and the star count. Opening refreshes the count and both
 * lists and plays the position tween forward. Closing plays the tween in reverse and calls
 * closeSelf when it finishes. The star label follows star changes through a game-service event
 * that onInit subscribes to.
 */
using UnityEngine;
using Data;

public class StarExchangePanel : UIBase {

	public StarExPetPanel petPanel;
	public StarExPiecePanel piecePanel;
	public UILabelNum starNumLabel;

    TweenPosition tp;
    EventDelegate ed;

    protected override void onInit()
    {
        ed = new EventDelegate(closeSelf);
        tp = gameObject.GetComponent<TweenPosition>();

        GameService.Instance.starChangeEvent += onStarChangeEvent;
    }

    protected override void onOpen(object param)
    {
        starNumLabel.num = Account.player.star;
        petPanel.reset();
        piecePanel.reset();

        tp.PlayForward();
    }

    protected override void onClose()
    {
        // The close callback is removed so that the next forward play, when the panel reopens,
        // does not close it again.
        tp.RemoveOnFinished(ed);
    }

	public void closeBtnClick()
    {
        tp.AddOnFinished(ed);
        tp.PlayReverse();
	}

	public override void onSystemBtnBackClick()
	{
		closeBtnClick();	
	}

	void Start () {	
	}

	void Update () {
	}

	public void onValueChange()
    {
	}

	void onStarChangeEvent(int preStar, int curStar, int changeVal)
    {
		starNumLabel.num = curStar;
	}
}
