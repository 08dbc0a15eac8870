/*
 * Fades a mask sprite in to maxAlpha and out to invisible, then deactivates it. Clicks are
 * forwarded to onMaskClick. direction drives the fade: 1 fades in, -1 fades out, 0 is idle. The
 * alpha moves by 1.5 per second, so a fade to 0.7 takes about 0.47 s.
 */
using UnityEngine;

public class MaskBgPanel : MonoBehaviour
{
	//鼠标单击事件
    public event ProcessManager.VoidDelegate onMaskClick;

	
	public MaskType m_maskType;
	private UISprite m_sprite;
	
	private int direction;
	private float maxAlpha = 0.7f;

	// Use this for initialization
	void Start () {
		m_sprite = GetComponent<UISprite>();

	}
	
	void  OnClick()
	{
		if(onMaskClick != null)
		{
			onMaskClick();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(direction == 0)
		{
			return;
		}
		
		if(m_sprite == null)
		{
			return ;
		}
		// When the fade-out passes below zero, alpha is reset to 1 before deactivating. The next
		// activation therefore starts fully opaque unless ShowMask resets it to 0.
		if(m_sprite.alpha < 0 && direction < 0) 
		{
			direction = 0;
			m_sprite.alpha = 1;//重置数据
			gameObject.SetActive(false);
		}else
		{
			if(m_sprite.alpha > maxAlpha && direction > 0)
			{
				direction = 0;
				m_sprite.alpha = maxAlpha;
			}else
			{
				m_sprite.alpha = m_sprite.alpha + Time.deltaTime*1.5f*direction;
			}
		}
	}
	
	public void ShowMask(float maxAlpha)
	{
		// Before Start has cached the sprite, showing or hiding only toggles the object, without
		// any fade or new maxAlpha.
		if(m_sprite == null)
		{
			gameObject.SetActive(true);
			return ;
		}
		this.maxAlpha = maxAlpha;
		gameObject.SetActive(true);
		m_sprite.alpha = 0;
		direction = 1;
	}
	
	public void hideMask()
	{
		if(m_sprite == null)
		{
			gameObject.SetActive(false);
			return ;
		}
		direction = -1;
	}
}
