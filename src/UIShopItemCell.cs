/*
 * One shop item tile. reset binds a shop entry and shows or hides the tile. OnEnable fills in the
 * icon, limited tag, discount, bundle count and price. A click opens the buy dialog for the entry.
 */
using UnityEngine;
using Data;

public class UIShopItemCell : MonoBehaviour
{

    public UISprite itemSprite;
    public GameObject limitLabel;
    public UILabel offLabel;
    public UILabel numLable;
    public UILabel orPriceLabel;
    public UILabel priceLabel;

    private Shop shop;
    private Item item;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void reset(Shop _shop)
    {
        shop = _shop;
        if (shop == null)  
        {
            item = null;
            gameObject.SetActive(false);
            return;
        }
        item = ItemData.get(shop.itemID);
        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        onReset();
    }

    void onReset()
    {
        // Unbound tiles are skipped, since OnEnable also runs before reset has bound an entry.
        if (shop == null || item == null)
        {
            return;
        }
        itemSprite.spriteName = shop.iconId.ToString();
        limitLabel.SetActive(shop.isLimited != 0);
        // A discount of 0 hides both the discount label and the original price.
        if (shop.discount == 0)
        {
            offLabel.gameObject.SetActive(false);
            orPriceLabel.gameObject.SetActive(false);
        } else {
            offLabel.gameObject.SetActive(true);
            orPriceLabel.gameObject.SetActive(true);
            offLabel.text = shop.discount.ToString();
            orPriceLabel.text = shop.originalPrice.ToString();
        }

		// The count is shown only for bundles of more than one, for example "x5" when itemCount is
		// 5.
		if (shop.itemCount > 1)
		{
			numLable.gameObject.SetActive(true);
			numLable.text = "x"+shop.itemCount;
		}
		else
		{
	        numLable.gameObject.SetActive(false);
        }
        priceLabel.text = shop.nowPrice.ToString();
    }

    public void onClick()
    {
        UIShopPanel.Instance.showBuyPanel(shop);
    }
}
