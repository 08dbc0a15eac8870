/*
 * Keeps two star counters on the player: star is spent on exchanges, while starTotal only counts
 * stars earned. Both change through the same guarded add, which rejects a negative result,
 * notifies GameService and saves. One star of each is earned when a level ends with its first win.
 * Stars buy pets or items from StarExchange entries.
 */
using UnityEngine;
using Data;

public class StarService : IService
{
    public StarService()
    {
    }

    public void onRegister()
    {
        GameService.Instance.endPlayLevelEvent += onEndPlayLevel;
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

    public bool changeStar(int val)
    {
        if (val == 0)
            return true;

        if (Account.player.star + val < 0)
            return false;

        int last = Account.player.star;
        Account.player.star += val;
        GameService.Instance.onStarChange(last, Account.player.star, val);
        save();

        return true;
    }

    bool changeStarTotal(int val)
    {
        if (val == 0)
            return true;

        if (Account.player.starTotal + val < 0)
            return false;

        int last = Account.player.starTotal;
        Account.player.starTotal += val;
        GameService.Instance.onStarTotalChange(last, Account.player.starTotal, val);
        save();

        return true;
    }

    //关卡第一次胜利时，获得一个星星
    private void onEndPlayLevel(MapPoint point, PlayLog log)
    {
        //第一次胜利
        if (log.isWin && point.winTimes == 1)
        {
            changeStar(1);
            changeStarTotal(1);
        }
    }

    /// <summary>
    /// Stars are deducted before addPetInstance, which may turn an owned pet into pieces instead of
    /// adding it.
    /// </summary>
    public bool exchangePet(StarExchange v)
    {

        if (Account.player.star < v.num)
            return false;

        PetInstance pi = PetInstanceData.get(v.paramID);
        if (pi == null)
        {
            Debug.Log("exchangePet error : StarExchange.id=" + v.id);
            return false;
        }

        changeStar(-1 * v.num);
        TalkingDataTest.Instance.OnUse("消耗星星:兑换宠物", v.num);
        GameService.Instance.PetService.addPetInstance(pi);
        return true;
    }

    /// <summary>
    /// The cost is v.num per unit: v.num 5 with num 3 needs and spends 15 stars for 3 of item
    /// paramID.
    /// </summary>
    public bool exchangePiece(StarExchange v, int num)
    {
        if (Account.player.star < v.num * num)
            return false;

        Item p = ItemData.get(v.paramID);
        if (p == null)
        {
            Debug.Log("exchangePiece error : StarExchange.id=" + v.id);
            return false;
        }

        changeStar(-1 * v.num * num);
        TalkingDataTest.Instance.OnUse("消耗星星:兑换道具-" + p.name, v.num);
        GameService.Instance.ItemService.addItem(p.id, num);
        return true;
    }

}
