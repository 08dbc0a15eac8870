/*
 * Controls which board elements are masked or selectable while an item or a colour attack is in
 * use. Each Init method first resets the board with ClearItems, then masks elements with maskItem
 * and unmasks the allowed ones with AddElement, which also records them in list. The isUsingItem
 * flag set by InitItems blocks InitEleAttack(int) until ClearItems resets it. lineColor holds the
 * current attack colour until the process manager's cancel-element or bout-over events reset it to
 * -1. The singleton Instance is set in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemUseView : MonoBehaviour
{
    private static ItemUseView instance;

    /// <summary>
    /// 层级
    /// </summary>
    public int Depth = 20;

    /// <summary>
    /// 当前显示
    /// </summary>
    private List<Element> list = new List<Element>();

    /// <summary>
    /// 当前可用的颜色
    /// </summary>
    private int lineColor = -1;

    private ItemUseView() { }

    public static ItemUseView Instance
    {
        get {
            return instance;
        }
    }

    public int LineColor {
        get {
            return lineColor;
        }
    }

    /// <summary>
    /// Set by InitItems and by InitEleAttack(list, isLock); ClearItems always resets it to false.
    /// </summary>
    private bool isUsingItem;
    public bool IsUsingItem {
        get {
            return isUsingItem;
        }
    }

    private void Start()
    {
        instance = this;
        ProcessManager.Instance.onCancelElement += new ProcessManager.VoidDelegate(onCancelElement);
        // Both events reset only lineColor to -1; list and the masks on the board stay as they
        // are.
        ProcessManager.Instance.onBoutOver += new ProcessManager.VoidDelegate(onCancelElement);
    }

    private void onCancelElement() {
        lineColor = -1;
    }

    /// <summary>
    /// Returns false only for null. An element already in list is left alone and still returns
    /// true, so duplicate adds are harmless.
    /// </summary>
    public bool AddElement(Element element)
    {
        if (element == null)
        {
            return false;
        }
        if (!list.Contains(element))
        {
            //先暗化后恢复，设置属性刷新，否则暗化无效
            element.AlphaElement(false);
            list.Add(element);
        }
        return true;
    }

    /// <summary>
    /// Masks the element again and drops it from list. Returns false only for null, and true even
    /// when the element was not in list.
    /// </summary>
    public bool DelElement(Element element)
    {
        if (element == null) {
            return false;
        }
        if (list.Contains(element))
        {
            maskItem(element);
            list.Remove(element);
        }
        return true;
    }

    /// <summary>
    /// Unmasks every board cell, so afterwards nothing is masked and list is empty. Every Init
    /// method starts here, which keeps a previous selection from carrying over.
    /// </summary>
    public void ClearItems()
    {
        Element ele = null;

        int row = GameControler.Instance.GameData.Row;
        int col = GameControler.Instance.GameData.Col;
        GamePanel gp = GameControler.Instance.gamePanel;
        
        for (int i = 0; i < row;i++ )
        {
            for (int j = 0; j < col;j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                ele.AlphaElement(false);
            }
        }
        isUsingItem = false;

        list.Clear();
    }

    private void maskItem(Element element) {

        if (element == null) {
            return; 
        }

        element.AlphaElement(true);
    }

    public void InitItems(int logic)
    {
        ClearItems();

        int row = GameControler.Instance.GameData.Row;
        int col = GameControler.Instance.GameData.Col;
        GamePanel gp = GameControler.Instance.gamePanel;

        // Set before the switch so the attack-double case can clear it again.
        isUsingItem = true;

        // The attack-double item only clears the board and sets no lock. Any logic not listed keeps
        // isUsingItem true with the whole board undimmed.
        switch (logic)
        {
            case Constants.ITEM_LOGIC_HAMMER:
                InitHammerList(row, col, gp); break;
            case Constants.ITEM_LOGIC_MAGIC:
                InitMagicList(row, col, gp); break;
            case Constants.ITEM_LOGIC_PERMUTE:
                InitPermuteList(row, col, gp); break;
            case Constants.ITEM_LOGIC_PETSKILL:
                InitItemList(row, col, gp); break;
            case Constants.ITEM_LOGIC_ATKDOUBLE:
                isUsingItem = false; break;
        }
    }

    /// <summary>
    /// Masks every element and adds none, so nothing on the board stays selectable.
    /// </summary>
    private void InitItemList(int row,int col,GamePanel gp) {
        Element ele = null;
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                maskItem(ele);
            }
        }
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <param name="gp"></param>
    private void InitHammerList(int row, int col, GamePanel gp)
    {
        Element ele = null;
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                maskItem(ele);
                // Only elements whose data allows bombing are unmasked.
                if (ele.Data.canBeBomb)
                {
                    AddElement(ele);
                }
            }
        }
    }

    /// <summary>
    /// 转换，
    /// 只可选颜色与玩家宠物颜色相同的普通元素
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <param name="gp"></param>
    private void InitMagicList(int row, int col, GamePanel gp)
    {
        // Collects the colours of the pets present. Empty slots are skipped, and duplicate colours
        // do no harm to Contains.
        PetView[] pitems = SceneManager.Instance.GameScene.GetAllPets();
        List<int> pitemColors = new List<int>();

        for (int i = 0; i < pitems.Length; i++)
        {
            if (pitems[i] != null)
            {
                pitemColors.Add(pitems[i].Pet.color);
            }
        }

        Element ele = null;
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                maskItem(ele);

                // Selectable only when all three hold: plain element type, displayType 1 and a
                // colour that one of the pets has.
                if (ele.Data.type == ElementHandle.TYPE && ele.Data.displayType == 1 && pitemColors.Contains(ele.GetColor()))
                {
                    AddElement(ele);
                }
            }
        }
    }

    /// <summary>
    /// 消去横竖方向
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <param name="gp"></param>
    private void InitPermuteList(int row, int col, GamePanel gp)
    {
        Element ele = null;
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                maskItem(ele);

                // Debar elements stay masked whatever their colour; other elements are selectable
                // when their colour is above 0.
                if (ele is ElementDebar)
                {
                    continue;
                }
                if (ele.GetColor() > 0)
                {
                    AddElement(ele);
                }
            }
        }
    }


    /// <summary>
    /// 颜色攻击时， 不能使用道具
    /// </summary>
    /// <param name="color"></param>
    public void InitEleAttack(int color) {
        // An active item selection takes precedence, and the colour attack leaves it untouched.
        if (IsUsingItem)
        {
            return; 
        }
        ClearItems();

        Element ele = null;

        int row = GameControler.Instance.GameData.Row;
        int col = GameControler.Instance.GameData.Col;
        GamePanel gp = GameControler.Instance.gamePanel;

        lineColor = color;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                // Background objects are skipped before masking, so they keep the unmasked state
                // ClearItems gave them.
                if (ele.ObjType() == ElementBackground.TYPE)
                {//不可操作的对象
                    continue;
                }
                //mask all
                maskItem(ele);

                // Colour 0 stays masked. With color -1, every element with a nonzero colour is
                // selectable. Otherwise an element qualifies if it is already lined, if it has the
                // attack colour, or if its colour is -1.
                if (ele.GetColor() == 0)
                {
                    continue;
                }
                if (color == -1)
                {
                    AddElement(ele);
                    continue;
                }

                // There is no continue here, so an element that is lined and has the attack colour
                // reaches AddElement twice; the Contains check keeps it to one entry.
                if (LineManager.Instance.HasLined(ele))
                {
                    AddElement(ele);
                }
                if (ele.GetColor() == color)
                {
                    AddElement(ele);
                    continue;
                }

                if (ele.GetColor() == -1)
                {
                    AddElement(ele);
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Toggles one element: isAdd unmasks and records it, and otherwise it is masked and removed.
    /// </summary>
    public void InitEleAttack(Element element,bool isAdd) {
        if (isAdd)
        {
            AddElement(element);
        }
        else {
            DelElement(element);
        }
    }

    /// <summary>
    /// A null or empty list leaves the board unchanged. lineColor is taken from the first element
    /// only.
    /// </summary>
    public void InitEleAttack(List<Element> list, bool isLock)
    {
        if (list == null || list.Count == 0)
            return;

        ClearItems();

        Element ele = null;

        int row = GameControler.Instance.GameData.Row;
        int col = GameControler.Instance.GameData.Col;
        GamePanel gp = GameControler.Instance.gamePanel;

        lineColor = list[0].GetColor();

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                maskItem(ele);
                // Here list is the parameter, which hides the field of the same name; matched
                // cells reach the field through AddElement.
                if (list.Contains(ele))
                {
                    AddElement(ele);
                }
            }
        }

        // Set after ClearItems has reset it, so isLock alone decides whether the next
        // InitEleAttack(int) call is blocked.
        isUsingItem = isLock;
    }

    /// <summary>
    /// Masks the whole board. lineColor is left as it was, and isUsingItem is only changed by the
    /// reset in ClearItems.
    /// </summary>
    public void InitEleAttack()
    {
        ClearItems();

        Element ele = null;

        int row = GameControler.Instance.GameData.Row;
        int col = GameControler.Instance.GameData.Col;
        GamePanel gp = GameControler.Instance.gamePanel;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                ele = gp.GetElement(i, j);
                if (ele == null)
                {
                    continue;
                }
                maskItem(ele);
            }
        }
    }
}
