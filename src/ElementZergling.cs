/*
 * Animated element that flies to a random element a locust attack can hit and attacks it. The
 * static canBeAttack list is built from the whole board on the first query and cleared on the next
 * onBoutOver or when the attack type changes. zerglingList holds the elements already chosen in
 * that time, so zerglings pick different targets. Update swaps sprite frames: an occasional blink
 * while standing and a fast two-frame flap while flying.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class ElementZergling : Element, IEleAttackEle
{
    /// <summary>
    /// 元素类型ID
    /// </summary>
    public const int TYPE = 10;

    private const int ATYPE_STAND = 0;
    private const int ATYPE_FLY = 1;
    private const int BoutCount = 1;

    public static List<Element> zerglingList = new List<Element>();
    /// <summary>
    /// Null means the list has not been built since the last reset.
    /// </summary>
    public static List<Element> canBeAttack = null;
    private static int attackType = -1;

    private int boutNum = 0;
    private float nextTime = 0.0f;
    private float frameNum = 0.0f;

    private float speed = 0.2f;
    private float flySpeed = 0.05f;
    private float offTimeMin = 3.0f;
    private float offTimeMax = 7.0f;
    private int animationIndex = ATYPE_FLY;
    private bool isPaly = true;

    private static void onBoutOver()
    {
        ProcessManager.Instance.onBoutOver -= onBoutOver;
        zerglingList.Clear();
        if (canBeAttack != null)
        {
            canBeAttack.Clear();
            canBeAttack = null;
        }
    }

    public static Element GetCanBeAttackElement(int attackType)
    {
        //每回合攻击方式变化，清理缓存
        if (ElementZergling.attackType != attackType)
        {
            // A different attack type makes the cached list wrong, so onBoutOver is reused to
            // clear both lists.
            onBoutOver();
        }
        ElementZergling.attackType = attackType;

        initCanBeAttackList(attackType);

        if (canBeAttack.Count == 0)
        {
            return null;
        }

        // Elements already chosen by another zergling are filtered out, and one of the rest is
        // picked at random.
        List<Element> canList = new List<Element>();

        //移除不符合的数据
        int num = canBeAttack.Count;
        for (int i = 0; i < num; i++)
        {
            Element ele = canBeAttack[i];
            //移除被选中元素
            if (zerglingList.IndexOf(ele) == -1)
            {
                canList.Add(ele);
            }
        }

        num = canList.Count;
        if (num == 0)
        {
            return null;
        }

        return canList[Random.Range(0, num)];
    }

    private static void initCanBeAttackList(int attackType)
    {
        if (canBeAttack == null)
        {
            // The reset is hooked only when the list is built, and onBoutOver unhooks itself, so
            // each build is paired with one reset.
            ProcessManager.Instance.onBoutOver += onBoutOver;
            canBeAttack = new List<Element>();

            int row = GameControler.Instance.GameData.Row,
                col = GameControler.Instance.GameData.Col;

            GameObject[,] eles = GameControler.Instance.gamePanel.ElementObjects;

            for (int j = 0; j < row; j++)
            {
                for (int i = 0; i < col; i++)
                {
                    // The grid is indexed [row, column]; empty cells are skipped.
                    GameObject obj = eles[j, i];
                    if (obj == null)
                    {
                        continue;
                    }

                    Element ele = obj.GetComponent<Element>();
                    if (AttackManager.Instance.IsCanBeAttack(attackType, ele))
                    {
                        canBeAttack.Add(ele);
                    }
                }
            }
            canBeAttack = canBeAttack.ToRandomSort();
        }
    }

    private void Start()
    {
        // Starting at 2 keeps it from acting before onInitOver sets boutNum to BoutCount. Since
        // BoutCount is 1, from then on it acts on every attack event.
        boutNum = 2;
        ProcessManager.Instance.onElementAttackElementStart += onElementAttackElementStart;

        ProcessManager.Instance.onInitOver += onInitOver;
    }

    private void onInitOver()
    {
        boutNum = BoutCount;
    }

    private void Update()
    {
        if (!isPaly)
        {
            return;
        }

        // Frames change only once Time.time passes nextTime, which each animation step pushes
        // forward.
        if (Time.time > nextTime)
        {
            if (animationIndex == ATYPE_STAND)
            {
                standAnimation();
            }
            else
            {
                flyAnimation();
            }
        }
    }

    public override void SetSprite(string spriteName)
    {
        UISprite.spriteName = spriteName;
    }

    public override void addGamePanelOver()
    {
        // animationIndex starts as ATYPE_FLY, so the first call here switches to standing.
        changeAnimation(ATYPE_STAND);
    }

    /// <summary>
    /// Does nothing when already in that mode; otherwise it resets to the base sprite and frame 0.
    /// Standing waits a random 3 to 7 seconds before the first blink, and flying swaps after
    /// flySpeed, 0.05 seconds.
    /// </summary>
    private void changeAnimation(int animation)
    {
        if (animationIndex == animation)
        {
            return;
        }

        SetSprite(ResPath);
        animationIndex = animation;
        frameNum = 0;
        if (animationIndex == ATYPE_STAND)
        {
            float offTime = Random.Range(offTimeMin, offTimeMax);
            nextTime = Time.time + offTime;
        }
        else
        {
            nextTime = Time.time + flySpeed;
        }
    }

    /// <summary>
    /// Blink: shows the "_1" frame for speed, 0.2 seconds, then returns to the base sprite and
    /// waits a random 3 to 7 seconds.
    /// </summary>
    private void standAnimation()
    {
        if (frameNum == 0)
        {
            SetSprite(ResPath + "_1");
            frameNum = 1;
            nextTime = Time.time + speed;
        }
        else
        {
            SetSprite(ResPath);
            frameNum = 0;
            float offTime = Random.Range(offTimeMin, offTimeMax);
            nextTime = Time.time + offTime;
        }
    }

    /// <summary>
    /// Toggles between the base sprite and the "_2" frame every 0.05 seconds.
    /// </summary>
    private void flyAnimation()
    {
        if (frameNum == 0)
        {
            SetSprite(ResPath + "_2");
            frameNum = 2;
        }
        else
        {
            SetSprite(ResPath);
            frameNum = 0;
        }
        nextTime = Time.time + flySpeed;
    }

    public int priority()
    {
        return 100;
    }

    public void StartFunction(ProcessManager.VoidDelegate attackOver)
    {
        //获取被攻击物
        Element ele = GetCanBeAttackElement(ConfigData.ATTACK_TYPE_LOCUST);

        if (ele == null)
        {
            attackOver();
            return;
        }

        // The start cell is copied so that onAttackComplete can reset it after the zergling has
        // moved.
        int[] start = new int[] { ObjIndex[0], ObjIndex[1] };

        // On success the target is recorded in zerglingList and the zergling flies; on failure the
        // turn ends here.
        if (AttackManager.Instance.AttackElement(this, ele.ObjIndex, ConfigData.ATTACK_TYPE_LOCUST, onAttackComplete, start, attackOver))
        {
            changeAnimation(ATYPE_FLY);
            SoundManager.instance.Play("ele_zergling", SceneManager.Instance.MainCamera.transform);
            zerglingList.Add(ele);
        }
        else
        {
            attackOver();
        }
    }

    private void onElementAttackElementStart(List<IEleAttackEle> list)
    {
        boutNum--;
        if (boutNum == 0)
        {
            list.Add(this);
            boutNum = BoutCount;
        }
    }

    private void onAttackComplete(object[] objs)
    {
        // Reads the start cell from objs[0] and attackOver from objs[1], resets that cell through
        // SetGameObject, ends the turn and returns to standing.
        int[] start = objs[0] as int[];
        GameControler.Instance.gamePanel.SetGameObject(start[0], start[1]);
        ProcessManager.VoidDelegate attackOver = objs[1] as ProcessManager.VoidDelegate;
        attackOver();
        changeAnimation(ATYPE_STAND);
    }

    public override void onClear()
    {
        base.onClear();
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
        ProcessManager.Instance.onInitOver -= onInitOver;
    }

    protected override void Destroy()
    {
        base.Destroy();
        ProcessManager.Instance.onElementAttackElementStart -= onElementAttackElementStart;
        ProcessManager.Instance.onInitOver -= onInitOver;
    }
}
