/*
 * One gem recharge offer. reset binds a charge entry and shows or hides the cell, and OnEnable
 * fills in the icon, gem count and price. A click subscribes to the charge result event and starts
 * payment. The matching result adds the item on success, plays the gem effect and unsubscribes.
 */
using UnityEngine;
using Data;

public class UIShopGemCell : MonoBehaviour
{
    public UISprite icon;
    public UILabel gemNumLabel;
    public UILabel priceLabel;

    private Charge charge;
    private Item item;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void reset(Charge _charge)
    {
        charge = _charge;
        if (charge == null)
        {
            item = null;
            gameObject.SetActive(false);
            return;
        }

        item = ItemData.get(charge.itemID);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Unity runs this when the object becomes active, so the labels are filled when reset turns an
    /// inactive cell on.
    /// </summary>
    void OnEnable()
    {
        if (charge == null || item == null)
        {
            return;
        }

        icon.spriteName = "baoshi_" + charge.id;
        gemNumLabel.text = charge.itemCount.ToString();
        priceLabel.text = charge.Price.ToString() + "元";
    }

    public void onClickBtn()
    {
        GameService.Instance.chargeResultEvent += onChargeResult;
        GameService.Instance.ChargeService.doPay(charge.id);
    }

    void onChargeResult(int ret, int id)
    {
        // Results for other charges are ignored, and the handler stays subscribed until its own
        // result arrives.
        if (id != charge.id)
        {
            return;
        }
        if (ret == Constants.CHARGE_OK)
        {
            GameService.Instance.ItemService.addItem(charge.itemID, 1);
            UITopPanel.instance.createFlyGem(charge.PlayCount);
        }
        GameService.Instance.chargeResultEvent -= onChargeResult;
    }
}
