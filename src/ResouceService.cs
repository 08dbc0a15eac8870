/*
 * Holds the arithmetic for the player's gold, rare and gem balances. Each change method rejects a
 * result below zero, notifies GameService with the old value, new value and delta, then saves the
 * player. Gem purchases convert through config ratios. The item-used subscription credits
 * resources for items whose logic grants them.
 */
using UnityEngine;
using Data;
public class ResouceService : IService
{
    public ResouceService()
    {
    }

    public void onRegister()
    {
        GameService.Instance.itemUsedEvent += onItemUsed;
    }

    public void onInit()
    {
    }

    public void onTickSec()
    {
    }

    public void save()
    {
        Account.savePlayer();
    }

    /// <summary>
    /// Zero is a successful no-op that neither notifies nor saves. With 10 gold, changeGold(-15)
    /// returns false and leaves the balance alone.
    /// </summary>
    public bool changeGold(int val)
    {
        if (val == 0)
            return true;

        if (Account.player.gold + val < 0)
            return false;

        int last = Account.player.gold;
        Account.player.gold += val;
        GameService.Instance.onGoldChange(last, Account.player.gold, val);
        save();

        return true;
    }

    public bool changeRare(int val)
    {
        if (val == 0)
            return true;

        if (Account.player.rare + val < 0)
            return false;

        int last = Account.player.rare;
        Account.player.rare += val;
        GameService.Instance.onRareChange(last, Account.player.rare, val);
        save();

        return true;
    }

    public bool changeGem(int val)
    {
        if (val == 0)
            return true;

        if (Account.player.gem + val < 0)
            return false;

        int last = Account.player.gem;
        Account.player.gem += val;
        GameService.Instance.onGemChange(last, Account.player.gem, val);
        save();

        return true;
    }

    //用G点购买金币 返回购得的金币数量
    public int buyGold(string type, int useGem)
    {
        if (useGem <= 0)
            return 0;

        // Checked here so the gem deduction below cannot be refused while gold is still credited.
        if (Account.player.gem < useGem)
            return 0;

        //根据比率算出能兑换的金币数
        int buyGold = (int)Mathf.Ceil(useGem * ConfigData.GEM_TO_GOLD);

        //兑换并扣除G点
        changeGem(-useGem);
        changeGold(buyGold);
        TalkingDataTest.Instance.OnPurchase(type + "-购买金币", buyGold, useGem);

        return buyGold;
    }

    //用G点购买肥料 返回购得的肥料数量
    public int buyRare(string type, int useGem)
    {
        if (useGem <= 0)
            return 0;

        if (Account.player.gem < useGem)
            return 0;

        //根据比率算出能兑换的肥料数
        int buyRare = (int)Mathf.Ceil(useGem * ConfigData.GEM_TO_RARE);

        //兑换并扣除G点
        changeGem(-useGem);
        changeRare(buyRare);
        TalkingDataTest.Instance.OnPurchase(type + "-购买肥料", buyRare, useGem);

        return buyRare;
    }


    //使用道具，检测是否为获得资源的道具，是则玩家进行相应的资源修改
    private void onItemUsed(BagItem bagItem, int useNum)
    {
        Item item = ItemData.get(bagItem.itemId);
        if (item == null)
        {
            return;
        }

        int val = 0;
        switch (item.logic)
        {
            case Constants.ITEM_LOGIC_GOLD://获得金币
                // logicParam is the amount per item, so using 4 items worth 25 each credits 100.
                // An unparseable value gives 0, and the change is then a no-op.
                val = Util.toInt(item.logicParam, 0) * useNum;
                changeGold(val);
                break;
            case Constants.ITEM_LOGIC_RARE://获得肥料
                val = Util.toInt(item.logicParam, 0) * useNum;
                changeRare(val);
                break;
            case Constants.ITEM_LOGIC_GEM://获得G点
                val = Util.toInt(item.logicParam, 0) * useNum;
                changeGem(val);
                break;
        }
    }
}
