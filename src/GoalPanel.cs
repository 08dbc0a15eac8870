/*
 * Shows the level's goals when the process manager reports that init is over, then removes itself.
 * Start caches the child GoalItems and hides the panel. onInitOver opens it, fills the items,
 * schedules the slide-out tween for three seconds later and lets a mask click destroy it at once.
 * The tween's onFinished destroys the object, and OnDestroy unhooks the events and starts the
 * level's guidance.
 */
using UnityEngine;

public class GoalPanel : BFUIPanel
{
    public TweenPosition m_tweenPosition;
    public UISprite m_sprite;

    public float itemW;

    private GoalItem[] goalItems;
    
    void Start()
    {
        // Cached before the panel is hidden, because GetComponentsInChildren skips inactive
        // children by default; reversing these two lines would find none.
        goalItems = this.GetComponentsInChildren<GoalItem>();
        this.gameObject.SetActive(false);
        ProcessManager.Instance.onInitOver += new ProcessManager.VoidDelegate(onInitOver);
    }

    void OnDestroy()
    {
        Close();
        ProcessManager.Instance.onInitOver -= new ProcessManager.VoidDelegate(onInitOver);
        MaskBg.onMaskClick -= new ProcessManager.VoidDelegate(destroy);
        if (GuidanceManager.Instance != null && GameControler.Instance.GameData!=null)
        {
            GuidanceManager.Instance.InitGuidance(GameControler.Instance.GameData.LevelId);
        }
    }

    void destroy() 
    {
        GameObject.Destroy(this.gameObject);
    }

    void onInitOver()
    {
        Open();

        initGoals();

        Invoke("closeGoalPanel", 3f);

        MaskBg.onMaskClick += new ProcessManager.VoidDelegate(destroy);
    }
    
    void initGoals()
    {
        int itemNum = 0;

        var goals = GameControler.Instance.GameData.Goals;
        int goalNum = goals.Count;

        for (int i = 0; i < goalItems.Length; i++)
        {
            var goalItem = goalItems[i];

            if (i < goalNum)
            {
                goalItem.init(goals[i]);
            }
            else 
            {
                goalItem.SetActive(false);
                itemNum++;
            }
        }

        //修改背景高度
        Vector2 size = m_sprite.localSize;
        // Each unused item takes itemW off the background height and raises its bottom edge by the
        // same amount. For example, 2 unused items with itemW 80 shrink the height by 160.
        m_sprite.SetRect(-size.x / 2, -size.y / 2 + itemNum * itemW, size.x, size.y - itemNum * itemW);
    }
    
    void closeGoalPanel()
    {
        // Enabling the position tween starts the slide-out.
        m_tweenPosition.enabled = true;
    }

    public void onFinished()
    {
        GameObject.Destroy(this.gameObject);
    }
}
