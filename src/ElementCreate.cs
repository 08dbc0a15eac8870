/*
 * Runs a timed action from a board element every few turns: it either converts itself into another
 * element or spawns an element that attacks a nearby cell. SetData splits typeParam on '+'. The
 * first part is "id_turns" for conversion and the second is "id_turns_mode" for attack, and each
 * part that is not "0" stores its id, turn count and Function. When both parts are set, the attack
 * part, parsed second, replaces the conversion settings. Each onElementAttackElementStart event
 * lowers boutNum, and at 0 the element joins the list. StartFunction then runs Function, which
 * resets boutNum to boutCount.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class ElementCreate : Element, IEleAttackEle
{
    /// <summary>
    /// 元素类型ID
    /// </summary>
    public const int TYPE = 12;

    /// <summary>
    /// Stays null when both parts are "0", and then the element is never added to the attack list.
    /// </summary>
    private ElementFunction Function;
    private int boutCount = 0;
    private int boutNum = 0;
    private int targetId = 0;
    private List<int[]> targetList = null;

    private void ClearData()
    {
        boutCount = 0;
        boutNum = 0;
        targetId = 0;
        targetList = null;
        Function = null;
    }

    private void Start()
    {
        // Subscribed here and unsubscribed in both onClear and Destroy so that a removed element
        // stops counting turns.
        ProcessManager.Instance.onElementAttackElementStart += onElementAttackElementStart;
    }

    public override void onClear()
    {
        base.onClear();
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
        ClearData();
    }

    protected override void Destroy()
    {
        base.Destroy();
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
        ClearData();
    }

    public int priority()
    {
        return 100;
    }

    public void StartFunction(ProcessManager.VoidDelegate attackOver)
    {

        // A Function that reports false has not arranged for attackOver, so it is called here to
        // let the turn go on.
        if (!Function(attackOver))
        {
            attackOver();
        }
    }

    private void onElementAttackElementStart(List<IEleAttackEle> list)
    {
        // After an action boutNum is reset to boutCount, so from then on the element acts on every
        // boutCount-th event.
        boutNum--;
        if (boutNum == 0 && Function != null)
        {
            list.Add(this);
        }
    }

    public override void SetData(object obj)
    {
        base.SetData(obj);
        setTP(this.Data.typeParam);
    }

    private void setTP(string typeParam)
    {
        ClearData();
		string[] tp = typeParam.Split('+');
        if (tp[0] != "0")
        {
            AutoConvert(tp[0]);
        }
		if (tp[1] != "0")
		{
			AttackElement(tp[1]);
		}
        // One extra event before the first action: with boutCount 2, boutNum starts at 3, drops to
        // 2 on the first event and reaches 0 on the third.
        boutNum = boutCount + 1;
    }

    /// <summary>
    /// 元素转化
    /// </summary>
    /// <param name="paramStr"></param>
    private void AutoConvert(string paramStr)
    {
        // For example "5_2" gives targetId 5 and boutCount 2.
        string[] ps = paramStr.Split('_');        
        targetId = int.Parse(ps[0]);
        boutCount = int.Parse(ps[1]);
        Function = StartConvert;
    }

    /// <summary>
    /// 元素攻击
    /// </summary>
    /// <param name="paramStr"></param>
	private void AttackElement(string paramStr)
    {
		string[] ps = paramStr.Split('_');		
        targetId = int.Parse(ps[0]);
		boutCount = int.Parse(ps[1]);
		int attackType = int.Parse(ps[2]);

		// Mode 1 uses every offset GetCanLinePos returns for the origin {0,0}; any other mode uses
		// only the two offsets {1,0} and {-1,0}.
		if (attackType == 1)//选盘面
		{
            GamePanel gamePanel = GameControler.Instance.gamePanel;
			targetList = gamePanel.GetCanLinePos(new int[2]);
		}
		else//上下
		{
            targetList = new List<int[]>();
			targetList.Add(new int[]{1, 0});
			targetList.Add(new int[]{-1, 0});
		}

		Function = StartAttack;
    }

    private bool StartConvert(ProcessManager.VoidDelegate attackOver)
    {
        // Converts this element in place into targetId, removes any effect object and ends the
        // turn at once by calling attackOver itself, hence the return of true.
        convertEle(targetId, Constants.ELETYPE_ELE);
		boutNum = boutCount;
		
        //清理物体
        if (gameEffect != null)
        {
            gameEffect.Destroy();
            gameEffect = null;
        }
        attackOver();
        return true;
    }

    private bool StartAttack(ProcessManager.VoidDelegate attackOver)
    {
		boutNum = boutCount;

        GameObject eleObj = ElementFactory.Instance.CreateGo(AttackManager.Instance.AttackParent, Constants.ELETYPE_ELE, targetId);
        if (eleObj == null)
        {
            return false;
        }
		Element ele = eleObj.GetComponent<Element>();
		if (ele == null)
        {
            GameObj.DestroyGameObject(eleObj);
            return false ;
		}
        // The spawned element starts at this element's position and index, so the attack sets out
        // from here.
        ele.transform.position = base.transform.position;
        ele.ObjIndex[0] = ObjIndex[0];
        ele.ObjIndex[1] = ObjIndex[1];

        bool isAttack = false;
        int[] target;
        // With two offsets, the first is tried and then the second, each as a bomb attack. A cell
        // already listed in BeEleAttack is skipped, and a cell that is hit is added to it.
        if (targetList.Count == 2)
        {
            target = getTarget(targetList[0]);
            if (!ProcessManager.Instance.BeEleAttack.Contains(target[0] + "_" + target[1]))
            {
                if (AttackManager.Instance.AttackElement(ele, target, true, ConfigData.ATTACK_TYPE_BOMB, delegate(object[] aecParams)
				{
					attackOver();
				}))
                {
                    isAttack = true;
                    ProcessManager.Instance.BeEleAttack.Add(target[0] + "_" + target[1]);
                }
            }

            if (!isAttack)
            {
                target = getTarget(targetList[1]);
                if (!ProcessManager.Instance.BeEleAttack.Contains(target[0] + "_" + target[1]))
                {
                    if (AttackManager.Instance.AttackElement(ele, target, true, ConfigData.ATTACK_TYPE_BOMB, delegate(object[] aecParams)
					{
						attackOver();
					}))
                    {
                        isAttack = true;
                        ProcessManager.Instance.BeEleAttack.Add(target[0] + "_" + target[1]);
                    }
                }
            }

        }
        else
        {
            // Any other list is shuffled, and the first cell that accepts a sludge-type attack is
            // taken.
            targetList = targetList.ToRandomSort();

            for (int i = 0; i < targetList.Count; i++)
            {
                target = getTarget(targetList[i]);
                if (target == null)
                {
                    continue;
                }

                if (ProcessManager.Instance.BeEleAttack.Contains(target[0] + "_" + target[1]))
                {
                    continue;
                }

                if (AttackManager.Instance.AttackElement(ele, target, false, ConfigData.ATTACK_TYPE_SLUDGE, delegate(object[] aecParams)
				{
					attackOver();
				}))
                {
                    isAttack = true;
                    ProcessManager.Instance.BeEleAttack.Add(target[0] + "_" + target[1]);
                    break;
                }
            }            
        }    

        // When no attack starts, the spawned element is destroyed, and the false result makes
        // StartFunction call attackOver.
        if (!isAttack)
        {
            GameObj.DestroyGameObject(eleObj);
        }

        return isAttack;
    }

    /// <summary>
    /// Adds the offset to ObjIndex; for ObjIndex {2,3} and offset {-1,0} the result is {1,3}.
    /// </summary>
    private int[] getTarget(int[] target)
    {
        if (target == null || target.Length < 0)
        {
            return new int[] { };
        }

        return new int[] { ObjIndex[0] + target[0], ObjIndex[1] + target[1] };
    }

}
