/*
 * Base component for a board piece. It holds the piece's data, has the subclass turn that data
 * into a sprite name in resPath, and draws it with a UISprite, switching between two atlases when
 * the name is missing from the current one. Selection shows the same name with an "_h" suffix. A
 * piece can carry a BottomObj beneath it: onClear puts that lower piece back into this piece's
 * board cell, while Destroy destroys it together with this one. Subclasses supply the type, the
 * effect id and the reactions to being swept or bombed.
 */
using UnityEngine;

/// <summary>
/// 游戏物体
/// </summary>
public abstract class GameObj : MonoBehaviour 
{
	/// <summary>
	/// Sprite depths: DepthReset gives sprites from m_atlas1 GO_DEPTH_TOP and sprites from any
	/// other atlas GO_DEPTH_BOTTOM.
	/// </summary>
	public const int GO_DEPTH_LINE  = 1;
	public const int GO_DEPTH_BOTTOM= 2;
	public const int GO_DEPTH_TOP   = 3;

	public UIAtlas		m_atlas1;
	public UIAtlas		m_atlas2;
	public BoxCollider	MBoxCollider;

	protected string 	resPath;
	/// <summary>
	/// Row and column on the board, passed to the game panel as ObjIndex[0] and ObjIndex[1];
	/// onClear and Destroy set it to null.
	/// </summary>
	private int[]		objIndex = new int[]{ -1, -1};	//所在列阵中的索引位置
	protected object 	data;

	protected bool      isSelect;					//是否被选中
	protected GameEffect gameEffect;				//物体特效

	private GameObj bottomObj;
	public GameObj BottomObj
	{
		get{ return bottomObj; }
		// Setting a lower piece turns off that piece's collider so that only the top piece takes
		// input. Assigning null does not touch the previous lower piece.
		set
		{
			bottomObj = value;

			if (bottomObj != null) 
			{
				bottomObj.BoxColliderEnabled(false);
			}
		}
	}

	public bool IsSelect
	{
		get{ return isSelect; }
	}

	public string ResPath
	{
		get{ return resPath; }
	}

	/// <summary>
	/// Removes this item from the panel, moves the lower piece into this piece's cell and redraws
	/// it, then resets the state. SetGameObject must run while objIndex still holds the cell, which
	/// is why the fields are cleared last.
	/// </summary>
	public	virtual	 void onClear(){
		GameControler.Instance.gamePanel.ClearItem (gameObject);

		if (BottomObj != null) 
		{
			GameControler.Instance.gamePanel.SetGameObject(ObjIndex[0], ObjIndex[1], BottomObj);
			// Redraws the lower piece under its own resource name, which also resets its depth.
			BottomObj.SetSprite(BottomObj.ResPath);
			BottomObj 	= null;
		}

		data 		= null;
		resPath 	= null;
		objIndex 	= null;
		isSelect	= false;
		isLockConvertor = false;
		BoxColliderEnabled (false);
	}

	private UISprite _uiSprite;
	public virtual UISprite UISprite{
		get{ 
			// The UISprite is looked up once, on first access, and then cached.
			if(_uiSprite == null){
				_uiSprite = GetComponent<UISprite>();
			}
			return _uiSprite; 
		}
	}
	public int Depth{
		get{ return UISprite.depth; }
		set{ 
			UISprite.depth = value; 
			// Any component on this GameObject with an OnDepthChange method is told about the
			// change; DontRequireReceiver allows there to be none.
			SendMessage("OnDepthChange", SendMessageOptions.DontRequireReceiver);
		}
	}
	public void DepthReset(){
		// The two atlases are matched by name, not by reference.
		if(this.UISprite.atlas.name == this.m_atlas1.name) {
			this.Depth = GameObj.GO_DEPTH_TOP;
		}else {
			this.Depth = GameObj.GO_DEPTH_BOTTOM;
		}
	}
	
	public	int[] ObjIndex
	{
		get{ return objIndex; }
	}
	


	private bool isLockConvertor = false;

	public bool IsLockConvertor
	{
		get{ return isLockConvertor; }
		set{ isLockConvertor = value; }
	}

	public abstract	bool CanBeDetonate();
	public abstract bool CanBeBomb();
	public abstract	string EffectId();
	public abstract void onBeSweeped();
	public abstract void onBeBombed();
	public object GetData()
	{
		return data;
	}

	public float x
	{
		get{ return transform.localPosition.x; }		
	}

	public float y
	{
		get{ return transform.localPosition.y; }
	}

	public virtual GameObject GetGameObject()
	{
		return gameObject;
	}
		
	protected abstract void setResPath();

	/// <summary>
	/// If the name is not found in the current atlas, the sprite moves to the other of the two
	/// atlases and the name is assigned again so it is looked up there. The second lookup is not
	/// checked.
	/// </summary>
	public virtual void SetSprite(string spriteName)
	{		
		UISprite.spriteName = spriteName;
		UISpriteData atlasSprite = UISprite.GetAtlasSprite ();
		
		if (atlasSprite == null) 
		{
			if(UISprite.atlas.name == m_atlas1.name){
				UISprite.atlas = m_atlas2;
			}else {
				UISprite.atlas = m_atlas1;
			}
			UISprite.spriteName = spriteName;
		}
		DepthReset();
		// After a sprite change, a selected piece is shown with its highlight again: the selection
		// is dropped first, as HoverObj returns early when already selected.
		if(IsSelect){
			isSelect = false;
			HoverObj();
		}
	}

	/// <summary>
	/// setResPath has to fill resPath from the new data before SetSprite reads ResPath.
	/// </summary>
	public virtual void SetData(object obj)
	{
		data = obj;
		setResPath();
		SetSprite(ResPath);
	}

	public abstract int ObjType();

	/// <summary>
	/// Leaves the piece unchanged when the factory has no entry for this id and type. SetData
	/// already calls SetSprite, so the sprite is set twice.
	/// </summary>
	protected virtual void convertEle(int id, int type)
	{
		DataType dataType = ElementFactory.Instance.getDataById(id, type);
		
		if(dataType == null)
		{
			return;
		}

		SetData(dataType.data);
		SetSprite(ResPath);
	}
	
	protected void convertEle(int id, int type, bool isLock)
	{
		convertEle(id, type);
		// The lock flag is set after the conversion, and it is set even when convertEle returned
		// early.
		isLockConvertor = isLock;
	}
	
	public virtual	void HoverObj()
	{
		if(isSelect){
			return;
		}

		// For example, ResPath "red" is drawn as "red_h", with the same atlas fallback as any
		// other name.
		SetSprite(ResPath + "_h");
		isSelect = true;
	}

	public virtual void OutObj()
	{
		if(!isSelect){
			return;
		}

		isSelect = false;
		SetSprite(ResPath);
	}

	/// <summary>
	/// Unlike onClear, this destroys the lower piece recursively instead of putting it back on the
	/// board.
	/// </summary>
	protected virtual void Destroy()
	{
		GameControler.Instance.gamePanel.ClearItem (gameObject);

		if(BottomObj != null)
		{
			BottomObj.Destroy();
			BottomObj = null;
		}

		data 		= null;
		resPath 	= null;
		objIndex 	= null;
		isSelect	= false;
		isLockConvertor = false;
		BoxColliderEnabled (false);
	}

	/// <summary>
	///  是否被激活
	/// </summary>
	public void BoxColliderEnabled(bool enabled)
	{
		if (MBoxCollider != null) 
		{
			MBoxCollider.enabled = enabled;
		}
	}

	public virtual void addGamePanelOver()
	{

	}

	/// <summary>
	/// A GameObj is taken down through its own Destroy so that its board cleanup runs; any other
	/// GameObject goes to Object.Destroy.
	/// </summary>
	public static void DestroyGameObject(GameObject gameObject)
	{
		if (gameObject == null) 
		{
			return;
		}

		GameObj gameObj = gameObject.GetComponent<GameObj> ();
		
		if (gameObj != null) 
		{
			gameObj.Destroy();
		}
		else 
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 显示摧毁特效
	/// </summary>
	protected void ShowDestroyEffect()
	{
		// A null effect id means the piece has no destroy effect.
		string effectId = EffectId ();

		if (effectId == null) 
		{
			return;
		}

		Vector3 vector3 = GameControler.Instance.gamePanel.GetV3ByBagPos (ObjIndex[0], ObjIndex[1]);

		// A position of (-1, -1, -1) from the panel is treated as "no position", and no effect is
		// shown.
		if (vector3.x == -1f && vector3.y == -1f && vector3.z == -1f) 
		{
			return;
		}
		
		vector3 = GameControler.Instance.gamePanel.GetWorldPos (vector3);

		// Effects listed in loopEffects are kept in gameEffect; other effects are started and not
		// tracked.
		if (GameEffect.loopEffects.indexOf (effectId) == -1) 
		{
			GameEffect.ShowEffect (vector3, effectId);	
		} 
		else 
		{
			gameEffect = GameEffect.ShowEffect (vector3, effectId, true);
		}
	}
}
