/*
 * Shows the level-failed panel. OpenView plays the fail sound, stops the music and classifies the
 * failure by comparing the level's goals with the goals done so far. It reports that cause, then
 * fills in the level number, the restart button state, the one matching hint label and the
 * collected item slots before calling base.Open. initFailType must run before initViewByType,
 * because it sets the failType field that initViewByType switches on. The overridden Open does
 * nothing, so OpenView is how the panel is shown. From Start to OnDestroy the panel also listens
 * to the item-used event and closes itself when a step item is used.
 */
using Data;
using Holoville.HOTween;

using System.Collections.Generic;
using UnityEngine;

public class FailPanel : BFUIPanel
{
    public UILabel m_lblMessage; 
    public UIButton m_btnRestart;

    public UIGrid gridSpoils;
    public UIGrid gridStars;

    public UILabel txtLevel;

    public UISprite[] startItems;
    public SpoilsView[] spoilItems;

    public UILabel lblStarUp;
    public UILabel lblLevelUp;
    public UILabel lblGetpet;

    /// <summary>
    /// Set by initFailType and read by initViewByType; it keeps the last classification until the
    /// next OpenView.
    /// </summary>
    FailType failType;

    void Start()
    {
        // Paired with the removal in OnDestroy; a new delegate over the same instance method
        // compares equal to the one added, so the unsubscribe matches.
        GameService.Instance.itemUsedEvent += new ItemUsedEvent(onItemUsed);
    }

    public void OpenView(string cause)
    {
        //失败音效
        Sound s = SoundManager.instance.getSound("game_fail");
        if (s != null) { s.Play(SceneManager.Instance.MainCamera.transform).Play();}
        MusicManager.Instance.stopMusic();
        // The returned suffix starts with a dash, so the reported cause reads as the caller's
        // text, a dash, then the type text. This call also sets failType, which initViewByType
        // needs two lines later.
        cause=cause+ initFailType();
        TalkingDataTest.Instance.OnFailed(cause);
        // Concatenating with an empty string turns the level id into its text.
        txtLevel.text = "" + GameControler.Instance.MapPoint.levelId;
        initThew();
        initViewByType();

        initSpoils();
        // base.Open is called directly because this class's own Open override is empty.
        base.Open();
    }

    /// <summary>
    /// Does nothing, so a plain call to Open on this panel shows nothing; OpenView goes to
    /// base.Open instead.
    /// </summary>
    public override void Open()
    {

    }

    /// <summary>
    /// STARUP wins over LEVELUP, and GETPET is the fallback. isUp keeps the result of the last
    /// monster goal only. isLevelUp holds only if every other goal reached its num. With no goals at
    /// all, the result is LEVELUP.
    /// </summary>
    string initFailType()
    {
        string mess = "-";
        List<Goal> goals = GameControler.Instance.GameData.Goals;
        // Maps a goal id to the amount reached in this play; a goal id missing from the map counts
        // as not reached.
        Dictionary<int, int> doneGoals = GameControler.Instance.gameUI.DoneGoal;

        bool isUp = false;
        bool isLevelUp = true;

        Goal goal = null;
        for (int i = 0; i < goals.Count; i++)
        {
            goal = goals[i];
            if (goal.id == Constants.GOAL_MONSTOR)
            {
                if (doneGoals.ContainsKey(goal.id))
                {
                    // Example: a goal num of 10 with 12 done gives true, and with 8 done gives
                    // false.
                    isUp = goal.num <= doneGoals[goal.id];
                }
                else
                {
                    isUp = false;
                }
            }
            else
            {
                if (doneGoals.ContainsKey(goal.id))
                {
                    // A goal is met when done >= num. For example, num 5 with 5 done keeps
                    // isLevelUp, and 4 done clears it. Once cleared, it never becomes true again
                    // in this loop.
                    if (goal.num > doneGoals[goal.id])
                        isLevelUp = false;
                }
                else
                {
                    isLevelUp = false;
                }
            }
           
        }

        if (isUp)
        {
            failType = FailType.STARUP;
            mess += "没有怪物需进阶";
        }
        else if (isLevelUp)
        {
            failType = FailType.LEVELUP;
            mess += "只剩怪物需升级";
        }
        else
        {
            failType = FailType.GETPET;
            mess += "其他需招募";
        }
        return mess;
    }

    void initThew()
    {
        // Restart needs the per-level energy cost. With less energy, the button is disabled and
        // the shortage message is shown; for example, a cost of 5 with 4 energy disables it.
        if (Account.player.energy < ConfigData.COST_ENERGY_PER_LEVEL)
        {
            m_btnRestart.isEnabled = false;
            m_lblMessage.gameObject.SetActive(true);
        }
        else
        {
            m_btnRestart.isEnabled = true;
            m_lblMessage.gameObject.SetActive(false);
        }

    }

    void initViewByType() 
    {
        // Only the matching label is shown, also when the panel opens again with another type.
        lblStarUp.gameObject.SetActive(false);
        lblLevelUp.gameObject.SetActive(false);
        lblGetpet.gameObject.SetActive(false);
        switch (failType)
        { 
            case FailType.STARUP:
                lblStarUp.gameObject.SetActive(true);
                break;
            case FailType.LEVELUP:
                lblLevelUp.gameObject.SetActive(true);
                break;
            case FailType.GETPET:
                lblGetpet.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Shows one slot per possible star of the current map point, up to startItems.Length, and
    /// lights the first point.star of them; slots past the maximum are hidden.
    /// </summary>
    void initStars()
    {
        MapPoint point = GameControler.Instance.MapPoint;

        int max = GameService.Instance.MapService.getPointMaxStar(point.levelId);


        for (int i = 0, len = startItems.Length; i < len; i++)
        {
            if (i < max)
            {
                startItems[i].gameObject.SetActive(true);
                if(i<point.star)
                    startItems[i].transform.Find("star").gameObject.SetActive(true);
                else
                    startItems[i].transform.Find("star").gameObject.SetActive(false);
            }
            else
            {
                startItems[i].gameObject.SetActive(false);
            }
        }

        // Runs after every slot's visibility is set, so the grid lays out their current state.
        gridStars.Reposition();
    }
    void initSpoils()
    {
        Dictionary<int, int> itemCounts = GameControler.Instance.gameUI.HasItem;

        // Slot order follows the dictionary's key order; slot i shows item ids[i] with its count.
        List<int> ids = Extension.ToList<int>(itemCounts.Keys);

        int count = ids.Count;

        for (int i = 0, len = spoilItems.Length; i < len; i++)
        {
            // Items beyond spoilItems.Length get no slot, and unused slots are hidden.
            if (i < count)
            {
                spoilItems[i].gameObject.SetActive(true);
                spoilItems[i].init(ItemData.get(ids[i]), itemCounts[ids[i]]);
            }
            else {
                spoilItems[i].gameObject.SetActive(false);
            }
        }


        // Exactly four items are laid out two per line (2x2). Any other count uses three per line;
        // for example, five items become 3 + 2.
        if (count == 4)
        {
            gridSpoils.maxPerLine = 2;
        }
        else {
            gridSpoils.maxPerLine = 3;
        }
        gridSpoils.Reposition();
    }

    public void onClose()
    {
        // Closing hands the play log from getPlayLog(false) to the map service's endPlay.
        GameService.Instance.MapService.endPlay(GameControler.Instance.getPlayLog(false));
    }

    public void onRestart()
    {
        // The panel hides only when StartPlay reports success; otherwise it stays open.
        if (GameControler.Instance.StartPlay())
        {
            this.gameObject.SetActive(false);
        }

    }

    private void onItemUsed(BagItem bagItem, int useNum)
    {
        Item item = ItemData.get(bagItem.itemId);
        if (item == null)
        {
            // Item ids with no item data are ignored.
            return;
        }

        // A step item closes this panel.
        if (item.logic == Constants.ITEM_LOGIC_STEP)//重置关卡
        {//关卡重置
            Close();
        }
    }


    void OnDestroy()
    {
        GameService.Instance.itemUsedEvent -= new ItemUsedEvent(onItemUsed);
    }

}
