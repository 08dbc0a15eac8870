/*
 * Implements a type 3 bomb with the same trigger rule as ElementBombX: another type 3 bomb or an
 * ElementBombAround converts it through its star's convertID. Any other trigger restores the area
 * of the saved star. The blast is registered once.
 */
using UnityEngine;
using Data;

public class ElementBombY : ElementBombBase
{
    public new const int TYPE = 3; 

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
            // Converts only when no conversion is recorded yet; the current star is saved in
            // petStarOld before the converted star replaces it.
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
