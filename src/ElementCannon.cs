/*
 * Implements a cannon element that acts on a round countdown. SetData parses Data.typeParam into a
 * CannonParam and sets boutNum. Each onElementAttackElementStart event decrements boutNum, and on
 * reaching 0 the cannon adds itself to the list so that StartFunction runs. Type 1 fires a
 * randomly chosen pet-star element at a target cell through AttackManager; type 2 converts the
 * cannon into another element id. The subscription starts in Start and ends in onClear or Destroy.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;

public class ElementCannon : Element, IEleAttackEle
{
    public const int TYPE = 15;

    /// <summary>
    /// Rounds left before the next firing.
    /// </summary>
    private int boutNum = 0;

    private CannonParam cannonParam;

    private void Start()
    {
        ProcessManager.Instance.onElementAttackElementStart += onElementAttackElementStart;
    }

    public override void onClear()
    {
        base.onClear();
        // Drops the parameters and stops counting rounds once cleared.
        clearData();
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
    }

    protected override void Destroy()
    {
        base.Destroy();
        clearData();
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
    }

    private void clearData()
    {
        if (cannonParam != null)
        {
            cannonParam.Clear();
            cannonParam = null;
        }
        boutNum = 0;
    }

    public int priority()
    {
        return 100;
    }

    public void StartFunction(ProcessManager.VoidDelegate attackOver)
    {
        // The function returns true only when it has called attackOver itself or arranged for it
        // to be called, so attackOver is called here only for a false result.
        if (cannonParam != null)
        {
            if (!cannonParam.Function(attackOver))
            {
                attackOver();
            }

            // Resets the countdown. With BoutCount 3, SetData sets 4, so the first firing comes on
            // the 4th event and later firings every 3 events. With BoutCount 0, the cannon fires
            // on the first event and boutNum then falls below 0.
            boutNum = cannonParam.BoutCount;
        }
        else
        {
            // Without parameters the cannon reports that it has finished straight away and stops
            // counting.
            attackOver();
            boutNum = 0;
        }
    }
    
    private void onElementAttackElementStart(List<IEleAttackEle> list)
    {
        // Only an exact 0 adds the cannon, so values below 0 never trigger it.
        boutNum--;
        if (boutNum == 0)
        {
            list.Add(this);
        }
    }

    public override void SetData(System.Object obj)
    {
        base.SetData(obj);
        clearData();

        // Parts are separated by '_'. "1_w_dir_bout_ids" gives type 1, where a w of "0" means
        // isWall is true; "2_bout_id" gives type 2, so "2_3_105" converts to 105 with boutNum 4.
        // Any other type leaves cannonParam null.
        string tp = Data.typeParam;
        string[] cps = tp.Split('_');
        int type = int.Parse(cps[0]);
        switch (type)
        {
            case 1:
                cannonParam = new CannonParam1(this, cps[1] == "0", cps[2], int.Parse(cps[3]), cps[4]);
                break;
            case 2:
                cannonParam = new CannonParam2(StartConvert, int.Parse(cps[1]), int.Parse(cps[2]));
                break;
        }

        if (cannonParam != null)
        {
            boutNum = cannonParam.BoutCount + 1;
        }
    }

    /// <summary>
    /// Converts the cannon into TargetId, destroys its current game effect and reports that it has
    /// finished; it returns true so StartFunction does not call attackOver again.
    /// </summary>
    private bool StartConvert(ProcessManager.VoidDelegate attackOver)
    {
        int targetId = (cannonParam as CannonParam2).TargetId;
        convertEle(targetId, Constants.ELETYPE_ELE);
        if (gameEffect != null)
        {
            gameEffect.Destroy();
            gameEffect = null;
        }
        attackOver();
        return true;
    }
}

/// <summary>
/// Holds the firing type, the number of rounds between firings and the function StartFunction
/// calls; the constructor is protected, so only subclasses create instances.
/// </summary>
public class CannonParam
{
    protected int type;
    protected int boutCount;
    protected ElementFunction function;

    protected CannonParam(){}

    public int Type
    {
        get { return type; }
    }

    public int BoutCount
    {
        get { return boutCount; }
    }

    public ElementFunction Function
    {
        get { return function; }
    }

    public virtual void Clear()
    {
        type = 0;
        boutCount = 0;
        function = null;
    }

    /// <summary>
    /// Returns null for a null or empty array; any non-numeric entry makes int.Parse throw.
    /// </summary>
    protected static int[] GetIntsByStrs(string[] strs)
    {
        if (strs == null || strs.Length == 0)
        {
            return null;
        }
        int size = strs.Length;
        int[] targetIds = new int[size];
        for (int i = 0; i < strs.Length; i++)
        {
            targetIds[i] = int.Parse(strs[i]);
        }
        return targetIds;
    }
}

public class CannonParam1 : CannonParam
{
    private ElementCannon element;
    private bool isWall = true;

    private List<int[]> targetList;
    private int[] petStarIds;

    public CannonParam1(ElementCannon element, bool isWall, string direction, int boutCount, string petStarIdStr)
    {
        this.element = element;
        type = 1;
        this.isWall = isWall;
        this.boutCount = boutCount;
        initTarget(direction);
        petStarIds = GetIntsByStrs(petStarIdStr.Split(','));
        function = StartAttack;
    }

    private void initTarget(string direction)
    {
        // A direction of "0" takes the positions from GetCanLinePos called with (0,0). Otherwise
        // "r,c+r,c" lists offsets, so "0,1+1,0" gives [0,1] and [1,0].
        if (direction == "0")
        {
            targetList = GameControler.Instance.gamePanel.GetCanLinePos(new int[2]);
        }
        else
        {
            targetList = new List<int[]>();
            string[] dirs = direction.Split('+');
            for (int i = 0, size = dirs.Length; i < size; i++)
            {
                string[] pointArr = dirs[i].Split(',');
                targetList.Add(new int[2] {int.Parse(pointArr[0]), int.Parse(pointArr[1])});
            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        element = null;
        isWall = true;
        targetList = null;
        petStarIds = null;
    }

    private bool StartAttack(ProcessManager.VoidDelegate attackOver)
    {
        // Creates one projectile element and tries the targets in the order ToRandomSort gives;
        // that order is kept in targetList for later rounds.
        Element attack = getAttack();
        if (attack == null)
        {
            return false;
        }
        bool isAttack = false;
        targetList = targetList.ToRandomSort();
        for (int i = 0; i < targetList.Count; i++)
        {
            int[] target = getTarget(targetList[i]);
            if (target == null)
            {
                continue;
            }
            // BeEleAttack holds "row_col" keys of cells already attacked, shared through
            // ProcessManager, so a cell listed there is skipped.
            if (ProcessManager.Instance.BeEleAttack.Contains(target[0] + "_" + target[1]))
            {
                continue;
            }
            // The first target that AttackElement accepts is recorded and ends the search; the
            // completion callback then calls attackOver.
            if (AttackManager.Instance.AttackElement(attack, target, isWall, ConfigData.ATTACK_TYPE_BOMB,
                delegate(object[] aecParams)
                {
                    attackOver();
                }))
            {
                ProcessManager.Instance.BeEleAttack.Add(target[0] + "_" + target[1]);
                isAttack = true;
                break;
            }
        }
        // If no target accepted the attack, the projectile is destroyed and false is returned, so
        // StartFunction calls attackOver.
        if (!isAttack)
        {
            GameObj.DestroyGameObject(attack.gameObject);
        }
        return isAttack;
    }

    private Element getAttack()
    {
        if (petStarIds == null || petStarIds.Length == 0)
        {
            return null;
        }
        // Random.Range with int bounds excludes the upper bound, so the index is between 0 and
        // Length-1.
        int index = Random.Range(0, petStarIds.Length);
        int petStarId = petStarIds[index];
        PetStar petStar = PetStarData.get(petStarId);
        if (petStar == null)
        {
            return null;
        }
        GameObject go = ElementFactory.Instance.CreateGo(AttackManager.Instance.AttackParent, Constants.ELETYPE_ELE, petStar.elementId);
        if (go == null)
        {
            return null;
        }
        Element attack = go.GetComponent<Element>();
        if (attack == null)
        {
            GameObj.DestroyGameObject(go);
            return null;
        }
        // The projectile starts at the cannon's world position and board index, with the chosen
        // star applied.
        attack.transform.position = element.transform.position;
        attack.ObjIndex[0] = element.ObjIndex[0];
        attack.ObjIndex[1] = element.ObjIndex[1];
        attack.SetElementStar(petStar);
        return attack;
    }

    private int[] getTarget(int[] target)
    {
        if (target == null || target.Length < 0)
        {
            return null;
        }
        if (element == null)
        {
            return null;
        }
        int[] centerData = element.ObjIndex;
        if (centerData == null)
        {
            return null;
        }
        // Absolute cell = cannon index + offset, so a cannon at (2,3) with offset (-1,0) targets
        // (1,3); no board bounds check is done here.
        return new int[] { centerData[0] + target[0], centerData[1] + target[1] };
    }
}

/// <summary>
/// Type 2 parameters: the function is the cannon's StartConvert, and TargetId is the element id to
/// convert into.
/// </summary>
public class CannonParam2 : CannonParam
{
    private int targetId;
    public CannonParam2(ElementFunction startConvert, int boutCount, int targetId)
    {
        type = 2;
        this.boutCount = boutCount;
        this.targetId = targetId;
        function = startConvert;
    }

    public int TargetId
    {
        get { return targetId; }
    }

    public override void Clear()
    {
        base.Clear();
        targetId = 0;
    }
}
