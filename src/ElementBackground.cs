using UnityEngine;

/// <summary>
/// A plain background piece: every line, convert, highlight and move hook is a no-op, so it never
/// takes part in play.
/// </summary>
public class ElementBackground : Element
{
    public const int TYPE = 0; 

    /// <summary>
    /// 普通背景珠子不能连线
    /// </summary>
    /// <param name="prev">前一个元素</param>
    /// <returns>是否连线成功</returns>
    public override bool onLineConnect(Element prev)
    {
        return false;
    }
    /// <summary>
    /// 普通背景珠子不能连线
    /// </summary>
    /// <param name="next">后一个元素</param>
    /// <returns>是否撤销成功</returns>
    public override bool onLineRemove(Element next)
    {
        return false;
    }
    /// <summary>
    /// 普通背景珠子不转换
    /// </summary>
    /// <param name="convertor">转换球</param>
    public override void onConvertorSpread(Element convertor)
    {

    }
    /// <summary>
    /// 取消操作
    /// </summary>
    public override void onCancel()
    {

    }
    /// <summary>
    /// 触发器取消操作
    /// </summary>
    /// <param name="convertor">触发器转换球</param>
    public override void onConvertorRemove(Element convertor)
    {

    }
    /// <summary>
    /// 消除操作
    /// </summary>
    public override void onEliminate()
    {

    }
    /// <summary>
    /// 移动后操作
    /// </summary>
    public override void MoveComplete()
    {

    }

    /// <summary>
    /// 高亮操作
    /// </summary>
    public override void HoverObj()
    {

    }
    /// <summary>
    /// 取消高亮操作
    /// </summary>
    public override void OutObj()
    {

    }
}
