/*
 * Spreading sludge: every boutCount turns, one randomly chosen sludge copies itself into a nearby
 * cell that it can line to and that a sludge attack may hit. The turn counters and the list of
 * active sludges are static and shared. The first sludge to get data sets the turn count and hooks
 * the shared handlers, which are dropped at game over or when the last sludge leaves. A sludge
 * joins the list only at the first onBoutOver after its Start. When its turn comes, getTarget
 * stores endIndex, and StartFunction grows a new sludge there by scaling it from 0 to 1.
 */
using System.Collections.Generic;
using Data;
using Holoville.HOTween;
using UnityEngine;

public class ElementSludge : Element, IEleAttackEle
{
    /// <summary>
    /// 元素类型ID
    /// </summary>
    public const int TYPE = 11;

    /// <summary>
    /// -1 in both counters marks the shared state as unset; InitSludgeData acts only then, so later
    /// sludges' typeParam is ignored.
    /// </summary>
    private static int boutCount = -1;
    private static int boutNum = -1;
    private static List<ElementSludge> sludgeList = new List<ElementSludge>();

    private List<int[]> targetList;
    private int[] endIndex;

    private static void InitSludgeData(int num)
    {
        if (boutNum == -1 && boutCount == -1)
        {
            boutNum = boutCount = num;
            ProcessManager.Instance.onElementAttackElementStart += onElementAttackElementStart;
            GameControler.Instance.onGameOver += onGameOver;
        }
    }

    private static void onGameOver()
    {
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
        GameControler.Instance.onGameOver -= onGameOver;
        boutCount = boutNum = -1;
        sludgeList.Clear();
    }

    private static void AddSludge(ElementSludge sludge)
    {
        if (!sludgeList.Contains(sludge))
        {
            sludgeList.Add(sludge);
        }
    }

    private static void RemoveSludge(ElementSludge sludge)
    {
        if (sludgeList.Contains(sludge))
        {
            sludgeList.Remove(sludge);
        }
        // A sludge gone before its first turn ended does not join the list afterwards.
        ProcessManager.Instance.onBoutOver -= sludge.onBoutOver;

        // When the last sludge leaves, the counters reset and the attack handler is unhooked, so
        // the next sludge to get data starts afresh.
        if (sludgeList.Count == 0)
        {
            boutCount = boutNum = -1;
            ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
        }
    }

    private static void onElementAttackElementStart(List<IEleAttackEle> list)
    {
        // For example, with boutCount 3 the counter goes 3, 2, 1, 0, a sludge acts on the third
        // event, and the counter is reset to 3.
        boutNum--;
        if (boutNum == 0)
        {
            int num = sludgeList.Count;
            if (num == 0)
            {
                // With no sludge in the list, boutNum becomes 1 so the next event tries again.
                boutNum = 1;
                return;
            }

            // Shuffled so that a random sludge gets the turn; the first one whose target is not
            // yet in BeEleAttack is added and claims that cell.
            sludgeList = sludgeList.ToRandomSort();
			int i =  0;
			while(i < num)
            {
				ElementSludge sludge = sludgeList[i ++];
				int[] target = sludge.getTarget();
				if(target == null){continue;}
				
				if (ProcessManager.Instance.BeEleAttack.Contains(target[0] + "_" + target[1]))
				{
					continue;
				}

				list.Add(sludge);
				boutNum = boutCount;
				ProcessManager.Instance.BeEleAttack.Add(target[0] + "_" + target[1]);
				break;
            }

            // No sludge qualified, so the next event tries again.
            if (boutNum == 0)
            {
                boutNum = 1;
            }
        }
    }

    private void Start()
    {
        ProcessManager.Instance.onBoutOver += onBoutOver;
    }

    private void onBoutOver()
    {
        AddSludge(this);
        ProcessManager.Instance.onBoutOver -= onBoutOver;
    }

    public override void onClear()
    {
        RemoveSludge(this);
        base.onClear();
    }

    protected override void Destroy()
    {
        RemoveSludge(this);
        base.Destroy();
    }

    public override void SetData(object obj)
    {
        base.SetData(obj);
        InitSludgeData(int.Parse(this.Data.typeParam));
        targetList = GameControler.Instance.gamePanel.GetCanLinePos(new int[2]);
    }

    public int priority()
    {
        return 100;
    }

    public void StartFunction(ProcessManager.VoidDelegate attackOver)
    {
        // A null endIndex means getTarget found no cell, so the turn simply ends.
        if (endIndex == null)
        {
            attackOver();
            return;
        }

        GamePanel gamePanel = GameControler.Instance.gamePanel;

        GameObject attackObj = getAttack(endIndex);
        // Whatever sits in the target cell is destroyed and the new sludge takes its slot before
        // the grow tween.
        Element ele = gamePanel.GetElement(endIndex[0], endIndex[1]);
        if (ele != null)
        {
            GameObj.DestroyGameObject(ele.gameObject);
        }
        gamePanel.SetGameObject(endIndex, attackObj.GetComponent<GameObj>());


        // attackOver runs only when the 0.3 second scale tween completes.
        HOTween.To(attackObj.transform, 0.3f,new TweenParms().
                                            Prop("localScale",new Vector3(1,1,1)).OnComplete(
                                             delegate()
                                             {
                                                 attackOver();
                                             }));
    }

    private GameObject getAttack(int[] endIndex)
    {
        Vector3 endV3 = GameControler.Instance.gamePanel.GetV3ByBagPos(endIndex[0], endIndex[1]);
        GameObject temp = ElementFactory.Instance.CreateGo(Constants.ELETYPE_ELE, Data.id, endV3.x, endV3.y);
        temp.transform.localScale = new Vector3(0, 0, 0);
        return temp;
    }

    /// <summary>
    /// 获取目标方向
    /// </summary>
    /// <returns></returns>
    public int[] getTarget()
    {
        GamePanel gamePanel = GameControler.Instance.gamePanel;
        // Tries the offsets in random order and returns the first cell that passes the line and
        // attack checks. The result is also stored in endIndex for StartFunction, or null when
        // none passes.
        targetList = targetList.ToRandomSort();

        int num = targetList.Count;
        for (int i = 0; i < num; i++)
        {
            endIndex = getTarget(targetList[i]);
            if (endIndex == null)
            {
                continue;
            }

            //连线判定
            if (!gamePanel.IsLine(ObjIndex, endIndex))
            {
                continue;
            }

            //攻击判定
            if (!AttackManager.Instance.IsCanBeAttack(ConfigData.ATTACK_TYPE_SLUDGE, endIndex[0], endIndex[1]))
            {
                continue;
            }

            return endIndex;
        }

        endIndex = null;
        return endIndex;
    }

    /// <summary>
    /// 取目标方向对应的绝对坐标
    /// </summary>
    /// <param name="target">方向</param>
    /// <returns></returns>
    private int[] getTarget(int[] target)
    {
        if (target == null || target.Length < 0)
        {
            return null;
        }

        if (ObjIndex == null)
        {
            return null;
        }

        return new int[] { ObjIndex[0] + target[0], ObjIndex[1] + target[1] };
    }

}
