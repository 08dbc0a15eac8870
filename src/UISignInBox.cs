/*
 * A big sign-in reward box. reset compares the box's required day with the player's current day.
 * It then shows either a locked box with the days left or a reached box, swapping the label text,
 * colour, lock and gift sprites. Clicking the gift opens the reward tips for this box.
 */
using UnityEngine;
using Data;

public class UISignInBox : MonoBehaviour {

    public UILabel infoLabel;
    public UISprite giftSprite;
    public UISprite lockSprite;
    public UISprite shadowSprite;
    public string giftName1;
    public string giftName2;
    public UISignInTips tips;

    public Signin signin;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void reset(Signin si, int day)
    {
        signin = si;

        if (si == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        // Box still ahead: si.day 7 with day 3 formats the message with 4 days left.
        if (si.day > day)
        {
            string info = LangData.get(17);
            infoLabel.text = string.Format(info, (si.day - day));
            infoLabel.color = new Color(27f / 255, 57f / 255, 94f / 255);

            lockSprite.gameObject.SetActive(true);
            giftSprite.spriteName = giftName2;
            shadowSprite.spriteName = "touying_2.png";
            // The button state sprites are set as well, otherwise hover or press would bring back
            // the previous gift sprite.
            UIButton btn = giftSprite.GetComponent<UIButton>();
            btn.normalSprite = giftName2;
            btn.hoverSprite = giftName2;
            btn.pressedSprite = giftName2;
        }
        else
        {
            infoLabel.text = LangData.get(18);
            infoLabel.color = new Color(193f/255, 19f / 255, 31f / 255);

            lockSprite.gameObject.SetActive(false);
            giftSprite.spriteName = giftName1;
            shadowSprite.spriteName = "touying_1.png";
            UIButton btn = giftSprite.GetComponent<UIButton>();
            btn.normalSprite = giftName1;
            btn.hoverSprite = giftName1;
            btn.pressedSprite = giftName1;
        }
    }

    public void onGiftClick()
    {
        // The tips popup hides itself when this box has no signin.
        tips.show(this);
    }
}
