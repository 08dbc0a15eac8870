/*
 * Runs a grid puzzle board. It builds element and wall objects from level data into row-by-column
 * grids, then answers neighbour and wall-blocked connection queries against those grids. It moves
 * pieces when they fall, swap or get shuffled, and turns presses into line handling. LoadLevel
 * must run before most grid queries, since they read the row and column counts from gameData.
 * Falling goes through DropItem, IsBottomDrop and the diagonal slides, which queue targets with
 * FallManager. When the player is idle, Update plays hints from canLineEles; updateResetView
 * either finds a ready line for them or uses MoveElement to move three same-coloured pieces into
 * connected cells.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GamePanel : MonoBehaviour
{
	/// <summary>
	/// Directions read by GetItemRound: the row index grows toward BOTTOM and the column index
	/// grows toward RIGHT, matching the offsets used there.
	/// </summary>
	public const int POSITION_TOP = 1;
	public const int POSITION_BOTTOM = 2;
	public const int POSITION_LEFT = 3;
	public const int POSITION_RIGHT = 4;
	public const int POSITION_LEFTBOTTOM = 5;
	public const int POSITION_RIGHTBOTTOM = 6;
	public const int POSITION_LEFTTOP = 7;
	public const int POSITION_RIGHTTOP = 8;
	/// <summary>
	/// Seconds of idle time before hints start after a new hint set or a reset, applied as freeTime
	/// = Time.time + HandleTime.
	/// </summary>
	private const int HandleTime = 10;
	private const int HintRepeatTime = 3;
	private const float hintOff = 0.4f;
	
	/// <summary>
	/// Local position of cell (0,0). Each column adds lineW and each row adds lineH, so cell (i,j)
	/// sits at (lineX + j*lineW, lineY + i*lineH); with lineX = -300 and lineW = 100, column 2 is
	/// at x = -100.
	/// </summary>
	public float lineX;
	public float lineY;
	public float lineW;
	public float lineH;
	public MaskBgPanel MaskSprite;
	
    private Transform m_transform;
	private UIPanel m_panel;	
	
    private GameData gameData;
	/// <summary>
	/// Count of presses currently held. PressObj raises it, PressOver lowers it, and only the
	/// release that brings it to zero ends the drag.
	/// </summary>
	private int pressNum;
	/// <summary>
	/// Time.time after which Update calls StartHint. Every hint path pushes it forward, and
	/// ClearVariate sets it to 0.
	/// </summary>
	private float freeTime;
	private bool isPress;
	private Element objOver;
	/// <summary>
	/// Sized row by col+1 in LoadLevel, though InitElement fills only columns 0..col-1. The values
	/// are assigned as localPosition of pieces under this panel.
	/// </summary>
	private Vector3[,] bagPoses;                   //bag的世界坐标组,第一位为行，第二位为列
    /// <summary>
    /// Only the top element of a stack is stored here; lower layers built from Data.Ele.next hang
    /// off it through BottomObj.
    /// </summary>
    private GameObject[,] elementObjects;           //bag中的物体,第一位是行，第二位是列(装饰物)
    /// <summary>
    /// Entry [r,c] is the edge between rows r-1 and r in column c, because IsLine reads
    /// hWallObjects[r+1,c] for a step from row r down to row r+1.
    /// </summary>
    private GameObject[,] hWallObjects;             //横向墙壁,第一位为行，第二列为列
    /// <summary>
    /// Has col+1 columns: entry [r,c] is the edge between columns c-1 and c, so [r,0] and [r,col]
    /// are the outer edges.
    /// </summary>
    private GameObject[,] vWallObjects;             //纵向墙壁,第一位为行，第二列为列
	
	/// <summary>
	/// Pieces the hint animates in order, either a line found by IsHaveLine or the three pieces
	/// StartResetView is arranging; null means no hint.
	/// </summary>
	private Element[] canLineEles;
	/// <summary>
	/// Next entry of canLineEles to animate; it is set back to 0 whenever a new hint cycle starts.
	/// </summary>
	private int hintIndex;
	
	/// <summary>
	/// Callback handed to updateResetView; onGameResetComplete runs it once the reset moves end.
	/// </summary>
	private ProcessManager.VoidDelegate resetComplete;
	
	public int PressNum{get{return pressNum;}}
	public Transform MTransform {
		get{return m_transform;}
	}
	public UIPanel MPanel {
		get{
			// Cached on first use, so GetComponent runs only once.
			if (m_panel == null) {
				m_panel = GetComponent<UIPanel>();
			}
			return m_panel;
		}
	}
	
	public Element ObjOver{get{return objOver;}set{objOver = value;}}
	public Vector3[,] BagPoses{get{return bagPoses;}}
	public bool IsPress{get{return isPress;}}
	public GameObject[,] ElementObjects{get{return elementObjects;}}
	public GameObject[,] HWallObjects{get{return hWallObjects;}}
	public GameObject[,] VWallObjects{get{return vWallObjects;}}

	void Awake ()
	{
		m_transform = transform;
	}
	
	void OnDestroy(){
		m_transform = null;
		ClearVariate();
	}

	// Update is called once per frame
	void Update ()
	{
		// While GameObjDestroy.IsDestroying is set, one DoDestroy runs every OffTime seconds and
		// hints are held back.
		if(GameObjDestroy.IsDestroying){
			if(Time.time > GameObjDestroy.nextTime){
				GameObjDestroy.DoDestroy();
				GameObjDestroy.nextTime = Time.time + GameObjDestroy.OffTime;
			}
			return;
		}
		// Each StartHint call moves freeTime forward, so this does not fire every frame. Hints
		// only play while no press is held and no item is in use.
		if(Time.time > freeTime && !IsPress && !ItemUseView.Instance.IsUsingItem){
			StartHint();
		}
	}
	
	public void MaskShow()
	{
		MaskSprite.ShowMask(0.3f);
    }
    
	public void MaskClose()
    {
		MaskSprite.hideMask();
	}
	
	/// <summary>
	/// Receives the press state for this object: true on touch down and false on release.
	/// </summary>
	private void OnPress(bool isPress){
		if(isPress){
			PressObj();
		}else{
			PressOver();
		}
	}
	
	/// <summary>
	/// Input is ignored while the game is not running, the camera is moving, or ProcessManager
	/// reports a bout in progress.
	/// </summary>
	public bool IsCanHandle(){
		if(GameControler.Instance.GameState != GameControler.STATE_RUN){
			return false;
		}
		if(SceneManager.CameraMoving){
			return false;
		}
		if(ProcessManager.Instance.BoutState){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns false when input is blocked. A second press while one is held only raises the count,
	/// so overlapping presses are tracked.
	/// </summary>
	public bool PressObj(){
		if(!IsCanHandle()){
			return false;
		}
		if(isPress){
			pressNum ++;
		}else{
			isPress = true;
			pressNum = 1;
		}
		return true;
	}
	
	/// <summary>
	/// Each release lowers pressNum, and while presses remain it returns true without acting. A
	/// release with no recorded press drops the count to -1, which is clamped to 0. The final
	/// release clears the drag state and judges LineManager's list. From 1 to LINE_COUNT-1 elements
	/// cancel and return true, LINE_COUNT or more go to DoHandle, and an empty list does nothing.
	/// With LINE_COUNT equal to 3, a list of 2 cancels and a list of 3 is handled.
	/// </summary>
	public bool PressOver(){
		if(!IsCanHandle()){
			return false;
		}
		pressNum --;
		if(pressNum > 0){
			return true;
		}
		pressNum = 0;
		isPress = false;
		ObjOver = null;
		int size = LineManager.Instance.ElementList.Count;
		if(size > 0 && size < GameControler.LINE_COUNT){
			//取消消除方法
			CancelHandle();
			return true;
		}else if(size >= GameControler.LINE_COUNT){
			//执行消除方法
			DoHandle();
		}
		return false;
	}
	
/*******************************生成方法*******************************/
	public void LoadLevel(GameData data){
		// Runs before gameData is replaced, because ClearAllItem needs the old grid size to walk
		// the old elements. A null data leaves the panel empty.
		ClearAllItem();
		gameData = data;
		if(gameData == null){
			return;
		}
		// vWallObjects gets one extra column for the right-hand outer edge. bagPoses gets one as
		// well, but only columns 0..col-1 are filled.
		bagPoses = new Vector3[gameData.Level.row,gameData.Level.col + 1];
		elementObjects = new GameObject[gameData.Level.row, gameData.Level.col];
		vWallObjects = new GameObject[gameData.Level.row, gameData.Level.col + 1];
		hWallObjects = new GameObject[gameData.Level.row, gameData.Level.col];
		initView();
	}

	private void initView(){
		int row = gameData.Row;
		int col = gameData.Col;
		int vRow = gameData.VRow;
		int vCol = gameData.VCol;
		int[,] hWalls = gameData.Level.h_wall;
		int[,] vWalls = gameData.Level.v_wall;
		Data.Ele[,] eles = gameData.Level.elements;
		// Walls are created before elements. Horizontal walls use the element grid size; vertical
		// walls use gameData.VRow by VCol.
		InitWall(Wall.DIRECTION_H, hWalls, lineX, lineY, row, col);
		InitWall(Wall.DIRECTION_V, vWalls, lineX, lineY, vRow, vCol);
		InitElement(eles, lineX, lineY, row, col);
	}
	
	/// <summary>
	/// Walks the wall table row by row and creates a wall wherever the id is positive. The x and y
	/// values advance by lineW and lineH per cell, so wall [i,j] is placed at cell (i,j)'s
	/// position.
	/// </summary>
	private void InitWall(int direction, int[,] walls, float startX, float startY, int row, int col){
		int i, j, wallId = 0;
		for(i=0; i<row; i++){
			for(j=0; j<col; j++){
				wallId = walls[i,j];
				if(wallId > 0){
					addWall(wallId, startX, startY, direction, i, j);
				}
				startX += lineW;
			}
			startY += lineH;
			// Each new row starts again from lineX, so the startX argument only affects the first
			// row.
			startX = lineX;
		}
	}
	
	/// <summary>
	/// Records every cell's position in bagPoses, including empty cells, and creates the element
	/// stack for each positive id.
	/// </summary>
	private void InitElement(Data.Ele[,] elements, float startX, float startY, int row, int col){
		GameObject go = null;
		Element element = null;
		Data.Ele ele;
		List<Element> fallEles = new List<Element>();
		for(int i=0; i<row; i++){
			for(int j=0; j<col; j++){
				bagPoses[i, j] = new Vector3(startX, startY, 0);
				ele = elements[i, j];
				if(ele.id > 0){
					go = AddElement(ele, startX, startY, i, j);
					element = go.GetComponent<Element>();
					if(element != null && element.Data.canFall){
						// A falling piece starts DEFAULT_ELE_OFFECT above its cell and is queued
						// with FallManager, with its own ObjIndex as the target.
						element.transform.localPosition = new Vector3(startX, startY + Constants.DEFAULT_ELE_OFFECT);
						fallEles.Add(element);
					}
				}
				startX += lineW;
			}
			startY += lineH;
			startX = lineX;
		}
		// Queued only after the loop, so every cell of the grid is already filled when the first
		// fall is registered.
		for(int i=0;i<fallEles.Count; i++){
			element = fallEles[i];
			FallManager.Instance.AddFallElement(element, element.ObjIndex);
		}
	}
	
	/// <summary>
	/// During guidance, a step the guide does not allow is cancelled instead of starting a bout.
	/// </summary>
	private void DoHandle(){
		if(GuidanceManager.Instance.IsGuidance && !GuidanceManager.Instance.IGuidance.IsCanHandle()){
			CancelHandle();
			return;
		}
		ProcessManager.Instance.BoutStart();
	}
	
	private void CancelHandle(){
		ProcessManager.Instance.CancelHandle();
	}

	/// <summary>
	/// Returns early on negative indices. This is how AddElement keeps lower stack layers, created
	/// with index (-1,-1), out of the grid and unnamed.
	/// </summary>
	private void SetGameObject(GameObject go, string name, int indexX, int indexY, GameObject[,] objects){
		if(go == null || name == null || objects == null || indexX < 0 || indexY < 0){
			return;
		}
		go.name = name + "_" + indexX + "_" + indexY;
		GameObj obj = go.GetComponent<GameObj>();
		obj.ObjIndex[0] = indexX;
		obj.ObjIndex[1] = indexY;
		objects[indexX, indexY] = go;
		obj.addGamePanelOver();
	}
	
	/// <summary>
	/// type selects the target grid. Any value other than the two wall directions creates nothing
	/// and returns null.
	/// </summary>
	private GameObject addWall(int wallId, float x, float y, int type, int indexX, int indexY){
		GameObject[,] walls = null;
		string name = string.Empty;
		if(type == Wall.DIRECTION_V){
			name = "vWall";
			walls = vWallObjects;
		}else if(type == Wall.DIRECTION_H){
			name = "hWall";
			walls = hWallObjects;
		}
		if(walls == null){
			return null;
		}
		GameObject go = ElementFactory.Instance.CreateGo(MTransform, 2, wallId, x, y);
		SetGameObject(go, name, indexX, indexY, walls);
		return go;
	}
	
	private void ClearAllItem(){
		// Each element goes through both GameObj.DestroyGameObject and ClearItem, so onEliminate
		// runs and its grid slot is cleared too.
		if(elementObjects != null && gameData != null){
			int row = gameData.Row;
			int col = gameData.Col;
			for(int i=0; i<row; i++){
				for(int j=0; j<col; j++){
					GameObject go = elementObjects[i, j];
					if(go != null){
						GameObj.DestroyGameObject(go);
					}
					ClearItem(go);
				}
			}
		}
		ClearVariate();
	}
	
	/// <summary>
	/// Resets the board references and the idle timer. pressNum, hintIndex and resetComplete keep
	/// their values.
	/// </summary>
	private void ClearVariate(){
		canLineEles = null;
		bagPoses = null;
		elementObjects = null;
		hWallObjects = null;
		vWallObjects = null;
		gameData = null;
		ObjOver = null;
		freeTime = 0;
		isPress = false;
	}

	/// <summary>
	/// Scans rows from the bottom up, so lower pieces are dropped before the ones above them. In
	/// each row it visits the middle column, then the columns to its right, then the columns to its
	/// left; for col = 7 the order is 3,4,5,6,2,1,0. Each piece that can fall is passed to
	/// DropItem.
	/// </summary>
	public void InitFalledPath(){
		int col = gameData.Col;
		int row = gameData.Row;
		for(int i=row-1; i>-1; i--){
			int dir = 1;
			for(int j=col/2;j>-1;j += dir){
				// Reaching col switches direction, and the loop step then moves to col/2 - 1, so
				// the middle column is visited only once.
				if(j == col){
					j = col/2;
					dir = -1;
				}else{
					GameObject go = ElementObjects[i,j];
					if(go == null){
						continue;
					}
					Element ele = go.GetComponent<Element>();
					if(ele == null){
						continue;
					}
					if(ele.Data == null){
						continue;
					}
					if(ele.Data.canFall){
						DropItem(ele);
					}
				}
			}
		}
	}
	
	//判断当前物体是否可以向下一行掉落
	private bool isHaveByY(Element element, int xIndex, int yIndex){
		// Returns true when column yIndex can refill the target cell from above, in which case the
		// diagonal slide is skipped. Columns outside the grid count as true.
		if(yIndex < 0 || yIndex >= gameData.Col){
			return true;
		}
		int i = xIndex;
		// Scans upward from the target row. A horizontal wall on a cell's top edge blocks supply
		// and gives false, empty cells are passed over, and the first piece found decides: true if
		// it can fall.
		for(; i > -1; i--){
			GameObject go = HWallObjects[i,yIndex];
			if(go != null){
				return false;
			}
			go = elementObjects[i,yIndex];
			if(go == null){
				continue;
			}
			Element ele = go.GetComponent<Element>();
			if(ele.Data.canFall){
				return true;
			}
			
			// A fixed piece blocks the column, with one exception. It does not block when the cell
			// beside the moving element in column yIndex is empty, and the piece just above the
			// moving element can fall and connect into that cell.
			go = GetElementObjects(element.ObjIndex[0] - 1, element.ObjIndex[1]);
			if(go != null){
				ele = go.GetComponent<Element>();
				if(ele.Data.canFall && IsLine(ele.ObjIndex, new int[]{element.ObjIndex[0], yIndex})
					&& GetElementObjects(element.ObjIndex[0],yIndex) == null){
					return true;
				}
			}
			
			return false;
		}
		// Reached only after the loop passes row 0, so a column open to the top with no wall
		// returns true.
		return i == -1;
	}

	/// <summary>
	/// True when the step from startIndex to endIndex is connected and endIndex is empty or holds
	/// something without Element data. A throughable occupant lets the check go on one row lower,
	/// but only while startIndex is above the last two rows. Off-grid steps fail inside IsLine.
	/// </summary>
	private bool IsBottomDrop(int[] startIndex, int[] endIndex){
		GameObject go = GetElementObjects(endIndex[0], endIndex[1]);
		if(go == null && IsLine(startIndex, endIndex)){
			return true;
		}
		if(IsLine(startIndex, endIndex)){
			Element element = go.GetComponent<Element>();
			if(element == null || element.Data == null){
				return true;
			}
			if(element.Data.throughable && startIndex[0] < gameData.Row - 2){
				return IsBottomDrop(endIndex, new int[]{endIndex[0] + 1, endIndex[1]});
			}
		}
		return false;
	}

	//判断底部为空或上层可掉落物体
	private bool IsBottomDrop(Element element){
		int row = gameData.Row;
		int[] startPos = element.ObjIndex;
		int[] beginPos = new int[]{startPos[0] + 1, startPos[1]};
		// Steps down one row at a time; the first blocked step sets where the element stops, and
		// the step past the last row is always blocked. If it is blocked right away, false is
		// returned and DropItem goes on to try sliding.
		for(int i = startPos[0] + 1; i <= row; i++){
			startPos = new int[]{i - 1, startPos[1]};
			beginPos = new int[]{i, startPos[1]};
			if(!IsBottomDrop(startPos, beginPos)){
				// For example, take an element at (2,3) where (3,3) and (4,3) are empty and (5,3)
				// is filled. The step to row 5 fails with startPos (4,3), which differs from the
				// element's index, so it is queued to fall to (4,3) and then tries a slide, right
				// first.
				if(element.ObjIndex[0] == startPos[0] && element.ObjIndex[1] == startPos[1]){
					return false;
				}
				FallManager.Instance.AddFallElement(element, startPos);
				int middle = gameData.Col / 2;
				if(!IsRightDrop(element, middle)){
					IsLeftDrop(element, middle);
				}
				return true;
			}
		}
		return false;
	}
	
	//判断是否可掉落左下角
	private bool IsLeftDrop(Element element, int middle){
		// GetItemRound returns the element itself when the lower-left cell is off the grid, so
		// only an empty in-grid cell passes. The slide is also refused when isHaveByY says that
		// column can refill from above. After queueing, DropItem runs again to continue the fall
		// from there.
		GameObject neighbour = GetItemRound(element, POSITION_LEFTBOTTOM);
		if(neighbour == null){
			int[] startIndex = element.ObjIndex;
			int[] beginPos = new int[]{startIndex[0] + 1, startIndex[1] - 1};
			if(IsLine(startIndex, beginPos)){				
				if(isHaveByY(element, beginPos[0], beginPos[1])){
					return false;
				}
				FallManager.Instance.AddFallElement(element, beginPos);
				DropItem(element);
				return true;
			}
		}
		return false;
	}
	
	//判断是否可掉落右下角
	private bool IsRightDrop(Element element, int middle){
		// Mirror of IsLeftDrop for the lower-right cell; DropItem and IsBottomDrop try this one
		// first.
		GameObject neighbour = GetItemRound(element, POSITION_RIGHTBOTTOM);
		if(neighbour == null){
			int[] startIndex = element.ObjIndex;
			int[] beginPos = new int[]{startIndex[0] + 1, startIndex[1] + 1};
			if(IsLine(startIndex, beginPos)){
				if(isHaveByY(element, beginPos[0], beginPos[1])){
					return false;
				}
				FallManager.Instance.AddFallElement(element, beginPos);
				DropItem(element);
				return true;
			}
		}
		return false;
	}
	
	//获取某物体周围可连线物体
	private List<GameObject> GetCanLineItems(int[] bagIndex){
		// Collects the occupied cells among the eight neighbours: the four sides from
		// GetItemsRound, then the four corners. Walls are not checked here; callers filter the
		// result with IsLine.
		List<GameObject> list = GetItemsRound(bagIndex);
		GameObject neighbour = GetElementObjects(bagIndex[0] - 1, bagIndex[1] - 1);
		if(neighbour != null){
			list.Add(neighbour);
		}
		neighbour = GetElementObjects(bagIndex[0] - 1, bagIndex[1] + 1);
		if(neighbour != null){
			list.Add(neighbour);
		}
		neighbour = GetElementObjects(bagIndex[0] + 1, bagIndex[1] - 1);
		if(neighbour != null){
			list.Add(neighbour);
		}
		neighbour = GetElementObjects(bagIndex[0] + 1, bagIndex[1] + 1);
		if(neighbour != null){
			list.Add(neighbour);
		}
		return list;
	}
	
	/// <summary>
	/// Order is left, right, up, down. Off-grid and empty cells are skipped because
	/// GetElementObjects returns null for them.
	/// </summary>
	private List<GameObject> GetItemsRound(int[] bagIndex){
		List<GameObject> list = new List<GameObject>();
		GameObject neighbour = GetElementObjects(bagIndex[0], bagIndex[1] - 1);
		if(neighbour != null){
			list.Add(neighbour);
		}
		neighbour = GetElementObjects(bagIndex[0], bagIndex[1] + 1);
		if(neighbour != null){
			list.Add(neighbour);
		}
		neighbour = GetElementObjects(bagIndex[0] - 1, bagIndex[1]);
		if(neighbour != null){
			list.Add(neighbour);
		}
		neighbour = GetElementObjects(bagIndex[0] + 1, bagIndex[1]);
		if(neighbour != null){
			list.Add(neighbour);
		}
		return list;
	}
	
	//获取某物体某方向是否存在物体，不存在则返回自己
	private GameObject GetItemRound(GameObj obj, int position){
		// The result has three meanings. It is obj's own GameObject when the direction leaves the
		// grid or the position is unknown, null when the in-grid cell is empty, and otherwise the
		// occupant.
		int row = gameData.Row;
		int col = gameData.Col;
		int[] index = obj.ObjIndex;
		GameObject neighbour = obj.gameObject;
		switch(position){
			case POSITION_TOP : {
				int x = index[0] - 1;
				if(x >-1){
					neighbour = GetElementObjects(x, index[1]);
				}
			}break;
			case POSITION_BOTTOM : {
				int x = index[0] + 1;
				if(x < row){
					neighbour = GetElementObjects(x, index[1]);
				}
			}break;
			case POSITION_LEFT : {
				int y = index[1] -1;
				if(y > -1){
					neighbour = GetElementObjects(index[0], y);
				}
			}break;
			case POSITION_RIGHT : {
				int y = index[1] + 1;
				if(y < col){
					neighbour = GetElementObjects(index[0], y);
				}
			}break;
			case POSITION_LEFTBOTTOM : {
				int y = index[1] - 1;
				int x = index[0] +1;
				if(y > -1 && x < row){
					neighbour = GetElementObjects(x, y);
				}
			}break;
			case POSITION_RIGHTBOTTOM : {
				int y = index[1] + 1;
				int x = index[0] + 1;
				if(y < col && x < row){
					neighbour = GetElementObjects(x, y);
				}
			}break;
			case POSITION_LEFTTOP : {
				int y = index[1] - 1;
				int x = index[0] -1;
				if(y > -1 && x > -1){
					neighbour = GetElementObjects(x, y);
				}
			}break;
			case POSITION_RIGHTTOP : {
				int y = index[1] + 1;
				int x = index[0] - 1;
				if(y < col && x > -1){
					neighbour = GetElementObjects(x, y);
				}
			}break;
		}
		return neighbour;
	}
	
/*******************************************方法*********************************************/	
	/*****************************************************
	 * 根据BagIndex返回GameObject物体位置
	 *****************************************************/
	public Vector3 GetV3ByBagPos(int x, int y){
		int row = gameData.Row;
		int col = gameData.Col;
		// Out-of-range indices give the sentinel (-1,-1,-1) instead of throwing.
		if(x < 0 || x >= row || y < 0 || y >= col){
			return new Vector3(-1, -1, -1);
		}
		return BagPoses[x,y];
	}
	
	public Vector3 GetWorldPos(Vector3 pos){
		return m_transform.TransformPoint(pos);
	}
	
	/************************
	 * 清除物体，如果为空，返回false
	 * *********************/
	public bool ClearItem(GameObject go){
		if(go == null){
			return false;
		}
		// Returns false when go has no GameObj. An Element gets onEliminate, and a Wall is removed
		// from the wall grid of its direction, before the object is destroyed.
		GameObj obj = go.GetComponent<GameObj>();
		if(obj != null){
			if(obj is Element){
				(obj as Element).onEliminate();
				if(obj.ObjIndex != null && obj.ObjIndex[0] != -1 && obj.ObjIndex[1] != -1)
				if(elementObjects[obj.ObjIndex[0], obj.ObjIndex[1]] == go){
					elementObjects[obj.ObjIndex[0], obj.ObjIndex[1]] = null;
				}
			}else if(obj is Wall){
				// Objects whose index holds -1 have no grid slot to clear.
				if(obj.ObjIndex != null && obj.ObjIndex[0] != -1 && obj.ObjIndex[1] != -1)
				{
					int type = (obj as Wall).Data.direction;
					if(type == Wall.DIRECTION_H){
						hWallObjects[obj.ObjIndex[0], obj.ObjIndex[1]] = null;
                    }else{
						vWallObjects[obj.ObjIndex[0], obj.ObjIndex[1]] = null;
                    }
                }
            }
			Destroy(obj.gameObject);
			return true;
        }
		return false;
	}
	
	/************************
	 * 物体掉落
	 ************************/
	public bool DropItem(Element element){
		if(element == null){
			return false;
		}
		// Only children of this panel are handled. A straight fall is tried before any slide, and
		// only pieces with canSlide try the diagonals, right before left.
		if(element.transform.parent != MTransform){
			return false;
		}
		if(IsBottomDrop(element)){
			return true;
		}
		if(element.Data.canSlide){
			int middle = gameData.Col / 2;
			if(IsRightDrop(element, middle)){
				return true;
			}
			if(IsLeftDrop(element, middle)){
				return true;
			}
		}
		return false;
	}
	
	public List<GameObject> GetCanLineItems(GameObj obj){
		return GetCanLineItems(obj.ObjIndex);
    }
    
	/*****************************************************
	 * 获取某一点物体(GameObject)
	 *****************************************************/
	public GameObject GetElementObjects(int x, int y){
		// Can be called before LoadLevel or after clearing: a null gameData gives null, and so do
		// indices outside the grid.
		if(gameData == null){
			return null;
		}
		int row = gameData.Row;
		int col = gameData.Col;
		if(x < 0 || x >= row || y < 0 || y >= col){
			return null;
		}
		return ElementObjects[x, y];
	}
	
	public Element GetElement(int x, int y){
		GameObject go = GetElementObjects(x, y);
		if(go == null){
			return null;
		}
		return go.GetComponent<Element>();
	}
	
	/*****************************************************
	 * 获取某一点横行墙壁
	 *****************************************************/
	public GameObject GetHWallObjects(int x, int y){
		// Unlike GetElementObjects, this needs gameData to be set.
		int row = gameData.Row;
		int col = gameData.Col;
		if(x < 0 || x >= row || y < 0 || y >= col){
			return null;
		}
		return HWallObjects[x, y];
	}
	
	/*****************************************************
	 * 获取某一点纵向墙壁
	 *****************************************************/
	public GameObject GetVWallObjects(int x, int y){
		// Bounds come from the element grid, so the outer right edge column (index col) returns
		// null here.
		int row = gameData.Row;
		int col = gameData.Col;
		if(x < 0 || x >= row || y < 0 || y >= col){
			return null;
		}
		return VWallObjects[x, y];
	}
    
	/*****************************************************
	 * 根据index匹配周围物体
	 *****************************************************/
	public List<GameObject> GetItemsRound(GameObj obj){
		if(obj == null || obj.ObjIndex == null){
			return new List<GameObject>();
		}
		return GetItemsRound(obj.ObjIndex);
	}
	
	/*****************************************************
	 * 获取可连线的坐标集
	 *****************************************************/
	public List<int[]> GetCanLinePos(int[] bagIndex){
		// Lists all eight neighbouring positions with no bounds check. Off-grid entries are
		// rejected later, because GetElement returns null and IsLine returns false for them.
		List<int[]> canIndexs = new List<int[]>();
		canIndexs.Add(new int[]{bagIndex[0], bagIndex[1] - 1});
		canIndexs.Add(new int[]{bagIndex[0], bagIndex[1] + 1});
		canIndexs.Add(new int[]{bagIndex[0]-1, bagIndex[1]});
		canIndexs.Add(new int[]{bagIndex[0]+1, bagIndex[1]});
		canIndexs.Add(new int[]{bagIndex[0]-1, bagIndex[1] - 1});
		canIndexs.Add(new int[]{bagIndex[0]-1, bagIndex[1] + 1});
		canIndexs.Add(new int[]{bagIndex[0]+1, bagIndex[1] - 1});
		canIndexs.Add(new int[]{bagIndex[0]+1, bagIndex[1] + 1});
		return canIndexs;
	}
	
	/// <summary>
	/// Reads the four edges of the cell. These are the left vWall [r,c], the right vWall [r,c+1],
	/// the top hWall [r,c] when r &gt; 0, and the bottom hWall [r+1,c] when that row exists.
	/// </summary>
	public List<GameObject> GetWallsRound(GameObj obj){
		List<GameObject> walls = new List<GameObject>();
		if(obj == null || obj.ObjIndex == null){
			return walls;
		}
		int[] index = obj.ObjIndex;
		GameObject wall = vWallObjects[index[0], index[1]];
		if(wall != null){
			walls.Add(wall);
		}
		wall = vWallObjects[index[0], index[1] + 1];
		if(wall != null){
			walls.Add(wall);
		}
		if(index[0] > 0){
			wall = hWallObjects[index[0], index[1]];
			if(wall != null){
				walls.Add(wall);
			}
		}
		if(index[0] + 1 < hWallObjects.GetLength(0)){
			wall = hWallObjects[index[0] + 1, index[1]];
			if(wall != null){
				walls.Add(wall);
			}
		}
		return walls;
	}
	
	/******************************************
	 * 根据type返回某一点物体，1为物体，2为纵向墙壁，3为横行墙壁
	 * ****************************************/
	public GameObject GetGameObject(int type, int x, int y){
		GameObject element = null;
		if(type == Constants.ELETYPE_ELE){
			element = GetElementObjects(x,y);
		}else if(type == Constants.ELETYPE_VWALL){
			element = GetVWallObjects(x,y);
		}else if(type == Constants.ELETYPE_HWALL){
			element = GetHWallObjects(x,y);
		}
		return element;
	}
	
	/*****************************************************
	 * 添加元素至某一坐标点
	 *****************************************************/
	public GameObject AddElement(Data.Ele ele, float x, float y, int indexX, int indexY){
		if(ele == null){
			return null;
		}
		GameObject moreElement = null;
		// Lower layers from ele.next are built first with index (-1,-1), so they are neither named
		// nor stored in the grid. For a chain A→B→C, C is created, then B over C, then A over B,
		// and only A enters elementObjects.
		if(ele.next != null){
			moreElement = AddElement(ele.next, x, y, -1, -1);
		}
		GameObject go = ElementFactory.Instance.CreateGo(MTransform, Constants.ELETYPE_ELE, ele.id, x, y);
		SetGameObject(go, "ele", indexX, indexY, elementObjects);
		if(moreElement != null){
			go.GetComponent<GameObj>().BottomObj = moreElement.GetComponent<GameObj>();
		}
		return go;
	}
	
	/// <summary>
	/// Clears the slot at (xIndex, yIndex).
	/// </summary>
	public void SetGameObject(int xIndex, int yIndex){
		SetGameObject(xIndex, yIndex, null);
	}
	
	/// <summary>
	/// Places obj in a slot but does not clear obj's previous slot, so a caller moving a piece must
	/// clear or overwrite that slot itself. A piece not under this panel is reparented first, and
	/// its sprite is told of the new parent. The position is left unchanged; the int[] overload
	/// also snaps it to the cell.
	/// </summary>
	public void SetGameObject(int xIndex, int yIndex, GameObj obj){
		if(elementObjects == null){
			return;
		}
		if(obj == null){
			elementObjects[xIndex, yIndex] = null;
			return;
		}
		if(obj.transform.parent != MTransform){
			obj.transform.parent = MTransform;
			obj.UISprite.ParentHasChanged();
		}
		
		obj.DepthReset();
		elementObjects[xIndex, yIndex] = obj.gameObject;
		obj.ObjIndex[0] = xIndex;
		obj.ObjIndex[1] = yIndex;
		obj.gameObject.name = "ele_" + xIndex + "_" + yIndex;
		obj.BoxColliderEnabled(true);
		obj.addGamePanelOver();
	}
	
	public void SetGameObject(int[] index, GameObj obj){
		SetGameObject(index[0], index[1], obj);
		obj.transform.localPosition = BagPoses[index[0], index[1]];
	}

	public bool ConvertElement(Element ele1, Element ele2){
		return ConvertElement(ele1, ele2, false);
	}

	/// <summary>
	/// Swaps the cells of two elements. With isTween, the grid slots swap at once and each
	/// transform moves for 0.2 s with EaseOutQuart, after which ConvertTweenComplete snaps it onto
	/// the exact cell position. Without isTween, both pieces jump.
	/// </summary>
	public bool ConvertElement(Element ele1, Element ele2, bool isTween){
		if(ele1 ==null || ele2 == null){
			return false;
		}
		if(ele1.ObjIndex == null || ele2.ObjIndex == null || ele1.ObjIndex[0] == -1 || ele2.ObjIndex[0] == -1){
			return false;
		}
		if(isTween){
			// Both indices are copied first, because SetGameObject overwrites ObjIndex in place.
			int[] index2 = new int[]{ele2.ObjIndex[0], ele2.ObjIndex[1]};
			int[] index1 = new int[]{ele1.ObjIndex[0], ele1.ObjIndex[1]};
			SetGameObject(index2[0], index2[1], ele1);
			SetGameObject(index1[0], index1[1], ele2);
			TweenParms parms = new TweenParms().Prop("localPosition", GetV3ByBagPos(index2[0], index2[1]));
			parms.Ease(EaseType.EaseOutQuart).OnComplete(ConvertTweenComplete, new object[]{ele1, index2});
			HOTween.To(ele1.transform, 0.2f, parms);
			
			parms = new TweenParms().Prop("localPosition", GetV3ByBagPos(index1[0], index1[1]));
			parms.Ease(EaseType.EaseOutQuart).OnComplete(ConvertTweenComplete, new object[]{ele2, index1});
			HOTween.To(ele2.transform, 0.2f, parms);
		}else{
			// ele2's index is saved before SetGameObject writes ele1's cell into it. ele1.ObjIndex
			// is still intact for the first call, because that call only changes ele2.
			int[] index2 = new int[]{ele2.ObjIndex[0], ele2.ObjIndex[1]};
			SetGameObject(ele1.ObjIndex ,ele2);
			SetGameObject(index2,ele1);
		}
		return true;
	}
	
	private void ConvertTweenComplete(TweenEvent e){
		Element element = (e.parms as object[])[0] as Element;
		int[] index = (e.parms as object[])[1] as int[];
		element.transform.localPosition = GetV3ByBagPos(index[0], index[1]);
	}
	
	/// <summary>
	/// True when the two pieces are the same or at most one row and one column apart, so all eight
	/// neighbours count. Walls are ignored.
	/// </summary>
	public bool IsRound(GameObj obj1, GameObj obj2){
		if(obj1 == null || obj2 == null){
			return false;
		}
		if(obj1 == obj2){
			return true;
		}
		int[] index1 = obj1.ObjIndex;
		int[] index2 = obj2.ObjIndex;
		int xLen = Mathf.Abs(index1[0] - index2[0]);
		int yLen = Mathf.Abs(index1[1] - index2[1]);
		if(xLen > 1 || yLen > 1){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// True when two cells can connect: the same cell, or neighbours with no wall between them. Any
	/// off-grid cell fails. Side neighbours check the single wall on the shared edge, stored at the
	/// larger index; diagonals check the four edges that meet at the shared corner.
	/// </summary>
	public bool IsLine(int[] bagIndex1, int[] bagIndex2){
		if(bagIndex1[0] < 0 || bagIndex1[0] >= gameData.Row || bagIndex1[1] < 0 || bagIndex1[1] >= gameData.Col ||
			bagIndex2[0] < 0 || bagIndex2[0] >= gameData.Row || bagIndex2[1] < 0 || bagIndex2[1] >= gameData.Col ){
			return false;
		}
		if(bagIndex1[0] == bagIndex2[0] && bagIndex1[1] == bagIndex2[1]){
			return true;
		}
		////////////////////////垂直相左右//////////////////////////
		if(bagIndex1[0] == bagIndex2[0] && bagIndex1[1] == bagIndex2[1] - 1){
			return VWallObjects[bagIndex2[0], bagIndex2[1]] == null;
		}
		if(bagIndex1[0] == bagIndex2[0] && bagIndex1[1] == bagIndex2[1] + 1){
			return VWallObjects[bagIndex1[0], bagIndex1[1]] == null;
		}
		///////////////////////水平相上下////////////////////////
		if(bagIndex1[1] == bagIndex2[1] && bagIndex1[0] == bagIndex2[0] - 1){
			return hWallObjects[bagIndex2[0], bagIndex2[1]] == null;
		}
		if(bagIndex1[1] == bagIndex2[1] && bagIndex1[0] == bagIndex2[0] + 1){
			return hWallObjects[bagIndex1[0], bagIndex1[1]] == null;
		}
		/////////////////////////斜上下坐右/////////////////////////
		if(bagIndex1[0] == bagIndex2[0] - 1 && bagIndex1[1] == bagIndex2[1] - 1){
			GameObject v1 = vWallObjects[bagIndex1[0], bagIndex1[1]+1];
			GameObject v2 = vWallObjects[bagIndex1[0]+1, bagIndex1[1]+1];
			GameObject h1 = hWallObjects[bagIndex1[0]+1, bagIndex1[1]];
			GameObject h2 = hWallObjects[bagIndex1[0]+1, bagIndex1[1]+1];
			if(v1 != null && v2 != null){
				return false;
			}
			if(h1 != null && h2 != null){
				return false;
			}
			if(v1 != null && h1 != null){
				return false;
			}
			if(v2 != null && h2 != null){
				return false;
			}
			return true;
		}
		/////////////////////////斜上下坐右/////////////////////////
		if(bagIndex1[0] == bagIndex2[0] - 1 && bagIndex1[1] == bagIndex2[1] + 1){
			GameObject v1 = vWallObjects[bagIndex1[0], bagIndex1[1]];
			GameObject v2 = vWallObjects[bagIndex1[0]+1, bagIndex1[1]];
			GameObject h1 = hWallObjects[bagIndex1[0]+1, bagIndex1[1]-1];
			GameObject h2 = hWallObjects[bagIndex1[0]+1, bagIndex1[1]];
			if(v1 != null && v2 != null){
				return false;
			}
			if(h1 != null && h2 != null){
				return false;
			}
			if(v1 != null && h2 != null){
				return false;
			}
			if(v2 != null && h1 != null){
				return false;
			}
			return true;
		}
		/////////////////////////斜上下坐右/////////////////////////
		if(bagIndex1[0] == bagIndex2[0] + 1 && bagIndex1[1] == bagIndex2[1] - 1){
			GameObject v1 = vWallObjects[bagIndex1[0]-1, bagIndex1[1]+1];
			GameObject v2 = vWallObjects[bagIndex1[0], bagIndex1[1]+1];
			GameObject h1 = hWallObjects[bagIndex1[0], bagIndex1[1]];
			GameObject h2 = hWallObjects[bagIndex1[0], bagIndex1[1]+1];
			if(v1 != null && v2 != null){
				return false;
			}
			if(h1 != null && h2 != null){
				return false;
			}
			if(v1 != null && h2 != null){
				return false;
			}
			if(v2 != null && h1 != null){
				return false;
			}
			return true;
		}
		/////////////////////////斜上下坐右/////////////////////////
		if(bagIndex1[0] == bagIndex2[0] + 1 && bagIndex1[1] == bagIndex2[1] + 1){
			GameObject v1 = vWallObjects[bagIndex1[0]-1, bagIndex1[1]];
			GameObject v2 = vWallObjects[bagIndex1[0], bagIndex1[1]];
			GameObject h1 = hWallObjects[bagIndex1[0], bagIndex1[1]-1];
			GameObject h2 = hWallObjects[bagIndex1[0], bagIndex1[1]];
			if(v1 != null && v2 != null){
				return false;
			}
			if(h1 != null && h2 != null){
				return false;
			}
			if(v1 != null && h1 != null){
				return false;
			}
			if(v2 != null && h2 != null){
				return false;
			}
			return true;
		}
		
		// Positions more than one cell apart pass every test above and return true.
		return true;
	}
	
	/// <summary>
	/// Compares the pieces' stored indices, so both pieces need a current ObjIndex.
	/// </summary>
	public bool IsLine(GameObj obj1, GameObj obj2){
		if(obj1 == null || obj2 == null){
			return false;
		}
		if(obj1 == obj2){
			return true;
		}
		int[] index1 = obj1.ObjIndex;
		int[] index2 = obj2.ObjIndex;
		return IsLine(index1, index2);
	}
	
	/// <summary>
	/// Copies the list into a new array, so later changes to the list do not alter the hint.
	/// </summary>
	public void SetCanLineEles(List<Element> list){
		int len = list.Count;
		canLineEles = new Element[len];
		for(int i=0;i<len;i++){
			canLineEles[i] = list[i];
		}
	}
	
	/// <summary>
	/// Stores the callback only when a reset move actually started, which is the only case where
	/// onGameResetComplete will run it.
	/// </summary>
	public bool updateResetView(ProcessManager.VoidDelegate resetComplete){
		bool isReset = updateResetView();
		if(isReset){
			this.resetComplete = resetComplete;
		}
		return isReset;
	}
	
	/// <summary>
	/// Looks for a ready line. While searching, it fills indexs with candidate cell triples that
	/// ResetView uses if no line exists. Returns true only when a reset move started; when a line
	/// is found, the hint timer restarts from HandleTime.
	/// </summary>
	public bool updateResetView(){
		List<int[][]> indexs = new List<int[][]>();
		canLineEles = IsHaveLine(indexs);
		if(canLineEles == null){
			return ResetView(indexs);
		}else{
			freeTime = Time.time + HandleTime;
			hintIndex = 0;
		}
		return false;
	}
	
	/// <summary>
	/// Shuffles all movable pieces. onShuffleComplete then checks again for a line, and
	/// reshuffles with a guaranteed triple if none is found.
	/// </summary>
	public void ResetView(){
		MoveElement.onGameReset += onShuffleComplete;
		List<Element> eles = new List<Element>();
		List<MoveElement> list = new List<MoveElement>();
		SetOtherMoveList(eles, list);
		MoveElement.MoveNum = list.Count;
		for(int i=0;i<MoveElement.MoveNum;i++){
			list[i].StartMove();
		}
		// Nothing to move: no reset event comes, so the board is checked again now.
		if(MoveElement.MoveNum == 0){
			onShuffleComplete();
		}
	}
	
	/// <summary>
	/// Picks three movable pieces of one colour and a random triple of connected cells, then moves
	/// the pieces onto those cells. If either cannot be found, GameState is set to STATE_FAIL and
	/// nothing moves.
	/// </summary>
	private bool ResetView(List<int[][]> indexs){
		//没有可连线的情况
		if(indexs.Count == 0){
			return false;
		}
		//获取相同颜色的物品列表
		List<Element> objs = getSameColorList();
		// getSameColor returns the first colour to reach three pieces, or null if no colour has
		// three.
		List<Element> colorEles = getSameColor(objs);
		if(colorEles == null){
			Debug.Log("no same color element...");
			GameControler.Instance.GameState = GameControler.STATE_FAIL;
			return false;
		}
		// One candidate triple of connected cells is picked at random.
		int[][] lineIndexs = getLineIndex(indexs);
		if(lineIndexs == null){
			Debug.Log("no can line element...");
			GameControler.Instance.GameState = GameControler.STATE_FAIL;
			return false;			
		}
		return StartResetView(colorEles, lineIndexs);
	}
	
	/// <summary>
	/// Plays the stored hint pieces one by one every hintOff (0.4 s). After the last one it waits
	/// HintRepeatTime (3 s) before playing them again; with no hint it only moves the timer
	/// HandleTime (10 s) ahead.
	/// </summary>
	private void StartHint(){
		if(canLineEles == null){
			freeTime = Time.time + HandleTime;
			hintIndex = 0;
			return;
		}
		// hintIndex reaching the array length marks the end of one pass over the hint pieces.
		if(hintIndex == canLineEles.Length){
			freeTime = Time.time + HintRepeatTime;
			hintIndex = 0;
			return;
		}
		canLineEles[hintIndex++].PlayAnimator();
		freeTime = Time.time + hintOff;
	}
	
	private void onGameResetComplete(){
		// Unsubscribes itself first so it runs once per reset, then restarts the idle timer before
		// the callback.
		MoveElement.onGameReset -= onGameResetComplete;
		freeTime = Time.time + HandleTime;
		hintIndex = 0;
		if(resetComplete != null){
			resetComplete();
		}
	}
	
	private void onShuffleComplete(){
		// Unsubscribes first so later resets do not run it again; the check that follows may start
		// the arranging reset.
		MoveElement.onGameReset -= onShuffleComplete;
		updateResetView();
	}
	
	private bool StartResetView(List<Element> colorEles, int[][] lineIndexs){
		int count = colorEles.Count;
		if(count == 0){
			return false;
		}
		MoveElement.onGameReset += onGameResetComplete;
		// The three pieces become the hint before they move. If no move can be built, the handler
		// is removed again and false is returned.
		SetCanLineEles(colorEles);
		List<MoveElement> moveList = getMoveElements(colorEles, lineIndexs);
		count = moveList.Count;
		if(count == 0){
			// No reset event comes for an empty move list.
			MoveElement.onGameReset -= onGameResetComplete;
			return false;
		}
		Debug.Log("resetView....");
		MoveElement.MoveNum = count;
		for(int i=0;i<count;i++){
			moveList[i].StartMove();
		}
		return true;
	}
	
	/// <summary>
	/// The first pass keeps colour pieces already standing on one of the triple's cells and
	/// reserves that slot. The second pass sends each other colour piece to the next free slot and
	/// moves that slot's occupant, if any, to the colour piece's old cell. Every other movable
	/// piece is then shuffled by SetOtherMoveList. For a triple A,B,C with one colour piece on B,
	/// slot 1 is reserved, the next piece goes to A and the last to C.
	/// </summary>
	private List<MoveElement> getMoveElements(List<Element> colorEles, int[][] lineIndexs){
		List<MoveElement> list = new List<MoveElement>();
		List<Element> eles = new List<Element>(); //已变化过位置的对象
		List<int> indexs = new List<int>();
		int[] startIndex,endIndex;
		Element ele1, ele2;
		int len = colorEles.Count;
		//第一轮已固定过位置的对象
		for(int i=0;i<len;i++){
			ele1 = colorEles[i];					//位置
			startIndex = ele1.ObjIndex;
			int index = getStartPos(startIndex, lineIndexs);
			if(index != -1){
				indexs.Add(index);
				eles.Add(ele1);
			}
		}
		
		//第二轮已固定过位置的对象及未固定位置的对象
		for(int i=0;i<len;i++){
			ele1 = colorEles[i];								//位置
			if(eles.Contains(ele1)){
				continue;
			}
			eles.Add(ele1);
			startIndex = ele1.ObjIndex;
			endIndex = getFreePos(lineIndexs, indexs);
			if(endIndex == null){
				continue;
			}
			// SetMoveElement may refuse the move; the piece then stays where it is, but its slot
			// has still been taken.
			SetMoveElement(list, ele1, endIndex[0], endIndex[1]);
			ele2 = GetElement(endIndex[0], endIndex[1]);
			if(ele2 != null){
				SetMoveElement(list, ele2, startIndex[0], startIndex[1]);
				eles.Add(ele2);
			}
		}
		SetOtherMoveList(eles, list);
		return list;
	}
	
	/// <summary>
	/// Moves every movable piece not in elementList to another such piece's cell. Two pieces are
	/// swapped; more are reordered, split into halves and paired. For an odd count, the spare piece
	/// joins the second half at a random index below middle, and the last pair becomes a three-way
	/// rotation, so every piece moves. With 5 pieces: list1 [a,b], list2 [c,e,d]; a swaps with c, b
	/// goes to d's cell, e to b's cell, and d to e's cell.
	/// </summary>
	private void SetOtherMoveList(List<Element> elementList, List<MoveElement> moveList){
		List<Element> eles = new List<Element>();
		int row = gameData.Row;
		int col = gameData.Col;
		Element ele, ele1, ele2;
		for(int i = 0; i < row; i ++){
			for(int j = 0; j < col; j ++){
				ele = GetElement(i, j);
				if(elementList.Contains(ele)){
					continue;
				}
				if(ele == null || ele.Data == null || !ele.Data.canResetMove){
					continue;
				}
				eles.Add(ele);
			}
		}
		if(eles.Count < 2){
			return;
		}
		if(eles.Count == 2){
			ele1 = eles[0];
			ele2 = eles[1];
			SetMoveElement(moveList, ele1, ele2.ObjIndex[0], ele2.ObjIndex[1]);
			SetMoveElement(moveList, ele2, ele1.ObjIndex[0], ele1.ObjIndex[1]);
			return;
		}
		eles = eles.ToRandomSort();
		int middle = eles.Count / 2;
		List<Element> list1 = eles.GetRange(0, middle);
		// GetRange(middle, middle) leaves out the last piece when the count is odd; the next line
		// adds it back in.
		List<Element> list2 = eles.GetRange(middle, middle);
		if(eles.Count % 2 > 0){
			list2.Insert(Random.Range(0, middle), eles[eles.Count - 1]);
		}
		for(int i=0;i<middle - 1;i++){
			ele1 = list1[i];
			ele2 = list2[i];
			SetMoveElement(moveList, ele1, ele2.ObjIndex[0], ele2.ObjIndex[1]);
			SetMoveElement(moveList, ele2, ele1.ObjIndex[0], ele1.ObjIndex[1]);
		}
		if(eles.Count % 2 > 0){
			ele1 = list1[middle - 1];
			ele2 = list2[middle - 1];
			Element ele3 = list2[middle];
			SetMoveElement(moveList, ele1, ele3.ObjIndex[0], ele3.ObjIndex[1]);
			SetMoveElement(moveList, ele2, ele1.ObjIndex[0], ele1.ObjIndex[1]);
			SetMoveElement(moveList, ele3, ele2.ObjIndex[0], ele2.ObjIndex[1]);
		}else{
			ele1 = list1[middle - 1];
			ele2 = list2[middle - 1];
			SetMoveElement(moveList, ele1, ele2.ObjIndex[0], ele2.ObjIndex[1]);
			SetMoveElement(moveList, ele2, ele1.ObjIndex[0], ele1.ObjIndex[1]);
		}
	}
	
	//是否为起始坐标点号
	private int getStartPos(int[] startIndex, int[][] lineIndexs){
		// Returns the slot of lineIndexs that equals startIndex, or -1 when there is none.
		for(int i=0, len = lineIndexs.Length; i < len; i++){
			int[] index = lineIndexs[i];
			if(startIndex[0] == index[0] && startIndex[1] == index[1]){
				return i;
			}
		}
		return -1;
	}
	
	//找到可用的坐标点
	private int[] getFreePos(int[][] lineIndexs, List<int> indexs){
		// Marks the returned slot as taken in indexs, so each slot is handed out once; returns
		// null when every slot is used.
		for(int i=0, len = lineIndexs.Length; i < len; i++){
			if(!indexs.Contains(i)){
				indexs.Add(i);
				return lineIndexs[i];
			}
		}
		return null;
	}
	
	//获取相同颜色物品坐标
	private List<Element> getSameColorList(){
		// Only movable pieces with a colour above 0 are listed.
		List<Element> list = new List<Element>();
		int row = gameData.Row;
		int col = gameData.Col;
		for(int i=0;i<row;i++){
			for(int j=0;j<col;j++){
				GameObject go = elementObjects[i, j];
				if(go == null){
					continue;
				}
				Element element = go.GetComponent<Element>();
				if(element == null || element.Data == null || !element.Data.canResetMove){
					continue;
				}
				if(element.GetColor() > 0){
					list.Add(element);
				}
			}
		}
		return list;
	}
	
	/**
	 * 从已有可用颜色物品中随机选取
	 * */ 
	private List<Element> getSameColor(List<Element> objs){
		// Pieces are bucketed by colour in the order ToRandomSort gives. The first bucket to reach
		// 3 is returned, and null is returned when no colour has three.
		objs = objs.ToRandomSort();
		Dictionary<int, List<Element>> colorDic = new Dictionary<int, List<Element>>();
		for(int i=0,len = objs.Count; i < len; i++){
			Element element = objs[i];
			int color = element.GetColor();
			if(color < 1){
				continue;
			}
			List<Element> list;
			if(colorDic.ContainsKey(color)){
				list = colorDic[color];
			}else{
				list = new List<Element>();
				colorDic.Add(color, list);
			}
			list.Add(element);
			if(list.Count == 3){
				//返回成功连线三个物品
				return list;
			}
		}
		return null;
	}
	
	private int[][] getLineIndex(List<int[][]> indexs){
		if(indexs.Count == 0){
			return null;
		}
		// Random.Range with int arguments excludes the upper bound, so the result is always a
		// valid index into indexs.
		int index = Random.Range(0, indexs.Count);
		return indexs[index];
	}
	
	private void SetMoveElement(List<MoveElement> moveList, Element ele, int endX, int endY){
		// Adds a move only when ele can be reset-moved, the target holds no fixed piece, and ele
		// has no move yet, so the first move given to a piece wins.
		if(ele == null || ele.Data == null || !ele.Data.canResetMove){
			return;
		}
		Element other = GetElement(endX, endY);
		if(other != null && !other.Data.canResetMove){
			return;
		}
		for(int i=0,len = moveList.Count; i < len; i++){
			if(moveList[i].Contains(ele)){
				return;
			}
		}
		moveList.Add(new MoveElement(ele, new int[]{endX, endY}));
	}
	
	private Element[] IsHaveLine(List<int[][]> indexs){
		// Scans cells row by row and returns the first line found. Each piece checked without a
		// line adds its candidate triples to indexs.
		if(gameData == null){
			return null;
		}
		List<string> filterList = new List<string>();
		int row = gameData.Row;
		int col = gameData.Col;
		for(int i=0; i<row; i++){
			for(int j=0; j<col; j++){
				Element ele = GetElement(i, j);
				if(ele == null){
					continue;
				}
				Element[] line = IsHaveLine(ele, indexs, filterList);
				if(line != null){
					return line;
				}
			}
		}
		return null;
	}
	
	private Element[] IsHaveLine(Element ele, List<int[][]> indexs, List<string> filterList){
		// Convertor-type pieces and colourless pieces never start a line. A connected neighbour of
		// the same colour is then extended by a piece next to it. If the neighbour is a convertor,
		// any convertible piece will do and gives a two-piece hint; otherwise a third piece of the
		// same colour gives a three-piece hint.
		if(ele.ObjType() == ElementConvertor.TYPE){
			return null;
		}
		if(ele.GetColor() <= 0){
			return null;
		}
		List<GameObject> list = GetCanLineItems(ele);
		int len = list.Count;
		for(int i=0;i<len;i++){
			Element neighbour = list[i].GetComponent<Element>();
			if(neighbour != null && neighbour.GetColor() == ele.GetColor() && IsLine(ele, neighbour)){
				List<GameObject> olist = GetCanLineItems(neighbour);
				//金属块只需相邻的可转换物体
				if(neighbour.Data.type == ElementConvertor.TYPE){
					for(int j=0;j < olist.Count; j++){
						Element item = olist[j].GetComponent<Element>();
						if(item != null && item != ele && item.Data.canBeConvert && IsLine(item, neighbour)){
							return new Element[]{ele, neighbour};
						}
					}
				}else{
					for(int j=0;j < olist.Count; j++){
						Element item = olist[j].GetComponent<Element>();
						if(item != null && item != ele && item.GetColor() == neighbour.GetColor() && IsLine(item, neighbour)){
							return new Element[]{ele, neighbour, item};
						}
					}
				}
			}
		}
		// Reached only when this piece starts no line; its candidates are recorded for a later
		// arranging reset.
		SetCanLinePos(ele.ObjIndex, indexs);
		
		return null;
	}
	
	private void SetCanLinePos(int[] pos, List<int[][]> indexs){
		// Adds every path pos→p1→p2 of connected cells that are empty or movable, with p2 never
		// back at pos. Eight first steps times seven second steps gives at most 56 triples per
		// start, and the same path can be added again from other starts.
		Element element = GetElement(pos[0], pos[1]);
		if(element != null && !element.Data.canResetMove){
			return;
		}
		List<int[]> pos1 = null;
		List<int[]> pos2 = null;
		int[] p1 = null;
		int[] p2 = null;
		int count1 = 0, count2 = 0;
		//获取起始点周围点坐标集
		pos1 = GetCanLinePos(pos);
		count1 = pos1.Count;
		for(int i=0; i<count1; i++){
			p1 = pos1[i];
			element = GetElement(p1[0], p1[1]);
			if(element != null && !element.Data.canResetMove){
				continue;
			}
			if(!IsCanLinePos(pos, p1)){
				continue;
			}
			pos2 = GetCanLinePos(p1);
			count2 = pos2.Count;
			for(int j=0;j<count2;j++){
				p2 = pos2[j];
				if(p2[0] == pos[0] && p2[1] == pos[1]){
					continue;
				}
				element = GetElement(p2[0], p2[1]);
				if(element != null && !element.Data.canResetMove){
					continue;
				}
				if(!IsCanLinePos(p1, p2)){
					continue;
				}
				indexs.Add(new int[][]{pos, p1, p2});
			}
		}
	}
	
	private bool IsCanLinePos(int[] pos1, int[] pos2){
		// Rejects a target that holds a fixed piece, then requires a wall-free connection. The
		// source cell is checked by the caller.
		Element ele = GetElement(pos2[0], pos2[1]);
		if(ele != null && ele.Data != null && !ele.Data.canResetMove){
			return false;
		}
		return IsLine(pos1, pos2);
	}
}
