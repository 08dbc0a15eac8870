/*
 * Hammer item: tapping an element flies a hammer sprite from the item to just right of the
 * element. The sprite swings back and forward, then the element is destroyed, or a bomb element
 * detonates. Element attack is dealt to any monster, and a board-wide fall starts. A HOTween
 * sequence orders this: a 0.3s move, the sound, two 0.2s swings, the result callback, a 0.3s scale
 * tween, and then sprite removal. Item buttons are disabled before the fall and re-enabled in its
 * callback, followed by the pet attack and a board view refresh.
 */
using UnityEngine;
using Holoville.HOTween;

public class ItemHammerEffect : ItemEffect {

	public ItemHammerEffect () {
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
		
		//道具使用时效果
		itemView.itemUseEffect ();

		UISprite itemS = GetItemView (itemView.Item.iconId, GetStartV3 ());
		itemS.name = "item_hammer";
		itemS.pivot = UIWidget.Pivot.BottomRight;

		Vector3 endV3 = element.transform.position;
		endV3 = new Vector3 (endV3.x + 0.1f, endV3.y);
		Sequence sequence=new Sequence();
		sequence.Append(HOTween.To(itemS.transform, 0.3f, new TweenParms().Prop("position", endV3).Ease(EaseType.EaseInCubic)));
		sequence.AppendCallback (() => {
			SoundManager.instance.Play("item_hammer",SceneManager.Instance.MainCamera.transform);
		});
		sequence.Append(HOTween.To(itemS.transform,0.2f,new TweenParms().Prop("localRotation",new Vector3(0,0,-30)).Ease(EaseType.EaseOutCubic)));//锤子上抛
		sequence.Append(HOTween.To(itemS.transform,0.2f,new TweenParms().Prop("localRotation",new Vector3(0,0,10)).Ease(EaseType.EaseInCubic)));//锤子上抛
		sequence.AppendCallback (() => {
			UseItemResult (element);
		});
		sequence.Append(HOTween.To(itemS.transform,0.3f,"localScale",new Vector3(1,1)));
		sequence.AppendCallback (() => {
			GameObject.Destroy(itemS.gameObject);
		});
		sequence.Play ();
		return true;
	}
	
	private void UseItemResult (Element element) {
		MonsterView monsterV = SceneManager.Instance.GameScene.GetMonster ();
			
		if (element is ElementBombBase) {
			hammerBomb (element, monsterV);
		} else {
			hammerElement (element, monsterV);
		}

		// Disabled here and enabled again only when the fall completes.
		ItemViewManager.Instance.EnableItemView(false);
		GameObjDestroy.BeBombedList.Clear ();
		BombRoundManager.Instance.ClearElementRound ();

		//检查怪的Hp
		//和以前放在味置不能变，否则会往加更大的空，
		if (monsterV != null) {
			monsterV.checkHP ();
		}

		SceneManager.Instance.GameScene.HideMonsterHP ();

		//下落
		FallManager.Instance.StartAllFall (() => {
			if (monsterV != null) {
				monsterV.HideHp ();
			}

			ItemViewManager.Instance.EnableItemView(true);

			GameControler.Instance.petSkillPanel.hideSkillItem();

			BombRoundManager.Instance.BombedOver ();

			//注意see MonsterView.AttackMonster
			//现在PetSkill挪到 StepDone里去了这个问题自然消除
			PetView.PetAttack (() => {
				GameControler.Instance.gamePanel.updateResetView();
			});
		});

		//道具使用完毕时效果
		itemView.itemUseDoneEffect ();
	}
	
	private void hammerBomb (Element element, MonsterView monsterV) {
		GamePanel gm = GameControler.Instance.gamePanel;

		// The bomb is briefly entered in LineManager's element list, keyed to the next position,
		// around onBeforeMove. The list is emptied once beBombedList has been taken.
		LineManager.Instance.ElementList.Add (element, LineManager.Instance.ElementList.Count);

		(element as ElementBombBase).onBeforeMove ();
		System.Collections.Generic.List<int[]> beBombedList = BombRoundManager.Instance.beBombedList;
		LineManager.Instance.ElementList.Clear ();

		// Each entry is {flag, row, col}; only entries flagged 1 hit the monster, when there is
		// one. Every entry is bombed.
		for (int i = 0; i < beBombedList.Count; i ++) {
			int[] index = beBombedList [i];
			if (index[0] == 1 && monsterV != null) {
				Element ele = gm.GetElement (index[1], index[2]);
				attackMonster (ele, monsterV);					
			}
			BombRoundManager.Instance.StartBomb(beBombedList [i]);
		}
		// The shared list is emptied after every entry has been bombed.
		beBombedList.Clear ();
	}
	
	private void hammerElement (Element element, MonsterView monsterV) {
		// Builds the same {flag, row, col} shape as bomb entries, flagged 1 so the tapped element
		// counts as a hit.
		int[] index = new int[]{1, element.ObjIndex[0], element.ObjIndex[1]};

		if (monsterV != null) {
			attackMonster (element, monsterV);
		}
		
		BombRoundManager.Instance.StartBomb (index);
	}
	
	private void attackMonster (Element ele, MonsterView mv) {
		// Only elements with data, canBeBomb set and positive ATK deal damage.
		if (ele != null && ele.Data != null 
			&& ele.Data.canBeBomb && ele.ATK > 0) {
			// The monster is hit unless its immunoColor is nonzero and equals the element's
			// colour.
			if(mv.Monstor.immunoColor==0||mv.Monstor.immunoColor!=ele.GetColor()){
				SceneManager.Instance.GameScene.AddElementATK(ele);
				mv.AttackMonster (ele.ATK);
			}
		}
	}
}
