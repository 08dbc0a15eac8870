/*
 * Drives the level's goal panels and remaining step count, and plays the reward animations for
 * items picked up. Start subscribes to item use, element clearing and the process manager's bout
 * and init events; OnDestroy unsubscribes and resets state. LoadLevel must run before any goal
 * update, since the goal checks iterate goals. Progress is kept in doneGoal by goal id, and each
 * update refreshes the matching panel and rechecks completion. Outside a bout, onBoutOver then
 * decides success or failure. Rewards are parsed from '+'-joined id and count strings, animated
 * with HOTween, and step rewards are applied when their tween completes.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using Holoville.HOTween;
using System;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// 剩余步数文本
    /// </summary>
    public UILabel lblStep;
    public GoalItem2[] GoalPanels;
    bool isDoneGoal = false;
    public bool IsDoneGoal
    {
        get
        {
            return isDoneGoal;
        }
    }

    public int Step
    {
        get
        {
            return step;
        }
    }

    /// <summary>
    /// Cumulative progress per goal id. Entries can exist for ids that are not goals of the current
    /// level, and values are not capped at the goal's num.
    /// </summary>
    Dictionary<int, int> doneGoal = new Dictionary<int, int>();

    public Dictionary<int, int> DoneGoal
    {
        get { return doneGoal; }
    }

    /// <summary>
    /// Total used count per item id for items that can go in the bag; LoadLevel does not clear it,
    /// so it carries across levels until OnDestroy.
    /// </summary>
    Dictionary<int, int> hasItem = new Dictionary<int, int>();

    public Dictionary<int, int> HasItem
    {
        get { return hasItem; }
    }
    List<Goal> goals;
    int step;

    void Start()
    {
        GameService.Instance.itemUsedEvent += onItemUsed;
        Element.onElementBeClear += onElementBeClear;
        ProcessManager.Instance.onBoutOver += onBoutOver;
        // Init-over also runs onBoutOver, so the end checks apply right after a level starts and
        // not only after a bout.
        ProcessManager.Instance.onInitOver += onBoutOver;
    }

    void OnDestroy()
    {
        GameService.Instance.itemUsedEvent -= onItemUsed;
        Element.onElementBeClear -= onElementBeClear;
        ProcessManager.Instance.onBoutOver -= onBoutOver;
        ProcessManager.Instance.onInitOver -= onBoutOver;
        doneGoal.Clear();
        hasItem.Clear();
        isDoneGoal = false;
        goals = null;
        step = 0;
    }

    /// <summary>
    /// Resets goal progress for the new level, shows one goal panel per goal, and sets the step
    /// count and its label.
    /// </summary>
    public void LoadLevel(GameData gameData)
    {
        doneGoal.Clear();
        isDoneGoal = false;
        goals = gameData.Goals;

        initGoals();
        this.step = gameData.Step;
        lblStep.text = string.Empty + step;
    }
    /// <summary>
    /// Goal panels beyond the level's goal count are hidden, after the shown ones, and shown again
    /// when a later level has more goals.
    /// </summary>
    private void initGoals()
    {
        int goalNum = goals.Count;
        for (int i = 0; i < GoalPanels.Length; i++)
        {
            GoalItem2 gp = GoalPanels[i];
            if (i < goalNum)
            {
                gp.gameObject.SetActive(true);
                gp.init(goals[i]);
            }
            else
            {
                gp.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// An ElementBombAll counts only toward the rock goal and returns before the color check;
    /// colors outside 1 to 5 count toward no goal.
    /// </summary>
    private void onElementBeClear(Element element)
    {
        if (element.ObjType() == ElementBombAll.TYPE)//石头
        {
            UpdateGoal((int)TargetType.ROCK, 1);
            return;
        }
        switch (element.GetColor())
        {
            case 1://Yellow
                UpdateGoal((int)TargetType.YELLOW, 1);
                break;
            case 2://Green
                UpdateGoal((int)TargetType.GREEN, 1);
                break;
            case 3://Red
                UpdateGoal((int)TargetType.RED, 1);
                break;
            case 4://Blue
                UpdateGoal((int)TargetType.BLUE, 1);
                break;
            case 5://Purple
                UpdateGoal((int)TargetType.PURPLE, 1);
                break;
        }
    }

    /// <summary>
    /// 技能目标时播放技能动画
    /// </summary>
    /// <param name="id"></param>
    public void TweenGoal(int id)
    {
        // Only the first panel whose goal has this id animates; panels without a goal are skipped.
        for (int i = 0; i < GoalPanels.Length; i++)
        {
            GoalItem2 gp = GoalPanels[i];
            if (gp == null || gp.Goal == null)
            {
                continue;
            }
            if (gp.Goal.id == id)
            {
                gp.TweenGoal();
                break;
            }
        }
    }
    /// <summary>
    /// Shows the remaining amount on the first panel for this goal. Example: a goal of 10 with 4
    /// recorded passes 6. Ids that are not goals of this level change no panel.
    /// </summary>
    private void UpdateGoal(int id)
    {
        Goal goal = getGoalById(id);
        if (goal == null)
        {
            return;
        }
        for (int i = 0; i < GoalPanels.Length; i++)
        {
            GoalItem2 gp = GoalPanels[i];
            if (gp == null || gp.Goal == null)
            {
                continue;
            }
            if (gp.Goal.id != id)
            {
                continue;
            }
            int num = goal.num;
            if (doneGoal.ContainsKey(id))
            {
                num -= doneGoal[goal.id];
            }
            gp.UpdateGoal(num);
            break;
        }
    }

    /// <summary>
    /// Progress is recorded even for ids that are not level goals. isDoneGoal is only set true here
    /// and returns to false only in LoadLevel or OnDestroy. When no bout is running the outcome is
    /// decided at once; otherwise it is left to the onBoutOver subscription.
    /// </summary>
    public void UpdateGoal(int id, int num)
    {
        if (doneGoal.ContainsKey(id))
        {
            doneGoal[id] = doneGoal[id] + num;
        }
        else
        {
            doneGoal.Add(id, num);
        }
        UpdateGoal(id);
        if (CheckGoal())
        {
            isDoneGoal = true;
        }
        if (!ProcessManager.Instance.BoutState)
        {
            onBoutOver();
        }
    }
    private Goal getGoalById(int id)
    {
        for (int i = 0; i < goals.Count; i++)
        {
            if (goals[i].id == id)
            {
                return goals[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Checks in a fixed order: an existing fail state, then finished goals, then no steps left. So
    /// goals finished on the last step win: with step 0 and isDoneGoal true the success panel
    /// opens.
    /// </summary>
    private void onBoutOver()
    {
        if (GameControler.Instance.GameState == GameControler.STATE_FAIL)
        {
            GameControler.Instance.failPanel.OpenView("没有可以相连的元素");
        }
        else if (isDoneGoal)
        {
            GameControler.Instance.GameState = GameControler.STATE_SUCC;
            GameControler.Instance.succPanel.Open();
        }
        else if (step <= 0)
        {
            GameControler.Instance.GameState = GameControler.STATE_FAIL;
            GameControler.Instance.stepDonePanel.Open();
        }
    }

    /// <summary>
    /// 消耗掉一步
    /// </summary>
    public void ExpendStep()
    {
        // The label updates at once; onBoutOver treats any value at or below zero as out of steps.
        step--;
        lblStep.text = string.Empty + step;
    }

    /// <summary>
    /// 增加步数
    /// </summary>
    /// <param name="step"></param>
    public void AddStep(int step)
    {
        // step changes at once while the label is animated. The label pulses to 1.5 scale and back
        // over 0.35 seconds, and StepValue tweens from the label's current number to the new total
        // over 0.3 seconds. A positive total outside the run state switches the game back to
        // running and resumes the process, so added steps can continue a level that had run out.
        this.step += step;
        Sequence s = new Sequence();
        s.Append(HOTween.To(lblStep.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f)).Ease(EaseType.EaseOutQuint)));
        s.Append(HOTween.To(lblStep.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(1, 1)).Ease(EaseType.EaseInQuart)));
        s.Play();
        TweenParms parms = new TweenParms().Prop("StepValue", this.step).Ease(EaseType.Linear);
        HOTween.To(this, 0.3f, parms);
        if (this.step > 0 && GameControler.Instance.GameState != GameControler.STATE_RUN)
        {
            GameControler.Instance.GameState = GameControler.STATE_RUN;
            ProcessManager.Instance.KeepGame();
        }
    }
    /// <summary>
    /// 步数
 /// </summary>
    public int StepValue
    {
        // Reads the step number back from the label so HOTween can tween it; the label must hold a
        // plain integer or int.Parse throws. Without a label it reads 0 and writes are ignored.
        get
        {
            if (lblStep == null)
            {
                return 0;
            }
            return int.Parse(lblStep.text);
        }
        set
        {
            if (lblStep == null)
            {
                return;
            }
            lblStep.text = string.Empty + value;
        }
    }


    /// <summary>
    /// 检测目标是否完成
    /// </summary>
    /// <returns></returns>
    private bool CheckGoal()
    {
        // Every goal needs recorded progress of at least its num; a level with no goals counts as
        // done at once.
        for (int i = 0; i < goals.Count; i++)
        {
            Goal goal = goals[i];
            if (!doneGoal.ContainsKey(goal.id))
            {
                return false;
            }
            if (doneGoal[goal.id] < goal.num)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 道具使用事件
    /// </summary>
    /// <param name="useNum"></param>
    private void onItemUsed(BagItem bagItem, int useNum)
    {
        // Unknown item ids are ignored. Step-logic items also count toward the STEP goal by the
        // used amount.
        Item item = ItemData.get(bagItem.itemId);
        if (item == null)
        {
            return;
        }
        if (item.canInBag)
        {
            if (hasItem.ContainsKey(item.id))
            {
                hasItem[item.id] += useNum;
            }
            else
            {
                hasItem.Add(item.id, useNum);
            }
        }
        if (item.logic == Constants.ITEM_LOGIC_STEP)
        {
            UpdateGoal((int)TargetType.STEP, useNum);
        }
    }
    /// <summary>
    /// 获取道具显示
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="itemNum"></param>
    public void GetItem(Vector3 objV3, string itemId, string itemNum, float rate, bool isScene)
    {
        if (gameObject == null)
        {
            return;
        }
        if (itemId == null || itemNum == null || itemId.Trim() == string.Empty || itemNum.Trim() == string.Empty || itemId.Trim() == "0" || itemNum.Trim() == "0")
        {
            return;
        }
        // Ids and counts are parallel lists joined by '+'. A missing count means 0, and such an
        // entry is skipped. Counts are scaled by rate and truncated: ids "3+7", counts "2+5" and
        // rate 0.5 give 1 of item 3 and 2 of item 7. Non-numeric parts make int.Parse throw.
        string[] iids = itemId.Split(new char[] { '+' });
        string[] inums = itemNum.Split(new char[] { '+' });
        int inum;
        for (int i = 0; i < iids.Length; i++)
        {
            int iid = int.Parse(iids[i]);
            inum = i < inums.Length ? int.Parse(inums[i]) : 0;
            if (iid > 0 && inum > 0)
            {
                inum = (int)(inum * rate);
                // A count that the rate takes below one gives nothing.
                if (inum < 1)
                {
                    continue;
                }
                // The animation starts first. Bag items are then stored right here, while step
                // rewards are applied only when their tween completes.
                PlayGetItemEffect(objV3, iid, inum, isScene);//播放获取效果
                Item item = ItemData.get(iid);
                if (item == null)
                {
                    continue;
                }
                if (item.canInBag)
                {
                    GameService.Instance.ItemService.addItem(iid, inum);
                }
            }
        }
    }

    /// <summary>
    /// Used-item variant with a count of one: the icon flies from objV3 to the step label, and on
    /// completion PlayUseItemComplete adds the item's step value.
    /// </summary>
    public void PlayStepEffect(Vector3 objV3, Item item)
    {
        GameObject itemObj = GetItemObject(item, 1);
        itemObj.transform.position = objV3;
        Vector3 stepLabelV3 = lblStep.transform.position;
        // The OnComplete arguments are read back by position in the handler, as item, count and
        // icon object.
        Sequence s = new Sequence(new SequenceParms().OnComplete(PlayUseItemComplete, item, 1, itemObj));
        s.Append(HOTween.To(itemObj.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f))));
        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Prop("position", stepLabelV3);
        s.Append(HOTween.To(itemObj.transform, 0.5f, parms));
        s.Play();
    }


    private void PlayGetItemEffect(Vector3 objV3, int itemId, int itemNum, bool isScene)
    {
        Item item = ItemData.get(itemId);
        if (item == null)
        {
            return;
        }
        // Dispatch by item type: fight items scroll their ItemView, step items fly to the step
        // label, and all others float up from the pick-up point.
        if (item.type == Constants.ITEM_TYPE_FIGHT)//战斗道具特效
        {
            PlayFightEffect(objV3, item, itemNum);
        }
        else if (item.type == Constants.ITEM_TYPE_STEP)//增加步数道具特效
        {
            PlayStepEffect(objV3, item, itemNum);
        }
        else
        {
            PlayItemEffect(objV3, item, itemNum, isScene);
        }
    }
    private void PlayFightEffect(Vector3 objV3, Item item, int itemNum)
    {
        ItemView iv = ItemViewManager.Instance.GetItemView(item.id);
        if (iv == null)
        {
            return;
        }
        ItemViewManager.Instance.Scroll(objV3, iv, itemNum);
    }

    /// <summary>
    /// Scales the icon to 1.5 over 0.6 seconds, then shrinks it back while moving it onto the step
    /// label over 0.5 seconds; the reward is applied in PlayGetItemComplete.
    /// </summary>
    private void PlayStepEffect(Vector3 objV3, Item item, int itemNum)
    {
        GameObject itemObj = GetItemObject(item, itemNum);
        itemObj.transform.position = objV3;
        Vector3 stepLabelV3 = lblStep.transform.position;
        Sequence s = new Sequence(new SequenceParms().OnComplete(PlayGetItemComplete, item, itemNum, itemObj));
        s.Append(HOTween.To(itemObj.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f))));
        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Prop("position", stepLabelV3);
        s.Append(HOTween.To(itemObj.transform, 0.5f, parms));
        s.Play();
    }
    private void PlayItemEffect(Vector3 objectV3, Item item, int itemNum, bool isScene)
    {
        GameObject itemObj = GetItemObject(item, itemNum);
        Vector3 worldPosition = objectV3;
        if (isScene)
        {
            // Scene positions are converted from the main camera's view to the UI camera's, so the
            // icon appears over the same spot on screen.
            worldPosition = Extension.GetNGUIPosByWorldPos(worldPosition, SceneManager.Instance.MainCamera, GameControler.Instance.UICamera);
        }
        itemObj.transform.position = worldPosition;
        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(2, 2, 2)).OnComplete(PlayGetItemComplete, item, itemNum, itemObj);
        // Read after the position is set, so the 150-unit rise starts from where the icon was
        // placed.
        Vector3 localPosition = itemObj.transform.localPosition;

         parms.Prop("localPosition", new Vector3(localPosition.x, localPosition.y + 150, localPosition.z));
        HOTween.To(itemObj.transform, 1.5f, parms);
        
    }

    public GameObject GetItemObject(Item item, int itemNum)
    {
        // Returns null for a null item or a count below one.
        if (item == null || itemNum < 1)
        {
            return null;
        }
        GameObject itemObj = Instantiate(ResourceManager.ItemGetRes) as GameObject;
        itemObj.name = "itemGet";
        UISprite uiSpr = itemObj.GetComponent<UISprite>();
        UILabel lbl = itemObj.GetComponentInChildren<UILabel>();
        uiSpr.spriteName = "" + item.iconId;
        // High depth so the icon draws above the other widgets in its panel.
        uiSpr.depth = 10000;
        lbl.text = "+" + itemNum;
        if (item.logic == Constants.ITEM_LOGIC_GETPET)//召唤师符石不显示+1字样
        {
            lbl.gameObject.SetActive(false);
        }
        itemObj.transform.parent = GameControler.Instance.maskBgPanel;
        itemObj.transform.localScale = new Vector3(1, 1, 1);
        return itemObj;
    }
    /// <summary>
    /// 道具获取显示
    /// </summary>
    /// <param name="itemIcon"></param>
    /// <returns></returns>
    public GameObject GetItemObject(string itemIcon)
    {
        // Icon-only variant: the count label is always hidden.
        GameObject itemObj = Instantiate(ResourceManager.ItemGetRes) as GameObject;
        itemObj.name = "itemGet";
        UISprite uiSpr = itemObj.GetComponent<UISprite>();
        uiSpr.spriteName = itemIcon;
        UILabel lbl = itemObj.GetComponentInChildren<UILabel>();
        lbl.gameObject.SetActive(false);
        itemObj.transform.parent = GameControler.Instance.maskBgPanel;
        itemObj.transform.localScale = new Vector3(1, 1, 1);
        return itemObj;
    }
    public void PlayGetItemComplete(TweenEvent te)
    {
        Item item = ((object[])te.parms)[0] as Item;
        int itemNum = (int)((object[])te.parms)[1];
        GameObject itemObj = ((object[])te.parms)[2] as GameObject;
        // The floating icon is destroyed before the reward is applied.
        Destroy(itemObj);
        if (item.type == Constants.ITEM_TYPE_FIGHT)
        {
            ItemView itemView = ItemViewManager.Instance.GetItemView(item.id);
            itemView.UpdateTempItem(itemNum);
        }
        else if (item.type == Constants.ITEM_TYPE_STEP)
        {
            // Step items add logicParam times the count; logicParam "5" with 2 picked up gives
            // AddStep(10). logicParam must parse as an integer.
            AddStep(int.Parse(item.logicParam) * itemNum);
        }

    }
    private void PlayUseItemComplete(TweenEvent te)
    {
        Item item = ((object[])te.parms)[0] as Item;
        int itemNum = (int)((object[])te.parms)[1];
        GameObject itemObj = ((object[])te.parms)[2] as GameObject;
        Destroy(itemObj);
        AddStep(int.Parse(item.logicParam) * itemNum);
    }
}
