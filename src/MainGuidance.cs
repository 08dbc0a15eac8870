/*
 * Runs a scripted tutorial. After the map loads it builds a fixed table of lessons keyed by id and
 * drops any lesson the player save already marks as done. It then resumes a saved step if there is
 * one, else starts lesson 0, else starts the lesson matching the player's map point. Each lesson
 * is a MainGuidanceData holding an ordered array of MainGuidanceStep objects. Screens call Next
 * with a step's funName to advance, and each step starts after its offTime through Invoke.
 * Progress lives in two player fields, guidanceDone ("id_id") and guidanceSteps ("id_step").
 */
using UnityEngine;
using System.Collections.Generic;

public class MainGuidance : MonoBehaviour
{
	public const int mainGuidancePoint = 3;
	/// <summary>
	/// Set in Start, so Instance stays null until this component's Start has run; the step classes
	/// and MainGuidanceView reach the controller only through it.
	/// </summary>
	private static MainGuidance instance;

	//遮罩部分
	public UISprite guidanceBg;
	//引导小手
	public MainGuidanceHand guidanceHand;

	//ui相关组件
	//写在Control-MainGuidance上
	public GameObject guidance_SysEgg;
	public GameObject guidance_buyGold;
	public GameObject guidance_buyGem;
	public GameObject guidance_SysEggClose;

	public GameObject guidance_SysPet;
	public GameObject guidance_SysStar;

	public GameObject guidance_petStarUp1;
	public GameObject guidance_petStarUp2;
	public GameObject guidance_petLevelUp1;
	public GameObject guidance_petLevelUp2;

	public GameObject guidance_starGetPet;
	public GameObject guidance_MsgBoxOK;

	public GameObject guidance_UIPetColorYellow;

	public GameObject guidance_PetClose;
	public GameObject guidance_PetStarClose;
	public GameObject guidance_PetLevelClose;

	/**引导中时以tag为标记，跳转到不同的引导*/
	public static string guidance_tag = string.Empty;
	/// <summary>
	/// Step trigger names: a step advances only when Next receives a string equal to its funName,
	/// so these values must match what the calling screens pass.
	/// </summary>
	public static string guidance_getPet_9 = "getPet_9";
	public static string guidance_getPet_20 = "getPet_20";

	public static string guidance_openPetStarUp = "open_PetStarUp";
	public static string guidance_openPetLevelUp = "open_PetLevelUp";

	public static string guidance_petStarUp = "petStarUp";
	public static string guidance_petLevelUp = "petLevelUp";
	public static string guidance_openEgg = "open_BuyPet";
	public static string guidance_closeEgg = "close_BuyPet";

	/// <summary>
	/// Built from color constants, so these names follow Constants.COLOR_GREEN and COLOR_YELLOW.
	/// </summary>
	public static string guidance_openPetGreen = "open_Pet_"+Constants.COLOR_GREEN;
	public static string guidance_openPetYellow = "open_Pet_"+Constants.COLOR_YELLOW;
	public static string guidance_selectPetYellow = "select_Pet_"+Constants.COLOR_YELLOW;

	public static string guidance_openStar = "open_Star";
	public static string guidance_openMsgBox = "open_MsgBox";
	public static string guidance_exchangePet = "exchangePet";

	/// <summary>
	/// MainGuidanceView also matches these two names to choose between the gem panel and the item
	/// panel.
	/// </summary>
	public static string guidance_mainViewGem = "mainGuidance_gem";
	public static string guidance_mainViewItem = "mainGuidance_item";

	public static string guidance_closePet = "close_Pet";
	public static string guidance_closePetStar = "close_PetStarUp";
	public static string guidance_closePetLevel = "close_PetLevelUp";


	private MainGuidanceData currGuidance;
	/// <summary>
	/// Lessons still pending this session, keyed by lesson id (0, 3, 5, 10, 11, 12); finished
	/// lessons are removed on load and on save.
	/// </summary>
	private Dictionary<int, MainGuidanceData> guidances = new Dictionary<int, MainGuidanceData>();

	/// <summary>
	/// When above zero, this replaces the player's mapPoint in mapLoadComplete; the default -1
	/// leaves mapPoint in use.
	/// </summary>
	public int guidancePoint = -1;

	public event ProcessManager.VoidDelegate mainGuidanceDoneEvent;


	public static MainGuidance Instance
	{
		get
		{
			return instance;
		}
	}

	public MainGuidanceData CurrGuidance
	{
		get
		{
			return currGuidance;
		}
	}

	/// <summary>
	/// Steps reparent their targets under this transform, and MainGuidanceView attaches itself
	/// here.
	/// </summary>
	private Transform m_transform;
	public Transform M_transform {
		get {
			return m_transform;
		}
	}


	private UIPanel m_panel;
	/// <summary>
	/// Depth read from the UIPanel in Start and restored by resetDepth.
	/// </summary>
	private int m_depth;

	/// <summary>
	/// Caches the panel depth and transform and hides the mask; building the lesson table and
	/// choosing a lesson wait for the map's load event.
	/// </summary>
	void Start ()
	{
		instance = this;
		
		m_panel = GetComponent<UIPanel>();
		m_depth = m_panel.depth;

		m_transform = transform;
		
		guidanceBg.gameObject.SetActive (false);

		MapControler.instance.mapLoadComplete += mapLoadComplete;
	}

	/// <summary>
	/// Changes the panel's draw depth; a positive resetTime schedules resetDepth, so setDepth(d,
	/// 5f) restores the Start depth 5 s later. A zero or negative time keeps the new depth until
	/// resetDepth is called.
	/// </summary>
	public void setDepth(int depth, float resetTime)
	{
		m_panel.depth = depth;

		if (resetTime > 0) {
			Invoke ("resetDepth", resetTime);
		}
	}

	public void resetDepth()
	{
		m_panel.depth = m_depth;
	}

	/**从from引导到这个位置*/
	public void HandFromTo (int direction, Vector3 from, Vector2 posOff)
	{
		// Shows only the hand, with the mask hidden; lesson state is not touched.
		gameObject.SetActive (true);
		guidanceBg.gameObject.SetActive (false);
		
		guidanceHand.FromTo (direction, from, posOff);
	}

	/**隐藏小手*/
	public void HandHide ()
	{
		gameObject.SetActive (false);
		guidanceHand.SetActive (false);
	}


	/**保存当前完成度*/
	public void saveGuidance ()
	{
		if (currGuidance == null) {
			return;
		}
		// First finished lesson: the list is just its id. A finished lesson leaves the guidances
		// dictionary, so it is not offered again in this session.
		if (Data.Account.player.guidanceDone == null || Data.Account.player.guidanceDone.Trim () == string.Empty) {
			Data.Account.player.guidanceDone = string.Empty + currGuidance.guidanceId;
			guidances.Remove (currGuidance.guidanceId);
			Data.Account.player.guidanceSteps = string.Empty;
			
			Data.Account.savePlayer ();
		} else {
			string[] strs = Data.Account.player.guidanceDone.Split ('_');
			List<string> list = strs.ToList ();
			if (list.IndexOf (string.Empty + currGuidance.guidanceId) == -1) {
				list.Add (string.Empty + currGuidance.guidanceId);
				Data.Account.player.guidanceDone = list.ListToString ('_');
				guidances.Remove (currGuidance.guidanceId);
				Data.Account.player.guidanceSteps = string.Empty;
				
				Data.Account.savePlayer ();
			}
		}
	}

	/// <summary>
	/// Stores a single resume point as "lessonId_step", so lesson 5 at step 1 becomes "5_1"; each
	/// call overwrites the last. goonGuidanceStep reads it back after the next map load.
	/// </summary>
	public void saveGuidance (int step)
	{
		if (currGuidance == null) {
			return;
		}
		Data.Account.player.guidanceSteps = currGuidance.guidanceId + "_" + step;
		
		Data.Account.savePlayer ();
	}

	/**当前引导完成*/
	public void end ()
	{
		// Saving comes first while currGuidance is still set, because saveGuidance returns early
		// on null. With no current lesson, only the hide and notify parts run.
		saveGuidance ();

		if (currGuidance != null && currGuidance.guidanceStep != null) {
			currGuidance.guidanceStep.endStep ();
		}
		guidanceHand.SetActive (false);
		guidanceBg.gameObject.SetActive (false);
		currGuidance = null;

		if (mainGuidanceDoneEvent != null) {
			mainGuidanceDoneEvent ();
		}
	}

	/**初始化引导业务*/
	private void initGuidanceData ()
	{
		// Builds the table once; later map loads keep it, so lessons removed this session stay
		// removed. Each lesson is eight parallel arrays with one entry per step, read by index in
		// MainGuidanceData, so every array must be at least as long as gos. Saved ids not in the
		// table are ignored, and a non-numeric entry makes int.Parse throw.
		if (guidances.Count > 0) {
			return;
		}
		
		//开始引导
		int[] 					types 					= new int[]{2};
		GameObject[] 			gos						= new GameObject[]{ null };
		string[] 				clickViews 				= new string[]{string.Empty};
		float[] 				offTimes 				= new float[]{ 0f };
		string[] 				funNames 				= new string[]{string.Empty};
		int[] 					directions				= new int[]{ 0 };
		Vector2[] 				posOffs 				= new Vector2[]{new Vector2 (0, 0)};
		guidances.Add(0,new MainGuidanceData(0,types,gos,clickViews,offTimes,funNames,directions,posOffs));
		
		//开始抽宠引导 第一次
		types 		= new int[]{ 1, 1, 1};
		gos 		= new GameObject[]{ guidance_SysEgg, guidance_buyGold, guidance_SysEggClose};
		clickViews 	= new string[]{ string.Empty, string.Empty, string.Empty};
		offTimes 	= new float[]{ 0.5f, 1f, 4f};
		funNames 	= new string[]{ guidance_openEgg, guidance_getPet_9, guidance_closeEgg};
		directions	= new int[]{ 0, 0, 1};
		// Offsets pair with direction: direction 0 uses a positive x, placing the hand right of
		// the target, and direction 1 uses a negative x, placing it left.
		posOffs 	= new Vector2[] { new Vector2 (77, 0), new Vector2 (115, 0), new Vector2 (-90, 0) };
		guidances.Add(3,new MainGuidanceData(3,types,gos,clickViews,offTimes,funNames,directions,posOffs));

		//开始抽宠引导 第二次
		types 		= new int[]{ 0, 1, 1, 1};
		gos 		= new GameObject[]{ null, guidance_SysEgg, guidance_buyGem, guidance_SysEggClose};
		clickViews 	= new string[]{ string.Empty, string.Empty, string.Empty, string.Empty};
		offTimes 	= new float[]{ 0.5f, 1.5f, 1f, 4f};
		funNames 	= new string[]{ guidance_mainViewGem, guidance_openEgg, guidance_getPet_20, guidance_closeEgg};
		directions	= new int[]{ 0, 0, 0, 1};
		posOffs 	= new Vector2[] { new Vector2 (77, 0), new Vector2 (77, 0), new Vector2 (90, 0), new Vector2 (-90, 0) };
		guidances.Add(5,new MainGuidanceData(5,types,gos,clickViews,offTimes,funNames,directions,posOffs));
		
		//黄色宠物升级服务
		types 		= new int[]{ 0, 1, 1, 1, 1, 1};
		gos 		= new GameObject[]{ null, guidance_SysPet, guidance_petStarUp1, guidance_petStarUp2, guidance_PetStarClose, guidance_PetClose};
		clickViews 	= new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
		offTimes 	= new float[]{ 0.5f, 1.5f, 1.5f, 0.5f, 0.5f, 0.5f};
		funNames 	= new string[]{ guidance_mainViewItem, guidance_openPetYellow, guidance_openPetStarUp, guidance_petStarUp, guidance_closePetStar, guidance_closePet};
		directions	= new int[]{ 0, 0, 1, 0, 1, 1};
		posOffs 	= new Vector2[] { new Vector2 (77, 0), new Vector2 (77, 0), new Vector2 (-82, 0), new Vector2 (77, 0), new Vector2 (-80, 0), new Vector2 (-80, 0)};
		guidances.Add(10,new MainGuidanceData(10,types,gos,clickViews,offTimes,funNames,directions,posOffs));
		
		//绿色宠物升级服务
		types 		= new int[]{ 0, 1, 1, 1, 1, 1, 1};
		gos 		= new GameObject[]{ null, guidance_SysPet, guidance_UIPetColorYellow, guidance_petLevelUp1, guidance_petLevelUp2, guidance_PetLevelClose, guidance_PetClose};
		clickViews 	= new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty, string.Empty};
		offTimes 	= new float[]{ 0.5f, 0.5f, 0.5f, 1.5f, 0.5f, 0.5f, 0.5f};
		funNames 	= new string[]{ guidance_mainViewItem, guidance_openPetGreen, guidance_selectPetYellow, guidance_openPetLevelUp, guidance_petLevelUp, guidance_closePetLevel, guidance_closePet};
		directions	= new int[]{ 0, 0, 0, 1, 0, 1, 1};
		posOffs 	= new Vector2[] { new Vector2 (77, 0), new Vector2 (77, 0), new Vector2 (77, 0), new Vector2 (-82, 0), new Vector2 (77, 0), new Vector2 (-80, 0), new Vector2 (-80, 0)};
		guidances.Add(11,new MainGuidanceData(11,types,gos,clickViews,offTimes,funNames,directions,posOffs));
		
		//兑换符石引导
		types 		= new int[]{ 1, 1, 1};
		gos 		= new GameObject[]{ guidance_SysStar, guidance_starGetPet, guidance_MsgBoxOK};
		// Only this lesson names a clickView: its second step pulses the child named "exchange" of
		// guidance_starGetPet, while the hand still points at the parent object.
		clickViews 	= new string[]{ string.Empty, "exchange", string.Empty};
		offTimes 	= new float[]{ 0.5f, 1.5f, 0.5f};
		funNames 	= new string[]{ guidance_openStar, guidance_openMsgBox, guidance_exchangePet};
		directions	= new int[]{ 0, 0, 0};
		posOffs 	= new Vector2[] { new Vector2 (77, 0), new Vector2 (154, -183), new Vector2 (107, 0) };
		guidances.Add(12, new MainGuidanceData(12,types,gos,clickViews,offTimes,funNames,directions,posOffs));

		//从存档里查找已经引导过
		if (Data.Account.player.guidanceDone != null && Data.Account.player.guidanceDone.Trim () != string.Empty) {
			string[] strs = Data.Account.player.guidanceDone.Split ('_');
			for (int i = 0; i < strs.Length; i++) {
				int index = int.Parse (strs [i]);
				if (guidances.ContainsKey (index)) {
					guidances.Remove (index);
				}
			}
		}
	}

	/// <summary>
	/// Invoke target: after the step's offTime it turns on the mask and starts whichever step is
	/// current at that moment. If end cleared the lesson in the meantime, nothing starts.
	/// </summary>
	private void startGuidanceStep ()
	{
		if (currGuidance == null) {
			return;
		}

		guidanceBg.gameObject.SetActive (true);

		currGuidance.guidanceStep.startStep ();
	}

	/// <summary>
	/// Resumes from guidanceSteps. It returns false, letting mapLoadComplete pick a lesson, when
	/// the record is blank, the lesson is no longer pending, or the step lies outside 0..length-1.
	/// Example: "10_3" with lesson 10 pending starts step 3 (guidance_petStarUp) after 0.5 s. A
	/// record without '_' makes strs[1] throw.
	/// </summary>
	private bool goonGuidanceStep ()
	{
		string guidanceSteps = Data.Account.player.guidanceSteps;
		if (guidanceSteps == null) {
			return false;
		}
		guidanceSteps = guidanceSteps.Trim ();
		if (guidanceSteps == string.Empty) {
			return false;
		}
		string[] strs = guidanceSteps.Split ('_');
		
		int guidanceId = int.Parse (strs [0]);
		int step = int.Parse (strs [1]);
		
		if (guidances.ContainsKey (guidanceId)) {
			currGuidance = guidances [guidanceId];
			if (currGuidance == null) {
				return false;
			}
			if (currGuidance.gotoStep (step)) {
				guidanceHand.SetActive (false);
				Invoke ("startGuidanceStep", currGuidance.guidanceStep.offTime);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Runs on every map load. A saved resume point takes priority over lesson 0, and lesson 0 over
	/// the map lesson. Example: with lessons 0 and 3 done, no resume record and mapPoint 5, lesson
	/// 5 starts; with mapPoint 4 nothing starts.
	/// </summary>
	private void mapLoadComplete ()
	{
		initGuidanceData ();
		
		//是否继续上次的引导
		if (goonGuidanceStep ()) {
			return;
		}

		//开始引导
		if (guidances.ContainsKey (0)) {
			startGuidance (0);
			return;
		}

		//宠物引导
		int point = Data.Account.player.mapPoint;
		if (guidancePoint > 0) {
			point = guidancePoint;
		}
		if (guidances.ContainsKey (point)) {
			startGuidance (point);
		}
	}

	private void startGuidance (int point)
	{
		// The caller checks ContainsKey first, because the dictionary indexer throws for a missing
		// id.
		currGuidance = guidances [point];
		if (currGuidance == null) {
			return;
		}
		if (currGuidance.start ()) {
			guidanceHand.SetActive (false);
			Invoke ("startGuidanceStep", currGuidance.guidanceStep.offTime);
		}
	}

	/// <summary>
	/// A name equal to the current funName moves to the next step, or ends the lesson on the last
	/// step. Any other name leaves the step in place, but next still returns true, so the current
	/// step is started again after its offTime. Nothing happens when no lesson is running.
	/// </summary>
	public void Next (string paramStr)
	{
		if (currGuidance != null) {
			if (currGuidance.next (paramStr)) {
				guidanceHand.SetActive (false);
				Invoke ("startGuidanceStep", currGuidance.guidanceStep.offTime);
			} else {
				currGuidance.guidanceStep.endStep ();
				end ();
			}

		}
	}

}

/// <summary>
/// One lesson: an ordered step array plus a cursor (guidanceIndex, guidanceStep) that start,
/// gotoStep and next move.
/// </summary>
public class MainGuidanceData
{
	public int guidanceId;
	public int guidanceIndex;
	public MainGuidanceStep guidanceStep;

	public MainGuidanceStep[] guidanceSteps;

	/**
	 * 道之构造
	 * guidanceId 
	 * gos 			高亮显示的gameobject
	 * clickViews 	需要单击的gameobject名称
	 * offTimes 	高亮持续时间
	 * funcName		引导到下一步需求的条件一般为服务名_功能名:改变_方法
	 * 				MainGuidance.Instance.next参数funcName字符串来调用下一步
	 * directions	0 小手向左 1 小手向右
	 * posOff 		gameobject相对小手位置的偏移
	 */
	public MainGuidanceData (int guidanceId, int[] types, GameObject[] gos,string[] clickViews, float[] offTimes, string[] funNames, int[] directions, Vector2[] posOffs)
	{
		this.guidanceId = guidanceId;

		// A type other than 0, 1 or 2 leaves that slot null.
		guidanceSteps = new MainGuidanceStep[gos.Length];
		for (int i = 0; i < gos.Length; i++) {
			if (types [i] == 0) {
				guidanceSteps [i] = new MainGuidanceStep (i, gos [i], clickViews [i], offTimes [i], funNames [i], directions [i], posOffs [i]);
			}
			if (types [i] == 1) {
				guidanceSteps [i] = new MainGuidanceStep1 (i, gos [i], clickViews [i], offTimes [i], funNames [i], directions [i], posOffs [i]);
			}
			if (types [i] == 2) {
				guidanceSteps [i] = new MainGuidanceStep2 (i, gos [i], clickViews [i], offTimes [i], funNames [i], directions [i], posOffs [i]);
			}
		}
	}

	/**开始引导*/
	public bool start ()
	{
		// Puts the cursor on step 0 without calling endStep on any step that was active; it
		// returns false only for an empty lesson.
		if (guidanceSteps.Length == 0) {
			return false;
		}

		guidanceIndex = 0;
		guidanceStep = guidanceSteps [guidanceIndex];

		return true;
	}

	/**进入引导步骤stepId*/
	public bool gotoStep (int step)
	{
		// Ends the current step, then jumps to the given step. A step outside 0..length-1 returns
		// false and leaves the cursor as it was. On a freshly built lesson guidanceStep is null,
		// so there is nothing to end.
		if (step < 0)
			return false;
		if (step >= guidanceSteps.Length) {
			return false;
		}

		if (guidanceStep != null) {
			guidanceStep.endStep ();
		}

		guidanceIndex = step;
		guidanceStep = guidanceSteps [guidanceIndex];
		
		return true;
	}
	
	public bool next (string paramStr)
	{
		// Returns false only when the name matches on the last step, for example index 2 of a
		// three-step lesson; it returns true for a mismatch, a null step or a normal advance.
		if (guidanceStep != null && guidanceStep.funName == paramStr) {
			if (guidanceIndex + 1 == guidanceSteps.Length) {
				return false;
			} else {
				guidanceStep.endStep ();
				
				guidanceIndex++;
				guidanceStep = guidanceSteps [guidanceIndex];
			}
		}

		
		return true;
	}
}

/**
 * 引导步骤类，高亮显示引导目标
 */
public class MainGuidanceStep
{
	public string funName = string.Empty;
	public float offTime;
	public GameObject guidanceView;
	public string clickView;
	public int guidanceIndex;
	public int direction;
	public Vector2 posOff;

	public MainGuidanceStep (int guidanceIndex, GameObject guidanceView, string clickView, float offTime, string funName, int direction, Vector2 posOff)
	{
		this.guidanceIndex = guidanceIndex;
		this.guidanceView = guidanceView;
		this.clickView = clickView;
		this.offTime = offTime;
		this.funName = funName;
		this.direction = direction;
		this.posOff = posOff;
	}

	/// <summary>
	/// Type 0 step: opens MainGuidanceView, whose Instance getter builds the panel on first use,
	/// and hides the hand because there is no target to point at.
	/// </summary>
	public virtual void startStep ()
	{
		MainGuidanceView.Instance.SetActive (true);

		MainGuidance.Instance.guidanceHand.SetActive (false);
	}

	public virtual void endStep ()
	{
		// MainGuidanceView.SetActive(false) also schedules the panel's destruction one second
		// later.
		MainGuidanceView.Instance.SetActive (false);
	}

	public static void addGuidanceTween (GameObject gameObj)
	{
		// Makes the object pulse between scale 1 and 1.5 in PingPong style with a 0.5 s duration,
		// and forces it active. The TweenScale is configured only when this adds it; an existing
		// one is just re-enabled with its own settings.
		if (gameObj == null) {
			return;
		}
		TweenScale ts = gameObj.GetComponent<TweenScale> ();
		if (ts == null) {
			ts = gameObj.AddComponent<TweenScale>();
			
			ts.from = new Vector3 (1, 1, 1);
			ts.to = new Vector3 (1.5f, 1.5f, 1);
			
			ts.style = UITweener.Style.PingPong;
			
			ts.duration = 0.5f;
		}
		ts.enabled = true;
		gameObj.SetActive (true);
	}
	
	public static void endGuidanceTween (GameObject gameObj)
	{
		// Disables the pulse and snaps the scale back to 1, so stopping mid-tween leaves nothing
		// enlarged; the active state is left alone.
		if (gameObj == null) {
			return;
		}
		TweenScale ts = gameObj.GetComponent<TweenScale> ();
		if (ts != null) {
			ts.enabled = false;
		}

		gameObj.transform.localScale = new Vector3 (1, 1, 1);
	}
}

/// <summary>
/// Type 1 step: highlights a real UI object by reparenting it under the guidance panel for the
/// step's duration.
/// </summary>
internal class MainGuidanceStep1 : MainGuidanceStep
{
	private Transform guidanceParent;
	private UIWidget widget;

	public MainGuidanceStep1 (int guidanceIndex, GameObject guidanceView, string clickView, float offTime, string funName, int direction, Vector2 posOff)
		: base(guidanceIndex, guidanceView, clickView, offTime, funName, direction, posOff)
	{
		// The parent is captured when the lesson table is built, and endStep returns the object to
		// that parent.
		guidanceParent = guidanceView.transform.parent;

		widget = guidanceView.GetComponent<UIWidget> ();
	}

	public override void startStep ()
	{
		addGuidanceTween ();

		// Moving the object under MainGuidance's transform draws it in the guidance panel with the
		// mask. ParentHasChanged on the object and each child widget makes NGUI look up their
		// panel again.
		guidanceView.transform.parent = MainGuidance.Instance.M_transform;
		if (widget != null) {
			widget.ParentHasChanged ();
		}

		UIWidget[] ws = guidanceView.GetComponentsInChildren<UIWidget> ();
		for (int i = 0; i < ws.Length; i++) {
			ws [i].ParentHasChanged ();
		}

		// Setting transform.parent keeps world position, so the hand aims at the same spot the
		// object had before the move.
		MainGuidance.Instance.guidanceHand.FromTo (direction, guidanceView.transform.position, posOff);
	}

	public override void endStep ()
	{
		guidanceView.transform.parent = guidanceParent;
		if (widget != null) {
			widget.ParentHasChanged ();
		}
		UIWidget[] ws = guidanceView.GetComponentsInChildren<UIWidget> ();
		for (int i = 0; i < ws.Length; i++) {
			ws [i].ParentHasChanged ();
		}

		endGuidanceTween ();
	}

	bool gameObjVisible;
	bool isTweening;

	void addGuidanceTween ()
	{
		GameObject gameObj;
		if (clickView == null || clickView.Trim () == string.Empty) {
			gameObj = guidanceView;
		} else {
			// clickView is looked up by name under guidanceView on every call, for example
			// "exchange" in lesson 12.
			gameObj = guidanceView.transform.FindChild (clickView).gameObject;
		}

		if (gameObj != null) {
			// Records whether the target was active so endStep can restore that, since the tween
			// helper forces it active; a step started again before it ends keeps the first record.
			if (!isTweening) {
				gameObjVisible = gameObj.activeInHierarchy;
			}
			isTweening = true;
			MainGuidanceStep.addGuidanceTween (gameObj);
		}
	}
	
	void endGuidanceTween ()
	{
		GameObject gameObj;
		if (clickView == null || clickView.Trim () == string.Empty) {
			gameObj = guidanceView;
		} else {
			gameObj = guidanceView.transform.FindChild (clickView).gameObject;
		}
		if (gameObj != null) {
			MainGuidanceStep.endGuidanceTween (gameObj);
			isTweening = false;
			
			// Restores the active state recorded before the first tween, so a target hidden before
			// the step is hidden again.
			gameObj.SetActive (gameObjVisible);
		}
	}
}

/// <summary>
/// Type 2 step: same pattern as the base step but drives BeginGuidanceView; only lesson 0 uses it.
/// </summary>
internal class MainGuidanceStep2 : MainGuidanceStep
{
	public MainGuidanceStep2 (int guidanceIndex, GameObject guidanceView, string clickView, float offTime, string funName, int direction, Vector2 posOff)
		: base(guidanceIndex, guidanceView, clickView, offTime, funName, direction, posOff)
	{
	}

	public override void startStep ()
	{
		BeginGuidanceView.Instance.SetActive (true);

		MainGuidance.Instance.guidanceHand.SetActive (false);
	}
	
	public override void endStep ()
	{
		BeginGuidanceView.Instance.SetActive (false);
	}
}
