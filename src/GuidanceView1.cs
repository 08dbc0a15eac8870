/*
 * Animates a gesture sprite along a path of board positions to show which elements to link. Step
 * data is parsed into the path, and StartGuidance restricts the board and other controls to those
 * elements. A loop of scale-in, movement, fade-out and restart repeats along the path, with Update
 * driving the movement. ProcessManager events reapply the restriction on cancel, unlock the
 * elements when a bout starts and advance the guidance when a bout ends.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 手势移动界面
/// </summary>
public class GuidanceView1 : GuidanceView
{
    private const float currSpeed = 100;

    private Transform m_transform;
    private UISprite m_sprite;
    // 是否允许tween
    private bool isTween = false;


    private int currPath = -1;
    private Vector3 endV3 = new Vector3(-1, -1, -1);

    private List<int[]> guidancePath = new List<int[]>();

    public GuidanceView1() 
    {
    }

    void Start()
    {
        m_transform = transform;
        m_sprite = m_transform.GetComponent<UISprite>();
        // 设置父对象
        m_transform.parent = GameControler.Instance.gamePanel.MTransform;
        m_sprite.depth = 100;
        // Start may run after StartGuidance(stepData) has returned early because m_transform was
        // still null, so the setup and the first tween are done here instead.
        StartGuidance();

        // 设置下一个位置
        changeEndV3();

        // 开始tween动画
        startTween();
    }

    void OnDestroy()
    {
        ProcessManager.Instance.onCancelElement -= onCancelElement;
        ProcessManager.Instance.onBoutStart -= onBoutStart;
        ProcessManager.Instance.onBoutOver -= onBoutOver;

        m_transform = null;
        m_sprite = null;
        currPath = -1;
        endV3 = new Vector3(-1, -1, -1);
        guidancePath.Clear();

    }

    void Update()
    {
        if (!isTween)
        {
            return;
        }

        // Guards the state before any target is set, while endV3 still holds its -1 marker and the
        // path is empty.
        if (guidancePath.Count == 0 && endV3.z == -1)
        {
            return;
        }

        // MoveTowards never overshoots endV3, so exact arrival is reached, and only then is the
        // next target picked.
        if (m_transform.localPosition == endV3)
        {
            changeEndV3();
        }

        float currDis = currSpeed * Time.deltaTime;
        m_transform.localPosition = Vector3.MoveTowards(m_transform.localPosition, endV3, currDis);
    }

    public override int viewId
    {
        get { return 1; }
    }

    public override bool IsCanHandle()
    {
        int lineCount = LineManager.Instance.LineCount;

        // True once the drawn line covers at least as many elements as the path has points, for
        // example 3 linked for a 3-point path.
        return lineCount >= guidancePath.Count;
    }

    public override void StartGuidance(string stepData)
    {
        // 清空监听处理器
        ProcessManager.Instance.onCancelElement -= onCancelElement;
        ProcessManager.Instance.onBoutStart -= onBoutStart;
        ProcessManager.Instance.onBoutOver -= onBoutOver;

        // Each handler was removed just before this, so repeated calls leave exactly one
        // subscription per event.
        ProcessManager.Instance.onCancelElement += onCancelElement;
        ProcessManager.Instance.onBoutStart += onBoutStart;
        ProcessManager.Instance.onBoutOver += onBoutOver;
 
        initGuidancePath(stepData);

        if (m_transform == null)
        {
            return;
        }

        StartGuidance();

        currPath = -1;
        endV3 = new Vector3(-1, -1, -1);
        changeEndV3();

        startTween();
    }

    public override void StartGuidance()
    {
        // 设置cans
        List<Element> cans=new List<Element>();

        foreach (int[] data in guidancePath)
        {
            Element element=GameControler.Instance.gamePanel.GetElement(data[0], data[1]);
            cans.Add(element);
        }
        ItemUseView.Instance.InitEleAttack(cans, false);

        // The first element stays clickable as the starting point. The rest lose their colliders
        // until onBoutStart turns them back on.
        for (int i = 1; i < cans.Count;i++ )
        {
            cans[i].BoxColliderEnabled(false);
        }

        // 设置cans
        GameControler.Instance.gamePanel.SetCanLineEles(cans);

        // 禁止道具和召唤兽技能
        ItemViewManager.Instance.EnableItemView(false);
        GameControler.Instance.petSkillPanel.EnabledPSP(false);

        // 界面显示
        Visiable(true);
    }

    // 初始化guidancePath
    private void initGuidancePath(string stepData)
    {
        guidancePath.Clear();

        // 读取步骤
        string[] paths = stepData.Split('+');
        // Step data is '+'-separated pairs joined by '_'. For example, "2_3+2_4" gives the path
        // [2,3], [2,4], and each pair is passed to GetElement and GetV3ByBagPos in that order.
        foreach (string path in paths)
        {
            string[] paramS=path.Split('_');
            guidancePath.Add(new int[] { int.Parse(paramS[0]),int.Parse(paramS[1]) });
        }
    }

    private void changeEndV3()
    {
        currPath++;

        // After the last point the path wraps to the first. endTween then fades the sprite out,
        // and when the fade completes startTween reappears at that first point, which endV3
        // already holds.
        if (currPath == guidancePath.Count)
        {
            currPath = 0;
            endTween();
        }

        int[] posS=guidancePath[currPath];
        // 根据背包位置得出坐标
        endV3 = GameControler.Instance.gamePanel.GetV3ByBagPos(posS[0], posS[1]);
    }

    private void startTween()
    {
        // Movement in Update stays off during the 0.5 s scale from 2 to 1 and the fade-in. The
        // completion callback picks the next point and only then turns movement back on.
        isTween = false;
        m_transform.localPosition = endV3;
        m_transform.localScale = new Vector3(2, 2, 2);
        // scale效果
        TweenParms tp = new TweenParms().
            OnComplete(() =>
            {
                changeEndV3();
                isTween = true;
            });
        tp.Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuart);
        HOTween.To(m_transform, 0.5f, tp);

        // alpha效果
        m_sprite.alpha = 0;
        TweenParms alphaTp = new TweenParms().Prop("alpha", 1f);
        HOTween.To(m_sprite, 0.5f, alphaTp);
    }

    private void endTween()
    {
        isTween = false;
        // alpha效果
        TweenParms alphaTp = new TweenParms().
            Prop("alpha", 0f).
            OnComplete(() =>
            {
                startTween(); 
            });

        HOTween.To(m_sprite, 0.5f, alphaTp);
    }

    // 取消响应
    private void onCancelElement()
    {
        StartGuidance();
    }

    private void onBoutStart()
    {
        // Hiding the gesture and restoring the colliders on every path element lets the bout play
        // out normally.
        Visiable(false);

        foreach (int[] data in guidancePath)
        {
            Element element = GameControler.Instance.gamePanel.GetElement(data[0], data[1]);
            element.BoxColliderEnabled(true);
        }
    }

    private void onBoutOver()
    {
        GuidanceManager.Instance.IGuidance.NextStep();
    }

}
