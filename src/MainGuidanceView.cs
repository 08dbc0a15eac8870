/*
 * Shows the reward panel for type 0 tutorial steps: a message, a pet picture and a gem pack or
 * item slots. On the player's next touch it grants the reward, saves the next step and advances
 * the lesson. Instance builds the prefab lazily, and the panel is destroyed a second after being
 * hidden. OnDestroy clears the static so the next step builds a fresh panel. Rewards are keyed by
 * lesson id, so lookups for any lesson other than 5, 10 or 11 throw.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MainGuidanceView : MonoBehaviour
{
	private static MainGuidanceView instance;

	public UILabel txtMessage;

	//gem
	public UISprite[] m_items;
	public UILabel[] m_txtNums;

	//item
	public UISprite m_gems;
	public UISprite m_pet;
	
	private Dictionary<int ,GuidanceData> guidanceDatas = new Dictionary<int, GuidanceData > ();
	
	private GuidanceData guidanceData;
	
	private string guidanceParam = string.Empty;

	private ProcessManager.VoidDelegate onPlayEffect;
	
	public static MainGuidanceView Instance
	{
		get {
			if (instance == null) {
				instance = getMGV ();
			}
			return instance;
		}
	}

	private static MainGuidanceView getMGV ()
	{
		// Requires MainGuidance.Instance to exist, since the panel is parented to its transform;
		// the reward table is filled before the view is returned.
		Object obj = Resources.Load ("UIControl/Control-MainGuidanceView");
		
		GameObject gameObj = GameObject.Instantiate (obj) as GameObject;
		gameObj.name = "MainGuidanceView";
		
		gameObj.transform.parent = MainGuidance.Instance.M_transform;
		gameObj.transform.localScale = new Vector3 (1, 1, 1);
		
		MainGuidanceView view = gameObj.GetComponent<MainGuidanceView> ();

		view.initData ();

		return view;
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnDestroy ()
	{
		instance = null;
		onPlayEffect = null;
		guidanceParam = null;
		guidanceData = null;
		guidanceDatas.Clear ();
	}

	
	/// <summary>
	/// Arguments are item ids, matching counts, pet id and message. Each slot in m_items needs an
	/// entry; for example lesson 10 fills two slots, 2 of item 1004 and 1000 of item 3006.
	/// </summary>
	private void initData ()
	{
		//宠物资料  钻石  符石  材料  升级主宠
		guidanceDatas.Add (5,
		                  new GuidanceData(new int[]{3005},
		                   new int[]{Data.ConfigData.BUY_PET_PRICE_2},
		                   9, "我需要其他小伙伴的帮助，请用这些钻石招募去招募其他伙伴加入"));
		
		//材料 道具 无  升级次宠
		guidanceDatas.Add (10,
		                  new GuidanceData(new int[]{1004, 3006},
		                   new int[]{2,1000},
		                   20, "这些东西拿去，请给我提高下心级吧"));
		
		
		//材料 道具 无  升级次宠
		guidanceDatas.Add (11,
		                  new GuidanceData(new int[]{3006, 3007},
		                   new int[]{1000,10},
		                   20, "这些东西拿去，请给我提供一下攻击力吧"));
	}

	public void SetActive (bool isActive)
	{		
		// Needs a running lesson when called with true. Any funName other than the gem or item
		// name returns early with everything hidden and the object's active state unchanged.
		hideAll ();
		
		if (isActive) {
			string funcName = MainGuidance.Instance.CurrGuidance.guidanceStep.funName;
			guidanceParam = funcName;

			guidanceData = guidanceDatas [MainGuidance.Instance.CurrGuidance.guidanceId];
			txtMessage.text = guidanceData.message;
			
			m_pet.spriteName = string.Empty + Data.PetData.get (guidanceData.petId).model;
			
			if (funcName == MainGuidance.guidance_mainViewGem) {
				//gems
				m_gems.gameObject.SetActive (true);
				
				onPlayEffect = playGemEffect;
				
			} else if (funcName == MainGuidance.guidance_mainViewItem) {
				//items
				int[] itemIds = guidanceData.itemIds;
				int[] itemNums = guidanceData.itemNums;
				for (int i = 0; i < m_items.Length; i++) {
					m_txtNums [i].text = string.Empty + itemNums [i];
					m_items [i].spriteName = string.Empty + Data.ItemData.get (itemIds [i]).iconId;
					m_items [i].gameObject.SetActive (true);
				}
				
				onPlayEffect = playItemEffect;
				
			} else {
				guidanceParam = string.Empty;
				return;
			}
			
			// The handler attaches 0.1 s later, so a touch within that window is not taken as the
			// reward tap.
			Invoke ("onTouch", 0.1f);

		} else {
			Invoke ("destroyMGv", 1f);
		}

		gameObject.SetActive (isActive);
	}

	private void destroyMGv ()
	{
		Destroy (gameObject);
	}

	private void onTouch ()
	{
		EasyTouch.On_TouchDown += onTouchDown;
	}
	
	/// <summary>
	/// Handles a single tap and unsubscribes first, so later touches are ignored. Lessons 10 and 11
	/// end at once when pet 20 already has a star above 0 or a level above 1. Otherwise Next
	/// receives the step's own funName and advances.
	/// </summary>
	private void onTouchDown (Gesture gesture)
	{
		//clear
		EasyTouch.On_TouchDown -= onTouchDown;

		if (onPlayEffect != null) {
			onPlayEffect ();
			onPlayEffect = null;
		}


		//引导星级时-- 功能开启后直接消失引导
		if (MainGuidance.Instance.CurrGuidance != null) {
			Data.MyPet exchangePet = GameService.Instance.PetService.getMyPet (20);
			if (exchangePet != null) {
				if (MainGuidance.Instance.CurrGuidance.guidanceId == 10) {
					Data.PetStar currPetStar = Data.PetStarData.get (exchangePet.petStarId);
					if (currPetStar.star > 0) {
						//引导存档
						MainGuidance.Instance.end();
						return;
					}
				} else if (MainGuidance.Instance.CurrGuidance.guidanceId == 11) {
					Data.PetLevel currPetLvl = Data.PetLevelData.get (exchangePet.petLevelId);
					if (currPetLvl.lvl > 1) {
						//引导存档
						MainGuidance.Instance.end ();
						return;
					}
				}
			}
		}

		
		MainGuidance.Instance.Next (guidanceParam);
	}
	
	private void playGemEffect ()
	{
		// Saving the next step as the resume point means a restart continues past this grant
		// rather than granting again. The icon grows to scale 2 while rising 150 units over 1.5 s,
		// then is destroyed.
		GameService.Instance.ItemService.addItem (guidanceData.itemIds[0], guidanceData.itemNums[0]);
		TalkingDataTest.Instance.OnReward (guidanceData.itemNums[0], "引导:赠送宝石");

		MainGuidance.Instance.saveGuidance (MainGuidance.Instance.CurrGuidance.guidanceStep.guidanceIndex + 1);
		
		Data.Item itemData = Data.ItemData.get (guidanceData.itemIds[0]);
		GameObject itemObj = GameObject.Instantiate (ResourceManager.ItemGetRes) as GameObject;
		itemObj.name = "itemGet";
		UISprite itemIcon = itemObj.GetComponent<UISprite> ();
		UILabel itemCount = itemObj.GetComponentInChildren<UILabel> ();
		itemIcon.spriteName = string.Empty + itemData.iconId;
		itemCount.text = "+" + Data.ConfigData.BUY_PET_PRICE_2;
		itemObj.transform.parent = MainGuidance.Instance.M_transform;
		itemObj.transform.localScale = new Vector3 (1, 1, 1);

		itemObj.transform.position = m_gems.transform.position;
		Vector3 from = itemObj.transform.localPosition;

		TweenParms tparams = new TweenParms().Prop ("localScale", new Vector3 (2, 2, 2)).OnComplete (() => {
			Destroy (itemObj);
		});
		tparams.Prop ("localPosition", new Vector3 (from.x, from.y + 150, from.z));
		HOTween.To (itemObj.transform, 1.5f, tparams);
	}
	
	private void playItemEffect ()
	{
		// Puts the guidance panel one below UITopPanel's depth for 5 s; an icon flies to the bag
		// only when addItem returns true for that slot.
		MainGuidance.Instance.setDepth (UITopPanel.instance.Depth - 1, 5f);

		int[] itemIds = guidanceData.itemIds;
		int[] itemNums = guidanceData.itemNums;
		for (int i = 0; i < m_items.Length; i++) {
			if (GameService.Instance.ItemService.addItem (itemIds [i], itemNums [i])) {
				UITopPanel.instance.createFlyItemToBag (itemIds [i], 1, m_items [i].gameObject);
			}
		}

		MainGuidance.Instance.saveGuidance (MainGuidance.Instance.CurrGuidance.guidanceStep.guidanceIndex + 1);
	}
	
	private void hideAll ()
	{
		for (int i = 0; i < m_items.Length; i++) {
			m_items [i].gameObject.SetActive (false);
		}
		m_gems.gameObject.SetActive (false);
	}

}

/// <summary>
/// Reward entry for one lesson; itemIds and itemNums are parallel arrays.
/// </summary>
class GuidanceData
{
	public int petId;
	public int[] itemIds;
	public int[] itemNums;
	public string message;
	
	public GuidanceData (int[] itemIds, int[] itemNums, int petId, string message)
	{
		this.itemIds = itemIds;
		this.itemNums = itemNums;
		this.message = message;
		this.petId = petId;
	}
}
