/*
 * Shows one pet in battle and turns cleared tiles of its color into a skill attack. CreatePV
 * instantiates the model, loads its level and star data and subscribes to game events. Each
 * cleared element of the pet's color lowers its energy, and at zero the pet joins a shared static
 * queue. The static PetAttack later fires the skill of every queued pet. Each skill flies a new
 * element onto a target tile, replaces that tile and refills the pet's energy.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PetView : MonoBehaviour
{
	public const string SA_STAND = "stand";
	public const string SA_PREPAIR = "prepair";
	public const string SA_ATTACK = "attack";
	public const string SA_SKILLS = "skills";
	public const string SA_CHEERS = "cheers";

	public Vector3 petPosition;
	
	public BFSpineAnimation spineAnimation;
	
	private Data.Pet pet;
	private Data.PetStar petStar;
	private Data.PetLevel petLevel;

	private int currentEnergy;
	private PetView(){}
	
	/// <summary>
	/// Shared by all pets. It is cleared after each batch and whenever any pet is destroyed.
	/// </summary>
	private static List<PetView> petSkillList = new List<PetView>();
	
	public Data.Pet Pet{
		get{ return pet;}
	}
	public Data.PetStar PetStar{
		get{ return petStar;}
	}
	public Data.PetLevel PetLevel{
		get{ return petLevel;}
	}
	public int MaxEnergy{
		get{ 
			if(petStar == null)
				return 0;
			return petStar.maxEnergy;
		}
	}

	/// <summary>
	/// Also destroys the m_taizis entry at color - 1, so colors start at 1. For example, color 3
	/// clears m_taizis[2].
	/// </summary>
	public static PetView CreatePV(Data.MyPet myPet){
		Data.PetLevel petLevel = Data.PetLevelData.get(myPet.petLevelId);
		Data.Pet pet = Data.PetData.get(petLevel.petId);
		
		GameObject go = GameObject.Instantiate(ResourceManager.GetPetRes(pet.model)) as GameObject;
		go.name = "pet_" + pet.color + "_" + pet.type + "_" + pet.model;
		go.transform.parent = AttackManager.Instance.AttackParent;
		
		PetView petView = go.GetComponent<PetView>();
		petView.enabled = true;
		
		petView.InitData(pet, petLevel, myPet.petStarId);
		
		GameObject taizi = SceneManager.Instance.m_taizis[pet.color-1];
		if(taizi != null){
			GameObject.Destroy(taizi);
			SceneManager.Instance.m_taizis[pet.color-1] = null;
		}
		
		return petView;
	}

	private static void PetAttack(PetView petView){
		if(!petSkillList.Contains(petView))
			petSkillList.Add(petView);
	}
	
	/// <summary>
	/// An empty queue runs the callback at once. Each queued pet gets its own target. Only the
	/// first pet whose attack starts receives the callback, which clears the queue, so the callback
	/// runs once for each batch. If no attack starts, the queue is cleared and the callback runs
	/// here.
	/// </summary>
	public static void PetAttack(ProcessManager.VoidDelegate petAttackOver){
		int count = petSkillList.Count;
		if(count == 0){
			if(petAttackOver != null)
				petAttackOver();
			return;
		}
		
		bool isOtherWait = false;
		
		ElementSpawn.ResetEleLineNum();
		
		for(int i=0; i<count; i++){
			if(isOtherWait){
				petSkillList[i].PetAttack(
					ElementSpawn.GetCanBePetAttack(),
					null
				);
			}else{
				isOtherWait = petSkillList[i].PetAttack(
					ElementSpawn.GetCanBePetAttack(),
					delegate {
						petSkillList.Clear();
						if(petAttackOver != null)
							petAttackOver();
					}
				);
			}
		}
		
		if(!isOtherWait){
			petSkillList.Clear();
			if(petAttackOver != null)
				petAttackOver();
		}
	}

	void Start ()
	{
		renderer.sortingOrder = Constants.SORTINGORDER_PET;
	}
	
	void OnDestroy(){
		removeEvent();
		petSkillList.Clear();
		
		pet = null;
		petStar = null;
		petLevel= null;
		currentEnergy = 0;
	}
	
	void OnClick(){
		ItemView itemView = ItemViewManager.Instance.UsingItem;
		if(itemView != null){
			ItemViewManager.Instance.UseItem(this);
		}else{
			GameControler.Instance.petSkillPanel.Open();
		}
	}
	
	private void InitData(Data.Pet pet, Data.PetLevel petLevel, int petStarId)
	{
		this.pet = pet;
		transform.localPosition = petPosition;
		this.petLevel = petLevel;
		this.petStar = Data.PetStarData.get(petStarId);
		
		// Energy starts full, so MaxEnergy matching elements must be cleared before the first
		// attack.
		currentEnergy = MaxEnergy;
		
		addEvent();
	}

	private void addEvent ()
	{
		
		Element.onElementBeClear += onElementBeClear;
		LineManager.Instance.FirstLineElementEvent += FirstLineElement;
		ProcessManager.Instance.onCancelElement += CancelHandle;
		ProcessManager.Instance.onGameWin += onGameWin;
		ItemViewManager.Instance.onItemUsedComplete += CancelHandle;
	}
	
	private void removeEvent ()
	{
		
		Element.onElementBeClear -= onElementBeClear;
		LineManager.Instance.FirstLineElementEvent -= FirstLineElement;
		ProcessManager.Instance.onCancelElement -= CancelHandle;
		ProcessManager.Instance.onGameWin -= onGameWin;
		if(ItemViewManager.Instance != null){
			ItemViewManager.Instance.onItemUsedComplete -= CancelHandle;
		}
	}
	
	private void onGameWin(){
		spineAnimation.ChangeAnimation(SA_CHEERS);
	}
	
	private void CancelHandle(){
		spineAnimation.ChangeAnimation(SA_STAND);
		
		DestroyPetAttackBgEff();
	}
	
	/// <summary>
	/// Color 0 is ignored. A matching color switches the pet to the prepair pose and shows the
	/// background effect, which CancelHandle removes.
	/// </summary>
	private void FirstLineElement(Element element){
		
		int color = element.GetColor();
		if(color == 0) return;
		
		if(color == pet.color){
			
			spineAnimation.ChangeAnimation(SA_PREPAIR);
			InitPetAttackBgEff();
		}
	}
	
	public void InitPetAttackBgEff(){
		
		// Created only once until DestroyPetAttackBgEff clears it, so repeated first-line events
		// do not stack effects.
		if(petAttackBgEff == null)
		{
			Vector3 v3 = transform.position;
			v3 = new Vector3(v3.x, v3.y + 0.1f, v3.z);
			petAttackBgEff = GameEffect.ShowEffect(v3, "1"+pet.color, true);
			petAttackBgEff.LocalScale(new Vector3(8,8));
			petAttackBgEff.SortingOrder(2);
		}
		
	}
	
	private GameEffect petAttackBgEff;
	
	public void DestroyPetAttackBgEff(){
		if(petAttackBgEff != null){
			petAttackBgEff.Destroy();
			petAttackBgEff = null;
		}
	}
	
	/// <summary>
	/// Each matching clear takes one energy and updates the panel mask. For example, with maxEnergy
	/// 5 the fifth clear queues the pet. The Contains check keeps only one entry for each pet.
	/// </summary>
	private void onElementBeClear (Element element)
	{
		int color = element.GetColor();
		if(color == 0) return;
		
		if(color == pet.color){
			currentEnergy --;
			PetInfoView petInfoView = GameControler.Instance.petSkillPanel.GetPetInfoByColor(color);
			if(petInfoView != null){
				petInfoView.UpdateSkillMask(currentEnergy);
			}
			if( currentEnergy <= 0){
				
				PetAttack(this);
			} 
		}
	}
	
	

	/// <summary>
	/// Returns false when there is no target or no star data. The static caller then gives the
	/// callback to the next pet. The target and callback reach skillEvent as its object array.
	/// </summary>
	public bool PetAttack(Element target, ProcessManager.VoidDelegate petAttackComplete){
		
		if(target == null)
			return false;
		
		if(petStar == null)
			return false;
		
		spineAnimation.ChangeAnimation(SA_SKILLS, false, new BFSpineAnimation.SpineAnimationEvent(skillEvent), target, petAttackComplete);
		SoundManager.instance.Play("petSkill", SceneManager.Instance.MainCamera.transform);
		return true;
	}
	
	/// <summary>
	/// Spawns the star's element at the bone position. After a 0.1 s delay it tweens for 0.4 s to
	/// two thirds of the target's x and y while growing to 1.5; for example, a target at (3, 6)
	/// goes to (2, 4). It then tweens for 0.2 s onto the target at normal scale.
	/// </summary>
	void skillEvent(string animationName, Spine.Bone bone, object[] objects){
		
		Element target = objects[0] as Element;
		ProcessManager.VoidDelegate petAttackComplete = objects[1] as ProcessManager.VoidDelegate;
		
		Vector3 v = Extension.GetBonePos2(transform.localPosition, bone,
						spineAnimation.animationScale);
		GameObject ele = ElementFactory.Instance.CreateGo(AttackManager.Instance.AttackParent, Constants.ELETYPE_ELE, petStar.elementId);
		
		ele.transform.localPosition = v;
		ele.GetComponent<UISprite>().depth = ele.transform.parent.childCount + 100;
		
		Vector3 targetV = GameControler.Instance.gamePanel.GetV3ByBagPos(
			target.ObjIndex[0], target.ObjIndex[1]);
		
		targetV = GameControler.Instance.gamePanel.MTransform.TransformPoint(targetV);
		Sequence seq = new Sequence(new SequenceParms().OnComplete(AttackOver, ele, target, petAttackComplete));
		seq.Append(HOTween.To(ele.transform, 0.4f, 
			new TweenParms().Prop("position", 
				new Vector3(
					targetV.x/3*2, targetV.y/3*2)
			)
							.Prop("localScale", new Vector3(1.5f,1.5f,1.5f))
							.Ease(EaseType.EaseOutCubic)
							.Delay(0.1f)));
		
		seq.Append(HOTween.To(ele.transform, 0.2f, 
			new TweenParms().Prop("position", 
				new Vector3(
					targetV.x, targetV.y)
			)
							.Prop("localScale", new Vector3(1f,1f,1f))
							.Ease(EaseType.EaseOutQuint)
			));
		seq.Play();
	}
	
	/// <summary>
	/// Reads the parameters in the order skillEvent passed them. It destroys the target tile and
	/// stores the flying element in that grid slot. It then refills energy, resets the panel and
	/// runs the callback.
	/// </summary>
	private void AttackOver(TweenEvent e){
		
		GameObject ele = ((object[])e.parms)[0] as GameObject;
		Element target = ((object[])e.parms)[1] as Element;
		ProcessManager.VoidDelegate petAttackComplete = ((object[])e.parms)[2] as ProcessManager.VoidDelegate;
		
		if(target != null){
			int[] boxIndex = new int[2]{target.ObjIndex[0], target.ObjIndex[1]};
			GameObj.DestroyGameObject(target.gameObject);
			GameControler.Instance.gamePanel.SetGameObject(boxIndex,
				ele.GetComponent<Element>()
			);
		}
		
		if(petStar != null){
			currentEnergy = MaxEnergy;
			GameControler.Instance.petSkillPanel.ResetEnergy(pet.color);
		}
		if(petAttackComplete != null){
			petAttackComplete();
			petAttackComplete = null;
		}
		
	}
	
}
