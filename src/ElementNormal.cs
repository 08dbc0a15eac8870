using UnityEngine;
using Data;

/// <summary>
/// Inert piece that never joins a line and ignores conversion.
/// </summary>
public class ElementNormal : Element
{

    /// <summary>
    /// 元素类型ID
    /// </summary>
    public const int TYPE = 8;


    protected override void convertEle(int id, int type)
    {
        // Converting into element 84 advances goal 8 by one.
        if (id == 84)
        {
            GameControler.Instance.gameUI.UpdateGoal(Constants.GOAL_BOX, 1);
        }
        base.convertEle(id, type);
    }

    #region 连线
    /// <summary>
    /// 连接元素
    /// </summary>
    /// <param name="prev">被连接的元素</param>
    /// <returns></returns>
    public override bool onLineConnect(Element prev)
    {
        return false;
    }

    /// <summary>
    /// 断开连接元素
    /// </summary>
    /// <param name="next">被断开连接的元素</param>
    /// <returns></returns>
    public override bool onLineRemove(Element next)
    {
        return false;
    }

    /// <summary>
    /// 元素被转化
    /// </summary>
    /// <param name="convertor"></param>
    public override void onConvertorSpread(Element convertor)
    {
        return;
    }

    /// <summary>
    /// 取消轨迹中的所有元素
    /// </summary>
    public override void onCancel()
    {

    }

    /// <summary>
    /// 取消被转化
    /// </summary>
    /// <param name="convertor"></param>
    public override void onConvertorRemove(Element convertor)
    {

    }
    #endregion
}
