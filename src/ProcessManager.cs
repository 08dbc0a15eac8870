/*
 * Singleton that runs one turn (bout) of the match as a chain of callbacks and raises an event at
 * each stage. BoutStart runs the line attack on monsters, then a fall, the pet skill, and the
 * monster's attack if it is alive. Element-versus-element attacks follow in batches by descending
 * priority, then another fall, a board reset check and BoutEnd. Each stage continues only when the
 * manager it called invokes the supplied callback, so a callback that never fires stalls the bout.
 * OnDestroy clears subscribers and counters so the singleton can serve a new game.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProcessManager
{
    private bool isInited = false;
    public bool IsInited
    {
        get { return isInited; }
    }
    public event VoidDelegate onGameWin;
    public event VoidDelegate onGameDataInit;
    public event VoidDelegate onInitOver;
    public event VoidDelegate onKeepGame;
    public event VoidDelegate onCancelElement;
    public event VoidDelegate onBoutStart;
    public event VoidDelegate onBoutOver;
    public event VoidDelegate onAttackMonsterDropOver;
    public event VoidDelegate onPetReleaseSkillOver;
    public event VoidDelegate onAttackElementDropOver;
    public event VoidDelegate onAttackMonsterComplete;
    public event VoidDelegate onMonsterAttackElementComplete;
    public event EAEStart onElementAttackElementStart;
    public event VoidDelegate onElementAttackElementComplete;

    private int currentBout = 0;
    public int CurrentBout
    {
        get { return currentBout; }
    }

    /// <summary>
    /// Cleared at every BoutEnd.
    /// </summary>
    public readonly List<string> BeEleAttack = new List<string>();

    /// <summary>
    /// eleAttackNum counts finished element attacks in the current priority batch; eleAttackCount
    /// holds that batch's size.
    /// </summary>
    private int eleAttackNum = 0;
    private int eleAttackCount = 0;
    /// <summary>
    /// Pending element attacks sorted by descending priority; emptied batch by batch and set to
    /// null once all are done.
    /// </summary>
    private List<IEleAttackEle> eleAttackList;
    private MonsterView boutMonster;
    private int lineCount;
    /// <summary>
    /// Monster immunity color captured at bout start, or -1 when there is no MonsterHP; a line of
    /// that color gets no praise tip.
    /// </summary>
    private int immunoColor;
    private bool isShowTips = false;
    /// <summary>
    /// Starts true and is cleared by InitOver, so the game reads as busy until initialization
    /// finishes.
    /// </summary>
    private bool boutState = true;
    public bool BoutState
    {
        get { return boutState; }
    }
    /// <summary>
    /// Reset to 0 at bout start and end; BoutEnd shows an extra tip when it is above 1.
    /// </summary>
    public int dieMonsterNum = 0;

    /// <summary>
    /// Private, so the only instance comes from Instance, which creates it on first access.
    /// </summary>
    ProcessManager()
    {
    }

    private static ProcessManager instance = null;

    public static ProcessManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ProcessManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// A plain method rather than a Unity callback, since this class is not a MonoBehaviour; it
    /// resets bout counters and drops every event subscriber.
    /// </summary>
    public void OnDestroy()
    {
        isInited = false;
        boutState = false;
        currentBout = eleAttackNum = eleAttackCount = 0;
        eleAttackList = null;
        boutMonster = null;
        onGameWin = null;
        onGameDataInit = null;
        onInitOver = null;
        onKeepGame = null;
        onBoutStart = null;
        onBoutOver = null;
        onCancelElement = null;
        onPetReleaseSkillOver = null;
        onAttackMonsterDropOver = null;
        onAttackElementDropOver = null;
        onAttackMonsterComplete = null;
        onElementAttackElementStart = null;
        onMonsterAttackElementComplete = null;
        onElementAttackElementComplete = null;
    }

    public void GameWin()
    {
        if (onGameWin != null)
        {
            onGameWin();
        }
    }

    public void GameDataInit()
    {
        if (onGameDataInit != null)
        {
            onGameDataInit();
        }
    }


    public void InitOver()
    {
        // The reset view is refreshed before listeners run; afterwards the manager is marked
        // initialized and idle.
        GameControler.Instance.gamePanel.updateResetView();
        if (onInitOver != null)
        {
            onInitOver();
        }

        boutState = false;
        isInited = true;
    }

    public void KeepGame()
    {
        if (onKeepGame != null)
        {
            onKeepGame();
        }
    }

    /// <summary>
    /// Undoes an in-progress line selection. It hides overlays and clears BombRoundManager state
    /// and lines, and it clears chosen items unless an item is being used.
    /// </summary>
    public void CancelHandle()
    {
        GameControler.Instance.petSkillPanel.Close();
        ShieldView.Instance.IsShow = false;
        BombRoundManager.Instance.Destroy();
        SceneManager.Instance.GameScene.HideMonsterHP();
        LineManager.Instance.CancelAllLine();
        if (!ItemUseView.Instance.IsUsingItem)
        {
            ItemUseView.Instance.ClearItems();
        }
        if (onCancelElement != null)
        {
            onCancelElement();
        }
        LineManager.Instance.LineSound();
    }

    public void BoutStart()
    {
        GameControler.Instance.petSkillPanel.Close();
        boutState = true;
        // lineCount is read here, before ClearAllLine below empties the lines, because
        // AttackMonsterOver uses it to pick a tip.
        lineCount = LineManager.Instance.LineCount;
        dieMonsterNum = 0;
        immunoColor = -1;
        if (MonsterHP.Instance != null)
        {
            immunoColor = MonsterHP.Instance.ImmunoColor;
        }
        // Only increases here; only OnDestroy resets it.
        currentBout++;
        ShieldView.Instance.IsShow = false;
        ItemUseView.Instance.ClearItems();
        //引导遮罩
        GameControler.Instance.gamePanel.MaskShow();
        ItemViewManager.Instance.EnableItemView(false);
        //清除线条
        LineManager.Instance.ClearAllLine();
        BombRoundManager.Instance.ClearElementRound();
        //获取怪物
        boutMonster = SceneManager.Instance.GameScene.GetMonster();
        if (onBoutStart != null)
        {
            onBoutStart();
        }
        // Starts the callback chain; the bout continues in AttackMonsterOver.
        AttackManager.Instance.StartAttack(AttackMonsterOver);

        GameControler.Instance.gameUI.ExpendStep();

        GameObjDestroy.StartDestory();
    }

    private void AttackMonsterOver()
    {
        //伤害计算完成
        if (onAttackMonsterComplete != null)
        {
            onAttackMonsterComplete();
        }
        //执行掉落
        FallManager.Instance.StartAllFall(AttackMonsterDrop);

        if (immunoColor != ItemUseView.Instance.LineColor)
        {
            // BombParam index 2 or 3 for this line count picks a praise tip and sound, and other
            // indices show nothing. Setting isShowTips suppresses the extra tip in BoutEnd.
            BombParam bombParam = BombParam.GetBombParam(lineCount);
            switch (bombParam.Index)
            {
                case 2:
                    TipsView.ShowTipsView(TipsType.ZHENBANG);
                    isShowTips = true;
                    SoundManager.instance.Play("line_succ_zhenbang", SceneManager.Instance.MainCamera.transform);
                    break;
                case 3:
                    TipsView.ShowTipsView(TipsType.WANMEI);
                    isShowTips = true;
                    SoundManager.instance.Play("line_succ_wanmei", SceneManager.Instance.MainCamera.transform);
                    break;
            }
        }

        KnockingView.DestroyKnockingView();

        GameControler.Instance.gamePanel.MaskClose();
    }

    private void AttackMonsterDrop()
    {
        if (onAttackMonsterDropOver != null)
        {
            onAttackMonsterDropOver();
        }

        PetView.PetAttack(PetSkillOver);

    }

    private void PetSkillOver()
    {
        if (onPetReleaseSkillOver != null)
        {
            onPetReleaseSkillOver();
        }
        // The monster is fetched again because the line attack and pet skill may have killed it; a
        // missing or dead monster skips straight to element attacks.
        boutMonster = SceneManager.Instance.GameScene.GetMonster();
        if (boutMonster == null || boutMonster.IsDie)
        {
            //怪物元素攻击开始
            ElementAttack();
        }
        else
        {
            boutMonster.StartAttack(MonsterAttackOver);
        }
    }

    private void MonsterAttackOver()
    {
        if (onMonsterAttackElementComplete != null)
        {
            onMonsterAttackElementComplete();
        }

        ElementAttack();
    }

    /// <summary>
    /// Subscribers add their attacks to the list passed in. With no subscribers, or an empty list,
    /// the element phase ends at once through ElementAttackOver.
    /// </summary>
    private void ElementAttack()
    {
            if (onElementAttackElementStart != null)
            {
                eleAttackList = new List<IEleAttackEle>();
                onElementAttackElementStart(eleAttackList);
                if (eleAttackList.Count == 0)
                {
                    ElementAttackOver();
                }
                else
                {
                    // Descending sort: priorities 3, 1, 3 become 3, 3, 1, so both priority-3
                    // attacks form the first batch.
                    eleAttackList.Sort((a, b) => {
                        return b.priority() - a.priority();
                    });
                    ElementAttack(eleAttackList);
                }
            }
            else
            {
                ElementAttackOver();
            }
    }

    /// <summary>
    /// Starts every attack sharing the front item's priority and sets eleAttackCount to that
    /// batch's size. Each finished attack calls ElementAttackOver, which launches the next batch
    /// once the whole batch has reported.
    /// </summary>
    private void ElementAttack(List<IEleAttackEle> list)
    {
        eleAttackNum = 0;
        eleAttackCount = list.Count;
        if (eleAttackCount == 0)
        {
            ElementAttackOver();
            return;
        }
        // Example: priorities 3, 3, 1 give batchCount 2; the loop below removes and starts both 3s
        // and leaves the 1 for the next batch.
        int priority = list[0].priority();
        int batchCount = 0;
        for (int i = 0; i < list.Count && list[i].priority() == priority; i++)
        {
            batchCount++;
        }
        eleAttackCount = batchCount;
        // Each item is removed before it starts, so the list holds only batches not yet launched.
        while(list.Count > 0)
        {
            IEleAttackEle item = list[0];
            if(item.priority() != priority)
            {
                break;
            }
            list.Remove(item);
            item.StartFunction(ElementAttackOver);
        }
    }

    /// <summary>
    /// Counts one finished attack. Only when the whole batch has reported does it start the next
    /// batch, or, if none remain, reset the counters, raise onElementAttackElementComplete and
    /// start the final fall.
    /// </summary>
    private void ElementAttackOver()
    {
        eleAttackNum++;
        if (eleAttackNum < eleAttackCount)
            return;
        // eleAttackList is still null here when nobody subscribed to onElementAttackElementStart.
        if (eleAttackList == null || eleAttackList.Count == 0)
        {
            eleAttackCount = eleAttackNum = 0;
            if (eleAttackList != null)
            {
                eleAttackList.Clear();
                eleAttackList = null;
            }
            //触发元素攻击完成事件
            if (onElementAttackElementComplete != null)
            {
                onElementAttackElementComplete();
            }
            //执行掉落逻辑
            FallManager.Instance.StartAllFall(AttackElementDropOver);
        }
        else
        {
            ElementAttack(eleAttackList);
        }
    }

    private void AttackElementDropOver()
    {
        if (onAttackElementDropOver != null)
        {
            onAttackElementDropOver();
        }

        // When updateResetView returns false the bout ends here; when it returns true, ending is
        // left to the callback passed to it.
        bool result = GameControler.Instance.gamePanel.updateResetView(() =>
        {
            BoutEnd();
        });

        if (!result) BoutEnd();
    }

    private void BoutEnd()
    {
        // The extra tip appears only if no praise tip was shown this bout and more than one
        // monster died.
        if (!isShowTips && dieMonsterNum > 1)
        {
            TipsView.ShowTipsView(TipsType.PIAOLIANG);
        }
        isShowTips = false;
        dieMonsterNum = 0;
        lineCount = 0;
        boutMonster = null;
        BeEleAttack.Clear();
        ElementConvertor.ConvertorMap.Clear();
        LineManager.Instance.ElementList.Clear();
        ItemViewManager.Instance.EnableItemView(true);
        // boutState goes false before onBoutOver, so listeners see the bout as finished.
        boutState = false;
        if (onBoutOver != null)
        {
            onBoutOver();
        }
    }

    /// <summary>
    /// SceneManager reuses VoidDelegate for its camera events.
    /// </summary>
    public delegate void VoidDelegate();
    public delegate void EAEStart(List<IEleAttackEle> list);
}
