/*
 * Displays one goal whose count label is swapped for a done sprite once the count reaches zero.
 * UpdateGoal clamps negatives to zero and writes the label. In the tweening form, it pulses the
 * label's scale to 1.5 and back whenever the count is still above zero, replacing any pulse
 * already running.
 */
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class GoalItem2 : MonoBehaviour
{
	public UISprite m_uiSprite;
	public UILabel m_uiLabel;
	public UISprite m_doneSprite;

	private Goal goal;

	public Goal Goal
	{
		get
		{
			return goal;
		}
	}

    // Use this for initialization
	private void Start()
    {

    }
	
	public void init(Goal goal)
    {
		this.goal = goal;
		this.name = "goal_" + goal.id;

        m_uiSprite.spriteName = "" + goal.id;
        m_uiLabel.text = "" + goal.num;

		updateState(goal.num);
	}

	/// <summary>
	/// Both branches write the same label and state; isTween only decides whether the scale pulse
	/// may run.
	/// </summary>
	public void UpdateGoal(int num, bool isTween)
    {
        if (num < 0)
            num = 0;

        if (isTween)
        {
            UpdateGoal(num);
        }
        else
        {
            m_uiLabel.text = "" + num;
            updateState(num);
        }
	}
    
    public void UpdateGoal(int num) 
    {
        if (num < 0)
            num = 0;

        m_uiLabel.text = "" + num; 
        updateState(num);

        if (num > 0)
        {
            //tween
            if (goalNumTween != null)
            {

                // Before a new pulse, the running one is paused and emptied and the scale reset to
                // 1, so overlapping calls never leave the label stuck mid-scale.
                if (!goalNumTween.isPaused) {
                    goalNumTween.Pause();
                }
                if (!goalNumTween.isEmpty)
                {
                    goalNumTween.Clear();
                }
                m_uiLabel.transform.localScale = new Vector3(1, 1, 1);
            }

            // Scales up to 1.5 over 0.4s, then back to 1 over 0.3s, 0.7s in total.
            goalNumTween = new Sequence();

            goalNumTween.Append(
            HOTween.To(m_uiLabel.transform, 0.4f, new TweenParms()
                 .Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f))
                 .Ease(EaseType.EaseOutQuint)
                 ));

            goalNumTween.Append(
            HOTween.To(m_uiLabel.transform, 0.3f, new TweenParms()
                 .Prop("localScale", new Vector3(1, 1, 1))
                 .Ease(EaseType.EaseOutQuint)
                 ));

            goalNumTween.Play();
        }
    }

    void updateState(int num)
    {

        // Zero or below counts as done: 0 shows the done sprite, and 1 shows the label.
        if (num <= 0) 
        {
            m_uiLabel.gameObject.SetActive(false);
            m_doneSprite.gameObject.SetActive(true);
        }
        else
        {
            m_uiLabel.gameObject.SetActive(true);
            m_doneSprite.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Null until the first pulse; the null check in UpdateGoal covers that first call.
    /// </summary>
    private Sequence goalNumTween;

	public void TweenGoal() 
    { 
    }
}
