/*
 * One reward slot. reset shows the item icon and count, or hides the slot when given null.
 * flyToBag sends the reward icon to the bag.
 */
using UnityEngine;
using Data;

public class UISignInItem : MonoBehaviour {

    public UISprite itemSprite;
    public UILabel numLabel;

    private BagItem it;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void reset(BagItem _it)
    {
        it = _it;
        if (it == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        Item item = ItemData.get(it.itemId);
        itemSprite.spriteName = item.iconId.ToString();
        numLabel.text = "x" + it.itemNum.ToString();
    }

    public void flyToBag()
    {
        if (it == null)
        {
            return;
        }
        int n = 1;
        // Special items fly as a single icon, and other items fly as their count, so itemNum 3
        // flies 3.
        if (UITopPanel.item_specials.indexOf(it.itemId) == -1)
        {
            n = it.itemNum;
        }
        UITopPanel.instance.createFlyItemToBag(it.itemId, n, itemSprite.gameObject);
    }
}
