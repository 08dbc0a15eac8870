/*
 * Ordinary linkable element whose ATK follows the scene pet of its colour, or
 * ConfigData.DEF_ATTACK when no such pet exists. ATK is computed at Start and again after each
 * conversion spread or removal. Linking to it from an ElementBombBase also hands control to that
 * bomb.
 */
using Data;
using UnityEngine;

public class ElementHandle : Element
{
    public const int TYPE = 1;

    /// <summary>
    /// 初始化物体
    /// </summary>
    private void Start()
    {
        updateAtk();
    }

    /// <summary>
    /// Reads GetColor each time, so calling it after the base conversion handlers picks up whatever
    /// colour they leave.
    /// </summary>
    private void updateAtk()
    {
        PetView petView = SceneManager.Instance.GameScene.GetPetByColor(GetColor());
        if (petView == null)
        {
            ATK = ConfigData.DEF_ATTACK;
        }
        else
        {
            ATK = petView.PetLevel.attack;
        }
    }

    public override void onConvertorSpread(Data.Element data, bool isLock)
    {
        // The base handler runs first so that updateAtk sees the converted state.
        base.onConvertorSpread(data,isLock);
        updateAtk();
    }

    public override void onConvertorRemove(Element convertor)
    {
        base.onConvertorRemove(convertor);
        updateAtk();
    }

    /// <summary>
    /// 按下物体 判断连线
    /// </summary>
    /// <param name="isPress"></param>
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

    /// <summary>
    /// 连接元素
    /// </summary>
    /// <param name="prev">被连接的元素</param>
    /// <returns></returns>
    public override bool onLineConnect(Element prev)
    {
        //判断点击颜色是否能够连线
        if (!IsCanLineByColor(prev.GetColor()))
        {
            return false;
        }

        //判断物体之间是否形成环线
        if (!GameControler.Instance.gamePanel.IsRound(prev,this))
        {
            return false;
        }

        //判断物体之间是否是直线
        if(!GameControler.Instance.gamePanel.IsLine(prev,this))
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

        // When the previous item is a bomb, this element is kept in ElementNotDel, the pair is
        // passed to ConvertLineItem, and the bomb becomes ObjOver and runs onAfterMove and its
        // animation.
        if (prev is ElementBombBase)
        {            
            LineManager.Instance.ElementNotDel.Add(this);
            LineManager.Instance.ConvertLineItem(prev, this);

            GameControler.Instance.gamePanel.ObjOver = prev;

            prev.onAfterMove();
            prev.PlayAnimator();

        }

        RubOrUnRubElement(true);

        base.onLineConnect(prev);
        return true;
    }

}
