/*
 * Purchase dialog for one chargeable item. OpenView fills the icon, name and price from charge
 * data and opens the panel. onBuyItem starts payment, and onChargeResult grants one unit of the
 * item when payment succeeds.
 */
using UnityEngine;

public class BuyItemView : BFUIPanel
{
	public UISprite m_spItem;
	public UILabel m_lblName;
	public UILabel m_lblPrice;
	
	private Data.Charge m_charge;

    /// <summary>
    /// Left empty so the panel opens only through OpenView, which calls base.Open after its fields
    /// are filled.
    /// </summary>
    public override void Open()
    {
    }

    /// <summary>
    /// 打开购买道具界面
    /// </summary>
    /// <param name="chargeId"></param>
    public void OpenView(int chargeId)
	{
		if(GameControler.Instance.succPanel.IsOpen)
		{
			return;
		}

        if(GameControler.Instance.failPanel.IsOpen)
		{
			return;
		}
		
		// An unknown chargeId leaves the panel closed, but m_charge is still overwritten with
		// null.
		m_charge = Data.ChargeData.get(chargeId);
		if(m_charge == null)
		{
			return;
		}
		
		m_spItem.spriteName = "" + m_charge.iconId;
		m_lblPrice.text = m_charge.Price + "元";
		m_lblName.text = Data.ItemData.get(m_charge.itemID).name;
		
		base.Open();
	}

    /// <summary>
    /// 道具购买触发方法
    /// </summary>
    public void onBuyItem()
    {
        if (m_charge == null)
        {
            return;
        }

        // The handler is added on each buy and removed only when a result carrying this charge's
        // id arrives, whether or not it succeeded.
        GameService.Instance.chargeResultEvent += onChargeResult;
        GameService.Instance.ChargeService.doPay(m_charge.id);
    }


    void onChargeResult(int ret, int id)
	{
		if(m_charge == null)
		{
			return;
		}
        if (id != m_charge.id)
		{
			return;
		}
		if(ret == Constants.CHARGE_OK)
		{
			GameService.Instance.ItemService.addItem(m_charge.itemID, 1);
			Close();
		}
		GameService.Instance.chargeResultEvent -= onChargeResult;
	}
}
