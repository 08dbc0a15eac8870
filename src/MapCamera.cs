/*
 * Scrolls the map camera along its local z axis in two ways: it coasts after a vertical drag or
 * swipe, or it glides onto a chosen level point. The gesture handlers store a speed and a
 * direction. Update spends that speed frame by frame, but only after playTween has enabled motion.
 * gotoPoint first snaps the camera a little past the target so that Update can glide onto it.
 * Motion frames call playTweenDone, which moves the guidance hand over the player's current map
 * point.
 */
using System;
using UnityEngine;

public class MapCamera : MonoBehaviour
{
	/// <summary>
	/// Added only when the target is the player's current point. This leaves a distance of 2 for
	/// Update to glide. Other points get no glide, because Update finds the camera already at the
	/// stop z.
	/// </summary>
	private const float camera_off = 2f;
	private const float camera_pos_off = 8.6f;
	
	/// <summary>
	/// Subtracted once per frame, not per second. For example, a speed of 12 coasts for 24 frames.
	/// </summary>
	private const float speedDown = 0.5f;
	private const float startSpeed = 6f;
	private const float glideSpeedDown = 0.3f;
	
	public UnityEngine.Object mapMusic;
	
	public Camera realCamera;

	/// <summary>
	/// Local z limits. Up motion moves only while z is below bottom, and Down motion only while z
	/// is above top. The check comes before each step, so the last step can pass a limit.
	/// </summary>
	public float top;
	public float bottom;

	private EasyTouch.SwipeType lastSwipte;
	private float speed = 0f;
	private Vector2 startPos;
	
	private MapLevelPoint targetPoint;
	private float glideSpeed = startSpeed;
	
	/// <summary>
	/// Stays false until playTween runs. Before that, Update returns at once and gestures only
	/// store a speed.
	/// </summary>
	private bool isTween = false;
	
	private MainGuidanceHand guidanceHand;
	
	void Awake(){
		
		realCamera.GetComponent<AudioListener>().enabled = true;
		GameObject go = GameObject.Instantiate(mapMusic) as GameObject;
		go.name = "MusicPlayer";
		go.transform.parent = realCamera.transform;
		go.transform.position = realCamera.transform.position;
	}
	
	void Update(){
		
		if(!isTween) return;
		
		// Coasting wins over gliding and clears targetPoint, so a drag cancels a pending glide.
		if(speed > 0f )
		{
			switch(lastSwipte)
			{
			case EasyTouch.SwipeType.Up:
			{
				if(realCamera.transform.localPosition.z < bottom)
				{
					// Only the y part is used, so the step is deltaTime × speed. For example,
					// speed 30 at 0.02 s per frame moves 0.6.
					Vector3 moveSpace = Vector3.up * Time.deltaTime * speed;
					Vector3 v3 = realCamera.transform.localPosition;
					realCamera.transform.localPosition = new Vector3(v3.x, v3.y, v3.z + moveSpace.y);
				}
				break;
			}
			case EasyTouch.SwipeType.Down:
			{
				if(realCamera.transform.localPosition.z > top)
				{
					Vector3 moveSpace = Vector3.up * Time.deltaTime * speed;
					Vector3 v3 = realCamera.transform.localPosition;
					realCamera.transform.localPosition = new Vector3(v3.x, v3.y, v3.z - moveSpace.y);
				}
				break;
			}
			}
			
			speed -= speedDown;
			
			targetPoint = null;
			
			// Runs on every coasting frame, not only when the coast stops.
			playTweenDone();
		}
		else if(targetPoint != null)
		{
			float posZ = targetPoint.Position.z + camera_pos_off;
			Vector3 oldV3 = realCamera.transform.localPosition;
			if(oldV3.z > posZ){
				
				// posZ is reused here as the step length. glideSpeed falls by 0.3 each frame but never
				// below 0.3, so the glide always reaches the target.
				posZ = Mathf.Abs(Time.deltaTime * 2 * glideSpeed);
				
				realCamera.transform.localPosition = new Vector3(oldV3.x, oldV3.y, oldV3.z - posZ);
				
				glideSpeed -= glideSpeedDown;
				if(glideSpeed < glideSpeedDown)
					glideSpeed = glideSpeedDown;
			}else{
				targetPoint = null;
				playTweenDone();
			}
		}
		
	}
	
	public void ShowHideHand(bool isShow){
		if(guidanceHand == null){
			return;
		}
		guidanceHand.gameObject.SetActive(isShow);
	}
	
	/// <summary>
	/// Works only while no guidance step is running and the player's point is 5 or lower. It
	/// converts the point's world position to NGUI coordinates using both cameras and starts a
	/// leftward hand motion there. It then puts back the hand's earlier x, so only its y follows
	/// the point.
	/// </summary>
	private void playTweenDone(){
		
		if(MainGuidance.Instance != null && MainGuidance.Instance.CurrGuidance != null){
			//wait guidance done.
			return; 
		}
		int mapPoint = Data.Account.player.mapPoint;
		if(mapPoint > 5)
			return;
		MapLevelPoint curMLP = MapControler.instance.GetMLP(mapPoint);
		if(curMLP == null)
			return;
		if(guidanceHand == null)
			guidanceHand = MainGuidance.Instance.guidanceHand;
		
		float currX = guidanceHand.transform.localPosition.x;
		Vector3 v3 = Extension.GetNGUIPosByWorldPos(curMLP.transform.position, realCamera, UIMainPanel.instance.uiCamera);
		MainGuidance.Instance.HandFromTo(MainGuidanceHand.DIRECTION_LEFT, v3, new Vector2(60, 0));
		
		//在指引开始前面先把X修改回去
		float oldY = guidanceHand.transform.localPosition.y;
		guidanceHand.transform.localPosition = new Vector3(currX, oldY);
		
		
		//如果能拖动地图时，则显示手形
		if(UIControler.instance != null)
			ShowHideHand(UIControler.instance.canDragMap());
	}
	
	/// <summary>
	/// Places the camera at the target's z plus camera_pos_off. For example, a current point at z
	/// 10 puts the camera at 20.6, and Update glides it down to 18.6. The camera is then reparented
	/// under the map controller.
	/// </summary>
	private void initCameraPosition(){
		
		if(targetPoint == null) return;
		
		Vector3 v3 = realCamera.transform.localPosition;
		float posZ = targetPoint.Position.z + camera_pos_off;
		if(targetPoint.PointId == Data.Account.player.mapPoint){
			posZ += camera_off;
			glideSpeed = startSpeed;
		}
		
		realCamera.transform.localPosition = new Vector3(v3.x, v3.y, posZ);
		realCamera.transform.parent = MapControler.instance.transform;
	}
	
	/// <summary>
	/// While a guidance step is active, this method subscribes itself to the guidance-done event
	/// and waits. When it finally runs, it unsubscribes, so each wait starts motion once.
	/// </summary>
	public void playTween(){
		
		if(MainGuidance.Instance != null && MainGuidance.Instance.CurrGuidance != null){
			MainGuidance.Instance.mainGuidanceDoneEvent += playTween;	//执行完后运行此函数
			return;
		}
		MainGuidance.Instance.mainGuidanceDoneEvent -= playTween;	
		isTween = true;
	}
	
	/// <summary>
	/// Drags and swipes use the same three handlers, so either gesture drives the coast.
	/// </summary>
	void OnEnable(){
		EasyTouch.On_DragEnd += On_DragEnd;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_Drag += On_Drag;
		
		EasyTouch.On_SwipeEnd += On_DragEnd;
		EasyTouch.On_SwipeStart += On_DragStart;
		EasyTouch.On_Swipe += On_Drag;
	}
	
	void OnDestroy(){
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		
		EasyTouch.On_SwipeEnd -= On_DragEnd;
		EasyTouch.On_SwipeStart -= On_DragStart;
		EasyTouch.On_Swipe -= On_Drag;
	}
	
	void OnDisable(){
		
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		
		EasyTouch.On_SwipeEnd -= On_DragEnd;
		EasyTouch.On_SwipeStart -= On_DragStart;
		EasyTouch.On_Swipe -= On_Drag;
	}
	
	public void On_DragStart(Gesture gesture)
	{
		//在UIMainPanel可见时才有效
		if(UIControler.instance == null || !UIControler.instance.canDragMap())
			return;
		
		//在菜单或应用中心显示时，则不可拖动
		if(App.isAppPanelShow())
			return;
		
		if(MainGuidance.Instance.CurrGuidance != null)
			return;
		
		speed = 0f;
		startPos = gesture.position; //获得当前整体坐标位置
		
	}
	
	public void On_Drag(Gesture gesture)
	{
		//在UIMainPanel可见时才有效
		if(UIControler.instance == null || !UIControler.instance.canDragMap())
			return;
		
		//在菜单或应用中心显示时，则不可拖动
		if(App.isAppPanelShow())
			return;
		
		if(MainGuidance.Instance.CurrGuidance != null)
			return;
		
		// Marks the touch as a drag, so MapControler's touch-up handler opens no start panel.
		MapControler.instance.isDraging = true;
		
		// Speed comes from the distance since the previous drag event, not since the start,
		// divided by 3. For example, 60 pixels gives 20. Any swipe that is not up or down stops
		// the coast.
		float lastSwipeLength = Vector2.Distance(startPos, gesture.position);
		
		switch(gesture.swipe)
		{
		case EasyTouch.SwipeType.Up:
		{
			speed = lastSwipeLength / 3f;
			break;
		}
		case EasyTouch.SwipeType.Down:
		{
			speed = lastSwipeLength / 3f;
			break;
		}
		default:
		{
			speed = 0f;
			break;
		}
		}
		
		lastSwipte = gesture.swipe;
		startPos = gesture.position;
		
	}
	
	public void On_DragEnd(Gesture gesture)
	{
		//在UIMainPanel可见时才有效
		if(UIControler.instance == null || !UIControler.instance.canDragMap())
			return;
		
		//在菜单或应用中心显示时，则不可拖动
		if(App.isAppPanelShow())
			return;
		
		if(MainGuidance.Instance.CurrGuidance != null)
			return;
		
		float lastSwipeLength = Vector2.Distance(startPos, gesture.position);
		switch(gesture.swipe)
		{
		case EasyTouch.SwipeType.Up:
		{
			speed += lastSwipeLength / 50f;
			break;
		}
		case EasyTouch.SwipeType.Down:
		{
			speed += lastSwipeLength / 50f;
			break;
		}
		default:
		{
			speed = 0f;
			break;
		}
		}
		
		lastSwipte = gesture.swipe;
	}
	
	/// <summary>
	/// A null point leaves the camera in place, because initCameraPosition returns at once.
	/// </summary>
	public void gotoPoint(MapLevelPoint point){
		targetPoint = point;
		initCameraPosition();
	}
	
}
