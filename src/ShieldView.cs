/*
 * Lazily created singleton shield that follows the mouse while IsShow is true. It pulses between
 * scale 1 and 1.2 at 0.3 per second, so each half swing takes about 0.67 s. IsShow also activates
 * or deactivates the object.
 */
using UnityEngine;

public class ShieldView : MonoBehaviour
{
	private static ShieldView instance;
	private const float tweenParam = 1.2f;
	private const float tweenSpeed = 0.3f;
	
	Transform m_transform;
	
	private bool isShow;
	private float direction = 1;
	
	private float tweenScale = 1;
	
	private ShieldView()
	{
	}
	
	public static ShieldView Instance
	{
		get
		{
			// Created on first access, and again whenever the previous instance has been
			// destroyed, because Unity's == then reports it as null.
			if(instance == null)
			{
				instance = CreateShield();
			}
			return instance;
		}
	}
	
	private static ShieldView CreateShield()
	{
		GameObject go = Instantiate(ResourceManager.Shield) as GameObject;
		return go.GetComponent<ShieldView>();
	}
	
	
	public bool IsShow
	{
		get { return isShow; }
		set
		{
			isShow = value;
			gameObject.SetActive(value);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		m_transform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!isShow)
			return;
		Vector3 pos = Input.mousePosition;
		// Converts the screen position through the NGUI camera, so the shield sits under the
		// cursor in UI space.
		pos = UICamera.mainCamera.ScreenToWorldPoint(pos);//pos 鼠标相对于屏幕时的坐标
		m_transform.position = pos;
		
		m_transform.localScale = new Vector3(tweenScale,tweenScale,tweenScale);
		tweenScale += Time.deltaTime*tweenSpeed*direction;
		if(tweenScale > tweenParam)
		{
			direction = -1;
		}else if(tweenScale < 1)
		{
			direction = 1;
		}
	}
}
