using UnityEngine;
using Data;

/// <summary>
/// Colour bomb; the move, bomb and star hooks are emptied, so it keeps no blast pattern of its own.
/// </summary>
public class ElementBombColor : ElementBombBase
{
    public new const int TYPE = 5; 


    /// <summary>
    /// 移动前操作
    /// </summary>
    public override void onBeforeMove()
    {
    }

    /// <summary>
    /// 移动后操作
    /// </summary>
    public override void onAfterMove()
    {
    }

    /// <summary>
    /// 被炸弹引爆之前的操作
    /// </summary>
    /// <param name="baseBomb">引爆的炸弹</param>
    public override void onBeBombBefore(ElementBombBase baseBomb)
    {
    }
    /// <summary>
    /// 设置元素类型操作
    /// </summary>
    public override void SetElementStar(PetStar petStar)
    {

    }
}
