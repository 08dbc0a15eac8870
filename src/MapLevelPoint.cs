/*
 * Places one level point on the map and draws its number and earned stars. CreateMapLevelPoint
 * decides whether the point is shown and picks an open or closed prefab from the star requirement.
 * It then instantiates the prefab under the given parent and hands it its id, position and level
 * row through init. When Unity later calls Start, the map service's current stars and playable
 * level are drawn. showStartPanel and PlayEffect serve later taps and star rewards.
 */
using UnityEngine;
using Data;

public class MapLevelPoint : MonoBehaviour {
	public Sprite m_star1;
	public Sprite m_star2;
	public Texture2D m_texture2d;
	public SpriteRenderer[] m_stars;


	private int m_pointId;//地图关卡点ID
	private Vector3 m_position;//关卡点位置
	private bool m_isUnlock;//是否解锁
	private LevelParam m_levelParam;

	public static MapLevelPoint CreateMapLevelPoint(int pointId, Transform point, Transform pointParent)
	{
        bool isShow = MapControler.isShowAllPoint;
        if (!isShow)
        {
            // A point is shown when all points are shown or it is no further than the player's map
            // progress. With mapPoint 12, point 12 shows and point 13 does not.
            isShow = pointId <= Account.player.mapPoint;
        }

        // A hidden point is still built when the gate view is on; otherwise the caller gets null
        // and must check for it.
        if (!isShow && !MapControler.instance.isShowGate)
        {
            return null;
        }
		
		//解锁条件：总星数够
		LevelParam lp = LevelParamData.get(pointId);
		bool isUnlockStarcount = Account.player.starTotal >= lp.starCount;
		int maxStar = GameService.Instance.MapService.getPointMaxStar(pointId);
		Object p = GetPointObj(isUnlockStarcount, maxStar);		
		GameObject go = (GameObject)Instantiate(p);
		go.name = "point_" + pointId;
		go.transform.parent = pointParent;
		go.transform.position = point.position;
		MapLevelPoint mlp = go.GetComponent<MapLevelPoint>();
		// init runs here, before the Start that Unity calls later, so initView already sees the
		// point id.
		mlp.init(pointId, point.position, isUnlockStarcount, lp);
		return mlp;
	}

	/// <summary>
	/// An unlocked point with a one-star maximum gets point_open1, and one with any other maximum
	/// gets point_open2; locked points use the closed pair the same way.
	/// </summary>
	private static Object GetPointObj(bool isUnlock, int maxStar)
	{
		Object p = null;
		if (isUnlock)
		{
			if (maxStar == 1)
			{
				p = MapControler.instance.point_open1;
			}
			else
			{
				p = MapControler.instance.point_open2;
			}
		}
		else
		{
			if (maxStar == 1)
			{
				p = MapControler.instance.point_close1;
			}
			else
			{
				p = MapControler.instance.point_close2;
			}
		}
		return p;
	}

	public int PointId
	{
		get { return m_pointId; }
	}

	public Vector3 Position
	{
		get { return m_position; }
	}

	public bool IsUnlock
	{
		get { return m_isUnlock; }
	}

	// Use this for initialization
	void Start () {
        initView();
    }

	private void init(int pointId, Vector3 position, bool isUnlock, LevelParam lp)
	{
		m_pointId = pointId;
		m_position = position;
		m_isUnlock = isUnlock;
		m_levelParam = lp;
	}

	//显示关卡点上面的星星和编号
	void initView()
	{
        int star = GameService.Instance.MapService.getPointStar(PointId);
        Data.Level pointLevel = GameService.Instance.MapService.getPointPlayableLevelByCurrentStar(PointId, star);//获得关卡数

        if (pointLevel == null)
        {
            gameObject.SetActive(false);//不显示 
            return;
        }

        int levelNum = 0;
        // A level name may be plain digits or carry the 关卡 prefix, which is cut off before
        // parsing, so 关卡12 and 12 both give 12. Any other text makes int.Parse throw.
        if (pointLevel.name.IndexOf("关卡") == -1)
        {
            levelNum = int.Parse(pointLevel.name);
        }
        else
        {
            levelNum = int.Parse(pointLevel.name.Substring("关卡".Length, pointLevel.name.Length - "关卡".Length));     
        }
        
		createFText(levelNum);

		for(int i = 0; i < m_stars.Length; i++)
		{
			// Stars below the earned count use m_star1 and the rest use m_star2. With 2 earned and
			// three renderers, the first two get m_star1.
			if (i < star) 
			{
				m_stars[i].sprite = m_star1;
			}
			else 
			{
				m_stars[i].sprite = m_star2;
			}
		}
	}

	FText createFText(int num)
	{
		if (m_star1 == null)
		{
			return null;	
		}
		
		Object json = Resources.Load("json/gate_num");
		// A new factory is built for every point from the gate_num resource text and m_texture2d,
		// and the number is made as a child of this object.
		FTextFactory ftextFactory = new FTextFactory( m_texture2d, json.ToString() );
		FText fnum = ftextFactory.createFTextObjectByInt(num, false, gameObject);
		fnum.name = "lblPoint";
		fnum.transform.localPosition = new Vector3(0,0.17f,0.145f);
		fnum.transform.Rotate(new Vector3(90, 180));
		return fnum;
	}

	//显示游戏开始页面
	public void showStartPanel()
	{
		if (m_isUnlock) UIControler.instance.showStartPanel(m_pointId);
		else
		{
			int total = Account.player.starTotal;
			int needStarTotal = m_levelParam.starCount;
			// For a locked point, the hint shows needed, owned and missing stars; needing 30 with
			// 22 owned shows 8 missing.
			int lackStar = needStarTotal - total;
			
			UIHintView.Instance.Show("累计获得" + needStarTotal + "颗星星解锁该关卡，你目前已获得" + total + "颗，还需要" + lackStar + "颗~");
        }
	}
	
	//播出落下来的星星动画
	public void PlayEffect(ProcessManager.VoidDelegate playDone)
	{
        //闪一下星星
        int star = GameService.Instance.MapService.getPointStar(PointId);
        // Takes the renderer of the newest earned star, so star must be between 1 and the renderer
        // count or the index is out of range.
        SpriteRenderer sr = m_stars[star - 1];
        sr.sprite = m_star2;
        Vector3 pos = sr.transform.position;
        // Converted from the map camera to the UI camera so the effect on the top panel sits over
        // the star.
        pos = pos.GetNGUIPosByWorldPos(MapControler.instance.mapCamera.realCamera, UIMainPanel.instance.uiCamera);
        GameEffectMap ge = GameEffectMap.ShowEffect(UITopPanel.instance.transform, pos, "1", delegate() {
			sr.sprite = m_star1;
            // The follow-up effect gets 0.9 for a single-star point or the second star, and 0.7
            // otherwise.
            float time = 0.7f;
            if (m_stars.Length == 1)
            {
                time = 0.9f;
            }
            else if (star == 2)
            {
                time = 0.9f;
            }
			GameEffectXing.Instance.PlayEffect(time, pos, playDone);
        });
        // The flash is scaled 14 for a single-star point, 12 for the second star and 10 otherwise,
        // the same cases as the timing above.
        if (m_stars.Length == 1)
        {
            ge.LocalScale(new Vector3(14, 14));
        }
        else if (star == 2)
        {
            ge.LocalScale(new Vector3(12, 12));
        }
        else
        {
            ge.LocalScale(new Vector3(10, 10));
        }
    }
	
}
