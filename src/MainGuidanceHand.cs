/**
 * MainGuidanceHand 主线引导小手
 * 放置于需要引导的界面
 * 
 */
using UnityEngine;

public class MainGuidanceHand : MonoBehaviour
{
	/** 小手直接向左 */
	public const int DIRECTION_LEFT = 0;
	/** 小手直接向右 */
	public const int DIRECTION_RIGHT = 1;
	/** 小手中间偏移距离 */
	private const float offX = 30f;

	/** 位置移动 */
	public TweenPosition m_tweenPosition;
	/** 小手显示 */
	public UISprite m_handle;
	
	void Start ()
	{

	}
	
	void Update ()
	{
		
	}

	/// <summary>
	/// Rotates the hand -90° for DIRECTION_LEFT and 90° otherwise, moves it to from and shifts it
	/// by posOff in local units. The tween then runs 30 units along +x for left and -x otherwise.
	/// Example: local x 100 with posOff.x 77, pointing left, tweens from 177 to 207.
	/// </summary>
	public void FromTo (int direction, Vector3 from, Vector2 posOff)
	{
		float ox = offX;

		m_handle.transform.localRotation = new Quaternion(0f, 0f,0f, 0f);
		
		if (direction == DIRECTION_LEFT) {
			m_handle.transform.Rotate(new Vector3(0f, 0f, -90f));
			ox = offX * 1;
		} else {
			m_handle.transform.Rotate(new Vector3(0f, 0f, 90f));
			ox = offX * -1;
		}

		m_handle.transform.position = from;
		Vector3 ft = m_handle.transform.localPosition;
		ft = new Vector3 (ft.x + posOff.x, ft.y + posOff.y, ft.z);
		m_handle.transform.localPosition = ft; 
		
		m_tweenPosition.from = ft;
		m_tweenPosition.to = new Vector3(ft.x+ox, ft.y, ft.z);

		SetActive (true);
	}

	/// <summary>
	/// The tween is enabled and disabled together with the object.
	/// </summary>
	public void SetActive (bool isActive)
	{
		gameObject.SetActive (isActive);
		m_tweenPosition.enabled = isActive;
	}
}
