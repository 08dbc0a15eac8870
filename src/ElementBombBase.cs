/*
 * Holds the shared bomb logic. A pet star sets ATK and the blast shape, stored as groups of
 * row/col offsets that GetBeBombList shifts to the bomb's current cell. A bomb joins the line like
 * other elements, and originalPos records its cell at link time so unlinking and cancelling can
 * tell whether it has moved. While linked or moved, it registers its blast through
 * BombRoundManager.AddBeBombItems; unlinking it in place removes the blast again. isBeBomb marks a
 * registered blast so subclass onBeBombBefore runs once, and onConvertorRemove and CancelHandle
 * reset it.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class ElementBombBase : Element
{
    protected int scope;
    /// <summary>
    /// Groups of row/col offsets relative to the bomb's cell, filled by SetBeBombItem.
    /// </summary>
    protected List<Vector2[]> BeBombItems;
    protected bool isBeBomb = false;
    /// <summary>
    /// Star saved before a bomb-triggered conversion (ElementBombX and ElementBombY) so it can be
    /// restored afterwards.
    /// </summary>
    protected PetStar petStarOld;
    protected PetStar petStar;

    /// <summary>
    /// 设置元素类型操作
    /// </summary>
    public override void SetElementStar(PetStar petStar)
    {
        // The star is stored even when null; a null star leaves ATK and the blast area unchanged.
        this.petStar = petStar;
        if (this.petStar == null)
        {
            return;
        }
        ATK = this.petStar.skillAttack;
        SetBeBombItem(this.petStar);
    }

    public override void SetData(System.Object obj)
    {
        base.SetData(obj);
        // A star is looked up only when none is set yet, so later data changes keep the existing
        // star.
        if (petStar == null)
        {
            SetElementStar(getPetStar());
        }
    }

    private PetStar getPetStar()
    {
        PetStar targetStar = null;
        // Lookup order: the active pet of this colour, if its star belongs to this element id;
        // then the player's pet for the element; then the default star for the element id.
        PetView petView = SceneManager.Instance.GameScene.GetPetByColor(GetColor());
        if (petView != null && petView.PetStar.elementId == Data.id)
        {
            targetStar = petView.PetStar;
        }
        else
        {
            MyPet myPet = GameService.Instance.PetService.selectMyPetByElementId(Data.id);
            if (myPet == null)
            {
                targetStar = PetStarData.getByElementIdAndStar(Data.id);
            }
            else
            {
                targetStar = PetStarData.get(myPet.petStarId);
            }
        }
        return targetStar;
    }

    protected virtual void SetBeBombItem(PetStar petStar)
    {
        BeBombItems = new List<Vector2[]>();
        // Format: '+' separates groups, ',' separates cells and '_' separates row and column.
        // "0_1,0_2+0_-1" gives [(0,1),(0,2)] and [(0,-1)]; a non-numeric part makes int.Parse
        // throw.
        string[] areaArr = petStar.skillArea.Split('+');
        for (int i = 0; i < areaArr.Length; i++)
        {
            string[] objArr = areaArr[i].Split(',');
            Vector2[] items = new Vector2[objArr.Length];
            BeBombItems.Add(items);
            for (int j = 0; j < objArr.Length; j++)
            {
                string[] sArr = objArr[j].Split('_');
                items[j] = new Vector2(int.Parse(sArr[0]), int.Parse(sArr[1]));
            }
        }
    }

    public virtual List<Vector2[]> GetBeBombList()
    {
        int[] centerData = ObjIndex;
        List<Vector2[]> items = new List<Vector2[]>();
        // The first entry is always the bomb's own cell on its own. A bomb at (3,4) with the group
        // [(0,1),(0,2)] yields [(3,4)] and then [(3,5),(3,6)]; cells are not clipped to the board
        // here.
        items.Add(new Vector2[1] { new Vector2(centerData[0], centerData[1]) });
        for (int i = 0; i < BeBombItems.Count; i++)
        {
            Vector2[] offsets = BeBombItems[i];
            Vector2[] cells = new Vector2[offsets.Length];
            items.Add(cells);
            for (int j = 0; j < offsets.Length; j++)
            {
                int row = centerData[0] + (int)offsets[j].x;
                int col = centerData[1] + (int)offsets[j].y;
                cells[j] = new Vector2(row, col);
            }
        }
        return items;
    }
    /// <summary>
    /// 取消引爆处理
    /// </summary>
    public void CancelBombHandle()
    {
        // Treats the current cell as the link-time cell, so later checks see the bomb as unmoved;
        // the bomb is then taken out of the line and the line end is cleared.
        originalPos = new int[] { ObjIndex[0], ObjIndex[1] };
        LineManager.Instance.RemoveOnLineItem(this, this);
        GameControler.Instance.gamePanel.ObjOver = null;
        OutObj();
        PlayAnimator();
    }

    private int[] originalPos = new int[2];
    /// <summary>
    /// 碰到炸弹的处理
    /// </summary>
    /// <param name="isPress">是否点击</param>
    public override void OnPress(bool isPress)
    {
        // Pressing a bomb goes straight into OnDragOver instead of the base animation, and
        // releasing tries to unlink it if it is the line end.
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
    /// 炸弹连线操作
    /// </summary>
    /// <param name="prev">前面的元素为爆炸物</param>
    /// <returns>是否连线成功</returns>
    public override bool onLineConnect(Element prev)
    {
        // The colour of prev must pass IsCanLineByColor, where -1 accepts anything, and the
        // panel's IsRound and IsLine checks must also pass before the bomb joins the line.
        if (!IsCanLineByColor(prev.GetColor()))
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
        // The link-time cell is recorded before the blast is registered through onBeforeMove, so
        // later removal can compare it with ObjIndex.
        originalPos[0] = ObjIndex[0];
        originalPos[1] = ObjIndex[1];
        HoverObj();
        PlayAnimator();
        onBeforeMove();

        RubOrUnRubElement(true);
        base.onLineConnect(prev);
        return true;
    }

    /// <summary>
    /// 爆炸物连线退出操作
    /// </summary>
    /// <param name="next">退出触发位置的元素</param>
    /// <returns>是否连线成功</returns>
    public override bool onLineRemove(Element next)
    {
        bool isOk = false;
        //进行了移动
        if (ObjIndex[0] != originalPos[0] || ObjIndex[1] != originalPos[1])
        {
            LineManager.Instance.ElementNotDel.Remove(next);
            LineManager.Instance.ConvertLineItem(next, this);
            isOk = next.onLineRemove(this);
            if (isOk)
            {
                GameControler.Instance.gamePanel.ObjOver = this;
                onConvertorRemove(this);
                BombRoundManager.Instance.AddBeBombItems(this);
            }
        }
        else
        {
            // If the bomb is unmoved, this is a plain removal: the blast is unregistered, the
            // highlight is dropped and the neighbours are un-rubbed.
            isOk = LineManager.Instance.RemoveOnLineItem(next, this);
            GameControler.Instance.gamePanel.ObjOver = next;
            BombRoundManager.Instance.RemoveBeBombItems(this);
            OutObj();
            PlayAnimator();
            RubOrUnRubElement(false);
        }
        return isOk;
    }

    /// <summary>
    /// 移动前操作
    /// </summary>
    public override void onBeforeMove()
    {
        BombRoundManager.Instance.AddBeBombItems(this);
    }

    /// <summary>
    /// 移动后操作
    /// </summary>
    public override void onAfterMove()
    {
        onConvertorRemove(this);
        BombRoundManager.Instance.AddBeBombItems(this);
        isBeBomb = true;
    }

    /// <summary>
    /// 被炸弹引爆之前的操作
    /// </summary>
    /// <param name="baseBomb">引爆的炸弹</param>
    public virtual void onBeBombBefore(ElementBombBase baseBomb)
    {
        
    }

    /// <summary>
    /// 触发器取消操作
    /// </summary>
    /// <param name="convertor">触发器转换球</param>
    public override void onConvertorRemove(Element convertor)
    {
        // The base call restores converted data unless it is locked; a saved star is then
        // restored, and isBeBomb is cleared in every case.
        base.onConvertorRemove(convertor);
        if (petStarOld != null)
        {
            SetElementStar(petStarOld);
            petStarOld = null;
        }
        isBeBomb = false;
    }

    /// <summary>
    /// 取消操作
    /// </summary>
    public override void onCancel()
    {
        base.onCancel();
        // CancelHandle runs on the next onCancelElement event and unsubscribes itself there, so
        // each onCancel call leads to one handler run.
        ProcessManager.Instance.onCancelElement += CancelHandle;
    }

    private void CancelHandle()
    {
        ProcessManager.Instance.onCancelElement -= CancelHandle;
        isBeBomb = false;
        // If the bomb has moved, the element now at its link-time cell is taken out of
        // ElementNotDel and passed with this bomb to ConvertLineItem.
        if (ObjIndex[0] != originalPos[0] || ObjIndex[1] != originalPos[1])
        {
            Element element = GameControler.Instance.gamePanel.GetElement(originalPos[0], originalPos[1]);
            if (element != null)
            {
                LineManager.Instance.ElementNotDel.Remove(element);
                LineManager.Instance.ConvertLineItem(element, this);
            }
        }
    }
}
