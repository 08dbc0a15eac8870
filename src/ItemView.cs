/*
 * Shows one item slot in the item bar: its icon, a count badge or a plus sign, a lock marker and a
 * short message. Show loads the item and its bag entry by id. The displayed count prefers
 * temporary items over the bag count, and the service's added and used events keep the bag copy in
 * step. A click uses the item through the manager when any count is left, and otherwise opens the
 * buy view. lockItem and UnlockItem mark the chosen slot and shrink or restore the others; on
 * unlock the board selection is also cleared. itemUseEffect and itemUseDoneEffect run the use
 * animation around the manager's ExpendItem.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 道具显示类
/// </summary>
public class ItemView : MonoBehaviour
{

    public Animator animator;
    /// <summary>
    /// 点击事件
    /// </summary>
    public UISprite itemView;

    /// <summary>
    /// 道具图片
    /// </summary>
    public UISprite itemSprite;

    /// <summary>
    /// 锁显示
    /// </summary>
    public UISprite itemLockSprite;

    /// <summary>
    /// 道具背景框
    /// </summary>
    public UISprite numBgSprite;
    /// <summary>
    /// Captured from the sprite in Start, so the normal badge uses whatever sprite the prefab set.
    /// </summary>
    private string NUMBG = string.Empty;
    /// <summary>
    /// Overwritten in Start, so a value set in the inspector does not survive.
    /// </summary>
    public string NUMBG_TEMP = string.Empty;

    /// <summary>
    /// 加号显示
    /// </summary>
    public UISprite addSprite;

    /// <summary>
    /// 数量显示
    /// </summary>
    public UILabel numLabel;

    public UILabel txtMessage;

    private BoxCollider m_boxCollider;

    private Data.Item item;

    private Data.BagItem bagItem;

    /// <summary>
    /// Temporary items granted to this slot; they are spent before the bag count.
    /// </summary>
    private int tempNum;

    private Tweener tweenTxtMsg;

    /// <summary>
    /// -1 means not measured yet; Start fills it from the widget width.
    /// </summary>
    private float itemWidth = -1;

    public Data.Item Item
    {
        get
        {
            return item;
        }
    }

    public int ItemId
    {
        get
        {
            // Throws a NullReferenceException before Show has run, since item is null until then.
            return item.id;
        }
    }

    /// <summary>
    /// 真实的数量
    /// </summary>
    public int ItemNum
    {
        get
        {
            if (bagItem == null)
            {
                return 0;
            }
            return bagItem.itemNum;
        }
    }

    /// <summary>
    /// 临时道具的数量
    /// </summary>
    public int TempNum
    {
        get
        {
            return tempNum;
        }
    }

    public float ItemWidth {
        get
        {
            return itemWidth;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (itemWidth == -1)
        {
            itemWidth = GetComponent<UIWidget>().localSize.x;
        }

        NUMBG = numBgSprite.spriteName;
        NUMBG_TEMP = "hong";
        m_boxCollider = GetComponent<BoxCollider>();
        itemLockSprite.gameObject.SetActive(false);
        txtMessage.gameObject.SetActive(false);

        GameService.Instance.itemUsedEvent += new ItemUsedEvent(onItemUsed);
        GameService.Instance.itemAddedEvent += new ItemAddedEvent(onItemAdded);
    }

    void OnDestroy()
    {
        GameService.Instance.itemUsedEvent -= new ItemUsedEvent(onItemUsed);
        GameService.Instance.itemAddedEvent -= new ItemAddedEvent(onItemAdded);
    }





    private void OnClick()
    {
        // Clicks are ignored while the game panel does not accept input.
        if (!GameControler.Instance.gamePanel.IsCanHandle())
        {
            return;
        }
        if (tempNum > 0 || ItemNum > 0)
        {
            ItemViewManager.Instance.UseItem(this);
        }
        else { 
            GameControler.Instance.buyItemView.OpenView(Item.chargeID);
        }
    }

    private void UpdateTempItem()
    {
        // There are three display states. Temporary items show their count on the temp badge.
        // Otherwise, a missing bag entry or a zero count shows the plus sign. Any other case shows
        // the bag count on the normal badge. For example, tempNum 2 with 5 in the bag shows 2.
        if (tempNum > 0)
        {
            numLabel.text = "" + tempNum;
            numBgSprite.spriteName = NUMBG_TEMP;
            numBgSprite.gameObject.SetActive(true);
            addSprite.gameObject.SetActive(false);
        }
        else if (bagItem == null || bagItem.itemNum == 0)
        {
            numLabel.text = string.Empty;
            numBgSprite.gameObject.SetActive(false);
            addSprite.gameObject.SetActive(true);
        }
        else
        {
            numLabel.text = "" + bagItem.itemNum;
            numBgSprite.spriteName = NUMBG;
            numBgSprite.gameObject.SetActive(true);
            addSprite.gameObject.SetActive(false);
        }
    }

    public void UpdateTempItem(int itemNum)
    {
        // The argument is added, so a negative value lowers the temporary count.
        tempNum += itemNum;
        UpdateTempItem();
    }

    public void Show(int itemId)
    {
        this.name = "ItemView_" + itemId;
        this.item = Data.ItemData.get(itemId);
        itemSprite.spriteName = "" + item.iconId;
        bagItem = GameService.Instance.ItemService.findByItemId(itemId);
        UpdateTempItem();

        this.gameObject.SetActive(true);
    }

    public void Destroy()
    {
        this.gameObject.SetActive(false);
        // Deactivated first so the slot disappears at once; Unity's Destroy only takes effect at
        // the end of the frame.
        GameObject.Destroy(this.gameObject);
    }

    public bool ExpendItem(int itemNum)
    {
        // Zero or negative amounts fail without spending anything.
        if (itemNum < 1)
        {
            return false;
        }

        bool success = false;
        // Temporary items are spent only if they cover the whole amount; otherwise the bag pays it
        // all. For example, tempNum 1 with an amount of 2 takes 2 from the bag.
        if (tempNum >= itemNum)
        {
            tempNum -= itemNum;
            TalkingDataTest.Instance.OnUse("使用临时道具:"+item.name, itemNum);
            success = true;
        }
        else if (ItemNum >= itemNum)
        {
            success = GameService.Instance.ItemService.useItemByItemId(ItemId, itemNum);
        }

        // A successful spend also releases the lock on this slot.
        if (success) {
            UnlockItem();
        }
        return success;
    }


    public void lockItem()
    {
        itemLockSprite.gameObject.SetActive(true);
        // A fade still running is killed so the message shows at full alpha.
        if (tweenTxtMsg != null)
        {
            tweenTxtMsg.Kill();
        }
        txtMessage.alpha = 1;
        txtMessage.text = Item.name;
        txtMessage.gameObject.SetActive(true);

        ItemView[] itemViews = ItemViewManager.Instance.ItemViews;
        ItemView ieView = null;
        for (int i = 0; i < itemViews.Length; i++)
        {
            ieView = itemViews[i];
            if (ieView == null)
            {
                continue;
            }
            if (ieView == this)
            {
                continue;
            }
            // Other slots shrink to 0.9 while this one is locked; UnlockItem sets them back to 1.
            ieView.transform.localScale = new Vector3(0.9f, 0.9f);
        }
    }

    public ItemView UnlockItem()
    {
        itemLockSprite.gameObject.SetActive(false);

        txtMessage.text = "取消使用";
        txtMessage.alpha = 2;

        // Fades the message out over 0.8s, then hides it and restores alpha 1. The tween is kept
        // in tweenTxtMsg so lockItem can kill it.
        tweenTxtMsg = HOTween.To(txtMessage, 0.8f, new TweenParms()
             .Prop("alpha", 0f)
             .OnComplete(delegate()
             {
                 txtMessage.gameObject.SetActive(false);
                 txtMessage.alpha = 1;
                 tweenTxtMsg = null;
             }));

        // Releasing the attack-double item resets BombParam.ItemBombParam to 1.
        if (Item.logic == Constants.ITEM_LOGIC_ATKDOUBLE)
        {
            BombParam.ItemBombParam = 1;
        }

        //删除LOGIC
        ItemUseView.Instance.ClearItems();

        ItemView[] itemViews = ItemViewManager.Instance.ItemViews;
        ItemView ieView = null;
        for (int i = 0; i < itemViews.Length; i++)
        {
            ieView = itemViews[i];
            if (ieView == null)
            {
                continue;
            }
            if (ieView == this)
            {
                continue;
            }
            ieView.transform.localScale = new Vector3(1f, 1f);
        }

        return this;
    }

    private void onItemAdded(Data.BagItem bagItem, int addNum)
    {
        if (ItemId != bagItem.itemId)
        {
            return;
        }

        // Events for other items return early above. When this slot has no bag entry yet, one is
        // created so the new count has a place to go.
        if (this.bagItem == null)
        {
            this.bagItem = new Data.BagItem();
            this.bagItem.itemId = bagItem.itemId;
        }
        this.bagItem.itemNum = bagItem.itemNum;
        UpdateTempItem();
    }
    private void onItemUsed(Data.BagItem bagItem, int useNum)
    {
        if (ItemId != bagItem.itemId)
        {
            return;
        }

        if (this.bagItem == null)
        {
            this.bagItem = new Data.BagItem();
            this.bagItem.itemId = bagItem.itemId;
        }
        // Unlike onItemAdded, this does not refresh the display; itemUseDoneEffect refreshes it
        // when its animation ends.
        this.bagItem.itemNum = bagItem.itemNum;
    }


    /// <summary>
    /// 使用后的动画效果
    /// </summary>
    public void itemUseEffect()
    {
        // Disables the collider and hides the slot visuals at scale 0 before the manager spends
        // the item, so the slot cannot be clicked during the effect.
        ItemViewManager.Instance.isUsing = true;
        m_boxCollider.enabled = false;
        itemLockSprite.gameObject.SetActive(false);
        numBgSprite.gameObject.SetActive(false);
        addSprite.gameObject.SetActive(false);

        itemView.transform.localScale = new Vector3(0, 0);
        itemSprite.transform.localScale = new Vector3(0, 0);

        GameEffect2.ShowEffect(itemSprite.transform.position, "1");

        ItemViewManager.Instance.ExpendItem();
    }

    public void itemUseDoneEffect()
    {
        // Grows the frame to 1.5 over 0.5s, restores the icon, shrinks back to 1 over 0.5s, then
        // refreshes the count and re-enables clicking.
        Sequence it_effect = new Sequence();

        // animations
        it_effect.Append(HOTween.To(itemView.transform, 0.5f, new TweenParms()
            .Prop("localScale", new Vector3(1.5f, 1.5f))
            .Ease(EaseType.EaseInCubic)
        ));
        it_effect.AppendCallback(delegate { itemSprite.transform.localScale = new Vector3(1, 1); });
        it_effect.Append(HOTween.To(itemView.transform, 0.5f, new TweenParms()
            .Prop("localScale", new Vector3(1f, 1f))
            .Ease(EaseType.EaseOutCubic)
        ));
        it_effect.AppendCallback(delegate
        {
            UpdateTempItem();
            m_boxCollider.enabled = true;
        });

        it_effect.Play();

        ItemViewManager.Instance.isUsing = false;
    }

    public void PlayAnimator() {
        if (animator != null) {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            float runTimes = stateInfo.normalizedTime;
            // A normalized time between 0 and 0.9 counts as still playing, so the call returns
            // without restarting the animation.
            if (runTimes >0f && runTimes < 0.9f) {
                return;
            }
            if (!animator.enabled)
                animator.enabled = true;
            animator.Play("");

            if (IsInvoking("animatorEnabledFalse"))
            {
                CancelInvoke("animatorEnabledFalse");
            }
            // Any pending disable is cancelled and rescheduled, so the animator stays on for one
            // second after the last play.
            Invoke("animatorEnabledFalse", 1f);
        }
    }

    private void animatorEnabledFalse(){
        if (animator != null && animator.enabled)
        {
            animator.enabled = false;
        }
    }
}
