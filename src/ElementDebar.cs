/*
 * Board element that takes its colour, highlight and animation from the object beneath it,
 * BottomObj, while joining lines like other elements. Hovering shows BottomObj's "_h" sprite and
 * OutObj restores the plain ResPath sprite. isSelect makes both calls do nothing when repeated.
 */
using Data;
using UnityEngine;

public class ElementDebar : Element
{
    /// <summary>
    /// 元素类型ID
    /// </summary>
    public const int TYPE = 9;

    /// <summary>
    /// When BottomObj is an Element its colour is used, so the line-colour checks compare against
    /// the element underneath.
    /// </summary>
    public override int GetColor()
    {
        if (BottomObj != null && BottomObj is Element)
        {
            return (BottomObj as Element).GetColor();
        }
        return base.GetColor();
    }

    public override void OnPress(bool isPress)
    {
        if (isPress)
        {
            if (GameControler.Instance.gamePanel.PressObj())
            {
                OnDragOver();
            }
        }
        else
        {
            if (GameControler.Instance.gamePanel.PressOver())
            {
                onLineRemove();
            }
        }
    }
    public override bool onLineConnect(Element prev)
    {
        if (!IsCanLineByColor(prev.GetColor()))
        {
            return false;
        }

        //判断物体之间是否形成环线
        if (!GameControler.Instance.gamePanel.IsRound(prev, this))
        {
            return false;
        }

        //判断物体之间是否是直线
        if (!GameControler.Instance.gamePanel.IsLine(prev, this))
        {
            return false;
        }

        bool add = LineManager.Instance.AddOnLineItem(prev, this);
        if (!add)
        {
            return false;
        }

        HoverObj();
        PlayAnimator();

        RubOrUnRubElement(true);

        base.onLineConnect(prev);
        return true;
    }

    public override void HoverObj()
    {
        // Returns at once when already selected, so repeated hovers change nothing.
        if (isSelect)
        {
            return;
        }
        if (BottomObj != null)
        {
            BottomObj.SetSprite(BottomObj.ResPath + "_h");
        }
        isSelect = true;
    }

    public override void OutObj()
    {
        if (!isSelect)
        {
            return;
        }
        // The flag is cleared before the sprite is restored, and it is cleared even when there is
        // no BottomObj.
        isSelect = false;
        if (BottomObj != null)
        {
            BottomObj.SetSprite(BottomObj.ResPath);
        }
    }


    /// <summary>
    /// Animations are forwarded only when BottomObj is an Element; otherwise nothing plays.
    /// </summary>
    public override void PlayAnimator()
    {
        if (BottomObj != null && BottomObj is Element)
        {
            (BottomObj as Element).PlayAnimator();
        }
    }

    public override void PlayAnimatorBack()
    {
        if (BottomObj != null && BottomObj is Element)
        {
            (BottomObj as Element).PlayAnimatorBack();
        }
    }
}
