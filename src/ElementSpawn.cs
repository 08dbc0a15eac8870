/*
 * Spawns new falling elements into the top row of board columns, with one ElementSpawn per column
 * (m_index) and all instances sharing static state. Each instance registers itself in Start, and
 * the first registration subscribes onBoutStart, which may roll a special element for the bout.
 * CreateFallElement then asks every spawner to fill its column; each spawned Element is handed to
 * FallManager and recorded in SpawnedElementList. GetCanBePetAttack later takes ElementHandle
 * targets from that list and falls back to a board scan. Destroying any one spawner clears the
 * shared state for all of them.
 */
using UnityEngine;

using System.Collections.Generic;

public class ElementSpawn : MonoBehaviour
{

    /// <summary>
    /// Static, so every column's spawner shares these lists, the pending special id and rate, and
    /// FallId.
    /// </summary>
    private static List<ElementSpawn> SpawnList = new List<ElementSpawn>();

    private static List<Element> SpawnedElementList = new List<Element>();
    /// <summary>
    /// Holds ObjIndex[1] values already handed out by GetCanBePetAttack and is cleared by
    /// ResetEleLineNum, which onBoutStart calls, so within a bout no value is returned twice from
    /// the spawned list.
    /// </summary>
    private static List<int> eleLineNumList = new List<int>();
    private static int fallId = 0;
    private static bool isAddEvent = false;
    /// <summary>
    /// -1 means no special element is pending; getId uses a pending id once and then resets it.
    /// </summary>
    private static int eleId = -1;
    private static float rate = 1.0f;



    private static void resetEleIdRate()
    {
        eleId = -1;
        rate = 1.0f;
    }

    public static void ResetEleLineNum()
    {
        eleLineNumList.Clear();
    }

    public static int FallId
    {
        get { return fallId; }
        // Negative values are clamped to 0, and getId treats 0 as no pending fall id.
        set
        {
            if (value < 0 )
            {
                fallId = 0;
            }
            else
            {
                fallId = value;
            }
        }
    }

    private static void AddEvent(ElementSpawn spawn)
    {
        if (!SpawnList.Contains(spawn))
        {
            SpawnList.Add(spawn);
        }

        // The flag keeps onBoutStart subscribed only once, however many spawners register.
        if (!isAddEvent)
        {
            ProcessManager.Instance.onBoutStart += onBoutStart;
            isAddEvent = true;
        }

        
    }

    /// <summary>
    /// Any spawner's OnDestroy calls this, so destroying one spawner unsubscribes and empties the
    /// shared lists for every other spawner too.
    /// </summary>
    private static void RemoveEvent()
    {
        if (isAddEvent)
        {
            ProcessManager.Instance.onBoutStart -= onBoutStart;
            SpawnList.Clear();
            SpawnedElementList.Clear();
            isAddEvent = false;
            resetEleIdRate();
        }


    }

    public static void CreateFallElement()
    {
        // Spawners call getId in the order ToRandomSort returns, and the first to draw a pending
        // special or fall id consumes it, so this order decides which column receives it.
        List<ElementSpawn> list = SpawnList.ToRandomSort<ElementSpawn>();
        for(int i = 0, len = list.Count; i < len; i++)
        {
            list[i].CreateElement();
        }
    }

    private static void onBoutStart()
    {
        ResetEleLineNum();
        resetEleIdRate();
        if (GameControler.Instance == null)
        {
            return;
        }

        if (GameControler.Instance.GameData == null)
        {
            return;
        }

        Data.LevelParam data = GameControler.Instance.GameData.LevelParam;
        if (data == null)
        {
            return;
        }
        // Range with int arguments excludes the max, so number is 0..9999 and the percents act as
        // cumulative thresholds checked in order. With percent1 2000, percent2 5000 and percent3
        // 6000, a roll of 3000 picks element 2 and a roll of 7000 picks none, leaving eleId at -1.
        int number = UnityEngine.Random.Range(0, 10000);
        if (number < data.percent1)
        {
            eleId = data.elementID1;
            rate = data.rate1;
        }
        else if(number<data.percent2)
        {
            eleId = data.elementID2;
            rate = data.rate2;
        }
        else if(number < data.percent3)
        {
            eleId = data.elementID3;
            rate = data.rate3;
        }


        if (eleId != -1)
        {
            // The special element is dropped if an item for it still has TempNum above 0, if it is
            // already on the board, or if it equals the pending FallId.
            if (IsHaveItem(eleId) || IsHaveElement(eleId) || eleId == FallId)
            {
                resetEleIdRate();
            }
        }
    }

    public static Element GetCanBePetAttack()
    {
        if (SpawnedElementList.Count == 0)
        {
            return GetCanBePetAttackOnBoard();
        }
        // Scans from the newest spawned element backwards, skipping null entries and elements
        // whose ObjIndex[1] is already claimed.
        int index = SpawnedElementList.Count - 1;
        Element randomEle = null;
        bool found = false;
        while (index > -1)
        {
            
            randomEle = SpawnedElementList[index--];
            if (randomEle == null)
            {
                continue;
            }

            if (eleLineNumList.Contains(randomEle.ObjIndex[1]))
            {
                continue;
            }
            else
            {
                eleLineNumList.Add(randomEle.ObjIndex[1]);
                found = true;
                break;
            }
        }
        // No spawned element in a free column: the board gives the target instead.
        if (!found)
        {
            return GetCanBePetAttackOnBoard();
        }
        // The claimed element leaves the list even when it is not an ElementHandle, and its
        // ObjIndex[1] stays claimed. The recursive call then tries again, so each call shortens
        // the list until a handle is found or the board fallback runs.
        SpawnedElementList.Remove(randomEle);
        if (randomEle.ObjType() == ElementHandle.TYPE)
        {            
            return randomEle;
        }
        return GetCanBePetAttack();
    }

    private static Element GetCanBePetAttackOnBoard()
    {
        // Returns the first ElementHandle in row-major order from row 0, or null if there is none;
        // this path records nothing in eleLineNumList.
        GameObject[,] eleObjects = GameControler.Instance.gamePanel.ElementObjects;

        int rows = GameControler.Instance.GameData.Row;
        int cols = GameControler.Instance.GameData.Col;
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < cols; col++)
            {
                GameObject obj = eleObjects[row, col];
                if (obj == null)
                {
                    continue;
                }
                ElementHandle handle = obj.GetComponent<ElementHandle>();
                if (handle == null)
                {
                    continue;
                }
                return handle;
            }
        }

        return null;
    }
    
    private static bool IsHaveElement(int eleId)
    {
        int rows = GameControler.Instance.GameData.Row;
        int cols = GameControler.Instance.GameData.Col;
        GamePanel gp = GameControler.Instance.gamePanel;

        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < cols; col++)
            {
                Element ele = gp.GetElement(row, col);
                if (ele == null)
                {
                    continue;
                }
                if (ele.Data.id == eleId)
                {
                    return true;
                }
            }
        }
        return false;

    }

    private static bool IsHaveItem(int eleId)
    {
        Data.LevelParam data = GameControler.Instance.GameData.LevelParam;
        if (data == null)
        {
            return false;
        }
        string[] itemIds = data.itemParam.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, len = itemIds.Length; i < len; i++)
        {
            // int.Parse throws on a non-numeric id; the split has already removed empty entries.
            ItemView iv = ItemViewManager.Instance.GetItemView(int.Parse(itemIds[i]));
            if (iv == null)
            {
                continue;
            }
            if (iv.Item == null)
            {
                continue;
            }
            if (iv.Item.elementID == eleId&&iv.TempNum>0)
            {
                return true;
            }
        }
        return false;
    }








    public int m_index;
    public UIGrid grid;//生成时的父节点

    private float gridY;

    private GamePanel gamePanel;//节点所在的游戏面板
    private GameObject[,] elementObjects;//GamePanel 中的 GemeObjcet
    /// <summary>
    /// Lazily caches the panel's grid and, as a side effect, sets gamePanel, which CreateElement
    /// and GridY depend on; it returns null while no controller or panel exists.
    /// </summary>
    private GameObject[,] ElementObjects
    {
        get
        {
            if (elementObjects == null)
            {
                if (GameControler.Instance == null)
                {
                    return null;
                }
                gamePanel = GameControler.Instance.gamePanel;
                if (gamePanel == null)
                {
                    return null;
                }
                elementObjects = gamePanel.ElementObjects;
            }
            return elementObjects;
        }
    }
    private float GridY  //节点的Y坐标
    {
        get
        {
            // Zero also means "not computed", so a grid that really sits at Y 0 is recomputed on
            // every read; until ElementObjects has set gamePanel, the getter returns 0 without
            // caching.
            if (gridY == 0 && gamePanel != null)
            {
                Vector3 v3 = grid.transform.position;
                v3 = gamePanel.MTransform.InverseTransformPoint(v3);
                gridY = v3.y;
            }
            return gridY;
        }
    }


    void Start()
    {
        AddEvent(this);
        
    }


    public void CreateElement()
    {
        CreateElement(0);
    }


    /// <summary>
    /// 创建元素
    /// </summary>
    /// <param name="lineIndex">排数</param>
    private void CreateElement(int lineIndex)
    {

        if (ElementObjects == null)
        {
            return;
        }

        // Spawning stops when this column's top cell is taken or has a wall above it.
        if (ElementObjects[0, m_index] != null)
        {
            return;
        }

        if (gamePanel.GetHWallObjects(0, m_index) != null)
        {
            return;
        }

        // A null result from GetGameObject is still added, and GetCanBePetAttack skips it. The
        // recursion moves one line index further each time and continues while the top cell is
        // free again after the previous spawn, so one call can fill several slots.
        SpawnedElementList.Add(GetGameObject(gamePanel, lineIndex));
        CreateElement(lineIndex + 1);
    }

    private int getId(ref float rate)
    {
        // Each source is a coin flip. With both a special and a fall id pending, the special wins
        // 50% of draws, the fall id 25% and a random entry of Falls 25%. Only the special path
        // changes rate; otherwise the caller's 1.0 stays.
        if (eleId>-1&&UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            rate = ElementSpawn.rate;
            int tempId = eleId;
            resetEleIdRate();
            return tempId;
        }

        if (FallId > 0 && UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            int temFallId = FallId;
            FallId = 0;
            return temFallId;
        }

        int[] eids = GameControler.Instance.GameData.Falls;
        return eids[UnityEngine.Random.Range(0, eids.Length)];
        
    }

    /// <summary>
    /// 生成元素
    /// </summary>
    /// <param name="gp"></param>
    /// <param name="lineIndex">排数</param>
    /// <returns></returns>
    private Element GetGameObject(GamePanel gp, int lineIndex)
    {
        Vector3 v3 = gp.BagPoses[0, m_index];
        Data.Ele ele = new Data.Ele();

        float rate = 1.0f;

        // A non-positive id means nothing is spawned for this slot.
        ele.id = getId(ref rate);              

        if (ele.id <= 0)
        {
            return null;
        }
        float x = v3.x;
        // Each extra line index lowers y by lineH from GridY: with GridY 400 and lineH 80, line
        // index 2 gives y 240.
        float y = GridY - gp.lineH * lineIndex;

        GameObject obj = gp.AddElement(ele, x, y, 0, m_index);
        if (obj == null)
        {
            return null;
        }
        Element e = obj.GetComponent<Element>();
        e.GetItemRate = rate;
        // Queues row 0 of this column as the element's first fall target, and FallInfo updates the
        // board cell at once.
        FallManager.Instance.AddFallElement(e, 0, m_index);
        GameControler.Instance.gamePanel.DropItem(e);
        return e;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, "item.png",true);
    }

    void OnDestroy()
    {
        RemoveEvent();
        gamePanel = null;
        elementObjects = null;
    }

}
