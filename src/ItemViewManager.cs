/*
 * Runs the item bar. It shows the level's items, tracks the one selected item and routes its use
 * to a cached effect for that item's logic, plays idle animations in turn, and flies earned items
 * into their slot. A selection goes through UseItem(ItemView), later board input through
 * UseItem(object), and ExpendItem consumes one use. The fly path has two stages: Scroll starts a
 * lift tween and may recenter the scroll view, and the final flight starts only after both finish.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ItemViewManager : MonoBehaviour
{

    public event ProcessManager.VoidDelegate onItemUsedComplete;

    public BFScrollView bfScrollView;


    public UIDragScrollView ItemDrager;

    private static ItemViewManager instance;

    private ItemView[] itemViews;

    private ItemView usingItem;//当前元素使用道具

    public bool isUsing = false;//道具是否在使用中

    private bool isScale = false;

    private int flyItemNum = 0;
    private ItemView flyEndView;

    private GameObject flyObject;

    /// <summary>
    /// Holds one ItemEffect per item logic, created on first use and kept for the life of this
    /// component.
    /// </summary>
    private Dictionary<int, ItemEffect> itemEffects = new Dictionary<int, ItemEffect>();

    private ItemViewManager()
    {
    }

    public static ItemViewManager Instance
    {
        get { return instance; }
    }

    public ItemView[] ItemViews
    {
        get { return itemViews; }
    }

    public ItemView UsingItem { get { return usingItem; } }

    private ItemEffect GetItemEffect(int logic)
    {
        if (itemEffects.ContainsKey(logic))
        {
            return itemEffects[logic];
        }

        ItemEffect effect = null;
        // An unknown logic leaves effect null, and that null is cached too, so later lookups of
        // that logic also return null.
        switch (logic)
        {
            case Constants.ITEM_LOGIC_HAMMER:
                effect = new ItemHammerEffect();
                break;
            case Constants.ITEM_LOGIC_MAGIC:
                effect = new ItemMagicEffect();
                break;
            case Constants.ITEM_LOGIC_PERMUTE:
                effect = new ItemPermuteEffect();
                break;
            case Constants.ITEM_LOGIC_STEP:
                effect = new ItemAddStepEffect();
                break;
            case Constants.ITEM_LOGIC_RESET:
                effect = new ItemResetEffect();
                break;
            case Constants.ITEM_LOGIC_ATKDOUBLE:
                effect = new ItemAtkDoubleEffect();
                break;
            case Constants.ITEM_LOGIC_PETSKILL:
                effect = new ItemPetSkillEffect();
                break;
        }

        itemEffects.Add(logic, effect);
        return effect;
    }

    void Start()
    {
        instance = this;
        itemViews = GetComponentsInChildren<ItemView>(true);
        // The first call comes after 5 seconds, then one every 1.5 seconds until OnDestroy cancels
        // it.
        InvokeRepeating("playItemAnimator", 5f, 1.5f);
    }

    void OnDestroy()
    {
        if (this.IsInvoking("playItemAnimator"))
        {
            this.CancelInvoke("playItemAnimator");
        }
        onItemUsedComplete = null;
        usingItem = null;
        itemViews = null;
        instance = null;
    }

    int itemAnimatorIndex = 0;
    void playItemAnimator()
    {
        if (isUsing)
        {
            return;
        }
        if (usingItem != null)
        {
            return;
        }
        if (GameControler.Instance.buyItemView.IsOpen)
        {
            return;
        }
        // Plays one view per tick in turn. LoadLevel nulls the unused trailing slots, so a null
        // marks the end of the shown items and restarts at 0 without playing. With 5 slots and 3
        // items, the ticks play 0, 1, 2, skip once, then start over.
        if (itemAnimatorIndex == itemViews.Length)
        {
            itemAnimatorIndex = 0;
        }
        ItemView iv = itemViews[itemAnimatorIndex++];
        if (iv == null)
        {
            itemAnimatorIndex = 0;
            return;
        }
        iv.PlayAnimator();


    }


    public void LoadLevel(GameData gameData)
    {
        Data.LevelParam data = gameData.LevelParam;
        int len = 0;
        string[] itemIds = null;
        if (data != null)
        {
            if (data.itemParam != null && data.itemParam.Trim() != string.Empty)
            {
                itemIds = data.itemParam.Split(',');
                len = itemIds.Length;
            }
        }

        // Views past the listed ids are destroyed and set to null, and the other loops here skip
        // them; int.Parse throws on a non-numeric entry.
        for (int i = 0, itemViewLen = itemViews.Length; i < itemViewLen; i++ )
        {
            if (i < len)
            {
                itemViews[i].Show(int.Parse(itemIds[i]));
            }
            else
            {
                itemViews[i].Destroy();
				itemViews[i] = null;
            }
        }
		
		if (itemViews[0] != null) {
			// One-shot handler: once centering finishes it releases the scroll press and removes
			// itself.
			bfScrollView.onFinished = delegate() {
				bfScrollView.scrollView.Press(false);
				bfScrollView.onFinished = null;
			};             
			bfScrollView.centerOn (itemViews [0].transform);
		}
		
		
    }


    public void EnableItemView(bool enable)
    {
        ItemDrager.enabled = enable;
        for (int i = 0; i < itemViews.Length; i++)
        {
            ItemView iv = itemViews[i];
            if (iv == null)
            {
                continue;
            }
            iv.collider.enabled = enable;
        }
    }

    public ItemView GetItemView(int itemId)
    {
        for (int i = 0, len = itemViews.Length; i < len; i++)
        {
            ItemView iv = itemViews[i];
            if (iv == null)
            {
                continue;
            }
            if (iv.Item == null)
            {
                continue;
            }
            if (iv.Item.id == itemId)
            {
                return iv;
            }
        }
        return null;
    }

    private void flyObjectScaleComplete()
    {
        // flyObjectFly waits for two conditions, isScale set and onFinished cleared, so whichever
        // of the lift tween and the recentering finishes last starts the flight.
        isScale = true;
        flyObjectFly();
    }

    private void onDragFinished()
    {
        // A null handler means this finish did not come from a recentering that Scroll started.
        if (bfScrollView.onFinished == null)
        {
            return;
        }
        bfScrollView.onFinished = null;
        flyObjectFly();
    }

    private void flyObjectFly()
    {
        // With no target view, the pending fly state is dropped.
        if (flyEndView == null)
        {
            flyItemNum = 0;
            flyObject = null;
            return;
        }
        if (isScale)
        {
            if (bfScrollView.onFinished == null)
            {
                Data.Item item = flyEndView.Item;
                Vector3 endPos = flyEndView.itemSprite.transform.position;
                TweenParms tp = new TweenParms()
                .Prop("localScale", new Vector3(1f, 1f, 1f))
                .Prop("position", endPos)
                .Ease(EaseType.EaseInQuart);

                // When the 0.4 second flight ends, PlayGetItemComplete receives the item, the
                // count and the flying object.
                tp.OnComplete(GameControler.Instance.gameUI.PlayGetItemComplete, item, flyItemNum, flyObject);

                HOTween.To(flyObject.transform, 0.4f, tp);

                // State is cleared as soon as the tween starts, so a later Scroll can begin a new
                // fly.
                flyItemNum = 0;
                flyObject = null;
                flyEndView = null;
            }
        }
    }



    public void Scroll(Vector3 objV3, ItemView itemView, int itemNum)
    {
        int index = -1;
        for (int i = 0, len = itemViews.Length; i < len; i++)
        {
            if (itemViews[i] == itemView)
            {
                index = i;
                break;
            }
        }
        // A view that is not in itemViews does nothing.
        if (index == -1)
        {
            return;
        }

        flyObject = GameControler.Instance.gameUI.GetItemObject(itemView.Item, itemNum);

        flyObject.transform.position = objV3;
        isScale = false;
        flyItemNum = itemNum;
        flyEndView = itemView;

        Vector3 ipos = GameControler.Instance.UICamera.WorldToScreenPoint(itemView.transform.position);
        // A view within offsetX of either screen edge is recentered first. With ItemWidth 100 the
        // margin is 59, so on a 1280-wide screen an x below 59 or above 1221 triggers a scroll.
        float offsetX = itemView.ItemWidth / 2f + 9f;
        float rightMax = NGUITools.screenSize.x - offsetX;

        if (ipos.x < offsetX || ipos.x > rightMax)
        {
            bfScrollView.onFinished = this.onDragFinished;
            bfScrollView.centerOn(itemView.transform);
        }

        // In the lift stage the object grows to 1.5 scale and rises 50 units over 0.6 seconds,
        // then flyObjectScaleComplete runs.
        TweenParms tp = new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f));
        Vector3 itemPos = flyObject.transform.localPosition;
        tp.Prop("localPosition", new Vector3(itemPos.x, itemPos.y + 50, itemPos.z));


        HOTween.To(flyObject.transform, 0.6f, tp.OnComplete(flyObjectScaleComplete));
    }

    public bool UseItem(ItemView itemView)
    {
        int itemLogic = 0;
        // The previous effect is always unlocked first, and choosing the same item id again
        // deselects it and returns false.
        if (usingItem != null)
        {
            itemLogic = usingItem.Item.logic;
            GetItemEffect(itemLogic).UnlockItem();
            if (usingItem.ItemId == itemView.ItemId)
            {
                usingItem = null;
                return false;
            }
        }

        usingItem = itemView;
        if (usingItem != null)
        {
            itemLogic = usingItem.Item.logic;
            ItemUseView.Instance.InitItems(itemLogic);
            // The effect is created through GetItemEffect here, so UseItem(object) can index
            // itemEffects directly for the selected item's logic.
            GetItemEffect(itemLogic).UseItem(itemView);
        }


        return true;
    }

    public bool UseItem(object obj)
    {
        if (usingItem == null)
        {
            return false;
        }
        return itemEffects[usingItem.Item.logic].UseItem(obj);
    }

    /// <summary>
    /// 消耗道具
    /// </summary>
    /// <returns>是否成功</returns>
    public bool ExpendItem()
    {
        if (usingItem == null)
        {
            return false;
        }
        // The selection is cleared only when one use was consumed; on failure the item stays
        // selected.
        bool b = usingItem.ExpendItem(1);
        if (b)
        {
            usingItem = null;
        }
        return b;
    }



}
