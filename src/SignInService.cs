/*
 * Runs the daily sign-in. It allows at most one per calendar day, none on the registration day,
 * and none when the clock reads earlier than the last sign-in. Each sign-in records a SignInLog,
 * grants the rewards of the current Signin row and advances the player's signInDay. signInDay
 * selects the row: first-month rows until FIRST_MONTH_COUNT days, then other-month rows in a
 * repeating cycle.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;
public class SignInService : IService
{
    public SignInService()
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

    public bool canSignInNow()
    {
        //第一次
        if (Account.lastSignInLog == null)
        {
            //注册当天不能签到
            if (isRegDay())
            {
                Debug.Log("reg day can't signIn");
                return false;
            }
            //如果签到日数>0 则这里有错
            if (Account.player.signInDay > 0)
            {
                Debug.Log("lastSignInLog == null ,but signInDay > 0");
                return false;
            }
            return true;
        }

        // Days are compared by the year, month and day fields of local time, so a sign-in at 23:59
        // allows another at 00:01.
        DateTime lastTime = Account.lastSignInLog.signTime;
        DateTime now = DateTime.Now;

        //此时时间回调了
        if (Account.lastSignInLog.signTime.Ticks >= now.Ticks)
        {
            Debug.Log("lastSignTime >= now");
            return false;
        }

        //签到了
        if (lastTime.Year == now.Year && lastTime.Month == now.Month && lastTime.Day == now.Day)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares local calendar dates only, ignoring the time of day.
    /// </summary>
    public bool isRegDay()
    {
        DateTime regTime = Account.player.regTime;
        DateTime now = DateTime.Now;
        if (regTime.Year == now.Year && regTime.Month == now.Month && regTime.Day == now.Day)
        {
            return true;
        }
        return false;
    }

    public bool signIn()
    {
        if (canSignInNow() == false)
        {
            return false;
        }

        Signin s = getTodaySignin();

        //添加签到日志
        SignInLog log = new SignInLog();
        // The log and lastSignInLog are set before rewards are granted and signInDay is raised
        // after, so log.day is the new day count; signInDay 0 gives a log for day 1.
        log.day = Account.player.signInDay + 1;
        log.signInId = s.id;
        log.signTime = System.DateTime.Now;
        AccountLog.addSignInLog(log);
        Account.lastSignInLog = log;

        // Rewards come from the Signin row chosen before signInDay changes.
        List<BagItem> giving = getItemsBySignin(s);

        Dictionary<string, object> trackInfo = new Dictionary<string, object>();

        //发放道具
        for (int i = 0; i < giving.Count; i++)
        {
            BagItem item = giving[i];
            GameService.Instance.ItemService.addItem(item.itemId, item.itemNum);
            trackInfo.Add(ItemData.get(item.itemId).name, item.itemNum);
        }

        //签到日子增加
        Account.player.signInDay++;
        trackInfo.Add("signInDay", Account.player.signInDay);
        Account.savePlayer();
        TalkingDataTest.Instance.OnEvent("每日签到", trackInfo);
        return true;
    }

    /// <summary>
    /// For the first FIRST_MONTH_COUNT days it indexes the first-month table at signInDay+1; after
    /// that it cycles through the other-month days 1 to OTHER_MONTH_COUNT.
    /// </summary>
    public int getToday()
    {
        int today = 0;
        if (Account.player.signInDay < SigninData.FIRST_MONTH_COUNT)
        {
            today = Account.player.signInDay + 1;
        }
        else
        {
            // With FIRST_MONTH_COUNT 30 and OTHER_MONTH_COUNT 30, signInDay 30 gives day 1 and
            // signInDay 59 gives day 30.
            today =
                (Account.player.signInDay - SigninData.FIRST_MONTH_COUNT) % SigninData.OTHER_MONTH_COUNT + 1;
        }
        return today;
    }

    public Signin getTodaySignin()
    {
        Signin today = null;
        int todayIndex = getToday();
        if (Account.player.signInDay < SigninData.FIRST_MONTH_COUNT)
        {
            // Uses the same branch condition as getToday, so the index always comes from the
            // matching table.
            today = SigninData.firstMonth[todayIndex];
        }
        else
        {
            today = SigninData.otherMonth[todayIndex];
        }
        return today;
    }

    public List<BagItem> getTodayItems()
    {
        return getItemsBySignin(getTodaySignin());
    }

    /// <summary>
    /// giving is split by SP_3 into entries, and each entry by SP_2 into item id and count. A null
    /// row gives an empty list, and unparseable parts become 0, which addItem refuses.
    /// </summary>
    public List<BagItem> getItemsBySignin(Signin si)
    {
        List<BagItem> items = new List<BagItem>();

        if (si == null)
        {
            return items;
        }

        string[] gvs = si.giving.Split(Constants.SP_3);
        for (int i = 0; i < gvs.Length; i++)
        {
            string[] gv = gvs[i].Split(Constants.SP_2);

            BagItem item = new BagItem();
            item.itemId = Util.toInt(gv[0], 0);
            item.itemNum = Util.toInt(gv[1], 0);

            items.Add(item);
        }
        return items;
    }
}
