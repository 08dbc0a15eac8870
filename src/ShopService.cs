/*
 * Sells shop entries for gems, crediting the items first and charging only if ItemService accepts
 * them.
 */
using UnityEngine;
using Data;

public class ShopService : IService
{
    public ShopService()
    {
    }

    public void onRegister()
    {
    }

    public void onInit()
    {
    }

    public void onTickSec()
    {
    }

    public void save()
    {
    }

    public bool buy(int shopId, int num)
    {
        if (shopId == 0 || num <= 0)
            return false;

        Shop shop = ShopData.get(shopId);
        if (shop == null)
            return false;

        // Price and count scale with num: an entry priced 20 with itemCount 5, bought 3 times,
        // costs 60 gems and gives 15 items.
        int needGem = shop.nowPrice * num;
        if (Account.player.gem < needGem)
            return false;

        int itemCount = shop.itemCount * num;
        if (GameService.Instance.ItemService.addItem(shop.itemID, itemCount))
        {
            GameService.Instance.ResouceService.changeGem(-needGem);
            TalkingDataTest.Instance.OnPurchase("购买道具-" + ItemData.get(shop.itemID).name, itemCount, needGem);
            return true;
        }
        return false;
    }


}
