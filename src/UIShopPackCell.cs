/*
 * Pack offer tile. reset binds a shop entry and shows or hides the tile. Enabling starts a
 * coroutine that fills the current and original prices at the end of the frame. A click opens the
 * buy dialog for the entry.
 */
using UnityEngine;
using System.Collections;
using Data;

public class UIShopPackCell : MonoBehaviour
{
    public UILabel curPriceLabel;
    public UILabel orPriceLabel;
    public Shop shop;
    public Item item;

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
        // StartCoroutine needs an active object, and OnEnable only runs once the object is active.
        StartCoroutine(onReset());
    }

    IEnumerator onReset()
    {
        yield return new WaitForEndOfFrame();
        curPriceLabel.text = shop.nowPrice.ToString();
        orPriceLabel.text = shop.originalPrice.ToString();
    }

    public void onClick()
    {
        UIShopPanel.Instance.showBuyPanel(shop);
    }
}
