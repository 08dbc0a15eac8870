/*
 * Provides the base behaviour of a board element, driven by its Data.Element record: its colour,
 * its type, its bomb and sweep rules and its item drop. Press and drag input goes through the game
 * panel and LineManager to grow or shrink the current line. The base onLineConnect only refreshes
 * the shield, so subclasses add themselves to the line and then call it. Linked elements "rub" the
 * neighbours they can line to, and a counter keeps a neighbour highlighted while any linked
 * element still rubs it. Bombing, sweeping and clearing can remove the element or convert it into
 * another element id, and clearing raises the static onElementBeClear event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Data;

public class Element : GameObj
{
    /// <summary>
    /// Raised from onClear for every cleared element; because the event is static, its handlers are
    /// shared by all elements.
    /// </summary>
    public delegate void ElementBeClear(Element element);
    public static event ElementBeClear onElementBeClear;

    /// <summary>
    /// The event is static, so its handlers stay attached across elements until this drops all of
    /// them at once.
    /// </summary>
    public static void RemoveEvent()
    {
        onElementBeClear = null;
    }

    /// <summary>
    /// 动画
    /// </summary>
    public Animator animator;
    /// <summary>
    /// 转换之前的珠子
    /// </summary>
    protected object convertBefore = null;
    /// <summary>
    /// 删除中
    /// </summary>
    private bool isDestroy = false;
    /// <summary>
    /// 否被爆炸
    /// </summary>
    private bool isBeBomb = false;
    /// <summary>
    /// 被涂抹的个数
    /// </summary>
    private int beRubNum = 0;

    /// <summary>
    /// Becomes true in OnDestroy; nothing in this class sets it back to false.
    /// </summary>
    public bool IsDestroy
    {
        get { return isDestroy; }
    }

    private int atk = 0;

    public int ATK
    {
        get { return atk; }
        set { atk = value; }
    }

    /// <summary>
    /// Multiplier passed to gameUI.GetItem when the element is eliminated; OnDestroy resets it to
    /// 1.
    /// </summary>
    private float getItemRate = 1f;

    public float GetItemRate
    {
        get { return getItemRate; }
        set { getItemRate = value; }
    }

    public override bool CanBeDetonate()
    {
        if (Data == null)
        {
            return false;
        }
        return Data.canBeDetonate;
    }

    public override bool CanBeBomb()
    {
        if (Data == null)
        {
            return false;
        }
        return Data.canBeBomb;
    }

    /// <summary>
    /// The stored data is cast with 'as', so this is null when no data is set or the data is not a
    /// Data.Element; the getters above check for that.
    /// </summary>
    public Data.Element Data
    {
        get { return data as Data.Element; }
    }

    /// <summary>
    /// Builds the resource key from resouceID, so resouceID 12 gives "element_12"; Data must
    /// already be set.
    /// </summary>
    protected override void setResPath()
    {
        resPath = "element_" + Data.resouceID;
    }

    public override int ObjType()
    {
        if (data == null)
        {
            return 0;
        }
        return Data.type;
    }

    /// <summary>
    /// Returns 0 when there is no data; ElementConnect overrides this to return -1, which
    /// IsCanLineByColor treats as matching any colour.
    /// </summary>
    public virtual int GetColor()
    {
        if (Data == null)
        {
            return 0;
        }
        return Data.color;
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    void OnClick()
    {
        // A tap does something only while an item is selected; the element is then handed to
        // UseItem.
        ItemView item = ItemViewManager.Instance.UsingItem;
        if (item == null)
        {
            return;
        }
        ItemViewManager.Instance.UseItem(this);
    }

    /// <summary>
    /// 点下时触发
    /// </summary>
    /// <param name="isPress"></param>
    public virtual void OnPress(bool isPress)
    {
        bool isPlay = false;
        if (isPress)
        {
            // The panel's PressObj and PressOver report whether the press was accepted, and the
            // animation plays only when they return true.
            isPlay = GameControler.Instance.gamePanel.PressObj();
        }
        else
        {
            isPlay = GameControler.Instance.gamePanel.PressOver();
        }
        if (isPlay)
        {
            PlayAnimator();
        }
    }
    /// <summary>
    /// 拖动过程触发
    /// </summary>
    public virtual void OnDragOver()
    {
        if (!GameControler.Instance.gamePanel.IsPress)
        {
            return;
        }
        // An index of (-1,-1) means the element has no board cell, so dragging over it is ignored.
        if (ObjIndex[0] == -1 && ObjIndex[1] == -1)
        {
            return;
        }
        GamePanel gPanel = GameControler.Instance.gamePanel;
        // ObjOver is the panel's current line end. With none set, the line starts here, and this
        // element is passed as its own previous element.
        Element obj = gPanel.ObjOver;
        if (obj == null)
        {
            onLineConnect(this);
            return;
        }
        // ElementList maps each linked element to its position in the line, so the current end
        // must already be in the line.
        if (!LineManager.Instance.ElementList.ContainsKey(obj))
        {
            return;
        }
        if (obj == this)
        {
            return;
        }
        int index = LineManager.Instance.ElementList[obj];
        // Dragging back onto the element just before the end shortens the line. For a line A(0),
        // B(1) with B at the end, dragging over A gives 0 == 1-1, so B.onLineRemove(A) runs; any
        // other linked element is ignored.
        if (LineManager.Instance.ElementList.ContainsKey(this))
        {
           int thisIndex = LineManager.Instance.ElementList[this];
            if (thisIndex == index - 1)
            {
                obj.onLineRemove(this);
            }
        }
        else
        {
            // With an item selected, the pair [end, this] is offered to the item first, and the
            // line grows only if the item does not use the pair.
            ItemView item = ItemViewManager.Instance.UsingItem;
            if (item != null)
            {
                Element[] eleArr = new Element[2] { obj, this };
                if (ItemViewManager.Instance.UseItem(eleArr))
                {
                    return;
                }
            }
            onLineConnect(obj);
        }
    }

    protected void onBeCreate()
    {
        // Creation sound is skipped until ProcessManager reports that it is initialised.
        if (!ProcessManager.Instance.IsInited)
        {
            return;
        }
        SoundManager.instance.Play(Data.soundCreate, SceneManager.Instance.MainCamera.transform);
    }

    /// <summary>
    /// A line colour of -1 accepts any element; otherwise the colours must be equal, so lineColor 3
    /// against colour 2 gives false.
    /// </summary>
    protected bool IsCanLineByColor(int lineColor)
    {
        if (lineColor != -1 && lineColor != GetColor())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A bombable element with bombChangeId 0 is cleared, and the method returns true. A non-zero
    /// id converts the element in place into that id, and the method returns false because the
    /// element stays on the board. An element that cannot be bombed also returns false.
    /// </summary>
    public static bool BeBombed(Element element)
    {
        if (element == null || element.Data == null)
        {
            return false;
        }
        if (element.Data.canBeBomb)
        {
            int changeId = element.Data.bombChangeId;
            if (changeId == 0)
            {
                // Set before onClear so that onClear skips ShowDestroyEffect for bombed elements.
                element.isBeBomb = true;
                element.onClear();
                return true;
            }
            else
            {
                element.PlayBeCleanSound();
                element.ShowDestroyEffect();
                element.convertEle(changeId, Constants.ELETYPE_ELE);
            }
        }
        return false;
    }

    /// <summary>
    /// 扫除处理
    /// </summary>
    /// <param name="element">元素对象</param>
    public static void BeSweeped(Element element)
    {
        if (element == null || element.Data == null)
        {
            return;
        }
        if (element.Data.canBeDetonate)
        {
            int changeId = element.Data.detonateChangeId;
            if (changeId == 0)
            {
                element.onClear();
            }
            else
            {
                element.PlayBeCleanSound();
                element.ShowDestroyEffect();
                element.convertEle(changeId, Constants.ELETYPE_ELE);
            }
        }
    }

    /// <summary>
    /// 更新防御盾
    /// </summary>
    /// <param name="element">元素</param>
    private void updateShield(Element element)
    {
        if (element == null)
        {
            return;
        }
        // The shield shows only when the scene has a positive current colour and the given element
        // has that same colour.
        int color = SceneManager.Instance.GameScene.CurrColor;
        if (color > 0 && element.GetColor() == color)
        {
            ShieldView.Instance.IsShow = true;
        }
        else
        {
            ShieldView.Instance.IsShow = false;
        }
    }

    /// <summary>
    /// 连线操作
    /// </summary>
    /// <param name="prev">前一个元素</param>
    /// <returns>是否连线成功</returns>
    public virtual bool onLineConnect(Element prev)
    {
        // The base version never adds anything to the line and returns false; overrides call it
        // after a successful link so the shield follows the new end.
        updateShield(this);
        return false;
    }

    /// <summary>
    /// 连线撤销操作
    /// </summary>
    /// <param name="next">后一个元素</param>
    /// <returns>是否撤销成功</returns>
    public virtual bool onLineRemove(Element next)
    {
        // A null next means this element removes itself. When RemoveOnLineItem succeeds, next
        // becomes the line end, this element loses its highlight, its neighbours are un-rubbed and
        // the shield follows next.
        if (next == null)
        {
            next = this;
        }
        bool isOk = LineManager.Instance.RemoveOnLineItem(next, this);
        if (isOk)
        {
            GameControler.Instance.gamePanel.ObjOver = next;
            OutObj();
            PlayAnimatorBack();
            RubOrUnRubElement(false);
            updateShield(next);
        }
        return isOk;
    }

    /// <summary>
    /// 连线撤销操作
    /// </summary>
    /// <returns>是否撤销成功</returns>
    protected bool onLineRemove()
    {
        // Works only when this element is both linked and the current line end; the element one
        // position earlier becomes next, so for index 3 the element at index 2 is passed on.
        if (!LineManager.Instance.HasLined(this))
        {
            return false;
        }
        if (GameControler.Instance.gamePanel.ObjOver != this)
        {
            return false;
        }
        int index = LineManager.Instance.ElementList[this];
        Element next = LineManager.Instance.GetEleByIndex(index - 1);
        return onLineRemove(next);
    }

    /// <summary>
    /// 涂抹周边元素步骤操作
    /// </summary>
    /// <param name="isRub">是否涂抹</param>
    protected void RubOrUnRubElement(bool isRub)
    {
        // Rubbing needs Data.canDetonate, but un-rubbing does not, so removal still reverses rubs.
        // Data must be non-null here.
        if (isRub && !Data.canDetonate)
        {
            return;
        }
        GamePanel gPanel = GameControler.Instance.gamePanel;
        List<GameObject> items = gPanel.GetItemsRound(this);
        for (int i = 0, size = items.Count; i < size; i++)
        {
            Element ele = items[i].GetComponent<Element>();
            if (ele == null)
            {
                continue;
            }
            // Only surrounding elements that this element could line to are rubbed or un-rubbed.
            if (!gPanel.IsLine(this, ele))
            {
                continue;
            }
            if (isRub)
            {
                ele.onBeRub();
            }
            else
            {
                ele.onRubRemove();
            }
        }
    }
    /// <summary>
    /// 被涂抹操作
    /// </summary>
    protected void onBeRub()
    {
        if (Data == null)
        {
            return;
        }
        if (!Data.canBeHighLight)
        {
            return;
        }
        // Counts how many linked elements rub this one, and only the first rub highlights it and
        // adds it to ItemUseView. Two rubbing neighbours give a count of 2 but a single highlight.
        if (beRubNum == 0)
        {
            HoverObj();
            ItemUseView.Instance.AddElement(this);
        }
        beRubNum++;
    }
    /// <summary>
    /// 被取消涂抹操作
    /// </summary>
    protected void onRubRemove()
    {
        if (Data == null)
        {
            return;
        }
        if (!Data.canBeHighLight)
        {
            return;
        }
        // The highlight is removed when the count drops to 0 or below, and the count is clamped to
        // 0 so extra removals cannot leave it negative.
        beRubNum--;
        if (beRubNum <= 0)
        {
            OutObj();
            ItemUseView.Instance.DelElement(this);
            beRubNum = 0;
        }
    }

    public override void onBeSweeped()
    {
        BeSweeped(this);
    }

    public override void onBeBombed()
    {
        BeBombed(this);
    }

    public override string EffectId()
    {
        if (Data == null)
        {
            return null;
        }
        // An effectID that is missing, empty or whitespace-only gives null.
        if (Data.effectID == null || Data.effectID.Trim() == string.Empty)
        {
            return null;
        }
        return Data.effectID;
    }

    /// <summary>
    /// 转换操作
    /// </summary>
    /// <param name="convertor">转换球</param>
    public virtual void onConvertorSpread(Element convertor)
    {
        onConvertorSpread(convertor.Data, false);
    }
    /// <summary>
    /// 转换操作
    /// </summary>
    /// <param name="data">转换球</param>
    public virtual void onConvertorSpread(Data.Element data, bool isLock)
    {
        // Converts only when Data.canBeConvert is set. convertBefore stores the data from just
        // before the latest conversion, so onConvertorRemove can restore it.
        if (Data.canBeConvert)
        {
            convertBefore = this.Data;
            int id = data.id;
            convertEle(id, Constants.ELETYPE_ELE, isLock);
        }
    }

    /// <summary>
    /// Unlike the virtual overload, this one ignores canBeConvert and never locks the conversion.
    /// </summary>
    public void onConvertorSpread(Data.Element data)
    {
        convertBefore = this.Data;
        int id = data.id;
        convertEle(id, Constants.ELETYPE_ELE, false);
    }

    /// <summary>
    /// 转换跟随操作
    /// </summary>
    /// <param name="convertor">转换球</param>
    public virtual void onConvertorRemove(Element convertor)
    {
        // Data is restored only when a conversion was recorded and IsLockConvertor is false; the
        // record is cleared after the restore.
        if (convertBefore != null)
        {
            if (!IsLockConvertor)
            {
                SetData(convertBefore);
                convertBefore = null;
                IsLockConvertor = false;
                PlayAnimator();
            }
        }
    }

    public virtual void onBeforeMove()
    {

    }

    public virtual void onAfterMove()
    {

    }

    /// <summary>
    /// 消除操作
    /// </summary>
    public virtual void onEliminate()
    {
        getItem();
    }

    public override void onClear()
    {
        // Order: sound, then the static event, then the destroy effect unless the element was
        // bombed, and finally the base clear.
        PlayBeCleanSound();
        if (onElementBeClear != null)
        {
            onElementBeClear(this);
        }
        if (!isBeBomb)
        {
            ShowDestroyEffect();
        }
        base.onClear();
    }

    /// <summary>
    /// Unity calls OnDestroy when the object is destroyed; it resets the per-element state and
    /// marks IsDestroy.
    /// </summary>
    private void OnDestroy()
    {
        GetItemRate = 1;
        atk = 0;
        convertBefore = null;
        isDestroy = true;
        isBeBomb = false;
    }

    /// <summary>
    /// 取消操作
    /// </summary>
    public virtual void onCancel()
    {
        OutObj();
        PlayAnimatorBack();
        // The element's own rub count is zeroed before its neighbours are un-rubbed.
        beRubNum = 0;
        RubOrUnRubElement(false);
    }

    /// <summary>
    /// 获取道具
    /// </summary>
    private void getItem()
    {
        if (Data == null)
        {
            return;
        }
        // Drops Data.itemId × itemNum at the element's world position, scaled by GetItemRate.
        GameControler.Instance.gameUI.GetItem(this.gameObject.transform.position, Data.itemId, Data.itemNum, GetItemRate, false);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public virtual void PlayAnimator()
    {
        if (animator != null)
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            float time = info.normalizedTime;
            // A state on layer 0 whose normalized time is strictly between 0 and 1 is still
            // playing, so the call is ignored instead of restarting the animation.
            if (time > 0 && time < 1)
            {
                return;
            }
            if (!animator.enabled)
            {
                animator.enabled = true;
            }
            animator.Play(string.Empty);
            // Any pending disable is cancelled before a new one is scheduled 2 s later, so calls
            // at t=0 and t=1.5 leave the animator on until t=3.5.
            if (IsInvoking("animatorEnabledFalse"))
            {
                CancelInvoke("animatorEnabledFalse");
            }
            Invoke("animatorEnabledFalse", 2f);
        }
    }

    private void animatorEnabledFalse()
    {
        if (animator != null && animator.enabled)
        {
            animator.enabled = false;
        }
    }

    public virtual void PlayAnimatorBack()
    {
        PlayAnimator();
    }

    public virtual void MoveComplete()
    {
        PlayAnimator();

    }

    /// <summary>
    /// 设置元素类型操作
    /// </summary>
    public virtual void SetElementStar(PetStar petStar)
    {

    }

    /// <summary>
    /// 透明操作
    /// </summary>
    /// <param name="isAlpha">是否透明</param>
    public virtual void AlphaElement(bool isAlpha)
    {
        // Without a BottomObj the element fades its own sprite; with one it fades the BottomObj
        // sprite instead.
        if (BottomObj == null)
        {
            if (UISprite == null)
            {
                return;
            }
            if (isAlpha)
            {
                UISprite.alpha = 0.5f;
            }
            else
            {
                UISprite.alpha = 1f;
            }
        }
        else
        {
            if (BottomObj.UISprite == null)
            {
                return;
            }
            if (isAlpha)
            {
                // A bottom object whose colour equals the current line colour stays opaque, and
                // the method returns before the collider is changed.
                if (ItemUseView.Instance.LineColor == (BottomObj as Element).GetColor())
                {
                    return;
                }
                BottomObj.UISprite.alpha = 0.5f;
            }
            else
            {
                BottomObj.UISprite.alpha = 1f;
            }
        }
        // The collider is off while the element is faded and on again when it is restored; the
        // early returns above skip this step.
        BoxColliderEnabled(!isAlpha);
    }

    /// <summary>
    /// 播放被清除的音效
    /// </summary>
    private void PlayBeCleanSound()
    {
        if (Data == null)
        {
            return;
        }
        if (SceneManager.Instance == null || SceneManager.Instance.MainCamera == null)
        {
            return;
        }
        // While a full-board bomb is active, only an ElementBombAll (type 7) plays its clear
        // sound.
        if (BombRoundManager.Instance.IsFullBomb && ObjType() != ElementBombAll.TYPE)
        {
            return;
        }
        // Handle-type elements pass GameObjDestroy.EleDestroyVoice as an extra argument to
        // SoundManager.Play.
        if (ObjType() == ElementHandle.TYPE)
        {
            SoundManager.instance.Play(Data.soundDispear, SceneManager.Instance.MainCamera.transform, GameObjDestroy.EleDestroyVoice);
        }
        else
        {
            SoundManager.instance.Play(Data.soundDispear, SceneManager.Instance.MainCamera.transform);
        }
    }
}
