/*
 * Floating tip. ShowTipsView creates the prefab and picks its sprites from the enum value. The
 * message then slides from its start x to the center, waits StopTime, and slides on to the
 * mirrored x. After that an alpha tween fades it out, and TweenAlphaDone destroys the tip.
 */
using UnityEngine;

/// <summary>
/// 飘字提示框
/// </summary>
public class TipsView : MonoBehaviour 
{
	private const float StartSpeed = 10;
	private const float Accelerated = 6;
	private const float StopTime = 0.5f;

	public UISprite m_bg;
	public UISprite m_tips;
	public TweenAlpha m_tweenAlpha;

	private float m_tipsX;
	private float m_tipsY;

	private float currSpeed = StartSpeed;
	private Vector3 endV3;
	private bool isTween;
	private TipsType tipsType;

	public static void ShowTipsView(TipsType tipsType)
	{
		GameObject go = Instantiate(ResourceManager.TipsRes) as GameObject;
		go.name = "tips_" + tipsType;
		go.transform.localScale = new Vector3(1, 1, 1);
		TipsView tipsView = go.GetComponent<TipsView>();
		tipsView.TipsType = tipsType;
	}

	public TipsType TipsType
	{
		get{ return tipsType; }
		set
		{
			tipsType = value;
			// The sprites are named by the enum's integer value; for example, 2 gives "tipsBg_2"
			// and "tipsMsg_2".
			m_bg.spriteName = "tipsBg_" + (int)tipsType;
			m_tips.spriteName = "tipsMsg_" + (int)tipsType;
		}
	}

	void Start () 
	{
		m_tipsX = m_tips.transform.localPosition.x;
		m_tipsY = m_tips.transform.localPosition.y;
		endV3 = new Vector3(0, m_tipsY);
		isTween = true;
	}

	void Update () 
	{
		if(!isTween)
		{
			return;
		}

		if(m_tips.transform.localPosition.x == endV3.x)
		{
			endTween();
			return;
		}

		m_bg.alpha -= 1 * Time.deltaTime;
		// The step is in local units per frame and grows by Accelerated each frame (10, 16, 22,
		// ...). It is not scaled by deltaTime, so the speed depends on frame rate.
		m_tips.transform.localPosition = Vector3.MoveTowards(m_tips.transform.localPosition, endV3, currSpeed);
		currSpeed += Accelerated;
	}

	private void secondTween()
	{
		currSpeed = StartSpeed;
		endV3 = new Vector3(-m_tipsX, m_tipsY);
		isTween = true;
	}

	private void endTween()
	{
		isTween = false;

		// An end x of 0 means the first leg to the center has finished.
		if(endV3.x == 0)
		{
			Invoke("secondTween", StopTime);
		}
		else
		{
			m_tweenAlpha.from = 1;
			m_tweenAlpha.to = 0;
			m_tweenAlpha.PlayForward();
		}
	}

	public void TweenAlphaDone()
	{
		// The object is destroyed only after the fade-out tween, the one whose target is 0.
		if(m_tweenAlpha.to == 0)
		{
			Destroy(this.gameObject);
		}
	}
}
