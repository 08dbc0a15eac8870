/*
 * Implements a connector element that reports colour -1. IsCanLineByColor accepts that value for
 * any line colour, and updateShield never shows the shield for it. Press and release act only when
 * the panel's PressNum passes the thresholds below. Linking checks only the panel's IsRound and
 * IsLine rules, without a colour check.
 */
using UnityEngine;

public class ElementConnect : Element
{
    public const int TYPE = 13; 

    public override int GetColor()
    {
        return -1;
    }

    #region 连线
    /// <summary>
    /// 点下时触发
    /// </summary>
    /// <param name="isPress"></param>
    public override void OnPress(bool isPress)
    {
        if (isPress)
        {
            // A press continues the line only when PressObj succeeds and PressNum is above 1; a
            // release unlinks only when PressObj succeeds and PressNum is above 0.
            if (GameControler.Instance.gamePanel.PressObj() && GameControler.Instance.gamePanel.PressNum > 1)
            {
                OnDragOver();
            }
        }
        else
        {
            if (GameControler.Instance.gamePanel.PressOver() && GameControler.Instance.gamePanel.PressNum > 0)
            {
                onLineRemove();
            }
        }
    }

    /// <summary>
    /// 连线操作
    /// </summary>
    /// <param name="prev">前一个元素</param>
    /// <returns>是否连线成功</returns>
    public override bool onLineConnect(Element prev)
    {
        // A connector cannot link to itself. There is no colour check, unlike the bomb link;
        // IsRound and IsLine must pass, and then it joins the line, highlights, rubs its
        // neighbours if Data.canDetonate is set and lets the base method update the shield.
        if (prev == this)
        {
            return false;
        }
        if (!GameControler.Instance.gamePanel.IsRound(prev, this))
        {
            return false;
        }
        if (!GameControler.Instance.gamePanel.IsLine(prev, this))
        {
            return false;
        }
        bool isOk = LineManager.Instance.AddOnLineItem(prev, this);
        if (!isOk)
        {
            return false;
        }
        HoverObj();
        PlayAnimator();

        RubOrUnRubElement(true);
        base.onLineConnect(prev);
        return true;
    }
    #endregion

}
