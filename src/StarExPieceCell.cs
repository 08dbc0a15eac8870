/*
 * Shows one star-exchange item offer, with the same lock and star checks as the pet cell. The
 * exchange can be repeated: each confirmed exchange takes one piece, sends an item icon flying to
 * the bag and leaves the cell enabled.
 */
using UnityEngine;
using System.Collections;
using Data;

public class StarExPieceCell : MonoBehaviour {
	
	public UILabel starNumLabel;
	public UISprite itemSprite;
	public Data.StarExchange starExchange;
    public UISprite m_lock;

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
        // The lock rule matches the pet cell: a levelID at or above mapPoint keeps the offer
        // locked.
        isLock = v.levelID >= Data.Account.player.mapPoint;
        m_lock.gameObject.SetActive(isLock);
        Item item = ItemData.get(v.paramID);
        gameObject.SetActive(true);
        itemSprite.spriteName = item.iconId.ToString();
        starNumLabel.text = v.num.ToString();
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
		
		// The static message box callbacks are overwritten each time a cell asks for confirmation.
		UIMsgBoxPanel.okEvent = onOK;
		UIMsgBoxPanel.cancelEvent = onCancel;
		UIControler.instance.showMsgBox(string.Format(LangData.get(14), starExchange.num, starExchange.name));
	}
	
	void onOK(object param)
    {
		// The count of 1 means each confirmation exchanges a single piece for starExchange.num
		// stars.
		if (starExchange != null && GameService.Instance.StarService.exchangePiece(starExchange, 1))
        {
			StartCoroutine(showOK());
		}
	}

    System.Collections.IEnumerator showOK()
    {
        yield return new WaitForEndOfFrame();
        // The item is looked up from paramID so that the flying icon matches the item that was
        // exchanged.
        Item item = ItemData.get(starExchange.paramID);
        UITopPanel.instance.createFlyItemToBag(item.id, 1, itemSprite.gameObject);
    }
	
	void onCancel(object param)
    {
	}
}
