/*
 * Implements a bomb whose blast covers every cell of the board; it ignores drags and cannot be
 * linked. When another bomb sets it off, it registers the whole grid with BombRoundManager once. A
 * number in Data.typeParam is kept as a fall id and passed to ElementSpawn.FallId when the bomb is
 * cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;

public class ElementBombAll : ElementBombBase
{
    public new const int TYPE = 7;

    private int fallId = 0;

    public override void OnDragOver()
    {
        
    }

    /// <summary>
    /// 炸弹不能连线
    /// </summary>
    /// <param name="prev">前一个元素</param>
    /// <returns>是否连线成功</returns>
    public override bool onLineConnect(Element prev)
    {
        return false;
    }
    /// <summary>
    /// 炸弹不能连线
    /// </summary>
    /// <param name="next">后一个元素</param>
    /// <returns>是否撤销成功</returns>
    public override bool onLineRemove(Element next)
    {
        return false;
    }

    /// <summary>
    /// 设置元素类型操作 
    /// </summary>
    public override void SetElementStar(PetStar petStar)
    {
        // Unlike the base version, this sets ATK to 0, does not store the star, and the blast does
        // not depend on it.
        ATK = 0;
        SetBeBombItem(petStar);
    }

    protected override void SetBeBombItem(Data.PetStar petStar)
    {
        // Stores absolute cells, one array per row. With Row 2 and Col 3 this gives
        // [(0,0),(0,1),(0,2)] and [(1,0),(1,1),(1,2)].
        BeBombItems = new List<Vector2[]>();
        int row = GameControler.Instance.GameData.Row;
        int col = GameControler.Instance.GameData.Col;
        for (int i = 0; i < row; i++)
        {
            Vector2[] items = new Vector2[col];
            BeBombItems.Add(items);
            for (int j = 0; j < col; j++)
            {
                items[j] = new Vector2(i, j);
            }
        }
    }

    /// <summary>
    /// Returns the stored cells as they are, without the centre entry and offset shift the base
    /// version adds.
    /// </summary>
    public override List<Vector2[]> GetBeBombList()
    {
        return BeBombItems;
    }

    /// <summary>
    /// 被炸弹引爆之前的操作
    /// </summary>
    /// <param name="baseBomb">引爆的炸弹</param>
    public override void onBeBombBefore(ElementBombBase baseBomb)
    {
        // Registers the blast only once, and not when it is the triggering bomb itself.
        if (isBeBomb)
        {
            return;
        }
        if (baseBomb == this)
        {
            return;
        }
        BombRoundManager.Instance.SetBeBombItems(this, GetBeBombList());
        isBeBomb = true;
    }

    /// <summary>
    /// 消除操作
    /// </summary>
    public override void onClear()
    {
        base.onClear();
        // A positive fall id is handed to ElementSpawn once and then reset to 0.
        if (fallId > 0)
        {
            ElementSpawn.FallId = fallId;
            fallId = 0;
        }
    }

    public override void SetData(System.Object obj)
    {
        base.SetData(obj);
        // Runs after base.SetData so that typeParam comes from the new data.
        setTP(Data.typeParam);
    }

    private void setTP(string typeParam)
    {
        // An empty typeParam leaves fallId unchanged; a non-numeric value makes int.Parse throw.
        if (typeParam == string.Empty)
        {
            return;
        }
        fallId = int.Parse(typeParam);
    }
}
