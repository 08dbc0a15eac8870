/*
 * Snaps an NGUI scroll view so that the active child of this object nearest the panel's center
 * slides into the center with a spring. The nearest child is judged against where the list will be
 * once its leftover drag momentum runs out. Start hooks the scroll view's drag-finished callback
 * and recenters once. Each recenter picks a child and hands it to the private centerOn, which
 * starts a SpringPanel and reports the chosen object through onCenter.
 */
using UnityEngine;

public class BFScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	/// <summary>
	/// Strength handed to SpringPanel.Begin for the snap motion.
	/// </summary>
	public float springStrength = 8.0f;
	public SpringPanel.OnFinished onFinished;
	public delegate void OnCenterEvent(GameObject centerObject);
	public OnCenterEvent onCenter;
	/// <summary>
	/// Last object chosen by centerOn, or null when centering had no target; this is what onCenter
	/// receives.
	/// </summary>
	private GameObject centerObject;
	
	void Start()
	{
		scrollView.onDragFinished += OnDragFinished;
		recenter();
	}
	void Update()
	{
	}
	void OnDragFinished()
	{
		// Disabling this component stops drags from snapping without unsubscribing the handler.
		if (enabled) recenter();
	}
	
	void OnValidate()
	{
	}
	/// <summary>
	/// Recenter the draggable list on the center-most child.
	/// </summary>
	
	public void recenter()
	{
		Transform mTrans = transform;
		
		// With no children there is nothing to center on, and onCenter is not raised.
		if (mTrans.childCount == 0)
		{
			return;
		}
		
		// Figure out the clipping range
		Vector3[] corners = scrollView.panel.worldCorners;
		// corners[0] and corners[2] are opposite corners of the panel's clip area, so their
		// midpoint is the panel's world-space center.
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		// Momentum is dampened to estimate how far the list will still travel. The predicted
		// center is shifted against that offset, scaled by 0.01, so the pick matches where the
		// list will stop rather than where it is now.
		Vector3 velocity = scrollView.currentMomentum * scrollView.momentumAmount;
		Vector3 offset = NGUIMath.SpringDampen (ref velocity, 9.0f, 2.0f);		
		Vector3 predictPanelPos = panelCenter - offset * 0.01f;
		// Determine the most centered object
		float best = float.MaxValue;
		Transform mBest = null;
		
		for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
		{
			// Inactive children are skipped; squared distance is enough to compare, so no square
			// root is taken.
			Transform t = mTrans.GetChild(i);if(!t.gameObject.activeInHierarchy) continue;
			float delta = Vector3.SqrMagnitude(t.position - predictPanelPos);
			
			if (delta < best)
			{
				best = delta;
				mBest = t;
			}
		}
		// If every child is inactive, mBest stays null and centerOn reports null through onCenter.
		centerOn(mBest, panelCenter);
	}

	/// <summary>
	/// Public entry for centering on any transform; when the scroll view or its panel is missing it
	/// does nothing, not even raising onCenter.
	/// </summary>
	public void centerOn(Transform target)
	{
        if (scrollView != null && scrollView.panel != null)
        {
            Vector3[] corners = scrollView.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

            centerOn(target, panelCenter);
        }
	}

	private void centerOn(Transform target, Vector3 panelCenter)
	{
        if (target != null && scrollView != null && scrollView.panel != null)
        {
			Transform panelTrans = scrollView.panel.cachedTransform;
			centerObject = target.gameObject;
			// Both points are converted into the panel's local space so their difference can be
			// subtracted directly from the panel's localPosition.
			Vector3 targetLocalPos = panelTrans.InverseTransformPoint(target.position);
			Vector3 panelLocalCenter = panelTrans.InverseTransformPoint(panelCenter);
			
			// Figure out the difference between the chosen child and the panel's center in local coordinates
			Vector3 offset = targetLocalPos - panelLocalCenter;		
			// Axes the scroll view cannot move along are zeroed so the spring never pulls the
			// panel off a locked axis; z is always dropped.
			if (!scrollView.canMoveHorizontally)
			{
				offset.x = 0f;
			}
			if (!scrollView.canMoveVertically)
			{
				offset.y = 0f;
			}
			offset.z = 0f;
			

			// The panel moves by the negated offset: a child 50 units right of center gives a
			// target 50 units left, which brings the child to the center. onFinished is reattached
			// on each call.
			SpringPanel.Begin(scrollView.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		}
		else
		{
			centerObject = null;
		}
		// onCenter fires at once, before the spring finishes, and also fires with null when there
		// was no target.
		if (onCenter != null)
		{
			onCenter(centerObject);
		}
	}
}
