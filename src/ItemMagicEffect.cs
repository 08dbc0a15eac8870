/*
 * Magic item: turns a tapped element into the element type of the pet whose colour matches it. If
 * no such pet exists, it returns false before any effect plays. Otherwise an effect flies 0.5s to
 * the element and switches to animation "2". When that animation ends, the element is replaced and
 * the effect destroyed.
 */
using UnityEngine;
using Holoville.HOTween;


public class ItemMagicEffect : ItemEffect {
	
	private GameEffect2 magicEffect;

	public ItemMagicEffect () {
	}

	public override bool UseItem (ItemView itemView) {
		bool r = base.UseItem (itemView);
		if (r) {
			this.itemView.lockItem ();
		}
		return r;
	}
	
	public override bool UnlockItem () {
		if (itemView != null) {
			itemView.UnlockItem ();
			itemView = null;
			itemLogic = 0;
			return true;
		}
		return false;
	}
	
	public override bool UseItem (object obj) {
		Element element = obj as Element;
		if (element == null) {
			return false;
		}

		// A missing pet for this colour fails the use without touching the item view.
		PetView petView = SceneManager.Instance.GameScene.GetPetByColor (element.GetColor ());
		if (petView == null) {
			return false;
		}
		
		//道具使用时效果
		itemView.itemUseEffect ();

		magicEffect = GameEffect2.ShowEffect (GetStartV3 (), "2_1", true);

		Vector3 endV3 = element.transform.position;

		Sequence sequence=new Sequence();
		sequence.Append(HOTween.To(magicEffect.transform, 0.5f, new TweenParms().Prop("position", endV3).Ease(EaseType.EaseInOutCubic)));
		sequence.AppendCallback (() => {
			magicEffect.BfSpine.ChangeAnimation ("2", (string animationName) => {
				UseItemResult (element, petView);
				
				magicEffect.Destroy ();
				magicEffect = null;	
			});
		});
		sequence.Play();

		return true;
	}
	
	private void UseItemResult (Element element, PetView petView) {
		//pet.color choose the color of element
		int elementId = petView.PetStar.elementId;//使用光之力 变成同光之力颜色相同庄石
		
		GamePanel gm = GameControler.Instance.gamePanel;
		
		// The new element is created under the panel transform. The old one is destroyed and the
		// new one stored at the same row and column before the view refresh.
		GameObject go = ElementFactory.Instance.CreateGo (gm.MTransform, Constants.ELETYPE_ELE, elementId);
		int[] endIndex = new int[]{element.ObjIndex[0], element.ObjIndex[1]};
		GameObj.DestroyGameObject (element.gameObject);
		GameControler.Instance.gamePanel.SetGameObject (endIndex, go.GetComponent<Element>() );
		GameControler.Instance.gamePanel.updateResetView ();
		
		//道具使用完毕时效果
		itemView.itemUseDoneEffect ();
	}
}
