/*
 * Attack-doubling item: on use it locks the item and sets BombParam.ItemBombParam to 2, then waits
 * for two events. The next onBoutStart plays the use effect. The next onAttackMonsterComplete sets
 * the value back to 1 and plays the done effect. Each handler removes itself, and UnlockItem
 * removes both and also restores 1.
 */
using Data;
using Holoville.HOTween;
using UnityEngine;

public class ItemAtkDoubleEffect : ItemEffect
{
    public override bool UseItem(ItemView itemView)
    {
        bool useSuccess = base.UseItem(itemView);

        if (useSuccess)
        { 
            this.itemView.lockItem();
            BombParam.ItemBombParam = 2;
            KnockingView.UpdateKnockingView();
            ProcessManager.Instance.onBoutStart += onBoutStart;
            ProcessManager.Instance.onAttackMonsterComplete += onAttackMonsterComplete;   
        }

        return useSuccess;
    }

    public override bool UnlockItem()
    {
        ProcessManager.Instance.onBoutStart -= onBoutStart;
        ProcessManager.Instance.onAttackMonsterComplete -= onAttackMonsterComplete;
        BombParam.ItemBombParam = 1;
        KnockingView.UpdateKnockingView();
        // The handlers and the value are reset even when no item view is held; only then does the
        // method return false.
        if (itemView != null)
        {
            itemView.UnlockItem();
            itemView = null;
            itemLogic = 0;
            return true;
        }
        return false;
    }

    public override bool UseItem(object obj)
    {
        // This item has no use on a target object, so it always reports false.
        return false;
    }

    private void onBoutStart()
    {
        ProcessManager.Instance.onBoutStart -= onBoutStart;
        itemView.itemUseEffect();  
    }

    private void onAttackMonsterComplete()
    {
        ProcessManager.Instance.onAttackMonsterComplete -= onAttackMonsterComplete;
        BombParam.ItemBombParam = 1;
        KnockingView.UpdateKnockingView();
        itemView.itemUseDoneEffect();
    }
}
