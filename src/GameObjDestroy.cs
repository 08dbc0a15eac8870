/*
 * Schedules and paces the chain of clears that follows a detonated line. StartDestory reads
 * LineManager's element-to-order map and builds one GameObjDestroy per element, holding that
 * element and the neighbours it sweeps, and puts them at the front of the static GodList in
 * ascending order. Each DoDestroy call runs and removes the head entry, then sets offTime and the
 * voice volume for the next step. A bomb element also splits BombRoundManager's bomb list into
 * extra entries appended to GodList. Once the list is empty, a 0.1 s grace period passes before
 * IsDestroying turns false and the shared lists and flags reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjDestroy
{
    //常量
    private const float destroyOffTime = 0.02f;//间隔正常消除为0.02
    private const float bombOffTime = 0.1f;//特殊消除为0.1
    private const float destroyCompleteTimeOff = 0.1f;//消除完成的延迟时间

    //变量
    private GameObj gameObj;
    private string godName;
    private List<GameObj> beSweepList;
    /// <summary>
    /// Bomb targets as int arrays from BombRoundManager, handed back to it one by one in StartBomb.
    /// </summary>
    private List<int[]> beBombList;
    //静态变量
    private static List<GameObjDestroy> GodList = new List<GameObjDestroy>();
    /// <summary>
    /// Keeps a wall or element from being swept twice when several detonations in one run reach it.
    /// </summary>
    private static List<string> BeSweepedList = new List<string>();  //被清除的2x2，string规则{type}_{row}_{col}
    public static List<string> BeBombedList = new List<string>();    //被炸弹炸到的车
    public static float nextTime = 0;   //通知可以下一次消除了
    private static float offTime = destroyOffTime;  //间隔时长
    private static bool isDestroying = false;   //是否正在消除
    private static string endName = string.Empty; //结束项
    private static float destroyCompleteTime = 0;//消除操作完后的延迟时间，只用于其他界面的维护，并非真正意义上的消除结束开始下一次操作
    private static bool isAddBomb = false; //是否是加炸弹消除，加炸弹消除要连续播放音效
    private static float eleDestroyVoice = 1;

    //构造函数
    private GameObjDestroy(string godName)
    {
        gameObj = null;
        beSweepList = null;
        this.godName = godName;
        beBombList = new List<int[]>();
        GodList.Add(this);
    }

    /// <summary>
    /// Does not register itself; StartDestory inserts it at the right position. InitBeBomb may
    /// already append bomb-only entries during construction.
    /// </summary>
    private GameObjDestroy(GameObj gameObj, List<GameObj> beSweepList)
    {
        this.gameObj = gameObj;
        this.beSweepList = beSweepList;
        godName = gameObj.name;
        beBombList = new List<int[]>();
        InitBeBomb();
    }

    public static float EleDestroyVoice
    {
        get { return eleDestroyVoice; }
    }

    public static float OffTime
    {
        get { return offTime; }
    }

    public static string EndName
    {
        get { return endName; }
    }

    public static bool IsDestroying
    {
        get { return isDestroying; }
    }

    /// <summary>
    /// 获取对象被消除的格子列表
    /// </summary>
    /// <param name="obj">游戏对象</param>
    /// <returns>被消除的格子列表</returns>
    private static List<GameObj> GetBeSweepedList(GameObj obj)
    {
        //墙壁不能消除
        if (obj is Wall)
        {
            return null;
        }
        //不能引爆的元素，不能消除
        if (obj is Element && !(obj as Element).Data.canDetonate)
        {
            return null;
        }


        List<GameObj> result = new List<GameObj>();

        //获取元素周围是元素
        List<GameObject> elements = GameControler.Instance.gamePanel.GetItemsRound(obj);
        int count = elements.Count;
        for (int i = 0; i < count; i++)
        {
            if (elements[i] == null)
            {
                continue;
            }
            Element element = elements[i].GetComponent<Element>();
            if (element == null || !element.CanBeDetonate())
            {
                continue;
            }
            if (!GameControler.Instance.gamePanel.IsLine(obj, element))
            {
                continue;
            }
            result.Add(element); //被清除的元素放入列表
        }

        //获取元素周围是墙壁
        List<GameObject> walls = GameControler.Instance.gamePanel.GetWallsRound(obj);
        count = walls.Count;
        for (int i = 0; i < count; i++)
        {
            if (walls[i] == null)
            {
                continue;
            }
            Wall wall = walls[i].GetComponent<Wall>();
            if (wall == null || !wall.CanBeDetonate())
            {
                continue;
            }
            result.Add(wall); //被清除的墙壁
        }

        return result;

    }

    /// <summary>
    /// 开始引爆，消除操作都是从这里开始的
    /// </summary>
    public static void StartDestory()
    {
        Dictionary<Element, int> elements = LineManager.Instance.ElementList;
        ICollection<int> vals = elements.Values;
        ICollection<Element> keys = elements.Keys;
        List<int> series = new List<int>(); //储存引爆顺序列表
        //获得引爆顺序列表
        foreach (int val in vals)
        {
            series.Add(val);
        }
        // Only the count of this sorted list is used below; the order itself comes from matching
        // each value against i.
        series.Sort(delegate(int x, int y) { return x - y; });

        //按引爆顺序翻转引爆列表
        int c = series.Count;
        int p = 0;
        // For orders {0,1,2} the three elements are inserted at positions 0, 1 and 2, ahead of any
        // bomb-only entries appended during their construction.
        for (int i = 0; i < c; i++)
        {
            foreach (Element key in keys)
            {
                if (elements[key] == i)
                {
                    GodList.Insert(p, new GameObjDestroy(key, GetBeSweepedList(key)));
                    p++;
                }
            }
        }

        //设置结尾
        endName = GodList[GodList.Count - 1].godName;
        //设置间隔时间
        offTime = destroyOffTime;
        eleDestroyVoice = 1;
        //开启引爆开关
        isDestroying = true;
    }

    /// <summary>
    /// Lowers the volume after each step. Starting from 1 it runs 0.9, 0.7, 0.5, 0.3, about 0.1,
    /// and the clamp keeps it at 0.1 or above.
    /// </summary>
    private static void updateEleDestroyVoice()
    {
        if (eleDestroyVoice < 1)
        {
            eleDestroyVoice -= 0.2f;
        }
        else
        {
            eleDestroyVoice -= 0.1f;
        }
        if (eleDestroyVoice < 0.1f)
        {
            eleDestroyVoice = 0.1f;
        }
    }

    /// <summary>
    /// 开始执行DoDestory
    /// </summary>
    public static void DoDestroy()
    {
        //判断是否有剩余的引爆列表，没有则结束，返回
        if (GodList.Count == 0)
        {
            ///添加了延迟时间，防止引爆还没有结束就开启了下一次操作，因延迟时间置0
            if (destroyCompleteTime == 0)
            {
                // The first call with an empty list sets the deadline. Resetting it to 0
                // afterwards lets the next run start a fresh grace period.
                destroyCompleteTime = Time.time + destroyCompleteTimeOff;
            }
            if (Time.time > destroyCompleteTime)
            {
                isDestroying = false;
                BeBombedList.Clear();
                BeSweepedList.Clear();
                destroyCompleteTime = 0;
                // Cleared here so the next run's first bomb element fills its bomb entries again.
                isAddBomb = false;
            }
            return;
        }

        isDestroying = true; //开启引爆开关

        GameObjDestroy god = GodList[0];

        //执行消除
        god.Destory();
        //把已消除的从列表中剔除
        GodList.Remove(god);
        ///获得下一个消除是否会播放音效
        updateEleDestroyVoice();
        //设置间隔时间
        if (GodList.Count > 0)
        {
            // A null gameObj marks a bomb-only entry, which is spaced 0.1 s after the previous
            // step instead of 0.02 s.
            if (GodList[0].gameObj == null)
            {
                offTime = bombOffTime;
            }
            else
            {
                offTime = destroyOffTime;
            }
        }
    }

    ///<summary>
    ///初始化被爆炸的列表信息
    ///</summary>
    private void InitBeBomb()
    {
        //判断gameObj是否是一个双向火箭
        if (!(gameObj is ElementBombBase))
        {
            return;
        }
        //如果列表已经被添加过，则不用再添加
        if (isAddBomb)
        {
            return;
        }

        //开始初始化
        GameObjDestroy god = this;
        List<int[]> beBombedList = BombRoundManager.Instance.beBombedList;
        for (int i = 0; i < beBombedList.Count; i++)
        {
            int[] entry = beBombedList[i];
            //需要插入新的引爆列表
            if (entry[0] == -1 && entry[1] == -1 && entry[2] == -1)
            {
                if (god.beBombList.Count > 0)
                {
                    god = new GameObjDestroy(gameObj.name);
                }
                continue;
            }
            //否则就加入到列表
            god.beBombList.Add(beBombedList[i]);
        }

        isAddBomb = true;
    }

    //开始消除
    private void StartSweep()
    {
        if (beSweepList == null)
        {
            return;
        }
        int count = beSweepList.Count;
        if (count == 0)
        {
            return;
        }

        GameObj beSweeped;
        string tag;
        for (int i = 0; i < count; i++)
        {
            beSweeped = beSweepList[i];
            if (beSweeped == null)
            {
                continue;
            }


            // Tags follow {type}_{row}_{col}. Horizontal walls, vertical walls and elements get
            // different type prefixes, so they never collide when they share an index.
            tag = beSweeped.ObjIndex[0] + "_" + beSweeped.ObjIndex[1];
            if (beSweeped is Wall)
            {
                if ((beSweeped as Wall).Data.direction == Wall.DIRECTION_H)
                {
                    tag = Constants.ELETYPE_HWALL + "_" + tag;
                }
                else
                {
                    tag = Constants.ELETYPE_VWALL + "_" + tag;
                }
            }
            else
            {
                tag = Constants.ELETYPE_ELE + "_" + tag;
            }
            if (BeSweepedList.IndexOf(tag) == -1)
            {
                beSweeped.onBeSweeped();
                BeSweepedList.Add(tag);
            }
        }
        // Nulling the list makes a second call return at once.
        beSweepList.Clear();
        beSweepList = null;
    }

    //开始炸爆
    private void StartBomb()
    {
        if (beBombList == null)
        {
            return;
        }

        int count = beBombList.Count;

        if (count == 0)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            // Each stored array is passed unchanged to BombRoundManager, which performs the blast.
            BombRoundManager.Instance.StartBomb(beBombList[i]);
        }

        beBombList.Clear();
        beBombList = null;
    }

    //引爆
    private void Destory()
    {
        // Bomb-only entries skip the attack and clear and only run StartBomb.
        if (gameObj != null)
        {
            AttackManager.Instance.StartAttack(gameObj);
            gameObj.onClear();
        }
        // The entry's own object is attacked and cleared first, then its neighbours are swept,
        // then its bomb targets are blasted.
        StartSweep();
        StartBomb();
    }
}
