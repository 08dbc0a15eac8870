/*
 * Shows the bag as a grid of pre-placed UIBagCell children. onInit sorts the cells into reading
 * order, takes a snapshot of Account.items sorted by item orders, and subscribes to the item
 * added, used and deleted events to keep that list current and redraw it. Opening plays a position
 * tween forward. Closing plays it in reverse with closeSelf attached to its finish, and onClose
 * detaches it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public class UIBagPanel : UIBase
{
    public const int COL_NUM = 4;
    public GameObject cellContainer;
    public UIScrollView scrollView;
    public UIBagTip tips;
    
    
    Vector3 beginPos;

	TweenPosition tp;
    EventDelegate ed;

    List<UIBagCell> cells = new List<UIBagCell>();
    List<BagItem> items = new List<BagItem>();

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    protected override void onInit()
    {
        ed = new EventDelegate(closeSelf);
        tp = gameObject.GetComponent<TweenPosition>();

        GameService.Instance.itemAddedEvent += this.onItemAddedEvent;
        GameService.Instance.itemUsedEvent += this.onItemUsedEvent;
        GameService.Instance.itemDeletedEvent += this.onItemDeletedEvent;

        tips.hide();

        // Remembered so every redraw can spring the scroll view back to its start.
        beginPos = scrollView.transform.localPosition;
        initCell();
        initItems();

        scrollView.onDragStarted = this.OnDragStart;
    }

    void OnDragStart()
    {
        tips.hide();
    }

    protected override void onOpen(System.Object param)
    {
        showItems();
		tp.PlayForward();
    }

    protected override void onClose()
    {
		// Detached here so the next forward tween on open does not close the panel when it
		// finishes.
		tp.RemoveOnFinished(ed);
    }

    public void closeBtnClick()
    {
        tips.hide();

        tp.AddOnFinished(ed);
        tp.PlayReverse();
    }
    public override void onSystemBtnBackClick()
    {
        this.closeBtnClick();
    }

    #region cell

    void initCell()
    {
        UIBagCell[] cs = cellContainer.GetComponentsInChildren<UIBagCell>();
        for (int i = 0; i < cs.Length; i++)
        {
            cells.Add(cs[i]);
        }
        // Sorts higher cells first and, within a row, left to right; with 4 columns the fifth cell
        // starts row two and gets col 0.
        cells.Sort(new Comparison<UIBagCell>(this.compareCell));
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].col = i % COL_NUM;
        }
    }

    int compareCell(UIBagCell a, UIBagCell b)
    {
        if (a.transform.position.y > b.transform.position.y)
        {
            return -1;
        }
        else if (a.transform.position.y < b.transform.position.y)
        {
            return 1;
        }
        else
        {
            if (a.transform.position.x > b.transform.position.x)
            {
                return 1;
            }
            else if (a.transform.position.x < b.transform.position.x)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
    #endregion
    #region items
    void initItems()
    {
        foreach(BagItem bi in Account.items.Values)
        {
            items.Add(bi);
        }
        sortItems();
    }

    void sortItems()
    {
        items.Sort(new Comparison<BagItem>(this.compareItem));
    }

    public int compareItem(BagItem a , BagItem b)
    {
        Item itemA = ItemData.get(a.itemId);
        Item itemB = ItemData.get(b.itemId);
        // Sorts ascending by ItemData orders; both items must exist in ItemData.
        return itemA.orders - itemB.orders;
    }


    void clearAll()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].clear();
        }
    }

    public void showItems()
    {
        clearAll();
        for (int i = 0; i < items.Count; i++)
        {
            // Items fill the cells in list order; cells beyond the item count stay cleared.
            cells[i].setItem(items[i]);
        }
        SpringPanel.Begin(scrollView.panel.cachedGameObject, beginPos, 8);
    }

    public void onItemAddedEvent(BagItem bagItem, int addNum)
    {
        // Only a new stack enters the list and is resorted; a larger count on an existing stack
        // just redraws.
        if (!items.Contains(bagItem))
        {
            items.Add(bagItem);
            sortItems();
        }
        showItems();
    }

    public void onItemUsedEvent(BagItem bagItem, int useNum)
    {
        showItems();
    }

    public void onItemDeletedEvent(BagItem bagItem)
    {
        if (items.Contains(bagItem))
        {
            items.Remove(bagItem);
            sortItems();
        }
        showItems();
    }
    #endregion
}
