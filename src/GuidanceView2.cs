/*
 * Shows, over the success panel's mask, how many of the first level goal's items are still to be
 * cleared, and ends the guidance when the mask is clicked. Awake shows the mask and joins its
 * parent, and Start fills in the labels. StartGuidance() must be called for the view to listen for
 * the click.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导界面--四叶草引导
/// </summary>
public class GuidanceView2 : GuidanceView
{
    public UILabel m_lblNum;
    public UILabel m_lblMsg;
    public UISprite m_spGoal;

    private MaskBgPanel MaskBg;

    public GuidanceView2() { }

    void Awake()
    {
        MaskBg=GameControler.Instance.succPanel.MaskBg;
        MaskBg.gameObject.SetActive(true);
        transform.parent = MaskBg.transform.parent;
    }

    void Start()
    {
        List<Data.Goal> goals=GameControler.Instance.GameData.Goals;
        Data.Goal fstGoal=goals[0];

        int doneGoal = GameControler.Instance.gameUI.DoneGoal[fstGoal.id];
        // The remaining count is the goal number minus the amount already done; for example, 10
        // required and 3 done shows 7.
        int sub = fstGoal.num - doneGoal;

        m_lblNum.text = string.Empty + sub;        
        m_lblMsg.text = "消除" + sub + "个四叶草，才可以过关哟！~";        
        m_spGoal.spriteName = string.Empty + fstGoal.id;        
    }

    void OnDestroy()
    {
        // 清空引用
        MaskBg.gameObject.SetActive(false);
        MaskBg = null;

    }

    public override int viewId
    {
        get { return 2; }
    }

    public override void StartGuidance(string stepData)
    {
    }

    public override void StartGuidance()
    {
        // 监听蒙版
        MaskBg.onMaskClick += closeGuidanceView;
    }

    private void closeGuidanceView()
    {
        // Unsubscribing before ending keeps a later mask click from ending the guidance a second
        // time.
        MaskBg.onMaskClick -= closeGuidanceView;

        GuidanceManager.Instance.EndGuidance();
    }
}
