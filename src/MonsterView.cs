/*
 * Shows one monster in the scene and runs its attack and damage logic. CreateMV places the model
 * at a marker, and InitMonster sets its HP from the current level's star count. UpdateMV then
 * records the monster's world position and builds its HP bar. StartAttack counts turns down in
 * bountNum; when the count reaches zero it plays the attack animation, whose event throws eleCount
 * elements at board pieces chosen by the targeting AI and then calls the supplied delegate.
 * Incoming element hits either lower HP or, when the element's color matches immunoColor, are
 * flicked off screen; the element named GameObjDestroy.EndName closes the volley.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class MonsterView : MonoBehaviour 
{
	public const string	SA_STAND 	= "stand";
	public const string SA_BEATTACK = "beAttack";
	public const string SA_ATTACK = "attack";
	
	//spine
	public	BFSpineAnimation	spineAnimation;
	// hp
	private	MonsterHP	mhp;
	
	private	Transform	m_transform;
	private Transform   cameraTransform;
	
	/// <summary>
	/// Stays (-1, -1, -1) until UpdateMV stores the world position. It is the origin used for
	/// bone-based positions of thrown elements and effects.
	/// </summary>
	private	Vector3 	monsterPos = new Vector3(-1, -1, -1);
	/// <summary>
	/// Turns left until the next attack. It is reset to skillCycle after each attack attempt.
	/// </summary>
	private	int			bountNum = 999;
	private Data.Monstor	monster;
	private	bool	isDie;
	
	private float	hpMax;
	private	float	hp;
	
	private	GameEffect	gameEffect;
	
	/// <summary>
	/// Holds the turn-end delegate between a throw and AttackManager's callback. AttackOver calls
	/// it and then clears it, so later callbacks from the same volley do nothing.
	/// </summary>
	private	ProcessManager.VoidDelegate attackOverFun = null;
	
	/// <summary>
	/// True from the first immune bounce of a flight until that bounce's tween completes; while it
	/// is true, later bounces play no sound.
	/// </summary>
	private	bool	isFlick = false;
	
	/// <summary>
	/// getFlickPos flips this on each call, so successive flicks leave the screen on alternating
	/// sides.
	/// </summary>
	private	bool	isLeft = true;
	
	private	MonsterView(){}
	
	public static MonsterView CreateMV(Data.Monstor monster, Transform pos)
	{
		GameObject monGo = Instantiate (ResourceManager.GetMonsterRes (monster.model)) as GameObject;
		monGo.name = "monster_" + monster.model + "_" + monster.pos;
		monGo.transform.parent = SceneManager.Instance.MTransform;
		
		// The marker must have a child named "GameObject"; the monster takes that child's scale
		// and world position.
		Transform posChild = pos.FindChild ("GameObject");
		monGo.transform.localScale = posChild.localScale;
		monGo.transform.position = posChild.position;
		
		MonsterView mv = monGo.GetComponent<MonsterView>();
		
		mv.InitMonster(monster);
		
		return mv;
	}

	void OnDestroy () 
	{
		m_transform 	= null;
		cameraTransform = null;
		
		if (mhp != null) 
		{
			mhp.Destory();
			mhp = null;
		}
		
		gameEffect	= null;
		monster	= null;
		isDie	= true;
		hpMax   = hp = 0;
		monsterPos	= new Vector3(-1, -1, -1);
		bountNum	= 999;
		attackOverFun = null;
		isFlick		= false;
		isLeft		= true;
	}
	
	public	Vector3 MonsterPos
	{
		get{ return monsterPos; }
	}
	
	public	Data.Monstor Monstor
	{
		get{ return monster; }
	}
	
	public	bool    IsDie
	{
		get{ return isDie; }
	}
	
	public	float HP
	{
		get{ return hp; }
	}
	
	public	float HPMax
	{
		get{ return hpMax; }
	}
	
	public int	Pos
	{
		get{ 
			if(monster == null) return -1;
			return monster.pos; 
		}
	}
	
	void Start () 
	{
		m_transform 	= transform;
		cameraTransform = SceneManager.Instance.MainCamera.transform;
	}
	
	/// <summary>
	/// Each frame the monster is turned to face along the line from the camera to itself, so it
	/// always faces away from the camera.
	/// </summary>
	void Update () 
	{
		Vector3 v3 = m_transform.position - cameraTransform.position;
		m_transform.rotation = Quaternion.LookRotation(v3);	
	}
	
	private void InitMonster(Data.Monstor monster)
	{
		this.monster = monster;
		spineAnimation.animationScale = transform.localScale;
		// Starts one above skillCycle. UpdateMV overwrites it with skillCycle when both skillCycle
		// and skillElement are positive.
		bountNum = monster.skillCycle+1;
		
		int star = GameControler.Instance.MapPoint.star;
		// A star value other than 1, 2 or 3 leaves hp and hpMax at 0.
		if(star == 1)
		{
			hpMax = hp = monster.hp1;
		}
		else if(star == 2)
		{
			hpMax = hp = monster.hp2;
		}
		else if(star == 3)
		{
			hpMax = hp = monster.hp3;
		}
	}
	
	public void StartAttack(ProcessManager.VoidDelegate attackOver)
	{
		// A monster with no cycle, no attack type or no skill element never attacks; the delegate
		// runs at once so the turn can go on.
		if(monster == null || monster.skillCycle == 0 || monster.attackType == 0 || monster.skillElement == 0)
		{
			if(attackOver != null)
			{
				attackOver();
			}
			
			return;
		}
		
		bountNum --;
		
		
		// Example with skillCycle 2: bountNum goes from 2 to 1 on the first turn, which passes
		// without an attack, and from 1 to 0 on the second, which attacks.
		if(bountNum > 0)
		{
			if(attackOver != null)
			{
				attackOver();
			}
			
			return;
		}
		
		int eleCount = monster.eleCount;
		
		// With eleCount at 0 nothing is thrown: the countdown restarts and the turn goes on.
		if(eleCount == 0)
		{
			bountNum = monster.skillCycle;
			if(attackOver != null)
			{
				attackOver();
			}
			return;
		}
		
		// The delegate and the count go to the animation event. If the animation cannot start, the
		// handler is called directly with a null bone so the turn still ends.
		bool result = spineAnimation.ChangeAnimation(SA_ATTACK, false, attackAnimationEvent, new object[]{ attackOver, eleCount });
		
		if(!result)
		{
			attackAnimationEvent(string.Empty, null, new object[]{ attackOver, eleCount });
		}
		
		SoundManager.instance.Play("monster_attack_" + monster.skillElement, SceneManager.Instance.MainCamera.transform);
	}
	
	private void attackAnimationEvent(string animationName, Spine.Bone bone, object[] objects)
	{
		ProcessManager.VoidDelegate attackOver = objects[0] as ProcessManager.VoidDelegate;
		int eleCount = (int) objects[1];
		bool attackSucc = false; 
		
		// Every throw picks its own target. When a target or an attack element is missing, the
		// delegate is called at most once, because it is set to null afterwards; the countdown is
		// reset and the loop goes on.
		for(int i=0; i<eleCount; i++)
		{
			Element beAttack = GetBeAttack();
			
			if(beAttack == null)
			{
				if(attackOver != null)
				{
					attackOver();
					attackOver = null;
				}
				
				bountNum = monster.skillCycle;
				
				continue;
			}
			
			Element attack = GetAttack(bone);
			
			if(attack == null)
			{
				if(attackOver != null)
				{
					attackOver();
					attackOver = null;
				}
				
				bountNum = monster.skillCycle;
				
				continue;
			}
			
			// The delegate is handed to AttackOver, which runs it when AttackManager reports the
			// throw finished. The same delegate is stored on each throw.
			attackOverFun = attackOver;
			
			int attackType = monster.attackType;
			
			bool result = AttackManager.Instance.AttackElement(attack, beAttack.ObjIndex, attackType, AttackOver, new object[0]);
			
			if(result)
			{ 
				attackSucc = true;
				ElementZergling.zerglingList.Add(beAttack);
			}
		}
		
		// When no throw started, AttackOver runs now. If every attempt found no target, the
		// delegate has already run inside the loop and attackOverFun is null here.
		if(!attackSucc)
		{
			AttackOver();
		}
	}
	
	private void AttackOver(object[] objs = null)
	{
		if(monster != null)
		{
			bountNum = monster.skillCycle;
		}
		
		if(attackOverFun != null)
		{
			attackOverFun();
			attackOverFun = null;
		}
	}
	
	private Element GetBeAttack()
	{
		// AI 1 prefers pieces in long lines and AI 2 prefers bombs or convertors. The preference
		// applies when a roll in 0..9999 is below aiTriggerRate, so a rate of 2500 applies it
		// about 25% of the time; otherwise, and for any other AI value, a random attackable
		// element is used.
		int attackType = monster.attackType;
		
		Element beAttack = null;
		
		if(monster.skillTargetAI == 1)
		{
			if(Random.Range(0, 10000) < monster.aiTriggerRate)
			{
				beAttack = getBeAttackInLine(attackType);
			}
			else 
			{
				beAttack = ElementZergling.GetCanBeAttackElement(attackType);
			}
		}
		else if(monster.skillTargetAI == 2)
		{
			if(Random.Range(0, 10000) < monster.aiTriggerRate)
			{
				beAttack = getBeAttackBomb (attackType);
			}
			else 
			{
				beAttack = ElementZergling.GetCanBeAttackElement(attackType);
			}
		}
		else 
		{
			beAttack = ElementZergling.GetCanBeAttackElement(attackType);
		}
		
		return beAttack;
	}
	
	private Element getBeAttackBomb(int attackType)
	{
		List<Element> list = ElementZergling.canBeAttack;
		
		if(list == null)
		{
			return ElementZergling.GetCanBeAttackElement(attackType);
		}
		
		List<Element> bAList = new List<Element> ();
		
		for(int i=0, size = list.Count; i<size; i++)
		{
			Element e = list[i];
			
			// Bombs and convertors are the preferred targets; if there are none, a random
			// target is used.
			if(e is ElementBombBase || e.ObjType() == ElementConvertor.TYPE)
			{
				bAList.Add(e);
			}
		}
		
		if(bAList.Count == 0)
		{
			return ElementZergling.GetCanBeAttackElement(attackType);
		}
		
		return bAList[Random.Range(0, bAList.Count)];
	}
	
	private Element getBeAttackInLine(int attackType)
	{
		// Only groups of more than six connected pieces are kept, so index 3 always exists. If
		// every consecutive pair in a group passes IsLine, the group's fourth collected piece
		// becomes a candidate.
		List<List<Element>> allLineList = getAllCanBeAttackLine(attackType);
		
		if(allLineList.Count > 0)
		{
			List<Element> attackList = new List<Element>();
			GamePanel gamePanel = GameControler.Instance.gamePanel;

			for(int i=0; i<allLineList.Count; i++)
			{
				bool result = true;

				List<Element> list = allLineList[i];
				Element e1 = list[0];

				for(int j=1;j<list.Count;j++)
				{
					Element e2 = list[j];

					if(!gamePanel.IsLine(e1, e2))
					{
						result = false;
						break;
					}

					e1 = list[j];
				}

				if(result)
				{
					attackList.Add(list[3]);
				}
			}

			if(attackList.Count > 0)
			{
				return attackList[Random.Range(0, attackList.Count)];
			}
		}
		
		return ElementZergling.GetCanBeAttackElement(attackType);
	}
	
	private List<List<Element>>	getAllCanBeAttackLine(int attackType)
	{
		int row = GameControler.Instance.GameData.Row;
		int col = GameControler.Instance.GameData.Col;
		// Scans every cell. filterList holds the names of elements already grouped, so each name
		// is placed in at most one group.
		GameObject[,] elementObjects = GameControler.Instance.gamePanel.ElementObjects;
		
		List<List<Element>>	lineList = new List<List<Element>> ();
		List<string> filterList = new List<string> ();
		
		for(int i=0; i<row; i++)
		{
			for(int j=0; j<col; j++)
			{
				GameObject go = elementObjects[i, j];
				
				if(go == null)
				{
					continue;
				}
				
				Element element = go.GetComponent<Element>();
				
				if(AttackManager.Instance.IsCanBeAttack(attackType, element))
				{
					if(filterList.Contains(element.name))
					{
						continue;
					}
					
					List<Element> list = new List<Element> ();
					
					getCanLineElement(element, filterList, list);
					
					if(list.Count > 6)
					{
						lineList.Add(list);
					}
				}
			}
		}
		
		return lineList;
	}
	
	//获得all能被吃掉的列表
	private void getCanLineElement(Element element1, List<string> filterList, List<Element> canLineList)
	{
		// Depth-first fill: adds the piece, then follows each unvisited neighbour from
		// GetCanLineItems that has the same color and passes IsLine. The list is in visit order,
		// and getBeAttackInLine checks the chain in that order.
		filterList.Add(element1.name);
		canLineList.Add(element1);
		
		GamePanel gamePanel = GameControler.Instance.gamePanel;
		
		List<GameObject> list = gamePanel.GetCanLineItems(element1);
		
		for(int i=0; i<list.Count; i++)
		{
			Element element2 = list[i].GetComponent<Element>();
			
			if(element2 == null)
			{
				continue;
			}
			
			if(filterList.Contains(element2.name))
			{
				continue;
			}
			
			if(element1.GetColor() == element2.GetColor() && gamePanel.IsLine(element1, element2))
			{
				getCanLineElement(element2, filterList, canLineList);
			}
		}
	}
	
	private Element GetAttack(Spine.Bone bone)
	{
		int attack = monster.skillElement;
		
		Transform attackParent = AttackManager.Instance.AttackParent;
		// Creates an element of the monster's skill element under AttackParent; if it lacks an
		// Element component it is destroyed and null is returned.
		GameObject attackGo = ElementFactory.Instance.CreateGo(attackParent, Constants.ELETYPE_ELE, attack);
		
		if(attackGo == null)
		{
			return null;
		}
		
		Element ea = attackGo.GetComponent<Element>();
		
		if(ea == null)
		{
			GameObj.DestroyGameObject(attackGo);
			return null;
		}
		
		// Placed at the given bone's NGUI position relative to monsterPos. The bone is null when
		// the animation could not start.
		attackGo.transform.position = spineAnimation.GetBonePosByNGUI(monsterPos, bone);
		
		return ea;
	}
	
	//每一阶段更新MonsterView
	public void UpdateMV()
	{
		if(monster.skillCycle > 0 && monster.skillElement > 0)
		{
			bountNum = monster.skillCycle;
		}
		
		// Must run before attacks and hits, because monsterPos anchors both. The HP bar is created
		// only on the first call.
		monsterPos = transform.position;
		
		//hp
		initMonsterHp();
	}

	private void initMonsterHp()
	{
		if (mhp == null) 
		{
			mhp = MonsterHP.CreateMonsterHP (this);
		}
	}

	private void updateHp()
	{
		if (mhp == null) 
		{
			return;
		}
		
		mhp.ShowMonsterHP ();
	}
	
	//恢复对怪物的攻击
	public void ClearElementATK()
	{
		if (mhp == null) 
		{
			return;
		}
		
		mhp.ClearElementATK ();
	}
	
	//添加元素对怪物的攻击
	public void AddElementATK(Element element)
	{
		if (mhp == null) 
		{
			return;
		}
		
		mhp.AddElementATK (element);
	}
	
	public void DelElementATK(Element element)
	{
		if (mhp == null) 
		{
			return;
		}
		
		mhp.DelElementATK (element);
	}

	public void HideHp()
	{
		if (mhp == null) 
		{
			return;
		}
		
		mhp.HideHp ();
	}
	
	//被技能attack
	public void AttackMonster(float attack)
	{
		// Without an HP bar, death is checked at once. With a bar, only the display is refreshed,
		// and death is checked later in attackBeAttackDone.
		hp = hp - attack;
		
		if (mhp == null) 
		{
			checkHP();
			
			return;
		}
		
		updateHp ();	
	}
	
	//被攻击
	public	bool AttackMonster(Element attack, ProcessManager.VoidDelegate attackMonsterDone)
	{
		if (attack == null) 
		{
			return false;
		}
		
		// The element hits unless the monster has a nonzero immunoColor equal to the element's
		// color. Any non-null element returns true.
		if (monster == null || monster.immunoColor == 0 || monster.immunoColor != attack.GetColor()) 
		{
			attackSucc(attack, attackMonsterDone);
		} 
		else 
		{
			attackBeFlick(attack, attackMonsterDone);
		}
		
		return true;
	}
	
	private	void attackSucc(Element attack,	ProcessManager.VoidDelegate attackMonsterDone)
	{
		// DoneAttack adds up the damage already applied, so freeAtkClose applies only the rest of
		// TotalATK.
		AttackManager.Instance.DoneAttack += attack.ATK;
		
		AttackMonster (attack.ATK);
		
		if (GameObjDestroy.EndName == attack.name) 
		{
			attackBeAttackDone (attackMonsterDone);
		}
		
		initHitEffect ();
		
		//很有可能会被销毁两次
		GameObj.DestroyGameObject(attack.gameObject);
	}
	
	private	void attackBeFlick(Element attack, ProcessManager.VoidDelegate attackMonsterDone)
	{
		TweenParms	hotParms = new TweenParms();
		// The element flies to a point off the left or right side of the screen over 0.3 s, easing
		// in, while its scale tweens to 1.
		hotParms.Prop("localPosition", getFlickPos());
		hotParms.Prop("localScale", new Vector3(1,1,1)).Ease(EaseType.EaseInCirc);
		
		ImmunoView.Instance.ImmunoBeAttack ();
		
		// During one bounce flight only the first bounced piece plays the sound. As for a hit, only
		// the end-named piece ends the volley, so it ends once.
		bool isEnd = GameObjDestroy.EndName == attack.name;
		if(isFlick)
		{
			hotParms.OnComplete(delegate() {
				
				if(!attack.IsDestroy)  GameObj.DestroyGameObject(attack.gameObject);
				
				if(ImmunoView.Instance != null)	ImmunoView.Instance.ImmunoBeAttackOver();
				
				if(isEnd) attackBeAttackDone (attackMonsterDone);
			});
		}
		else 
		{
			hotParms.OnComplete(delegate() {
				
				// The element is destroyed only if no other path has already destroyed it.
				if(!attack.IsDestroy)  GameObj.DestroyGameObject(attack.gameObject);
				
				if(ImmunoView.Instance != null)	ImmunoView.Instance.ImmunoBeAttackOver();
				
				if(isEnd) attackBeAttackDone (attackMonsterDone);
				
				// Only the tween that set isFlick clears it.
				isFlick = false;
			});
			
			isFlick = true;
			
			SoundManager.instance.Play("attack_immuno", SceneManager.Instance.MainCamera.transform);
		}
		
		HOTween.To(attack.transform, 0.3f, hotParms);
	}
	
	public void attackBeAttackDone(ProcessManager.VoidDelegate attackMonsterDone)
	{
		// The remaining attack is applied first so that checkHP sees the final HP, and the
		// delegate runs last. Example: TotalATK 500 and DoneAttack 320 apply 180 more and reset
		// DoneAttack to 0.
		freeAtkClose();

		HideHp();
		
		checkHP();
		
		attackMonsterDone();
		
		attackMonsterDone = null;
	}
	
	private void freeAtkClose()
	{
		int freeAttack = AttackManager.Instance.TotalATK - AttackManager.Instance.DoneAttack;
		
		AttackMonster (freeAttack);
		
		AttackManager.Instance.DoneAttack = 0;
	}

	private void initHitEffect()
	{
		// Plays only while gameEffect is null; it is set here and cleared only in OnDestroy.
		if(gameEffect == null)
		{
			Vector3 v3 = spineAnimation.GetBonePosByNGUI(monsterPos, BFSpineAnimation.UI_HIT);
			gameEffect = GameEffect.ShowEffect(v3, "1");
			
			spineAnimation.ChangeAnimation(SA_BEATTACK, false);
			
			// The hit sound plays only when AtkShow is below the current HP. Models 301, 302 and
			// 303 use a different sound key from the rest.
			if(MonsterHP.Instance.AtkShow < HP)
			{
				int model = monster.model;
				
				if(model == 301 || model == 302 || model == 303)
				{
					SoundManager.instance.Play("monster_beAttack_woman", SceneManager.Instance.MainCamera.transform);
				}
				else 
				{
					SoundManager.instance.Play("monster_beAttack_man", SceneManager.Instance.MainCamera.transform);
				}
			}
		}
	}
	
	//被immuno弹飞的整个路径
	private Vector3 getFlickPos()
	{
		int min = 0;
		int max = 150;

		Vector3 v3 = GameControler.Instance.petSkillPanel.transform.localPosition;
		// Starts from petSkillPanel's local position, one screen width to the left and 0 to 149
		// units higher, because the integer Random.Range excludes its maximum.
		v3 = new Vector3(v3.x - GameControler.Instance.UICamera.pixelWidth, v3.y + Random.Range(min, max), v3.z);
		
		// The assignment flips isLeft and then tests the new value; when it is true, two widths
		// are added, which lands one width to the right.
		if(isLeft = !isLeft)
		{
			v3.x += GameControler.Instance.UICamera.pixelWidth * 2;
		}
		
		return v3;
	}
	
	//检查怪物是否死亡
	public	void	checkHP()
	{
		if(hp > 0)
		{
			return;
		}
		
		// isDie makes sure a death is counted and reported only once.
		if(isDie)
		{
			return;
		}
		
		isDie = true;
		
		ProcessManager.Instance.dieMonsterNum ++;
		
		SceneManager.Instance.GameScene.MonsterDie(this);
		
		int model = monster.model;
		
		if(model == 301 || model == 302 || model == 303)
		{
			SoundManager.instance.Play("monster_die_woman", SceneManager.Instance.MainCamera.transform);
		}
		else 
		{
			SoundManager.instance.Play("monster_die_man", SceneManager.Instance.MainCamera.transform);
		}
	}
	
	public void Destroy()
	{
		//掉落团本道具
		if (monster != null) 
		{
			// The monster's item drops at its last recorded position before the object is
			// destroyed.
			GameControler.Instance.gameUI.GetItem(monsterPos, monster.itemId, monster.itemNum, 1, true);	
		}
		
		// The world position is converted to NGUI space through the main camera and the UI camera.
		Vector3 v3 = Extension.GetNGUIPosByWorldPos(monsterPos, SceneManager.Instance.MainCamera
			, GameControler.Instance.UICamera);
		GameEffect.ShowEffect(v3, "4");
		
		Destroy(this.gameObject);
	}
}
