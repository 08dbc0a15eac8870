/*
 * Buy dialog for one shop entry. show plays the slide-in tween and, at the end of the frame,
 * resets the quantity to 1 and fills the labels. The minus and plus buttons update the quantity
 * and the total price. On a successful purchase the item flies to the bag and the dialog closes
 * after a delay that grows with the amount. On failure the dialog closes and offers to open the
 * gem panel.
 */
using UnityEngine;
using System.Collections;
using Data;

public class UIShopBuyPanel : UIBaseChild
{
    public GameObject view;
    public UISprite itemSprite;
    public UILabel numLabel;
    public UILabel nameLabel;
    public UILabel priceLabel;
    public UIButton btnBuy;

    private Shop shop;
    private Item item;
	private int currentNum;

    // Use this for initialization
    void Start()
    {
        view.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void show(Shop _shop)
    {
        shop = _shop;
        item = ItemData.get(shop.itemID);

        TweenPosition tp = view.GetComponent<TweenPosition>();
        tp.ResetToBeginning();
        tp.PlayForward();
        view.SetActive(true);
        StartCoroutine(onShow());
    }

    public bool isViewActive()
    {
        return view.activeSelf;
    }

    private IEnumerator onShow()
    {
        yield return new WaitForEndOfFrame();
        btnBuy.isEnabled = true;
        nameLabel.text = shop.name;
        itemSprite.spriteName = shop.iconId.ToString();
        currentNum = 1;
        onNumChange();
    }

    private void onNumChange()
    {
        numLabel.text = currentNum.ToString();
        // The total is quantity times the current price, for example 3 × 20 = 60.
        priceLabel.text = (currentNum * shop.nowPrice).ToString();
    }

    public void onReduce()
    {
        // The quantity never drops below 1.
        if (currentNum > 1)
        {
            currentNum--;
        }
        onNumChange();
    }

    public void onIncrease()
    {
        currentNum++;
        onNumChange();
    }

    public void onClose()
    {
        view.SetActive(false);
    }

	private IEnumerator waitAndClose(float n)
	{
		// The delay grows with the fly count: n = 10 waits 0.1 × 10 + 0.1 = 1.1 seconds.
		yield return new WaitForSeconds(0.1f * n + 0.1f);
		onClose();
	}

    public void onBuy()
    {
        // The button is disabled at once so a second tap can't buy again, and onShow enables it
        // the next time the dialog opens.
        btnBuy.isEnabled = false;
        if (GameService.Instance.ShopService.buy(shop.id, currentNum))
        {
			int flyNum=currentNum;
			// Items in the special list fly as the bought quantity; other items fly as quantity
			// times the entry's item count, for example 2 × 5 = 10.
			if(UITopPanel.item_specials.indexOf(item.id) == -1)
			{
				flyNum *= shop.itemCount;
			}
			UITopPanel.instance.createFlyItemToBag(item.id, flyNum, itemSprite.gameObject);

			StartCoroutine(waitAndClose(flyNum));
        }
        else
        {
            onClose();
            UIMsgBoxPanel.okEvent = onOk;
            UIMsgBoxPanel.cancelEvent = onCancel;
            UIControler.instance.showMsgBox("宝石不够哦~ 是否充值？");
        }
    }
	
	void onOk(object param)
	{
		UIShopPanel.Instance.showGemPanel ();
	}
	
	void onCancel(object param)
	{
		
	}
}
