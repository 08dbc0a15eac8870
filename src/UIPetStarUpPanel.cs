/*
 * Star-up dialog for one pet, built like the level-up dialog. onOpen shows current and next star
 * counts, the gold cost, and the required item count against what the bag holds. onStarUpClick
 * checks items first and offers a trip to the BuyPet screen when short. It then checks gold and
 * offers to cover a shortfall with gems; with both met it requests the star-up. A finished star-up
 * reruns onOpen.
 */
using UnityEngine;

public class UIPetStarUpPanel : UIBase {

	private Data.MyPet myPet;
	private Data.Pet pet;
	private Data.PetLevel petLevel;
	private Data.PetStar petStar;
	private Data.PetStar nextPetStar;
	public UILabel lvlLabel;
	public UILabel nameLabel;
	public UISprite petSprite;
	public UISprite petStageSprite;
	public UILabel attackLabel;
	public UISprite elementSprite;
	public UISprite starSkillSprite;
	public UIPetStar starGrid;
	public UILabel curStarLabel;
	public UIPetStar curStarGrid;
	public UILabel nextStarLabel;
	public UIPetStar nextStarGrid;
	public UILabel goldLabel;
	public UISprite pieceSprite;
	public UILabel pieceLabel;
	public UIPetYesNO goldYN;
	public UIPetYesNO itemYN;
	public GameObject gemSprite;
	public GameObject m_close;

	void Start () {
	}
	
	void Update () {}

	protected override void onInit ()
	{
		GameService.Instance.petStarUpEvent += onPetStarUp;
	}

	protected override void onOpen (object param) {
		myPet = (Data.MyPet) param;
		petLevel = Data.PetLevelData.get(myPet.petLevelId);
		petStar = Data.PetStarData.get(myPet.petStarId);
		pet = Data.PetData.get(petLevel.petId);
		// At max star nextStarId yields no record, so both columns show the same star count.
		nextPetStar = Data.PetStarData.get(petStar.nextStarId);
		if(nextPetStar == null) {
			nextPetStar = petStar;
		}
		
		lvlLabel.text = "Lv" + petLevel.lvl;
		nameLabel.text = pet.name;
		petSprite.spriteName = pet.model + string.Empty;
		UIPet.setStage(this.petStageSprite, pet.color);
		attackLabel.text = petLevel.attack+string.Empty;
		elementSprite.spriteName = "element_" + pet.color;
		starSkillSprite.spriteName = "element_" + petStar.elementId;
		starGrid.setStar(petStar.star);
		
		curStarLabel.text = petStar.star+string.Empty;
		curStarGrid.setStar(petStar.star);
		// The grids are laid out again after setStar, because the number of visible stars changes.
		curStarGrid.layout();
		nextStarLabel.text = nextPetStar.star+string.Empty;
		nextStarGrid.setStar(nextPetStar.star);
		nextStarGrid.layout();
		goldLabel.text = petStar.starUpGold+string.Empty;
		// The item icon's sprite name is its item id.
		pieceSprite.spriteName = petStar.starUpItemId+string.Empty;
		pieceLabel.text = petStar.starUpItemNum+string.Empty;
		goldYN.setValue(Data.Account.player.gold >= petStar.starUpGold);
		Data.BagItem bi = GameService.Instance.ItemService.findByItemId(petStar.starUpItemId);
		bool hasItems = true;
		// A missing bag entry counts as holding none of the item.
		if(bi == null || bi.itemNum < petStar.starUpItemNum) {
			hasItems = false;
		}
		itemYN.setValue(hasItems);
		
		if(Data.Account.player.gold < petStar.starUpGold || !hasItems) {
			gemSprite.SetActive(true);
		}else {
			gemSprite.SetActive(false);
		}
	}

	protected override void onClose () {}

	public void onLevelUpClick () {
		closeSelf();
		UIControler.instance.openSystem("PetLevelUp", true, myPet);
	}

	public void onStarUpClick () {
		if(MainGuidance.Instance != null && MainGuidance.Instance.CurrGuidance != null) {
			MainGuidance.Instance.Next(MainGuidance.guidance_petStarUp);
		}
		// A nextStarId of 0 marks the top star, and the request is refused with a message.
		if(petStar.nextStarId == 0) {
			UIControler.instance.showMsgBox(Data.LangData.get(9));
		}else {
			Data.BagItem bag = GameService.Instance.ItemService.findByItemId(petStar.starUpItemId);
			// Items are checked before gold, so a pet short of both is first sent to buy items.
			if(bag == null || bag.itemNum < petStar.starUpItemNum) {
				int lackNum = 0;
				if(bag != null) {
					// lackNum is the item shortfall. For example, needing 5 and holding 2 gives 3.
					lackNum = petStar.starUpItemNum - bag.itemNum;
				}else {
					lackNum = petStar.starUpItemNum;
				}
				UIMsgBoxPanel.okEvent = new UIMsgBoxPanel.MsgBoxOKEvent(onItemOk);
				UIMsgBoxPanel.cancelEvent = new UIMsgBoxPanel.MsgBoxCancelEvent(onItemCancel);
				UIMsgBoxPanel.eventParam = myPet;
				UIControler.instance.showMsgBox(string.Format(Data.LangData.get(10), lackNum));
			}else {
				int dgold = Data.Account.player.gold - petStar.starUpGold;
				if(dgold < 0) {
					// The gold shortfall is converted into a gem cost that the prompt shows.
					int curGold = (int)Mathf.Ceil(-dgold / Data.ConfigData.GEM_TO_GOLD);
					UIMsgBoxPanel.okEvent = new UIMsgBoxPanel.MsgBoxOKEvent(onOk);
					UIMsgBoxPanel.cancelEvent = new UIMsgBoxPanel.MsgBoxCancelEvent(onCancel);
					UIMsgBoxPanel.eventParam = myPet;
					UIControler.instance.showMsgBox(string.Format(Data.LangData.get(11), curGold));
				} else {
					GameService.Instance.PetService.petStarUp(myPet);
				}
			}
		}
	}

	private void onItemOk(object param) {
		// Confirming an item shortage only opens the BuyPet screen; no star-up follows.
		UIControler.instance.openSystem("BuyPet");
	}
	
	private void onItemCancel(object param) {
		
	}

	private void onOk(object param) {
		Data.MyPet mp = (Data.MyPet) param;
		// Re-read at confirm time, because gold may have changed while the prompt was open.
		Data.PetStar petStar = Data.PetStarData.get(mp.petStarId);
		
		int dgold = Data.Account.player.gold - petStar.starUpGold;
		int curGold = (int)Mathf.Ceil(-dgold / Data.ConfigData.GEM_TO_GOLD);
		// With too few gems a message is shown. Otherwise the missing gold is bought with gems and
		// then the star-up is requested.
		if(Data.Account.player.gem < curGold) {
			UIControler.instance.showMsgBox(Data.LangData.get(7));
		}else {
			GameService.Instance.ResouceService.buyGold("升心宠物", curGold);
			GameService.Instance.PetService.petStarUp(mp);
		}
	}
	
	private void onCancel(object param) {
		
	}

	/// <summary>
	/// Refreshes the dialog with the pet's new star record.
	/// </summary>
	private void onPetStarUp(Data.MyPet pet, Data.PetStar prev, Data.PetStar current) {
		onOpen(pet);
	}
}
