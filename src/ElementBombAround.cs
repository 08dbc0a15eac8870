/*
 * Implements a bomb whose blast is a single group of offsets read from petStar.skillArea. When
 * another bomb sets it off, it registers that blast with BombRoundManager only once.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class ElementBombAround : ElementBombBase
{
    public new const int TYPE = 4;

    /// <summary>
    /// The area is comma-separated "row_col" pairs with no '+' groups, so "-1_0,1_0" becomes one
    /// array [(-1,0),(1,0)].
    /// </summary>
    protected override void SetBeBombItem(PetStar petStar)
    {
        BeBombItems = new List<Vector2[]>();
        string[] areaArr = petStar.skillArea.Split(',');
        Vector2[] items = new Vector2[areaArr.Length];
        BeBombItems.Add(items);
        for (int i = 0; i < areaArr.Length; i++)
        {
            string[] objArr = areaArr[i].Split('_');
            items[i] = new Vector2(int.Parse(objArr[0]), int.Parse(objArr[1]));
        }
    }

    /// <summary>
    /// 被炸弹引爆之前的操作
    /// </summary>
    /// <param name="baseBomb">引爆的炸弹</param>
    public override void onBeBombBefore(ElementBombBase baseBomb)
    {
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
}
