/*
 * Displays one level goal as an icon whose sprite is named by the goal id, plus a label with the
 * required count. onFinished asks the game UI to animate that goal and does nothing before init
 * has set it.
 */
using UnityEngine;

public class GoalItem : MonoBehaviour
{
    public UISprite m_uiSprite;
    public UILabel m_uiLabel;
    private Data.Goal goal;
    
    void Start()
    {
    }
    
    public void init(Data.Goal goal)
    {
        this.goal = goal;
        this.name = "goal_" + goal.id;

        m_uiSprite.spriteName = "" + goal.id;
        m_uiLabel.text = "" + goal.num;

        SetActive(true);
    }
    
    public void SetActive(bool isActive)
    {
    	gameObject.SetActive(isActive);
    }
    
    public void onFinished()
    {
        if (goal != null)
        {
            GameControler.Instance.gameUI.TweenGoal(goal.id);
        }
    }
}
