/*
 * Toggled panel holding one PetInfoView per element colour, indexed by colour minus one. Open
 * refuses when the panel is disabled, the game panel can't take input, or guidance is active.
 * Opening shows the mask, every slot and the monster's real HP, and a mask click closes the panel.
 * Element additions, removals and energy resets are routed to the slot matching the element's
 * colour.
 */
using UnityEngine;

public class PetSkillPanel : BFUIPanel
{
	private PetInfoView[] petInfos;
	
	private bool isEnabled = true;
    public PetSkillPanel()
    {
    }

    // Use this for initialization
    void Start ()
    {
    	// Passing true includes inactive slots. Closing straight after hides the panel until it is
    	// opened.
    	petInfos = GetComponentsInChildren<PetInfoView>(true);
    	Close();
    }
    
    public void EnabledPSP(bool enabled)
    {
    	isEnabled = enabled;
    }

    public override void Open()
    {
    	if(!isEnabled)
    	{
    		return ;
    	}
    	if(IsOpen)
    	{
    		Close();
    	}else
    	{
			if(!GameControler.Instance.gamePanel.IsCanHandle())
			{
				return;
			}
  			if(GuidanceManager.Instance.IsGuidance)
			{
				return;
			}
    		MaskBg.gameObject.SetActive(true);
    		for(int i = 0; i < petInfos.Length; i++)
    		{
    			petInfos[i].gameObject.SetActive(true);
    		}
    		if(MonsterHP.Instance != null)
    		{
    			MonsterHP.Instance.ShowMonsterHP();
    		}
    		isOpen = true;
    		// Close removes this handler first, and removing a delegate that isn't attached does
    		// nothing, so closing twice leaves no stale subscription.
    		MaskBg.onMaskClick += this.Close;
    	}
    }
    
    public override void Close()
    {
    	MaskBg.onMaskClick -= this.Close;
    	MaskBg.gameObject.SetActive(false);
    	for(int i = 0; i < petInfos.Length; i++)
		{
			petInfos[i].gameObject.SetActive(false);
		}
		// The monster bar is reset only when the panel was actually open, so the initial Close
		// from Start doesn't touch it.
		if(isOpen && MonsterHP.Instance != null)
		{
			MonsterHP.Instance.HideHp();
		}
    	isOpen = false;
    }
    
    public PetInfoView GetPetInfoByColor(int color)
    {
    	if(petInfos == null)
    	{
    		return null;
    	}
    	// Example: colour 3 maps to the third slot found by GetComponentsInChildren. Colour 0,
    	// negative colours or colours past the slot count return null.
    	int index = color - 1;
    	if(index < 0 || index >= petInfos.Length)
    	{
    		return null;
    	}
    	return petInfos[index];
    }
    
    public void InitPetSkillPanel()
    {
		PetView[] pvs = SceneManager.Instance.GameScene.GetAllPets();

		foreach(PetView pv in pvs)
		{
			PetInfoView piv = GetPetInfoByColor(pv.Pet.color);
			// Pets whose colour has no slot are skipped.
			if(piv == null)continue;
			piv.PetView = pv;
		}
    }

    public void AddElementAttack(Element element)
    {
    	PetInfoView piv = GetPetInfoByColor(element.GetColor());
    	if(piv != null)
    	{
    		piv.AddElementAttack();
    	}
    }
    
    public void DelElementAttack(Element element)
    {
    	PetInfoView piv = GetPetInfoByColor(element.GetColor());
    	if(piv != null)
    	{
    		piv.DelElementAttack();
    	}
    }
    
    public void hideSkillItem()
    {
    	for(int i = 0; i < petInfos.Length; i++)
		{
			petInfos[i].hideSkillItem();
		}
    }
    
    public void ResetEnergy(int color)
    {
    	PetInfoView piv = GetPetInfoByColor(color);
    	if(piv != null)
    	{
    		piv.ResetEnergy();
    	}
    }
}
