/*
 * One pet slot for one element colour. It shows the pet's star and attack, and a skill energy
 * meter made of two fills. skillItemMask2 shows committed energy (currEnergy). skillItemMask
 * previews pendingEnergy, which falls by one for each element of this colour added to the chain.
 * While a preview runs, ShowSkillItem swaps the stats for the meter. Bout-over, cancel and
 * attack-complete events from ProcessManager call hideSkillItem, which drops the preview back to
 * committed energy. The handlers are attached in Start and detached in OnDestroy.
 */
using UnityEngine;

public class PetInfoView : MonoBehaviour
{
	public int colorInfo;	//用于初始化
	private PetView petView;
	private int currEnergy;
	private int maxEnergy;
	
	public UISprite skillItem;
	public UISprite skillItemMask;
	public UISprite skillItemMask2;
	
	public UISprite spHeart;
	public UISprite spElement;
	public UILabel txtHeart;
	public UILabel txtAttack;

	

	public PetView PetView
	{
		get{ return petView;}
		set
		{
			petView = value;
			if(petView != null)
			{
				// Assigning a pet fills all three energy counters to its maximum, so the meter
				// starts full.
				pendingEnergy = currEnergy = maxEnergy = petView.MaxEnergy;
			}
			initView();
		}
	}

	// Use this for initialization
	void Start () {
		//绑定ProcessManager
		ProcessManager.Instance.onBoutOver += onHandleComplete;
		ProcessManager.Instance.onCancelElement += onHandleComplete;
		ProcessManager.Instance.onAttackMonsterComplete += onHandleComplete;
		spElement.spriteName = "element_"+colorInfo;
		
		// A slot with no pet assigned by Start hides the skill icon and heart and shows the
		// default attack.
		if(this.PetView == null)
		{
			initEmptyView(false);
		}
	}
	
	void OnDestroy()
	{
		ProcessManager.Instance.onBoutOver -= onHandleComplete;
		ProcessManager.Instance.onCancelElement -= onHandleComplete;
		ProcessManager.Instance.onAttackMonsterComplete -= onHandleComplete;
		petView = null;

		pendingEnergy = currEnergy = maxEnergy = 0;
	}
	

	private void initEmptyView(bool isVisible)
	{
		skillItem.gameObject.SetActive(isVisible);
		spHeart.gameObject.SetActive(isVisible);
		txtHeart.gameObject.SetActive(isVisible);
		txtHeart.text = "0";
		txtAttack.text = "" + Data.ConfigData.DEF_ATTACK;
	}
	
	private void initView()
	{
		initEmptyView(true);
		Data.PetStar star = this.PetView.PetStar;
		Data.PetLevel level = this.PetView.PetLevel;
		txtHeart.text = "" + star.star;
		txtAttack.text = "" + level.attack;
		
		skillItem.spriteName = "element_"+star.elementId;
		Data.Element element = Data.ElementData.get(star.elementId);
		if(element.type == ElementConvertor.TYPE)	//光明回复套
		{
			skillItemMask.spriteName = "20";
			skillItemMask2.spriteName = "20";
		}
	}
	
	private void ShowSkillItem()
	{
		// Activates the slot itself and hides its stat widgets. hideSkillItem reverses both, which
		// deactivates the slot's own object again.
		gameObject.SetActive(true);
		spHeart.gameObject.SetActive(false);
		spElement.gameObject.SetActive(false);
		txtHeart.gameObject.SetActive(false);
		txtAttack.gameObject.SetActive(false);
	}
	
	public void hideSkillItem()
	{
		// The meter keeps the committed energy, empty too; the pet's skill refills it through
		// ResetEnergy.
		pendingEnergy = currEnergy;
		skillItemMask.fillAmount = (float)currEnergy / maxEnergy;
		skillItemMask2.fillAmount = (float)currEnergy / maxEnergy;
		
		gameObject.SetActive(false);
		spHeart.gameObject.SetActive(true);
		spElement.gameObject.SetActive(true);
		txtHeart.gameObject.SetActive(true);
		txtAttack.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Preview energy. It can go below zero when more elements are added than energy remains; the
	/// display clamps it to 0.
	/// </summary>
	private int pendingEnergy = 0;
	
	/*
	 * 表示增加一个该技能可用元素
	 * */
	public void AddElementAttack()
	{
		if(this.PetView == null)
		{
			return;
		}
		ShowSkillItem();
		// Example: max 5, current 5, three elements added gives pending 2, so the preview fill is
		// 0.4.
		pendingEnergy--;//--不用++判断，减少计算负担
		int shownEnergy = pendingEnergy;
		if(pendingEnergy < 0)
		{
			shownEnergy = 0;
		}
		skillItemMask.fillAmount = (float)shownEnergy / maxEnergy;
	}
	
	/*
	 * 表示减少一个元素
	 * */
	
	public void DelElementAttack()
	{
		if(this.PetView == null)
		{
			return;
		}
		ShowSkillItem();
		pendingEnergy++;
		int shownEnergy = pendingEnergy;
		// Once removals bring the preview back up to committed energy, there is nothing left to
		// preview, so the slot reverts through hideSkillItem.
		if(pendingEnergy >= currEnergy)
		{
			shownEnergy = currEnergy;
			hideSkillItem();
		}else
		{
			skillItemMask.fillAmount = (float)shownEnergy / maxEnergy;
		}
	}
	
	public void UpdateSkillMask(float curr)
	{
		if(curr < 0)
		{
			curr = 0;
		}
		ShowSkillItem();
		skillItemMask2.fillAmount = curr / maxEnergy;
		// The preview fill is pulled down so it never shows more than the committed fill.
		// currEnergy truncates. Example: curr 2.7 with max 5 gives a fill of 0.54 and currEnergy
		// 2.
		if(skillItemMask.fillAmount > skillItemMask2.fillAmount)
		{
			skillItemMask.fillAmount = skillItemMask2.fillAmount;
		}
		currEnergy = (int)curr;
	}
	
	private void onHandleComplete()
	{
		if(this.PetView == null)
		{
			return;
		}
		hideSkillItem();
	}
	
	public void ResetEnergy()
	{
		// Refills both the committed and preview energy, and both fills, to full.
		pendingEnergy = currEnergy = maxEnergy;
		skillItemMask.fillAmount = 1;
		skillItemMask2.fillAmount = 1;
	}
}
