/*
 * Shows one star-exchange pet offer. The panel passes an entry to init, which works out the pet
 * sprite, the star cost, the lock state and whether the player already owns the pet. Clicking the
 * cell highlights it and un-highlights its siblings. The exchange button checks the lock and the
 * star balance, then sends confirmation through the shared message box to onOK. Once the pet is
 * owned, before or after an exchange, the cell is greyed and its buttons are disabled.
 */
using UnityEngine;
using Data;

public class StarExPetCell : MonoBehaviour {

    public UISprite cellSprite;
    public UIButton exchangeButton;
    public UILabel starNumLabel;
    public UISprite starSprite;
    public GameObject petLight;
    public UISprite petSprite;
    public UISprite m_lock;
    /// <summary>
    /// These sprites are tinted gray by disable to show the offer is used up.
    /// </summary>
    public UISprite[] greys;

    Data.StarExchange starExchange;
    bool hasPet;
    bool isLock;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
	public void init(Data.StarExchange v)
    {
        starExchange = v;
        if (v == null)
        {
            gameObject.SetActive(false);
            return;
        }
        // The offer is locked while its level is at or above the player's map point: levelID 5
        // with mapPoint 5 is locked, and with mapPoint 6 it is unlocked.
        isLock = v.levelID >= Data.Account.player.mapPoint;
        m_lock.gameObject.SetActive(isLock);
		// The pet is found through the instance data, then the level data, then the pet data, and
		// the pet's model number is used as the sprite name.
		PetLevel pl = PetLevelData.get(PetInstanceData.get(v.paramID).petLevelId);
		Pet p = PetData.get(pl.petId);
		gameObject.SetActive(true);
		petSprite.spriteName = p.model.ToString();

		starNumLabel.text = v.num.ToString();
		hasPet = GameService.Instance.PetService.hasPet(p.id);
        if (hasPet)
        {
            disable();
        }
    }

    public void disable()
    {
        // Every UIButton under the cell is switched off, including the exchange and select
        // buttons, so an owned offer no longer reacts.
        UIButton[] btns = GetComponentsInChildren<UIButton>();
        foreach (UIButton btn in btns)
        {
            if (btn != null)
            {
                btn.enabled = false;
            }
        }

        for (int i = 0; i < greys.Length; i++)
        {
            greys[i].color = Color.gray;
        }

        exchangeButton.normalSprite = "anniuan";
        starSprite.spriteName = "xingxing_2";
    }

    public void onExchange()
    {
        if (isLock)
        {
            UIHintView.Instance.Show("通关第"+starExchange.levelID+"关一星关卡解锁！");
            return;
        }

        if (Data.Account.player.star < starExchange.num)
        {
            UIControler.instance.showMsgBox(LangData.get(15));
            return;
        }

        // The message box callbacks are static, so they are set just before the box is shown,
        // replacing whichever cell set them last.
        UIMsgBoxPanel.okEvent = onOK;
        UIMsgBoxPanel.cancelEvent = onCancel;
        // The localized confirmation text is formatted with the star cost and the offer name.
        UIControler.instance.showMsgBox(string.Format(LangData.get(14), starExchange.num, starExchange.name));
    }

    void onOK(object param)
    {
        // exchangePet reports success, and only on success does the cell mark the pet as owned and
        // grey itself out.
        if (starExchange != null && GameService.Instance.StarService.exchangePet(starExchange))
        {
			PetLevel pl = PetLevelData.get(PetInstanceData.get(starExchange.paramID).petLevelId);
			UITopPanel.instance.createFlyPet(pl.petId, petSprite.gameObject);
            hasPet = true;
            disable();
			
			MainGuidance.Instance.Next(MainGuidance.guidance_exchangePet);
			MainGuidance.Instance.saveGuidance();
        }
    }

    void onCancel(object param)
    {
    }

    public void onClick()
    {
        // Owned pets can't be selected, so they keep the look that disable gave them.
        if (hasPet)
        {
            return;
        }

        // Inactive siblings are included so every cell under the same parent is deselected.
        StarExPetCell[] cells = transform.parent.GetComponentsInChildren<StarExPetCell>(true);
        foreach (StarExPetCell cell in cells)
        {
            if (cell != this)
            {
                cell.onUnSelect();
            }
        }
        onSelect();
    }

    public void onSelect()
    {
        petLight.SetActive(true);
        exchangeButton.GetComponent<UISprite>().spriteName = "anniu_2";
        exchangeButton.normalSprite = "anniu_2";
        exchangeButton.hoverSprite = "anniu_2";
        exchangeButton.pressedSprite = "anniu_2";
    }

    public void onUnSelect()
    {
        petLight.SetActive(false);
        // Owned cells keep the button sprites that disable assigned.
        if (!hasPet)
        {
            exchangeButton.GetComponent<UISprite>().spriteName = "anniu_1";
            exchangeButton.normalSprite = "anniu_1";
            exchangeButton.hoverSprite = "anniu_1";
            exchangeButton.pressedSprite = "anniu_1";
        }
    }
}
