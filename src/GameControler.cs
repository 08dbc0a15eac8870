using UnityEngine;
using System;
using Data;

/// <summary>
/// Scene singleton that loads levels, routes the system button and tears down the game managers on
/// destroy.
/// </summary>
public class GameControler : MonoBehaviour {
	
	/// <summary>
	/// 游戏状态为运行
	/// </summary>
	public const int STATE_RUN = 1;
	
	/// <summary>
	/// 游戏状态为停止
	/// </summary>
	public const int STATE_STOP = 2;
	
	/// <summary>
	/// 游戏状态为成功
	/// </summary>
	public const int STATE_SUCC = 3;
	
	/// <summary>
	/// 游戏状态为失败
	/// </summary>
	public const int STATE_FAIL = 4;

	/// <summary>
	/// The fewest pieces a line must link; a shorter line is cancelled when the finger lifts.
	/// </summary>
	public const int LINE_COUNT = 3;
	
	private Camera uiCamera;
	private Transform m_transform;
	
	/// <summary>
	/// gameUI
	/// </summary>
	public GameUI gameUI;
	
	/// <summary>
	/// gamePanel
	/// </summary>
	public GamePanel gamePanel;
	
	/// <summary>
	/// failPanel
	/// </summary>
	public FailPanel failPanel;

	/// <summary>
	/// succPanel
	/// </summary>
	public SuccPanel succPanel;

	/// <summary>
	/// stepDonePanel
	/// </summary>
	public StepDonePanel stepDonePanel;

	/// <summary>
	/// pausePanel
	/// </summary>
	public PausePanel pausePanel;

	/// <summary>
	/// buyItemView
	/// </summary>
	public BuyItemView buyItemView;

	/// <summary>
	/// pet skill panel 
	/// </summary>
	public PetSkillPanel petSkillPanel;

	public Transform maskBgPanel;
	
	/// <summary>
	/// 默认关卡
	/// </summary>
	public int DefaultLevel;
	
	/// <summary>
	/// 静态单例
	/// </summary>
	private static GameControler instance = null;
	
	/// <summary>
	/// UIRoot
	/// </summary>
	public Transform UIRoot {
		get {
			if (m_transform == null) {
				return null;
			}
			return m_transform.parent;
		}
	}
	
	public Camera UICamera {
		get {
			return uiCamera;
		}
	}
	
	/// <summary>
	/// 静态单例实例
	/// </summary>
	public static GameControler Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// 游戏状态
	/// </summary>
	private int gameState;
	public int GameState {
		get {
			return gameState;
		}
		set {
			gameState = value;
		}
	}
	
	private MapPoint mapPoint;
	public MapPoint MapPoint {
		get {
			return mapPoint;
		}
	}
	
	private GameData gameData;
	public GameData GameData {
		get {
			return gameData;
		}
	}
	
	public PlayLog getPlayLog (bool isWin) {
		return new PlayLog (){
			mapPointId = mapPoint.id,
			levelId = mapPoint.levelId,
			star = mapPoint.star,
			isWin = isWin
		};
	}
	
	/// <summary>
	/// 在游戏运行的第一帧执行
	/// </summary>
	void Awake () {
		// Set in Awake so other components can use Instance from their Start.
		instance = this;
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	void Start () {
		m_transform = transform;
		// The game stays stopped until a level loads and LoadLevel sets STATE_RUN.
		gameState = STATE_STOP;	
		uiCamera = GetComponent<Camera>();
		failPanel.gameObject.SetActive(false);
		succPanel.gameObject.SetActive(false);
		stepDonePanel.gameObject.SetActive(false);

		ElementFactory.Instance.Init ();

		GameService.Instance.gameStartEvent += onGameStart;
		SceneManager.Instance.onCameraStopMove += onCameraStopMove;
	}

	/// <summary>
	/// Runs once: spawns the first falling elements, then unsubscribes itself.
	/// </summary>
	private void onCameraStopMove () {
		ElementSpawn.CreateFallElement ();
		FallManager.Instance.StartFall (FallOver);

		SceneManager.Instance.onCameraStopMove -= onCameraStopMove;
	}

	private void FallOver () {
		ProcessManager.Instance.InitOver ();
	}

	private void onGameStart () {
		mapPoint = GameService.Instance.getCurrentPlayMapPoint ();
		gameData = new GameData ();

		GameService.Instance.systemBtnCLickEvent += systemBtnClick;

		Restart ();
	}

	/// <summary>
	/// The back button closes the topmost open panel in priority order, or opens the pause panel if
	/// none is open.
	/// </summary>
	private void systemBtnClick (int btn) {
		if (btn == Constants.SYSTEM_BTN_BACK) {
			if (failPanel.IsOpen) {
				failPanel.onClose ();
			} else if (succPanel.IsOpen) {
				succPanel.onClose ();
			} else if (stepDonePanel.IsOpen) {
				stepDonePanel.endGame ();
			} else if (pausePanel.IsOpen) {
				pausePanel.onReturn ();
			} else {
				pausePanel.Open ();
			}
		}
	}

	private void LoadLevel (MapPoint mapPoint) {
		// On load failure the state stays as it was and no scene or panel is touched.
		if (gameData.LoadLevel (mapPoint)) {
			SceneManager.Instance.LoadScene (gameData.SceneId);
			gamePanel.LoadLevel (gameData);
			gameUI.LoadLevel (gameData);
			ItemViewManager.Instance.LoadLevel (gameData);
			AttackManager.Instance.ResetAttack ();

			gameState = STATE_RUN;

			ProcessManager.Instance.GameDataInit ();
		}else {
			Debug.Log ("关卡数据加载失败");
		}
	}
	
	/// <summary>
	/// 重新启动游戏
	/// </summary>
	private void Restart () {
		// Without a current map point a default one is built from DefaultLevel.
		if (mapPoint == null) {
			mapPoint = new MapPoint () {
				id = DefaultLevel,
				levelId = GameService.Instance.MapService.mapPointIdToPointId(DefaultLevel),
				star = GameService.Instance.MapService.mapPointIdToStar(DefaultLevel),
				lastPlayTime = System.DateTime.Now,
				maxScore = 3,
				isWined = false,
				playTimes = 0,
				winTimes = 0,
				lossTimes = 0
			};
		}
		LoadLevel (mapPoint);
	}

	public event ProcessManager.VoidDelegate onGameOver;
	public event ProcessManager.VoidDelegate onGameUpdate;
	/// <summary>
	/// onGameOver fires once before teardown and is cleared; the managers are then destroyed in
	/// this order, and a collection is forced at the end.
	/// </summary>
	void OnDestroy () {
		gameState = STATE_STOP;
		gameData = null;
		uiCamera = null;
		mapPoint = null;

		if (onGameOver != null) {
			onGameOver ();
			onGameOver = null;
		}
		onGameUpdate = null;

		Element.RemoveEvent ();
		MoveElement.Destroy ();
		LineManager.Instance.Destroy ();
		SceneManager.Instance.Destroy ();
		AttackManager.Instance.Destroy ();
		ElementFactory.Instance.Destroy ();
		BombRoundManager.Instance.Destroy ();
		ProcessManager.Instance.OnDestroy ();
		ResourceManager.Destroy ();

		System.GC.Collect ();
	}
	
	void Update () {
		if (onGameUpdate != null) {
			onGameUpdate ();
		}
	}

	public bool StartPlay () {
		int levelId = GameService.Instance.MapService.mapPointIdToPointId (mapPoint.id);
		return GameService.Instance.MapService.startPlay (levelId);
	}
}
