/*
 * Keeps the player's bag in Account.items. addItem checks the input and stacks counts onto one
 * BagItem per item id. useItem deducts counts and removes stacks that reach zero, and both persist
 * through Account.saveBagItems and notify GameService. Items whose data has autoUse are consumed
 * right after being added. The onRegister subscription reacts to used items whose logic grants
 * other items, either one weighted random entry or a fixed list; this re-enters addItem and can
 * chain further auto-use.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class ItemService : IService
{
    public ItemService()
    {
    }

    public void onRegister()
    {
        GameService.Instance.itemUsedEvent += this.onItemUsed;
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

    /// <summary>
    /// Fails for counts of zero or less and for ids absent from ItemData.datas. Otherwise a new
    /// stack is created only when none exists, so adding 3 of an id that already has a stack of 2
    /// gives 5 rather than a second entry.
    /// </summary>
    public bool addItem(int itemId, int itemNum)
    {
        if (itemNum <= 0)
            return false;

        if (!ItemData.datas.ContainsKey(itemId))
            return false;


        BagItem item = findByItemId(itemId);
        if (item == null)
        {
            item = new BagItem();
            item.itemId = itemId;
            item.itemNum = itemNum;
            Account.addBagItem(item);
            Account.saveBagItems();
        }
        else
        {
            item.itemNum += itemNum;
            Account.saveBagItems();
        }

        GameService.Instance.onItemAdded(item, itemNum);
        // Runs after the added notification, so listeners see the stack before an autoUse item
        // consumes its whole count through useItem.
        autoUse(item);

        return true;
    }

    private void autoUse(BagItem item)
    {
        Item data = ItemData.get(item.itemId);
        if (data.autoUse)
        {
            useItem(item, item.itemNum);
        }
    }

    public bool useItemByItemId(int itemId, int num)
    {
        return useItem(findByItemId(itemId), num);
    }

    public bool useItem(int id, int num)
    {
        Debug.Log("useItem:" + id);
        return useItem(Account.items[id], num);
    }

    /// <summary>
    /// Requires a non-null item and a count from 1 up to itemNum. The count is reduced before the
    /// used notification, so handlers see the remaining amount, and a stack that reaches zero is
    /// removed from Account.items by its id.
    /// </summary>
    public bool useItem(BagItem item, int num)
    {
        if (item == null || num <= 0)
            return false;

        if (item.itemNum < num)
            return false;

        item.itemNum -= num;

        GameService.Instance.onItemUsed(item, num);

        if (item.itemNum > 0)
        {
            Account.saveBagItems();
        }
        else
        {
            Account.items.Remove(item.id);
            Account.saveBagItems();

            GameService.Instance.onItemDeleted(item);
        }
        TalkingDataTest.Instance.OnUse("使用背包道具:" + ItemData.get(item.itemId).name, num);
        return true;
    }

    public BagItem findByItemId(int itemId)
    {
        foreach (BagItem item in Account.items.Values)
        {
            if (item.itemId == itemId)
            {
                return item;
            }
        }
        return null;
    }

    private void onItemUsed(BagItem bagItem, int useNum)
    {
        Item item = ItemData.get(bagItem.itemId);
        if (item == null)
        {
            return;
        }

        // Repeats the item's logic once per unit used, so using 3 of a random-pack item performs 3
        // separate draws.
        while (useNum > 0)
        {
            switch (item.logic)
            {
                case Constants.ITEM_LOGIC_RAND_ITEM://6：随机获得道具
                    toRandItems(item);
                    break;
                case Constants.ITEM_LOGIC_DESIGNATED_ITEM://7：指定获得道具
                    toDesignatedItems(item);
                    break;
            }
            useNum--;
        }
    }

    /// <summary>
    /// logicParam holds entries split by SP_1, and each entry is split by SP_2 into id, count and
    /// weight. With weights 3, 5 and 2 the total is 10; a draw of 4 passes the running sum of 3,
    /// stops at 8 and grants the second entry.
    /// </summary>
    private void toRandItems(Item itemData)
    {
        string[] items = itemData.logicParam.Split(Constants.SP_1);

        List<string[]> parms = new List<string[]>();

        int weightAll = 0;
        for (int i = 0; i < items.Length; i++)
        {
            string[] param = items[i].Split(Constants.SP_2);
            parms.Add(param);

            int weight = Util.toInt(param[2], 0);
            weightAll += weight;
        }

        int rand = Util.randInt(1, weightAll);

        int weightNow = 0;
        for (int i = 0; i < parms.Count; i++)
        {
            string[] param = parms[i];
            int itemId = Util.toInt(param[0], 0);
            int itemNum = Util.toInt(param[1], 0);
            int weight = Util.toInt(param[2], 0);

            weightNow += weight;
            if (rand <= weightNow)
            {
                // An entry with id or count 0, including one whose text failed to parse, is a
                // valid outcome that grants nothing.
                if (itemId != 0 && itemNum != 0)
                {
                    addItem(itemId, itemNum);
                }
                break;
            }
        }
    }

    private void toDesignatedItems(Item itemData)
    {
        string[] items = itemData.logicParam.Split(Constants.SP_1);
        for (int i = 0; i < items.Length; i++)
        {
            string[] param = items[i].Split(Constants.SP_2);

            int itemId = Util.toInt(param[0], 0);
            int itemNum = Util.toInt(param[1], 0);
            if (itemId != 0 && itemNum != 0)
            {
                addItem(itemId, itemNum);
            }
        }
    }
}
