/*
 * Reset item: acts at once on binding, by calling UseItem(object) with a dummy object that is
 * ignored. The icon moves to the board's centre while growing to 3x over 0.5s, then rotates to
 * -180 over 0.5s and is destroyed. As that rotation starts, the board's ResetView runs. The done
 * effect waits for MoveElement.onGameReset, whose handler unsubscribes itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class ItemResetEffect : ItemEffect {

	public ItemResetEffect () {
	}

	public override bool UseItem (ItemView itemView) {
		bool r = base.UseItem (itemView);
		if (r) {
			UseItem (new object ());
		}
		return r;
	}

	public override bool UseItem (object obj) {
		itemView.itemUseEffect ();

		playEffect ();
		return true;
	}
	
	private void playEffect () {
		UISprite itemSprite = GetItemView (itemView.Item.iconId, GetStartV3 ());
		Vector3 mainV3 = GameControler.Instance.gamePanel.MTransform.localPosition;
		
		TweenParms tp = new TweenParms().Prop("localPosition", mainV3);
		// Grows to three times size while moving to the board centre, then passes the sprite to
		// playTurnEffect through the tween parms.
		tp.Prop ("localScale", new Vector3 (3, 3)).OnComplete (playTurnEffect, itemSprite);
		HOTween.To (itemSprite.transform, 0.5f, tp);

		SoundManager.instance.Play ("item_reset", SceneManager.Instance.MainCamera.transform);
	}

	private void playTurnEffect (TweenEvent e) {
		// The sprite arrives as the first element of the tween's parms array.
		UISprite itemSprite = (e.parms as object[])[0] as UISprite;
		
		TweenParms tp = new TweenParms().Prop("localRotation", new Vector3 (0, 0, -180));
		tp.OnComplete (() => {
			GameObject.Destroy (itemSprite.gameObject);
		});
		HOTween.To (itemSprite.transform, 0.5f, tp);

		// Subscribes before ResetView, so the event is caught even if it is raised during that
		// call.
		MoveElement.onGameReset += onGameResetComplete;
		GameControler.Instance.gamePanel.ResetView ();

	}

	private void onGameResetComplete () {
		MoveElement.onGameReset -= onGameResetComplete;

		//道具使用完毕时效果p
		itemView.itemUseDoneEffect ();
	}
}
