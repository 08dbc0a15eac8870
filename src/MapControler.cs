/*
 * Builds level points from the map's child objects, moves the map camera to the right point and
 * reports when the map has finished loading. On game start, reload rebuilds the point table. It
 * then goes either to the player's current point or to the point of the level just played. After a
 * first win on that point, it plays the point's effect first. loadComplete then fires
 * mapLoadComplete and starts the camera motion. A tap on a point that was not a drag opens that
 * point's start panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class MapControler : MonoBehaviour
{
	public static MapControler instance;
	
	public static bool isShowAllPoint = false;
	
	/// <summary>
	/// Static, so it keeps the last started level after this object is recreated. reload reads it
	/// to decide where to return.
	/// </summary>
	private static MapPoint endMapPoint;
	
	public UnityEngine.Object point_open1;
	public UnityEngine.Object point_open2;
	public UnityEngine.Object point_close1;
	public UnityEngine.Object point_close2;
	
	public GameObject m_mapPoints;
	public GameObject m_mapScene;
	
	public bool isDraging = false;
	
	public bool isShowGate = false;
	
	public MapCamera mapCamera;
    private MapLevelPoint currClickPoint;
	
	public event ProcessManager.VoidDelegate mapLoadComplete;
	
	private Dictionary<int, MapLevelPoint> levelPoints = new Dictionary<int, MapLevelPoint>();
	
	private void Awake(){
		instance = this;
		// When guidanceDone is blank, listeners are notified before the points exist and reload
		// waits 0.5 s. The listeners are then notified again from loadComplete.
		GameService.Instance.gameStartEvent += () => {
			
			if(Account.player.guidanceDone == null
				|| Account.player.guidanceDone.Trim() == string.Empty)
			{
				if(mapLoadComplete != null)
					mapLoadComplete();
				Invoke("reload", 0.5f);
			}else{
				reload();
			}
		};
		
		GameService.Instance.startPlayLevelEvent += startPlayLevel;
	}
	
	private void startPlayLevel(Data.MapPoint point){
		endMapPoint = point;
	}
	
	void OnEnable(){
		
		EasyTouch.On_TouchUp += onTouchUp;
		EasyTouch.On_TouchDown += onTouchDown;
	}
	
	void OnDestroy(){
		
		EasyTouch.On_TouchUp -= onTouchUp;
		EasyTouch.On_TouchDown -= onTouchDown;
		mapLoadComplete = null;
		instance = null;
	}
	
	void OnDisable(){
		
		EasyTouch.On_TouchUp -= onTouchUp;
		EasyTouch.On_TouchDown -= onTouchDown;
	}
	
	void onTouchDown(Gesture gesture){
		currClickPoint = null;
		
		if(UIControler.instance == null || !UIControler.instance.canDragMap())
			return;
		
		//在菜单或应用中心显示时，则不可拖动
		if(App.isAppPanelShow())
			return;
		
		if(MainGuidance.Instance.CurrGuidance != null){
			
			return;			
		}
		
		// The stored point is null when the picked object has no MapLevelPoint. onTouchUp acts
		// only on a stored point.
		if(gesture.pickObject != null){
			gesture.pickObject.GetComponent<BoxCollider>().enabled = true;
			currClickPoint = gesture.pickObject.GetComponent<MapLevelPoint>();
		}
	}
	
	void onTouchUp(Gesture gesture){
		
		if (currClickPoint == null) return;
		
		if(UIControler.instance == null || !UIControler.instance.canDragMap())
			return;
		
		//在菜单或应用中心显示时，则不可拖动
		if(App.isAppPanelShow())
			return;
		
		if(MainGuidance.Instance.CurrGuidance != null){
			return;			
		}
		// A drag between touch down and touch up uses up the tap. The flag set by MapCamera is
		// cleared and no panel opens.
		if(isDraging)
		{
			isDraging = false;
			return;
		}
		currClickPoint.showStartPanel();
	}
	

	private void cleanPoints(){
		ICollection<MapLevelPoint> points = levelPoints.Values;
		foreach(MapLevelPoint point in points){
			Destroy(point.gameObject);
		}
		levelPoints.Clear();
	}
	/// <summary>
	/// Names starting with "point_" and "point" both give the number after the prefix, for example
	/// "point_12" and "point12" both give 12. "point_" is tested first because the shorter prefix
	/// would leave "_12". Only the first point made for each id is stored.
	/// </summary>
	private void initPoints(){
		
		Transform[] children = GetComponentsInChildren<Transform>();
		
		string name;
		string pattern = "point";
		string mapPattern = "point_";

		int length = children.Length;
		
		MapLevelPoint mlp = null;
		
		for(int i=0; i<length; i++){
			mlp = null;
			name = children[i].name;
			if(name.IndexOf(mapPattern) == 0)
			{
				int point = int.Parse( name.Substring(mapPattern.Length));
				
				mlp = MapLevelPoint.CreateMapLevelPoint(point, children[i], m_mapPoints.transform);
			}else if(name.IndexOf(pattern) == 0){
				int point = int.Parse( name.Substring(pattern.Length));
				
				mlp = MapLevelPoint.CreateMapLevelPoint(point, children[i], m_mapPoints.transform);
			}
			
			if(mlp != null && !levelPoints.ContainsKey(mlp.PointId)){
				levelPoints.Add(mlp.PointId, mlp);
			}
			
		}
	}
	
	public void reload(){
		cleanPoints();
		initPoints();
		
		MapPoint endMP = endMapPoint;
		
		if(endMP == null)
		{
			gotoPoint(Account.player.mapPoint);
			loadComplete();
		}
		else
		{
			MapPoint mapPoint = Account.mapPoints[endMP.id];
			
			// Only a first win plays the point's effect. Any other result finishes loading at
			// once.
			if(mapPoint.isWined && mapPoint.winTimes == 1)
			{
				// A first win with one star returns to the player's current point. Other first
				// wins stay on the level just played.
				if(endMP.winTimes == 1 && endMP.star == 1)
				{
					gotoPoint(Account.player.mapPoint);
				}else{
					gotoPoint(endMP.levelId);
				}
				MapLevelPoint mlp = levelPoints[endMP.levelId];
				mlp.PlayEffect(loadComplete);
			}else{
				loadComplete();
			}
		}
	}
	
	void loadComplete(){
		if(mapLoadComplete != null){
			mapLoadComplete();
		}
		mapCamera.playTween();
	}
	
	public MapLevelPoint GetMLP(int point){
		if(levelPoints.ContainsKey(point))
			return levelPoints[point];
		return null;
	}
	
	/// <summary>
	/// Ids above ConfigData.MAX_POINT are clamped to that value. An id that has no point passes
	/// null, which leaves the camera where it is.
	/// </summary>
	private void gotoPoint(int pointId){
		if(pointId > ConfigData.MAX_POINT){
			pointId = ConfigData.MAX_POINT;
		}
		
		if(levelPoints.ContainsKey(pointId)){
			MapLevelPoint point = levelPoints[pointId];
			mapCamera.gotoPoint(point);
		}else{
			mapCamera.gotoPoint(null);
		}
	}
	
	public void hideScene(){
		m_mapScene.SetActive(false);
	}
	
	public void showScene(){
		m_mapScene.SetActive(true);
	}

}
