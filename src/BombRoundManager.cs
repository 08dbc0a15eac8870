/*
 * Tracks the bombs whose blast area the current chain reaches, marks the cells they would hit, and
 * sets off bombs. beBombedMap lists the active bombs, and every add or remove rebuilds
 * beBombedList from each bomb's GetBeBombList. Cells found inside a blast are told through
 * onBeBombBefore. InitElementRound then draws a ring on each cell in scope and adds attack for
 * elements outside the chain. CancelBeBombItems undoes the markings, the rings and the added
 * attack. BombedOver clears everything and is subscribed to ProcessManager's attack-complete event
 * when the singleton is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombRoundManager
{
    private static BombRoundManager instance = null;

    public static BombRoundManager Instance
    {
        get
        {
            // Built on first use; the constructor subscribes BombedOver, so each new instance
            // subscribes once.
            if (instance == null) { instance = new BombRoundManager(); }
            return instance;
        }
    }

    private BombRoundManager()
    {
        //清除炸弹连击波
        ProcessManager.Instance.onAttackMonsterComplete += BombedOver;
    }

    public void Destroy()
    {
        // Clearing instance means the next access builds a fresh manager with its own
        // subscription.
        instance = null;
        ProcessManager.Instance.onAttackMonsterComplete -= BombedOver;

        BombedOver();
    }

    /// <summary>
    /// Entries are [1, x, y] for a marked cell. [-1, -1, -1] separates the groups of one bomb's
    /// list.
    /// </summary>
    public List<int[]> beBombedList = new List<int[]>();
    List<GameEffect> ElementRounds = new List<GameEffect>();
    List<Element> AttackElement = new List<Element>();
    List<int[]> BeBombEffList = new List<int[]>();
    bool isFullBomb;

    /// <summary>
    /// 是否为满格炸弹.
    /// </summary>
    /// <value><c>true</c> if this instance is full bomb; otherwise, <c>false</c>.</value>
    public bool IsFullBomb { get { return isFullBomb; } }

    /// <summary>
    /// Undoes all markings and forgets the active bombs and every cell whose blast effect has
    /// already been shown.
    /// </summary>
    public void BombedOver()
    {
        CancelBeBombItems();
        beBombedMap.Clear();
        BeBombEffList.Clear();
    }

    void CancelBeBombItems()
    {
        ClearBombAttack();
        ClearElementRound();
        // Bombs that were told they were in a blast are released through onConvertorRemove before
        // the list is emptied.
        if (beBombedList.Count > 0)
        {
            GamePanel gamePanel = GameControler.Instance.gamePanel;
            for (int i = 0; i < beBombedList.Count; i++)
            {
                int[] intsB = beBombedList[i];
                GameObject gameObject = gamePanel.GetElementObjects(intsB[1], intsB[2]);
                if (gameObject == null) { continue; }

                ElementBombBase bomb = gameObject.GetComponent<ElementBombBase>();
                if (bomb == null) { continue; }

                bomb.onConvertorRemove(null);
            }
            beBombedList.Clear();
        }
    }

    List<ElementBombBase> beBombedMap = new List<ElementBombBase>();

    /// <summary>
    /// Removes the be bombed items.当要炸的元素移动出bomb范围
    /// </summary>
    /// <param name="baseBomb">Base bomb.</param>
    public void RemoveBeBombItems(ElementBombBase baseBomb)
    {
        if (baseBomb == null) { return; }

        // Removing a bomb forces a full rebuild from the bombs that remain, so cells covered only
        // by the removed bomb lose their marks.
        if (beBombedMap.Contains(baseBomb))
        {
            beBombedMap.Remove(baseBomb);
        }

        InitBeBombedItems();
        InitElementRound();
    }

    /// <summary>
    /// Adds the be bombed items.当要炸的元素移动到bomb范围
    /// </summary>
    /// <param name="baseBomb">Base bomb.</param>
    public void AddBeBombItems(ElementBombBase baseBomb)
    {
        if (baseBomb == null) { return; }

        if (!beBombedMap.Contains(baseBomb))
        {
            beBombedMap.Add(baseBomb);
        }

        InitBeBombedItems();
        InitElementRound();
    }

    /// <summary>
    /// Skips bombs already in beBombedMap; this path does not add the bomb to the map.
    /// </summary>
    public void SetBeBombItems(ElementBombBase baseBomb, List<Vector2[]> beBombItems)
    {
        SetBeBombItems(baseBomb, beBombItems, true);
    }

    void SetBeBombItems(ElementBombBase baseBomb, List<Vector2[]> beBombItems, bool isBeBombedMap)
    {
        if (baseBomb == null || beBombItems == null || beBombItems.Count == 0) { return; }

        if (isBeBombedMap)
        {
            if (beBombedMap.Contains(baseBomb)) { return; }
        }

        GamePanel gamePanel = GameControler.Instance.gamePanel;

        int count = beBombItems.Count;
        for (int k = 0; k < count; k++)
        {
            Vector2[] vector2s = beBombItems[k];
            for (int i = 0; i < vector2s.Length; i++)
            {
                int[] ints = new int[3] { 1, (int)vector2s[i].x, (int)vector2s[i].y };

                // A cell reached by two blasts is recorded and notified only once.
                if (IsHaveBeBomb(ints)) { continue; }

                beBombedList.Add(ints);

                GameObject gameObject = gamePanel.GetElementObjects(ints[1], ints[2]);

                if (gameObject == null) { continue; }

                ElementBombBase bomb = gameObject.GetComponent<ElementBombBase>();
                if (bomb != null)
                {
                    bomb.onBeBombBefore(baseBomb);
                }
            }

            // The separator goes only between groups, not after the last one.
            if (k < count - 1)
            {
                beBombedList.Add(new int[3] { -1, -1, -1 });
            }
        }
    }

    /// <summary>
    /// Inits the be bombed items.
    /// </summary>
    void InitBeBombedItems()
    {
        // Everything is cancelled first, and the bombs are then replayed with the map check off,
        // since every one of them is already in the map.
        CancelBeBombItems();

        for (int i = 0; i < beBombedMap.Count; i++)
        {
            ElementBombBase baseBomb = beBombedMap[i];

            if (baseBomb == null) { continue; }

            List<Vector2[]> beBombItems = baseBomb.GetBeBombList();

            SetBeBombItems(baseBomb, beBombItems, false);
        }
    }

    bool IsHaveBeBomb(int[] index)
    {
        int count = beBombedList.Count;
        for (int i = 0; i < count; i++)
        {
            int[] arr = beBombedList[i];
            // Exact match on all three values, searched linearly.
            if (index[0] == arr[0] && index[1] == arr[1] && index[2] == arr[2])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Inits the element round.
    /// </summary>
    void InitElementRound()
    {
        // Relies on InitBeBombedItems having just cleared the rings and added attack; otherwise
        // rings would pile up.
        GamePanel gamePanel = GameControler.Instance.gamePanel;

        isFullBomb = false;

        Dictionary<Element, int> eleMap = LineManager.Instance.ElementList;
        int count = beBombedList.Count;
        for (int i = 0; i < count; i++)
        {
            int[] ints = beBombedList[i];
            if (ints[0] != 1) { continue; }

            // Only cells with the first coordinate from 0 to 6 and the second from 1 to 9 get a
            // ring, so [1, 3, 0] is skipped.
            if (ints[1] < BOMBSCOPE_TOP || ints[1] > BOMBSCOPE_BOTTOM) { continue; }
            if (ints[2] < BOMBSCOPE_LEFT || ints[2] > BOMBSCOPE_RIGHT) { continue; }

            GameEffect gmRound = GetBombRound(ints[1], ints[2]);

            if (gmRound == null) { continue; }
            ElementRounds.Add(gmRound);
            Element ele = gamePanel.GetElement(ints[1], ints[2]);

            // The ring is kept even when the cell is empty. Attack is added only for bombable
            // elements that are not already in the chain.
            if (ele == null || !ele.Data.canBeBomb || eleMap.ContainsKey(ele)) { continue; }

            SceneManager.Instance.GameScene.AddElementATK(ele);
            AttackElement.Add(ele);

            // Any one all-board bomb among those elements sets IsFullBomb.
            if (ele.ObjType() == ElementBombAll.TYPE)
            {
                isFullBomb = true;
            }
        }
    }

    public void ClearElementRound()
    {
        int count = ElementRounds.Count;
        GameEffect gameEffect;
        for (int i = 0; i < count; i++)
        {
            gameEffect = ElementRounds[i];
            gameEffect.Destroy();
        }
        ElementRounds.Clear();
    }

    /// <summary>
    /// Reverses each AddElementATK made in InitElementRound.
    /// </summary>
    void ClearBombAttack()
    {
        int count = AttackElement.Count;
        for (int i = 0; i < count; i++)
        {
            Element ele = AttackElement[i];
            if (ele != null)
            {
                SceneManager.Instance.GameScene.DelElementATK(ele);
            }
        }
        AttackElement.Clear();
    }

    /// <summary>
    /// Starts the bomb.
    /// </summary>
    /// <param name="index">Index.</param>
    public void StartBomb(int[] index)
    {
        int type = index[0];
        // Separator entries are ignored.
        if (type == -1) { return; }

        int x = index[1];
        int y = index[2];

        // The blast effect is shown only once per index until BombedOver clears the list.
        if (!Extension.IsHaveByList(BeBombEffList, index))
        {
            ShowBombEff(x, y);
            BeBombEffList.Add(index);
        }

        List<int[]> beBombList = GetBeBombList(index);
        int count = beBombList.Count;
        for (int i = 0; i < count; i++)
        {
            type = beBombList[i][0];
            x = beBombList[i][1];
            y = beBombList[i][2];

            GameObject gameObject = GameControler.Instance.gamePanel.GetGameObject(type, x, y);

            if (gameObject == null) { continue; }

            GameObj gameObj = gameObject.GetComponent<GameObj>();
            if (gameObj == null) { continue; }
            // The cell itself and its four walls are each hit at most once: missing or unbombable
            // objects and chain elements are skipped. The "type_x_y" key in
            // GameObjDestroy.BeBombedList stops a second onBeBombed.
            if (!gameObj.CanBeBomb()) { continue; }

            if (gameObj is Element)
            {
                if (LineManager.Instance.ElementList.ContainsKey(gameObj as Element))
                {
                    continue;
                }
            }

            string key = type + "_" + x + "_" + y;
            if (GameObjDestroy.BeBombedList.IndexOf(key) == -1)
            {
                gameObj.onBeBombed();
                GameObjDestroy.BeBombedList.Add(key);
            }
        }
    }

    const int BOMBSCOPE_LEFT = 1;
    const int BOMBSCOPE_RIGHT = 9;
    const int BOMBSCOPE_TOP = 0;
    const int BOMBSCOPE_BOTTOM = 6;


    /// <summary>
    /// For cell (2, 3) the list is the index itself, horizontal walls at (2, 3) and (3, 3), and
    /// vertical walls at (2, 3) and (2, 4).
    /// </summary>
    List<int[]> GetBeBombList(int[] index)
    {
        int x = index[1];
        int y = index[2];

        List<int[]> intsList = new List<int[]>();
        intsList.Add(index);

        intsList.Add(new int[3] { Constants.ELETYPE_HWALL, x, y });
        intsList.Add(new int[3] { Constants.ELETYPE_HWALL, x + 1, y });
        intsList.Add(new int[3] { Constants.ELETYPE_VWALL, x, y });
        intsList.Add(new int[3] { Constants.ELETYPE_VWALL, x, y + 1 });

        return intsList;
    }



    /// <summary>
    /// Shows the bomb eff.
    /// </summary>
    /// <returns>The bomb eff.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    GameEffect ShowBombEff(int x, int y)
    {
        UnityEngine.Vector3 pos = GameControler.Instance.gamePanel.GetV3ByBagPos(x, y);
        // (-1, -1, -1) from GetV3ByBagPos marks a position off the board, and no effect is shown.
        if (pos.x == -1f && pos.y == -1f && pos.z == -1f)
        {
            return null;
        }

        pos = GameControler.Instance.gamePanel.GetWorldPos(pos);
        return GameEffect.ShowEffect(pos, "6");
    }

    /// <summary>
    /// Same off-board check as ShowBombEff, but it shows a different effect, whose handle
    /// InitElementRound keeps so that ClearElementRound can destroy it.
    /// </summary>
    GameEffect GetBombRound(int x, int y)
    {
        Vector3 pos = GameControler.Instance.gamePanel.GetV3ByBagPos(x, y);
        if (pos.x == -1f && pos.y == -1f && pos.z == -1f)
        {
            return null;
        }

        pos = GameControler.Instance.gamePanel.GetWorldPos(pos);
        return GameEffect.ShowEffect(pos, "5", true);
    }

}
