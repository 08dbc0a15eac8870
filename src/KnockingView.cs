/*
 * Shows a single pulsing "attack ×N" label that grows with the current chain's line count and any
 * item multiplier. UpdateKnockingView is the entry point. It destroys the label when there is
 * neither a tier above zero nor an item bonus, and otherwise creates it on first use and
 * re-initialises it. init picks the label text, the colour and a scale range from a BombParam
 * tier. Update then swings the scale back and forth inside that range every frame.
 */
using Data;
using UnityEngine;


public class KnockingView : MonoBehaviour
{
	/// <summary>
	/// Shared instance. After DestroyKnockingView takes effect, Unity's == reports it as null, so
	/// the next UpdateKnockingView builds a fresh one.
	/// </summary>
	private static KnockingView kView;
	
	
	private UILabel m_label;
	/// <summary>
	/// Tier index currently applied. It is 0 before the first init, so the first real tier always
	/// passes the equality check in init.
	/// </summary>
	private int index;	//最上层的索引
	
	public Vector2 m_knockingPos;
	public float[] m_scaleMultiple;
	public float[] m_tweenSpeed;
	
	private float startScale = 1;
	private float tweenScale = 1;
	private float tweenParam = 1;
	private float direction = 1;

	public static void UpdateKnockingView()
	{
		int lineCount = LineManager.Instance.LineCount;
		BombParam bombParam = BombParam.GetBombParam(lineCount);
		//只要连线数小于3，且没有道具给刺激
		if(BombParam.ItemBombParam == 1 && bombParam.Index == 0)	
		{
			DestroyKnockingView();
			return;
		}

		// init runs right after Instantiate, which is before the new object's Start. So m_label is
		// already set when Start re-applies the position and scale.
		if(kView == null)
		{
			GameObject go = Instantiate(ResourceManager.KnockingRes) as GameObject;
			go.name = "tips_"+bombParam.Param*BombParam.ItemBombParam;
			go.transform.localScale = new Vector3(1,1);
			kView = go.GetComponent<KnockingView>();
		}
		kView.init(bombParam);
	}
	
	public static void DestroyKnockingView()
	{
		if(kView != null)
			Destroy(kView.gameObject);
	}
	
	
	// Use this for initialization
	void Start ()
	{
		// 设置分数特效的位置
		if(m_label != null)
		{
			m_label.transform.localPosition = new Vector3(m_knockingPos.x,m_knockingPos.y);
			m_label.transform.localScale = new Vector3(tweenScale,tweenScale);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_label == null)
		{
			return ;
		}
		m_label.transform.localScale = new Vector3(tweenScale,tweenScale);
		// Example: startScale 1, tweenParam 1.2 and speed 0.5 give about 0.008 per frame at 60
		// fps, so each half swing takes about 24 frames. The bounds are checked after stepping, so
		// the scale can slightly overshoot them for one frame.
		tweenScale +=  Time.deltaTime*m_tweenSpeed[index-1]*direction;
		if(tweenScale > tweenParam)
		{
			direction = -1;
		}else if(tweenScale < startScale)
		{
			direction = 1;
		}
	}
	
	
	
	private void init(BombParam bp)
	{
		if(m_label == null)
		{
			m_label = GetComponent<UILabel>();
			m_label.transform.localPosition = new Vector3(m_knockingPos.x,m_knockingPos.y);
		}
		float lineParam = bp.Param;
		// The tier is looked up again using the multiplied value, so the colour and scale follow
		// the combined multiplier. Example: Param 2 with ItemBombParam 2 shows "攻击X4" and uses the
		// tier for 4.
		bp = BombParam.GetBombParam(bp.Param*BombParam.ItemBombParam);
		m_label.text = "攻击X"+lineParam*BombParam.ItemBombParam;

		float[] colors = bp.TextColor;
		m_label.gradientBottom = new Color(colors[0],colors[1],colors[2]);

		// If the tier is unchanged, the running pulse is left alone instead of snapping back to
		// startScale on every update.
		if(bp.Index == index)
		{
			return ;
		}
		
		index = bp.Index;
		// m_scaleMultiple needs at least Index+1 entries. The tier's range runs from the previous
		// tier's scale up to its own. Example: [1, 1.1, 1.3] with Index 2 pulses between 1.1 and
		// 1.3.
		startScale = m_scaleMultiple[bp.Index-1];
		tweenParam = m_scaleMultiple[bp.Index];
		tweenScale = startScale;	
	}
}
