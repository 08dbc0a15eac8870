/*
 * Draws an animated connector between two elements. CreateLine builds a frame animation under the
 * game panel and calls init. init then stretches the sprite along its local Y axis to cover the
 * gap between the two elements' colliders, rotates it to face from one element to the other, and
 * centres it at their midpoint. PointToAngle converts the direction between two points into a
 * heading in degrees using a four-quadrant arctangent. It then subtracts 90 to account for the
 * sprite's length lying along Y. Destroy and SetActive act on the whole line object.
 */
using UnityEngine;

public class LineView : MonoBehaviour
{
	private Transform m_transform;
	private UISprite mySprite;
	
	public static LineView CreateLine(Element start, Element end)
	{
		FrameData fd = FrameData.GetFrameData("LineFrame", 20, "line_", 0.025f, true);
		FrameAnimation f = FrameAnimation.CreateFA(fd,GameControler.Instance.gamePanel.MTransform);
		f.name = "line-"+start.name+"-"+end.name;
		LineView lv = f.GetComponent<LineView>();
		lv.init(start, end);
		return lv;
	}
	
	void OnDestroy()
	{
		m_transform = null;
		mySprite = null;
	}
	
    private void init(Element start,Element end)
    {
    	m_transform = transform;
    	mySprite = m_transform.GetComponent<UISprite>();
    	// The element depth must stay above this value so the line draws beneath the elements.
    	mySprite.depth = GameObj.GO_DEPTH_LINE;//设置连线显示在元素下方
    	
    	float distance = PointToDistance(start.transform.localPosition,end.transform.localPosition);
    	float startSize = start.MBoxCollider == null ? 0 : start.MBoxCollider.size.x;
    	float endSize = end.MBoxCollider == null ? 0 : end.MBoxCollider.size.x;
    	float useSize = startSize < endSize ? startSize : endSize;
		// Length trimmed by the smaller collider width so the line doesn't overlap the element
		// centres. The result is expressed in sprite widths, plus 0.2. Example: distance 100,
		// collider widths 60 and 80, sprite width 20 gives (100 - 60) / 20 + 0.2 = 2.2.
		float scaleA = (distance - useSize) / mySprite.localSize.x+0.2f;
		m_transform.localScale = new Vector3(1, scaleA, 1);
		// The arguments are passed end-first, so the heading points from the end element back to
		// the start element. The line is centred at the midpoint, so this only flips it by 180
		// degrees.
		float angle = PointToAngle(end.transform.localPosition, start.transform.localPosition);
		m_transform.Rotate(0, 0, angle);
		float x = start.transform.localPosition.x;
		float y = start.transform.localPosition.y;
		float x1 = end.transform.localPosition.x;
		float y1 = end.transform.localPosition.y;
		// x - (x - x1) / 2 equals (x + x1) / 2, the midpoint of the two elements.
		m_transform.localPosition = new Vector3(x - (x - x1) / 2, y - (y - y1) / 2);

    }
    
    /*
     * 删除（销毁）本对象
     */
    public void Destroy()
    {
    	Destroy(this.gameObject);
    }
    
    public void SetActive(bool isActive)
    {
    	this.gameObject.SetActive(isActive);
    }
    
    /// <summary>
    /// Uses only x and y, so any depth difference in z is ignored.
    /// </summary>
    private float PointToDistance(Vector3 startPoint,Vector3 endPoint)
    {
		float x = Mathf.Abs(startPoint.x - endPoint.x);
		float y = Mathf.Abs(startPoint.y - endPoint.y);
		float dis = Mathf.Sqrt(x * x + y * y);
		return dis;
    }
    
	//根据始末点坐标计算偏移角
	private float PointToAngle(Vector3 startPoint, Vector3 endPoint)
	{
    	return PointToAngle(startPoint, endPoint, 1);
	}
      
	/// <summary>
	/// Returns degrees in the range 0 to 360 measured from +X, before the final -90. Atan only
	/// covers -90 to 90, so the quadrant branches add 180 or 360. Example: start (0,0) to end
	/// (-10,10) gives Atan(-1) = -45, plus 180, which is 135, then -90, which is 45. AEccentricity
	/// scales the slope before the Atan.
	/// </summary>
	private float PointToAngle(Vector3 startPoint, Vector3 endPoint,float AEccentricity)
	{
		float angle = 0.0f;
		//当X相等时，始终为90或270度     
		if(endPoint.x == startPoint.x)
		{  
			if(endPoint.y > startPoint.y)
			{
				angle=90 * Mathf.Deg2Rad;
			}else{
				angle=270 * Mathf.Deg2Rad;
			}
		}
		else if(endPoint.y == startPoint.y)
		{
			//当Y相等时，始终为0和180度
			if(endPoint.x > startPoint.x)
			{
				angle=0;
			}else{
				angle=180 * Mathf.Deg2Rad;
			}
		}
		else
		{
			//X、Y都不相等时 得Arctan值
			float tan=Mathf.Atan((startPoint.y - endPoint.y) / (startPoint.x - endPoint.x) * AEccentricity);
			//变换象限
			if(endPoint.x<startPoint.x && endPoint.y>startPoint.y)
			{
				angle=tan+180 * Mathf.Deg2Rad;
			}
			else if(endPoint.x<startPoint.x && endPoint.y<startPoint.y)
			{
				angle=tan+180 * Mathf.Deg2Rad;
			}
			else if(endPoint.x>startPoint.x && endPoint.y<startPoint.y)
			{
				angle=tan+360 * Mathf.Deg2Rad;
			}
			else
			{
				angle=tan;
			}
		}
		angle*=Mathf.Rad2Deg;
		// Aligns the result with a sprite whose length runs along local Y rather than X.
		angle-=90;
		return angle; 
	}
}
