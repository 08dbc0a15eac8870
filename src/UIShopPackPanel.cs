/*
 * Binds pack entries to pack tiles from top to bottom. Tiles beyond the end of the pack list get
 * null and hide themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class UIShopPackPanel : UIBaseChild
{

    // Use this for initialization
    void Start()
    {

    }

    public void show()
    {
        // Inactive tiles are included so tiles hidden by an earlier call can be filled again.
        UIShopPackCell[] cells = GetComponentsInChildren<UIShopPackCell>(true);
        List<UIShopPackCell> l = new List<UIShopPackCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            l.Add(cells[i]);
        }
        l.Sort(compareCell);

        for (int i = 0; i < l.Count; i++)
        {
            Shop shop = null;
            if (i < ShopData.packs.Count)
            {
                shop = ShopData.packs[i];
            }
            l[i].reset(shop);
        }
    }

    int compareCell(UIShopPackCell a, UIShopPackCell b)
    {
        // Higher local y sorts first, so the top tile takes packs[0].
        return (int)(b.gameObject.transform.localPosition.y - a.gameObject.transform.localPosition.y);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
