/*
 * Shows one pet slot. It stays an empty placeholder until setPetData looks up the pet's level,
 * star and base records, switches to the filled view and fills the labels and sprites. setColor
 * picks the background and stage sprites by color. The level-up and star-up clicks open the
 * matching panels with this slot's pet.
 */
using UnityEngine;
using System.Collections;

public class UIPet : MonoBehaviour {

	public Data.MyPet myPet;
	public Data.Pet pet;
	public Data.PetLevel petLevel;
	public Data.PetStar petStar;

	public GameObject hasPetSprite;
	public GameObject noPetSprite;
	public UILabel levelLabel;
	public UILabel attackLabel;
	public UISprite petSprite;
	public UISprite skillSprite;
	public GameObject noSkillSprite;
	public UIPetStar petStarUI;
	public GameObject buttonLevelUp;
	public GameObject buttonStarUp;
	public UISprite stageSprite;
	public UISprite infoSprite;

	/// <summary>
	/// Indexed by color minus one, so colors 1 to 5 map to the five entries and any other value
	/// throws.
	/// </summary>
	private static string[] stages = {"dizuo_zi", "dizuo_hong", "dizuo_lv", "dizuo_lan", "dizuo_huang"};

	void Awake () {
	}

	void Start () {
		noPetSprite.SetActive(true);
		hasPetSprite.SetActive(false);
		buttonLevelUp.SetActive(false);
		buttonStarUp.SetActive(false);
		noSkillSprite.SetActive(true);
		skillSprite.gameObject.SetActive(false);
	}
	
	void Update () {
	}

	public void onPressLevelUp() {
	}

	public void onPressStarUp() {
	}

	public void setColor(int color) {
		string[] toumings = {"toumingdi_zi", "toumingdi_hong", "toumingdi_lv", "toumingdi_lan", "toumingdi_huang"};
		this.infoSprite.spriteName = toumings[color-1];
		setStage(this.stageSprite, color);
	}

	public static void setStage(UISprite s, int color) {
		s.spriteName = stages[color-1];
	}

	/// <summary>
	/// 设置宠物数据
	/// </summary>
	/// <param name="_myPet">My pet.</param>
	public void setPetData (Data.MyPet _myPet) {
		this.myPet = _myPet;
		this.petLevel = Data.PetLevelData.get(this.myPet.petLevelId);
		this.petStar = Data.PetStarData.get(this.myPet.petStarId);
		// The base pet is found through the level record's petId, so the level lookup must come
		// first.
		this.pet = Data.PetData.get(petLevel.petId);

		changeToHasPet();
		// 下一帧执行，否则无法触发ResetAndUpdateAnchors和layout等事件
		if(gameObject.activeInHierarchy) {
			StartCoroutine(startResetView());
		}else {
			resetView();
		}
	}

	IEnumerator startResetView () {
		yield return new WaitForEndOfFrame();
		resetView();
	}

	/// <summary>
	/// 重置视图
	/// </summary>
	private void resetView () {
		this.levelLabel.text = "Lv" + this.petLevel.lvl;
		this.attackLabel.text = this.petLevel.attack + "";
		this.petSprite.spriteName = this.pet.model + "";
		// The skill icon comes from the star record's element, not from the pet's color.
		this.skillSprite.spriteName = "element_" + this.petStar.elementId;
		this.petStarUI.setStar(this.petStar.star);
	}


	private void changeToHasPet () {
		// Guarded by the placeholder's state, so repeated calls only switch the view once.
		if(this.noPetSprite.activeSelf) {
			this.noPetSprite.SetActive(false);
			this.hasPetSprite.SetActive(true);
			this.buttonLevelUp.SetActive(true);
			this.buttonStarUp.SetActive(true);
			this.noSkillSprite.SetActive(false);
			this.skillSprite.gameObject.SetActive(true);
		}
	}

	public void onPetClick () {
	}

	public void onLevelUpClick () {
		UIControler.instance.openSystem("PetLevelUp", true, myPet);
	}

	public void onStarUpClick () {
		UIControler.instance.openSystem("PetStarUp", true, myPet);
	}
}
