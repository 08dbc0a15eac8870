/*
 * Implements a type 2 bomb. When set off by another type 2 bomb or an ElementBombAround, it
 * converts to the element of its star's convertID, saving the old star first; otherwise it returns
 * to the saved star's area. Its blast is then registered once.
 */
using UnityEngine;
using Data;

public class ElementBombX : ElementBombBase
{
    public new const int TYPE = 2;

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
        if (baseBomb.Data.type == TYPE || baseBomb.Data.type == ElementBombAround.TYPE)
        {
            // A null convertBefore means the bomb has not been converted yet, so repeated triggers
            // do not chain conversions; petStar must be set.
            if (convertBefore == null)
            {
                PetStar star = PetStarData.get(petStar.convertID);
                petStarOld = petStar;
                onConvertorSpread(ElementData.get(star.elementId));
                SetElementStar(star);
            }
        }
        else
        {
            if (petStarOld != null)
            {
                SetBeBombItem(petStarOld);
                petStarOld = null;
            }
        }
        BombRoundManager.Instance.SetBeBombItems(this, GetBeBombList());
        isBeBomb = true;
    }
}
