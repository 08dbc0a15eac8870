/*
 * Runs the egg-hatching screen: buying a hatch with gold or gems, then an animation chain that
 * reveals what the purchase added. While the screen is open, event handlers record the latest new
 * pet, pet turned to pieces and added item. startAnimation disables both buy buttons, opens the
 * egg and clones hidden pet and item panels. When the halo passes its mark, onNeedShow picks the
 * reward to reveal. The public callbacks then move the clones along until onEggClosed re-enables
 * buying and clears all recorded state.
 */
using UnityEngine;
using Data;

public class UIEggPanel : UIBase
{

    /// <summary>
    /// This is set in onOpen and cleared in onClose; UIEggPetPanel reaches the panel through it.
    /// </summary>
    public static UIEggPanel instance;

    public UILabel goldLabel;
    public UILabel gemLabel;
    public UILabel goldPriceLabel;
    public UILabel gemPriceLabel;
    public UISprite bagBtnSprite;
    public UISprite petBtnSprite;
    public UIButton goldBtn;
    public UIButton gemBtn;

    public UIEgg eggScene;
    public GameObject eggPetPanelPrefab;
    public GameObject eggItemPanelPrefab;
    public GameObject bagPanel;
    public GameObject shopPanel;

    private UIEggPetPanel eggPetPanel;
    private UIEggItemPanel eggItemPanel;

    /// <summary>
    /// These hold the rewards recorded between clearAnimation calls; a later event of the same kind
    /// replaces the earlier one.
    /// </summary>
    private MyPet aMyPet;
    private PetInstance aToPiecesPi;
    private BagItem aBagItem;
    private int aBagItemAddNum;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The egg hides whenever the shop is shown and reappears once neither the bag nor the shop
        // is shown.
        if (eggScene.gameObject.activeSelf)
        {
            if (shopPanel.activeSelf)
            {
                eggScene.hide();
            }
        }
        else
        {
            if (!bagPanel.activeSelf && !shopPanel.activeSelf)
            {
                eggScene.show();
            }
        }
    }

    public void onBagShow()
    {
        eggScene.gameObject.SetActive(false);
    }

    protected override void onInit()
    {
		// These are added once in onInit as lambdas, so unlike the events in onOpen they stay
		// subscribed after the panel closes.
		GameService.Instance.goldChangeEvent += ((int preGold, int curGold, int changeVal) => {
			goldLabel.text = curGold.ToString();
		});
		
		GameService.Instance.gemChangeEvent += ((int preGem, int curGem, int changeVal) => {
			gemLabel.text = curGem.ToString();
		});

        goldPriceLabel.text = ConfigData.BUY_PET_PRICE.ToString();
        gemPriceLabel.text = ConfigData.BUY_PET_PRICE_2.ToString();
    }

    protected override void onOpen(object param)
    {
        instance = this;
        // Clearing first stops leftovers from an unfinished animation from carrying into this
        // visit.
        clearAnimation();

        MapControler.instance.hideScene();
        eggScene.show();

        GameService.Instance.petAddNewEvent += onPetAddNew;
        GameService.Instance.petToPiecesEvent += onPetToPieces;
        GameService.Instance.itemAddedEvent += onItemAdded;

        goldLabel.text = Account.player.gold.ToString();
		gemLabel.text = Account.player.gem.ToString();
    }

    protected override void onClose()
    {
        GameService.Instance.petAddNewEvent -= onPetAddNew;
        GameService.Instance.petToPiecesEvent -= onPetToPieces;
        GameService.Instance.itemAddedEvent -= onItemAdded;

        MapControler.instance.showScene();
        eggScene.hide();

        instance = null;
    }

    public void goldBuyClick()
    {
        // With too little gold, the player is offered the option of covering the shortfall in
        // gems.
        if (Account.player.gold - ConfigData.BUY_PET_PRICE < 0)
        {
            // Shortfall turned into gems, e.g. gold 300, price 500, rate 100 gives 2 gems; the rate is
            // a float, so the division keeps the fraction that Ceil rounds up.
            int gem = (int)Mathf.Ceil(((Account.player.gold - ConfigData.BUY_PET_PRICE) / -ConfigData.GEM_TO_GOLD));
			UIMsgBoxPanel.okEvent = onGoldOk;
			UIMsgBoxPanel.cancelEvent = onGoldCancel;
			UIMsgBoxPanel.upper = true;
			UIControler.instance.showMsgBox(string.Format(LangData.get(11), gem));
        }
        else
        {
            // If goldEgg fails, a plain error box is shown and the buttons stay enabled.
            if (GameService.Instance.EggService.goldEgg())
            {
                startAnimation();
            }
            else
            {
				UIControler.instance.showMsgBox("error");
            }
        }
    }

    void onGoldOk(object param)
    {
        // The gem count is recomputed from the current gold with the same rounding rather than
        // carried over from the prompt.
        int gem = (int)Mathf.Ceil((Account.player.gold - ConfigData.BUY_PET_PRICE) / -ConfigData.GEM_TO_GOLD);
        if (Account.player.gem < gem)
        {
			UIMsgBoxPanel.okEvent = this.onBuyGems;
			UIMsgBoxPanel.upper = true;
			UIControler.instance.showMsgBox(LangData.get(7));
        }
        else
        {
			// Gold is bought with those gems first, and then the gold hatch runs.
			GameService.Instance.ResouceService.buyGold("砸蛋", gem);
            
            if (GameService.Instance.EggService.goldEgg())
            {
                startAnimation();
            }
            else
            {
				UIControler.instance.showMsgBox("error");
            }
        }
    }

    void onGoldCancel(object param)
    {
    }
	
	private void onBuyGems(object param) {
		UIControler.instance.gotoBuyGem();
	}

    public void gemBuyClick()
    {
        if (Account.player.gem < ConfigData.BUY_PET_PRICE_2)
        {
			UIMsgBoxPanel.okEvent = this.onBuyGems;
			UIMsgBoxPanel.upper = true;
			UIControler.instance.showMsgBox(LangData.get(7));
        }
        else
        {
            if (GameService.Instance.EggService.gemEgg())
            {
                startAnimation();
            }
            else
            {
				UIControler.instance.showMsgBox("error");
            }
        }
    }

    public void onEggShow()
    {
        GameService.Instance.EggService.goldEgg();
    }

    void onPetAddNew(MyPet myPet)
    {
        Debug.Log("onPetAddNew:" + myPet.petLevelId);
        aMyPet = myPet;
    }

    void onPetToPieces(PetInstance pi)
    {
        Debug.Log("onPetToPieces:" + pi.id);
        aToPiecesPi = pi;
    }

    /// <summary>
    /// Unknown item ids are skipped as well. Otherwise the bag item and its added count are kept
    /// for the item reveal.
    /// </summary>
    void onItemAdded(BagItem bagItem, int addNum)
    {
        Item item = ItemData.get(bagItem.itemId);
        // Normal items that use themselves at once are not shown as a hatched reward.
        if (item == null || (item.type == Constants.ITEM_TYPE_NORMAL && item.autoUse))
        {
            Debug.Log("onItemAdded: the item can't show" + bagItem.itemId);
            return;
        }
        Debug.Log("onItemAdded:" + bagItem.itemId);
        aBagItem = bagItem;
        aBagItemAddNum = addNum;
    }

    /// <summary>
    /// This also destroys any cloned pet or item panel left from the last hatch and re-enables both
    /// buttons.
    /// </summary>
    void clearAnimation()
    {
        aMyPet = null;
        aToPiecesPi = null;
        aBagItem = null;
        aBagItemAddNum = 0;
        goldBtn.isEnabled = true;
        gemBtn.isEnabled = true;
        if (eggPetPanel != null)
        {
            eggPetPanel.clear();
            eggPetPanel = null;
        }
        if (eggItemPanel != null)
        {
            eggItemPanel.clear();
            eggItemPanel = null;
        }
    }

    /// <summary>
    /// The buttons stay disabled until onEggClosed. Each clone goes under its prefab's parent with
    /// the prefab's local position and scale, and stays inactive until a show call.
    /// </summary>
    void startAnimation()
    {
        goldBtn.isEnabled = false;
        gemBtn.isEnabled = false;
        eggScene.openEgg();
        GameObject petGo = GameObject.Instantiate(eggPetPanelPrefab) as GameObject;
        petGo.transform.parent = eggPetPanelPrefab.transform.parent;
        petGo.transform.localPosition = eggPetPanelPrefab.transform.localPosition;
        petGo.transform.localScale = eggPetPanelPrefab.transform.localScale;
        eggPetPanel = petGo.GetComponent<UIEggPetPanel>();
        petGo.SetActive(false);

        GameObject itemGo = GameObject.Instantiate(eggItemPanelPrefab) as GameObject;
        itemGo.transform.parent = eggItemPanelPrefab.transform.parent;
        itemGo.transform.localPosition = eggItemPanelPrefab.transform.localPosition;
        itemGo.transform.localScale = eggItemPanelPrefab.transform.localScale;
        eggItemPanel = itemGo.GetComponent<UIEggItemPanel>();
        itemGo.SetActive(false);

        SoundManager.instance.Play("open_egg", MapControler.instance.mapCamera.realCamera.transform);
    }

    /// <summary>
    /// The order of priority is a new pet, then a pet turned to pieces, then an item. With none
    /// recorded, the egg closes straight away.
    /// </summary>
    public void onNeedShow()
    {
        eggScene.onShowed();

        if (aMyPet != null)
        {
            beginPetAnimation();
        }
        else if (aToPiecesPi != null)
        {
            beginPiecesAnimation();
        }
        else if (aBagItem != null)
        {
            beginItemAnimation();
        }
        else
        {
            eggScene.closeEgg();
        }
    }

    void beginPetAnimation()
    {
        Debug.Log("beginPetAnimation");
        eggPetPanel.showPet(aMyPet.petLevelId, aMyPet.petStarId, true);
    }

    void beginPiecesAnimation()
    {
        Debug.Log("beginPiecesAnimation");
        eggPetPanel.showPet(aToPiecesPi.petLevelId, aToPiecesPi.petStarId, false);
    }

    void beginItemAnimation()
    {
        Debug.Log("beginItemAnimation");
        eggItemPanel.showItem(aBagItem.itemId, aBagItemAddNum);
    }

    public void onPetMoveFinished()
    {
        eggPetPanel.moveToPetIcon();
    }

    /// <summary>
    /// The pieces path continues into the item reveal using the recorded bag item and count.
    /// </summary>
    public void onEffectOver()
    {
        eggPetPanel.clear();
        eggItemPanel.showItem(aBagItem.itemId, aBagItemAddNum);
    }

    public void onItemMoveFinished()
    {
        eggItemPanel.moveToBagIcon();
    }

    /// <summary>
    /// The pet path ends here: the clone is destroyed and the egg closes, which leads to
    /// onEggClosed.
    /// </summary>
    public void onPetIntoBag()
    {
        eggPetPanel.clear();
        eggScene.closeEgg();
    }

    /// <summary>
    /// The item path ends the same way, with the item clone destroyed and the egg closed.
    /// </summary>
    public void onItemIntoBag()
    {
        eggItemPanel.clear();
        eggScene.closeEgg();
    }

    public void onEggClosed()
    {
        Debug.Log("onEggClosed");
        goldBtn.isEnabled = true;
        gemBtn.isEnabled = true;
        clearAnimation();
    }

    public override void onSystemBtnBackClick()
    {
        gotoMain();
    }

}
