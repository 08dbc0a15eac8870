/*
 * Pet skill item: binding plays the prepare animation on every pet and adds its attack background
 * effect. Choosing a pet launches its attack on ElementSpawn.GetCanBePetAttack targets, and the
 * other pets return to standing. Completion, through the attack callback or at once when PetAttack
 * returns false, refreshes the board, resets that colour's energy and plays the done effect.
 */
using UnityEngine;

public class ItemPetSkillEffect : ItemEffect {

	public ItemPetSkillEffect () {
	}

	public override bool UseItem (ItemView itemView) {
		bool r = base.UseItem (itemView);
		if (r) {
			this.itemView.lockItem ();

			//设置各动画和特效
			this.initEffect();
		}
		return r;
	}

	//设置各动画和特效	
	private void initEffect() {
		PetView[] list = SceneManager.Instance.GameScene.GetAllPets ();
		for (int i = 0; i < list.Length; i ++) {
			list [i].spineAnimation.ChangeAnimation(PetView.SA_PREPAIR);
			list [i].InitPetAttackBgEff();
		}
	}	

	//回复各动画和特效	
	private void delEffect(PetView petView) {
		PetView[] list = SceneManager.Instance.GameScene.GetAllPets ();
		for (int i = 0; i < list.Length; i ++) {
			// The chosen pet keeps its attack animation and background effect. petSkillDone
			// removes the effect later.
			if(petView == list[i]) 
				continue;

			list [i].spineAnimation.ChangeAnimation(PetView.SA_STAND);
			list [i].DestroyPetAttackBgEff();
		}
	}	
	
	public override bool UnlockItem () {
		
		// Null matches no pet, so every pet is put back to standing.
		delEffect (null);

		if (itemView != null) {
			itemView.UnlockItem ();
			itemView = null;
			itemLogic = 0;
			return true;
		}
		return false;
	}
	
	public override bool UseItem (object obj) {
		PetView petView = obj as PetView;
		if (petView == null) {
			return false;
		}
		
		//道具使用时效果
		itemView.itemUseEffect ();

		bool r = petView.PetAttack (ElementSpawn.GetCanBePetAttack (), () => {
			petSkillDone(petView);
		});
		// A refused attack still finishes the item right away.
		if (!r) {
			petSkillDone(petView);
		}

		delEffect (petView);
		
		return r;
	}

	private void petSkillDone(PetView petView){
		GameControler.Instance.gamePanel.updateResetView ();
		GameControler.Instance.petSkillPanel.ResetEnergy (petView.Pet.color);
		//道具使用完毕时效果
		itemView.itemUseDoneEffect ();
		
		petView.DestroyPetAttackBgEff();


	}

}
