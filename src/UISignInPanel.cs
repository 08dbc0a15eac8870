/*
 * Daily sign-in dialog. onInit caches the fade tween and every item slot and reward box, and
 * opening refreshes them and fades in. reset shows the sign-in button or the close buttons,
 * depending on whether signing in is possible now. It then fills the slots with today's rewards
 * and fills the boxes from the first-loop or later-loop list. Signing in flies the rewards to the
 * bag and refreshes the dialog a second later.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;

public class UISignInPanel : UIBase {

    public GameObject getItSprite;
    public GameObject closeSprite1;
    public GameObject closeSprite2;
    public UILabel infoLabel;
    public UILabel signMsg;

    UISignInItem[] items;
    UISignInBox[] boxs;
    TweenAlpha ta;

    EventDelegate ed;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    protected override void onInit()
    {
        ed = new EventDelegate(closeSelf);
        ta = gameObject.GetComponent<TweenAlpha>();
        
        // Inactive children are included so slots and boxes hidden by reset are still found.
        items = GetComponentsInChildren<UISignInItem>(true);
        boxs = GetComponentsInChildren<UISignInBox>(true);
    }

    protected override void onOpen(object param)
    {
        reset();
        ta.PlayForward();
    }

    protected override void onClose()
    {
        // The close callback is removed so that a later forward fade doesn't close the panel.
        ta.RemoveOnFinished(ed);
    }

    public void closeBtnClick()
    {
        ta.AddOnFinished(ed);
        ta.PlayReverse();
    }

    public override void onSystemBtnBackClick()
    {
        closeBtnClick();
    }

    void reset()
    {
        if (GameService.Instance.SignInService.canSignInNow())
        {
            getItSprite.SetActive(true);
            closeSprite1.SetActive(false);
            closeSprite2.SetActive(false);
            signMsg.text = "今日签到获得";
        }
        else
        {
            getItSprite.SetActive(false);
            closeSprite1.SetActive(true);
            closeSprite2.SetActive(true);
            signMsg.text = "明日签到获得";
        }

        List<BagItem> l = GameService.Instance.SignInService.getTodayItems();
        for (int i = 0; i < items.Length; i++)
        {
            BagItem bi = null;
            if (i < l.Count)
            {
                bi = l[i];
            }
            items[i].reset(bi);
        }

        Signin cur = GameService.Instance.SignInService.getTodaySignin();
        // Day stays 0 when there is no signin for today, so every box with a later required day
        // shows as still ahead.
        int day = 0;
        if (cur != null)
        {
            day = cur.day;
        }
        List<Signin> ls = null;
        // With no signin for today, or during the first loop, the boxes use the first-loop list;
        // otherwise they use the later-loop list.
        if (cur == null || cur.loop == Constants.SIGN_LOOP_FIRST)
        {
            ls = SigninData.firstBigs;
        }
        else
        {
            ls = SigninData.otherBigs;
        }
        for (int i = 0; i < boxs.Length; i++)
        {
            Signin si = null;
            if (i < ls.Count)
            {
                si = ls[i];
            }
            boxs[i].reset(si, day);
        }
        // The label shows the current day minus one, for example day 5 shows 4.
        infoLabel.text = (day - 1).ToString();
    }

    public void onClickSignIn()
    {
        GameService.Instance.SignInService.signIn();
        for (int i = 0; i < items.Length; i++)
        {
            items[i].flyToBag();
        }
        // Invoke finds the method by its name, so renaming reset breaks this delayed refresh.
        Invoke("reset", 1);
    }
}
