/*
 * Main pet screen, with one page per color in a scroll view and a row of color tabs. onInit wires
 * game events so that new, leveled-up or starred-up pets and currency changes update the display,
 * and it places every owned pet on its color page. Centering a page, whether by tab click or by
 * dragging, fires the scroll view's onCenter, which lights the matching tab.
 */
using UnityEngine;

public class UIPetPanel : UIBase {

	private UIPetPage[] petPages;
	public UIPetColor[] colors;
	public UILabel goldText;
	public UILabel rareText;
	public UILabel gemText;
	public UIPetScrollView petScrollView;
	public GameObject m_close;
	void Update () {
	
	}

	protected override void onInit () {
		GameService.Instance.petAddNewEvent += onPetAddNewEvent;
		GameService.Instance.petLevelUpEvent += onPetLevelUpEvent;
		GameService.Instance.petStarUpEvent += onPetStarUpEvent;

		GameService.Instance.goldChangeEvent += delegate(int preGold, int curGold, int changeVal){
			goldText.text = curGold+"";
		};
		GameService.Instance.rareChangeEvent += delegate(int preRare, int curRare, int changeVal){
			rareText.text = curRare+"";
		};
		GameService.Instance.gemChangeEvent += delegate(int preGem, int curGem, int changeVal){
			gemText.text = curGem+"";
		};

		petScrollView.onCenter = onScrollCenter;

		petPages = this.GetComponentsInChildren<UIPetPage>(true);
		for(int i=0;i<petPages.Length;i++) {
			// Pages get colors 1, 2 and so on in child order, so page index i holds color i + 1,
			// which setPet relies on.
			petPages[i].setColor(i+1);
		}

		foreach(Data.MyPet c in Data.Account.myPets.Values) {
			setPet(c);
		}
	}
	
	protected override void onOpen (object param) {
		// Color 3 opens unless the current guidance step names a color. For example, open_Pet_2
		// splits into open, Pet and 2 and selects color 2.
		int color = 3;
		if(MainGuidance.Instance != null && MainGuidance.Instance.CurrGuidance != null) {
			string funName = MainGuidance.Instance.CurrGuidance.guidanceStep.funName;
			if(funName.IndexOf("open_Pet_") == 0) {
				color = int.Parse(funName.Split('_')[2]);
				MainGuidance.Instance.Next(funName);
			}
		}
		onColorClick(color);
		changeToColorTab(color);

		this.goldText.text = Data.Account.player.gold+string.Empty;
		this.rareText.text = Data.Account.player.rare+string.Empty;
		this.gemText.text = Data.Account.player.gem+string.Empty;
	}

	protected override void onClose () {}

	private void setPet(Data.MyPet myPet) {
		Data.Pet pet = Data.PetData.get(Data.PetLevelData.get(myPet.petLevelId).petId);
		// The base pet is reached through its level record, and its color picks the page.
		UIPetPage upp = petPages[pet.color-1];
		upp.setPet(myPet, pet);
	}

	public void onPetAddNewEvent (Data.MyPet pet) {
		setPet(pet);
	}
	
	public void onPetLevelUpEvent (Data.MyPet pet, Data.PetLevel prev, Data.PetLevel current) {
		setPet(pet);
	}

	public void onPetStarUpEvent (Data.MyPet pet, Data.PetStar prev, Data.PetStar current) {
		setPet(pet);
	}

	public void onDoorClick () {
		UIControler.instance.gotoMain();
	}

	public override void onSystemBtnBackClick ()
	{
		onDoorClick();
	}

	public void onColorClick (int color) {
		petScrollView.centerOn(petPages[color-1].transform);
	}

	private void onScrollCenter (GameObject obj) {
		UIPetPage upp = obj.GetComponent<UIPetPage>();
		if(upp == null) {
			return;
		}
		changeToColorTab(upp.color);
	}
		
	private void changeToColorTab (int color) {
		for(int i=0;i<colors.Length;i++) {
			colors[i].toDark();
		}
		// Dims every tab, then lights the one for this color, so valid colors run from 1 to
		// colors.Length.
		colors[color-1].toLight();
	}
}
