using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the game services and raises their events (ServiceDefine). The services are made once
/// and kept across scenes; each scene's App re-registers their event handlers, since a scene
/// change clears every handler. Starting a level loads the level scene, ending it returns to the map.
/// </summary>
public class GameService : ServiceDefine
{
	public const string LEVEL_SCENE = "Game";
	public const string MAP_SCENE = "Map";

	private static GameService instance;

	public static GameService Instance {
		get {
			if (instance == null) {
				instance = new GameService ();
			}
			return instance;
		}
	}

	public AccountService AccountService { get; private set; }
	public ItemService ItemService { get; private set; }
	public ResouceService ResouceService { get; private set; }
	public PetService PetService { get; private set; }
	public EnergyService EnergyService { get; private set; }
	public MapService MapService { get; private set; }
	public StarService StarService { get; private set; }
	public SettingService SettingService { get; private set; }
	public SignInService SignInService { get; private set; }
	public ShopService ShopService { get; private set; }
	public EggService EggService { get; private set; }
	public ChargeService ChargeService { get; private set; }
	public ExchangeService ExchangeService { get; private set; }

	private List<IService> services;
	private Data.MapPoint currentPlayMapPoint;
	private float nextTickTime;

	/// <summary>
	/// Creates the services the first time (AccountService first, as the others read the player it
	/// loads), then lets each subscribe its events for this scene.
	/// </summary>
	public void registerServices ()
	{
		if (services == null) {
			services = new List<IService> ();
			services.Add (AccountService = new AccountService ());
			services.Add (ItemService = new ItemService ());
			services.Add (ResouceService = new ResouceService ());
			services.Add (PetService = new PetService ());
			services.Add (EnergyService = new EnergyService ());
			services.Add (MapService = new MapService ());
			services.Add (StarService = new StarService ());
			services.Add (SettingService = new SettingService ());
			services.Add (SignInService = new SignInService ());
			services.Add (ShopService = new ShopService ());
			services.Add (EggService = new EggService ());
			services.Add (ChargeService = new ChargeService ());
			services.Add (ExchangeService = new ExchangeService ());
		}
		foreach (IService s in services) {
			s.onRegister ();
		}
		startPlayLevelEvent += onStartPlay;
		endPlayLevelEvent += onEndPlay;
	}

	public void initServices ()
	{
		foreach (IService s in services) {
			s.onInit ();
		}
	}

	/// <summary>
	/// Called every frame; the services tick once a second.
	/// </summary>
	public void tick ()
	{
		if (services == null || Time.time < nextTickTime) {
			return;
		}
		nextTickTime = Time.time + 1f;
		foreach (IService s in services) {
			s.onTickSec ();
		}
	}

	public void saveAll ()
	{
		foreach (IService s in services) {
			s.save ();
		}
	}

	public void onSceneChange ()
	{
		clearEvent ();
	}

	public Data.MapPoint getCurrentPlayMapPoint ()
	{
		return currentPlayMapPoint;
	}

	private void onStartPlay (Data.MapPoint point)
	{
		currentPlayMapPoint = point;
		Application.LoadLevel (LEVEL_SCENE);
	}

	private void onEndPlay (Data.MapPoint point, Data.PlayLog log)
	{
		Application.LoadLevel (MAP_SCENE);
	}
}
