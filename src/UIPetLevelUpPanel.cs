/*
 * Level-up dialog for one pet. onOpen loads the pet's level, star and base records from the MyPet
 * it is given, then shows current and next attack with the gold and rare costs. onLevelUpClick
 * levels up at once when both currencies suffice. Otherwise it offers to cover the shortfall with
 * gems through the static message-box callbacks, and onOk rechecks and pays. A finished level-up
 * reruns onOpen to refresh the view.
 */
using UnityEngine;

public class UIPetLevelUpPanel : UIBase {

	private Data.MyPet myPet;
	private Data.Pet pet;
	private Data.PetLevel petLevel;
	private Data.PetLevel nextPetLevel;
	private Data.PetStar petStar;
	public UILabel lvlLabel;
	public UILabel nameLabel;
	public UISprite petSprite;
	public UISprite petStageSprite;
	public UILabel attackLabel;
	public UISprite elementSprite;
	public UISprite starSkillSprite;
	public UIPetStar starGrid;
	public UILabel curAttackLabel;
	public UISprite curEleSprite;
	public UILabel nextAttackLabel;
	public UISprite nextEleSprite;
	public UILabel goldLabel;
	public UILabel rareLabel;
	public UIPetYesNO goldYN;
	public UIPetYesNO rareYN;
	public UISprite gemSprite;
	public GameObject m_close;


	void Start () {
	}
	
	void Update () {
	}

	protected override void onInit ()
	{
		GameService.Instance.petLevelUpEvent += onPetLevelUp;
	}

	protected override void onOpen (object param) {
		myPet = (Data.MyPet) param;
		petLevel = Data.PetLevelData.get(myPet.petLevelId);
		petStar = Data.PetStarData.get(myPet.petStarId);
		pet = Data.PetData.get(petLevel.petId);
		// At max level nextLevelId yields no record, so the next column repeats the current
		// values.
		nextPetLevel = Data.PetLevelData.get(petLevel.nextLevelId);
		if(nextPetLevel == null) {
			nextPetLevel = petLevel;
		}
		
		lvlLabel.text = "Lv" + petLevel.lvl;
		nameLabel.text = pet.name;
		petSprite.spriteName = pet.model + string.Empty;
		UIPet.setStage(this.petStageSprite, pet.color);
		attackLabel.text = petLevel.attack+string.Empty;
		elementSprite.spriteName = "element_" + pet.color;
		starSkillSprite.spriteName = "element_" + petStar.elementId;
		starGrid.setStar(petStar.star);

		curAttackLabel.text = petLevel.attack+string.Empty;
		curEleSprite.spriteName = "element_" + pet.color;
		
		nextAttackLabel.text = nextPetLevel.attack+string.Empty;
		nextEleSprite.spriteName = "element_" + pet.color;

		goldLabel.text = petLevel.levelUpGold+string.Empty;
		rareLabel.text = petLevel.levelUpRare+string.Empty;
		goldYN.setValue(Data.Account.player.gold >= petLevel.levelUpGold);
		rareYN.setValue(Data.Account.player.rare >= petLevel.levelUpRare);
		
		// The gem marker appears when either currency is short, pointing to the top-up path.
		if(Data.Account.player.gold < petLevel.levelUpGold || Data.Account.player.rare < petLevel.levelUpRare) {
			gemSprite.gameObject.SetActive(true);
		}else {
			gemSprite.gameObject.SetActive(false);
		}
	}

	protected override void onClose () {}


	public void onStarUpClick () {
		closeSelf();
		UIControler.instance.openSystem("PetStarUp", true, myPet);
	}

	public void onLevelUpClick () {
		if(MainGuidance.Instance != null && MainGuidance.Instance.CurrGuidance != null) {
			MainGuidance.Instance.Next(MainGuidance.guidance_petLevelUp);
		}
		// Read fresh from the pet's id rather than from the field, so the cost matches the pet's
		// current level.
		Data.PetLevel petLevel = Data.PetLevelData.get(myPet.petLevelId);
		// A nextLevelId of 0 marks the top level, and the level-up is refused with a message.
		if(petLevel.nextLevelId == 0) {
			UIControler.instance.showMsgBox(Data.LangData.get(4));
		} else {
			int dgold = Data.Account.player.gold - petLevel.levelUpGold;
			int drare = Data.Account.player.rare - petLevel.levelUpRare;
			if(dgold >= 0 && drare >= 0) {
				GameService.Instance.PetService.petLevelUp(myPet);
			} else {
				int curGold = 0;
				int curRare = 0;
				int curGem = 0;
				string msg = string.Empty;
				// Each short currency is turned into gems through its own rate. The message text
				// names which one was short, and both shortfalls add up into curGem.
				if(dgold < 0 && drare < 0) {
					curGold = (int)Mathf.Ceil(-dgold / Data.ConfigData.GEM_TO_GOLD);
					curRare = (int)Mathf.Ceil(-drare / Data.ConfigData.GEM_TO_RARE);
					msg = Data.LangData.get(8);
				}else if(dgold < 0) {
					curGold = (int)Mathf.Ceil(-dgold / Data.ConfigData.GEM_TO_GOLD);
					msg = Data.LangData.get(1);
				}else if(drare < 0) {
					curRare = (int)Mathf.Ceil(-drare / Data.ConfigData.GEM_TO_RARE);
					msg = Data.LangData.get(2);
				}
				curGem = curGold + curRare;
				// The callbacks and parameter must be set before showMsgBox, because the box only
				// shows its buttons when okEvent is set.
				UIMsgBoxPanel.okEvent = new UIMsgBoxPanel.MsgBoxOKEvent(onOk);
				UIMsgBoxPanel.cancelEvent = new UIMsgBoxPanel.MsgBoxCancelEvent(onCancel);
				UIMsgBoxPanel.eventParam = myPet;
				UIControler.instance.showMsgBox(msg+string.Format(Data.LangData.get(6), curGem));
			}
		}
	}

	private void onOk(object param) {
		Data.MyPet mp = (Data.MyPet) param;
		// Costs are recomputed on confirm, because balances may have changed while the box was
		// open.
		Data.PetLevel petLevel = Data.PetLevelData.get(mp.petLevelId);

		int dgold = Data.Account.player.gold - petLevel.levelUpGold;
		int drare = Data.Account.player.rare - petLevel.levelUpRare;
		int curGold = 0;
		int curRare = 0;
		int curGem = 0;
		if(dgold < 0 && drare < 0) {
			curGold = (int)Mathf.Ceil(-dgold / Data.ConfigData.GEM_TO_GOLD);
			curRare = (int)Mathf.Ceil(-drare / Data.ConfigData.GEM_TO_RARE);
		}else if(dgold < 0) {
			curGold = (int)Mathf.Ceil(-dgold / Data.ConfigData.GEM_TO_GOLD);
		}else if(drare < 0) {
			curRare = (int)Mathf.Ceil(-drare / Data.ConfigData.GEM_TO_RARE);
		}
		curGem = curGold + curRare;
		// Without enough gems nothing is bought. Otherwise the missing gold and rare are bought
		// before the level-up request.
		if(Data.Account.player.gem < curGem) {
			UIControler.instance.showMsgBox(Data.LangData.get(7));
		}else {
			GameService.Instance.ResouceService.buyGold("升级宠物", curGold);
			GameService.Instance.ResouceService.buyRare("升级宠物", curRare);
			GameService.Instance.PetService.petLevelUp(mp);
		}
	}

	private void onCancel(object param) {
		
	}

	/// <summary>
	/// Refreshes the dialog with the upgraded pet's new records.
	/// </summary>
	private void onPetLevelUp(Data.MyPet pet, Data.PetLevel prev, Data.PetLevel current) {
		onOpen(pet);
	}
}
