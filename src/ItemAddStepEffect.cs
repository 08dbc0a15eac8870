/*
 * Add-step item: after a successful base use it flies the item's "_e" icon from the item sprite to
 * the step label, then adds item.logicParam steps and destroys the icon.
 */
using Data;
using Holoville.HOTween;
using UnityEngine;

public class ItemAddStepEffect : ItemEffect {

    public override bool UseItem(ItemView itemView)
    {
        bool useSuccess = base.UseItem(itemView);

        if (useSuccess)
        {
            // A dummy object is passed only to reach the overload that plays the effect.
            UseItem(new object());
        }
        return useSuccess;
    }

    public override bool UseItem(object obj)
    {
        itemView.itemUseEffect();

        Vector3 itemV3 = itemView.itemSprite.transform.position;
        Vector3 stepV3 = GameControler.Instance.gameUI.lblStep.transform.position;       
        
        PlayStepEffect(itemV3, stepV3, itemView.Item);

        return true;
    }

    private void PlayStepEffect(Vector3 startV3, Vector3 endV3, Item item)
    {
        SoundManager.instance.Play("item_addStep", SceneManager.Instance.MainCamera.transform);

        string resPath = item.iconId + "_e";  
        GameObject itemObj = GameControler.Instance.gameUI.GetItemObject(resPath);
        itemObj.transform.position = startV3;

		GameEffect2.ShowEffect(startV3, "5");

        HOTween.To(itemObj.transform, 0.5f,new TweenParms().Prop("position",endV3).Ease(EaseType.EaseOutCubic).OnComplete(
            delegate()
            {
                itemView.itemUseDoneEffect();
                // logicParam must parse as an integer, which is used as the step count.
                GameControler.Instance.gameUI.AddStep(int.Parse(item.logicParam));
                Object.Destroy(itemObj);
            }));
    }
}
