using UnityEngine;

public class UIPetScrollView : MonoBehaviour
{
	public delegate void OnCenterEvent(GameObject centerObject);

	public float springStrength = 8f;
	
	public UIPanel panel;
	public UIScrollView scrollView;

	private GameObject centerObject = null;
	public SpringPanel.OnFinished onFinished;
	public OnCenterEvent onCenter = null;

	void Start () {
		// Without this, a drag keeps sliding and never snaps to a page.
		scrollView.onDragFinished += OnDragFinished;//如果没添加拖拽完的回调，效果是一个劲拖着走。
		recenter();
	}
	
	void Update () { 
	
	}

	void OnDragFinished()
	{
		if (enabled)
		{
			recenter();
		}
	}

	void OnValidate ()
	{
	}

	/// <summary>
	/// Figure out which child is closest to the center and snap to it.
	/// </summary>
	public void recenter ()
	{
		Transform t = this.transform;

		// Nothing to snap to when there are no children.
		if (t.childCount == 0) {
			return;
		}

		// Visible scroll view bounds
		Vector3[] corners = scrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
	
		// Now we must figure out which child is closest to the center
		// The picking point is shifted by the damped momentum, so a fling picks the child in the
		// direction of travel rather than the one under the center.
		Vector3 momentum = scrollView.currentMomentum * scrollView.momentumAmount;
		Vector3 constraint = NGUIMath.SpringDampen(ref momentum, 9f, 2f);
		Vector3 pickingPoint = panelCenter - constraint*0.01f;
		
		// Next we must determine which child is the closest to the panel's center
		float min = float.MaxValue;
		Transform closest = null;
		
		for (int i = 0, c = t.childCount; i < c; ++i)
		{
			Transform trans = t.GetChild(i);
			// Hidden pages are never chosen.
			if(!trans.gameObject.activeInHierarchy) {
				continue;
			}
			
			float sqrDist = Vector3.SqrMagnitude(trans.position - pickingPoint);
			if (sqrDist < min) {
				min = sqrDist;
				closest = trans;
			}
		}
		
		// Center the panel on the child
		centerOn(closest, panelCenter);
	}

	/// <summary>
	/// 对待选择的对象进行过渡
	/// </summary>
	/// <param name="target">Target.</param>
	public void centerOn(Transform target)
	{
		if (scrollView != null && scrollView.panel != null)
		{
			Vector3[] corners = scrollView.panel.worldCorners;
			Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
			centerOn(target, panelCenter);
		}
	}

	/// <summary>
	/// 设置过渡
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="panelCenter">Panel center.</param>
	private void centerOn (Transform target, Vector3 panelCenter)
	{
		// With no target or panel, onCenter still fires but receives null.
		if (target != null && scrollView != null && scrollView.panel != null)
		{
			Transform panelTrans = scrollView.panel.cachedTransform;
			centerObject = target.gameObject;
			
			// Figure out the difference between the chosen child and the panel's center in local coordinates
			Vector3 localTargetPos = panelTrans.InverseTransformPoint(target.position);
			Vector3 localCenterPos = panelTrans.InverseTransformPoint(panelCenter);
			Vector3 offset = localTargetPos - localCenterPos;
			
			// Offset shouldn't occur if blocked
			if (!scrollView.canMoveHorizontally) offset.x = 0f;
			if (!scrollView.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			
			// Spring the panel to this calculated position
			SpringPanel sp = SpringPanel.Begin(scrollView.panel.cachedGameObject,
				panelTrans.localPosition - offset, springStrength);
			// Only the last SpringPanel's finish fires onFinished.
			sp.onFinished = onFinished;
		}
		else 
		{
			centerObject = null;
		}
		if(onCenter != null) {
			onCenter(centerObject);
		}
	}
}
