/*
 * Binds charge entries to gem cells from top to bottom. Cells beyond the end of the charge list
 * get null and hide themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class UIShopGemPanel : UIBaseChild
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void show()
    {
        // Inactive cells are included so cells hidden by an earlier call can be filled again.
        UIShopGemCell[] cells = GetComponentsInChildren<UIShopGemCell>(true);
        List<UIShopGemCell> l = new List<UIShopGemCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            l.Add(cells[i]);
        }
        l.Sort(compareCell);

        for (int i = 0; i < l.Count; i++)
        {
            Charge charge = null;
            if (i < ChargeData.list.Count)
            {
                charge = ChargeData.list[i];
            }
            l[i].reset(charge);
        }
    }

    int compareCell(UIShopGemCell a, UIShopGemCell b)
    {
        // Higher y sorts first: with a.y 100 and b.y 50 the result is -50, so a comes before b.
        return (int)(b.gameObject.transform.localPosition.y - a.gameObject.transform.localPosition.y);
    }
}
