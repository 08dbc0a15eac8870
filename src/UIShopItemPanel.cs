/*
 * Binds shop item entries to item tiles in reading order. Tiles past the end of the item list get
 * null and hide themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class UIShopItemPanel : UIBaseChild
{

    // Use this for initialization
    void Start()
    {

    }

    public void show()
    {
        UIShopItemCell[] cells = GetComponentsInChildren<UIShopItemCell>(true);
        List<UIShopItemCell> l = new List<UIShopItemCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            l.Add(cells[i]);
        }
        l.Sort(compareCell);

        for (int i = 0; i < l.Count; i++)
        {
            Shop shop = null;
            if (i < ShopData.items.Count)
            {
                shop = ShopData.items[i];
            }
            l[i].reset(shop);
        }
    }

    int compareCell(UIShopItemCell a, UIShopItemCell b)
    {
        // Tiles are sorted by world position: higher y first, then smaller x first within a row.
        // Tiles at (0,100), (50,100) and (0,0) therefore get entries 0, 1 and 2.
        if (a.transform.position.y > b.transform.position.y)
        {
            return -1;
        }
        if (a.transform.position.y < b.transform.position.y)
        {
            return 1;
        }
        if (a.transform.position.x > b.transform.position.x)
        {
            return 1;
        }
        if (a.transform.position.x < b.transform.position.x)
        {
            return -1;
        }
        return 0;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
