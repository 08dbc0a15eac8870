/*
 * Points an animated hand at a single target, either an item view or a board element, and advances
 * the guidance when the player clicks that target. StartGuidance(stepData) parses the target and
 * offset, and StartGuidance() hooks the click and places the hand. Start parents the view under
 * the mask panel. The hand is positioned only once both Start and StartGuidance() have run, in
 * whichever order. Board targets are kept in maskOutEles and passed to ItemUseView on each
 * ProcessManager cancel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 手势点击界面
/// </summary>
public class GuidanceView4 : GuidanceView
{
    /// <summary>
    /// Horizontal swing of the hand's position tween in local units; its sign follows the
    /// direction.
    /// </summary>
    private const float offX = 30;

    public TweenPosition m_tweenPosition;

    public UISprite m_handle;

    private Transform m_transform;

    private int direction;
    private Vector2 posOff;
    // 引导transform
    private Transform guidanceTransform;

    // 引导开启标识
    private bool isStart = false;
    private bool isStartGuidance = false;

    private List<Element> maskOutEles = new List<Element>();

    public GuidanceView4() 
    {
    }

    void Start()
    {
        m_transform = transform;

        // 设置父对象
        m_transform.parent = GameControler.Instance.maskBgPanel;

        isStart = true;

        // Without a target yet, StartGuidance places the hand once it has one.
        if (guidanceTransform != null)
        {
            FromTo(direction, guidanceTransform.position,posOff);
        }


    }

    void OnDestroy()
    {
        ProcessManager.Instance.onCancelElement -= onCancelElement;

        m_transform = null;
        isStart = false;
        isStartGuidance=false;
        direction = 0;
        posOff = new Vector2(0, 0);
        guidanceTransform = null;
        maskOutEles.Clear();
    }

    public override int viewId
    {
        get { return 4; }
    }

    public override void Visiable(bool visiable)
    {
        gameObject.SetActive(visiable);
        m_tweenPosition.enabled = visiable;
    }

    public override void StartGuidance(string stepData)
    {
        maskOutEles.Clear();
        ProcessManager.Instance.onCancelElement -= onCancelElement;
        ProcessManager.Instance.onCancelElement += onCancelElement;

        // Step data has the form direction+type+target+offset, with the offset written as x_y. For
        // example, "0+2+3_4+10_-20" targets the board element at 3_4 with offset (10,-20).
        string[] paramS = stepData.Split('+');

        direction = int.Parse(paramS[0]);
        guidanceTransform = getView(int.Parse(paramS[1]), paramS[2]);

        string[] posOffS = paramS[3].Split('_');

        posOff = new Vector2(int.Parse(posOffS[0]), int.Parse(posOffS[1]));

    }

    public override void StartGuidance()
    {
        if (guidanceTransform == null)
        {
            return;
        }

        isStartGuidance=true;

        FromTo(direction, guidanceTransform.position, posOff);
        // 监听手势点击
        UIEventListener listener = guidanceTransform.gameObject.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = guidanceTransform.gameObject.AddComponent<UIEventListener>();
        }
        // Assigning rather than adding replaces any earlier onClick handler on the target's
        // listener.
        listener.onClick = gestureClick;

        // Applies the board restriction right away instead of waiting for a cancel event.
        onCancelElement();
    }

    private void gestureClick(GameObject go)
    {
        // Clicks on other objects are ignored. The handler is cleared before NextStep, so a
        // further click on the target does not advance again.
        if (go == guidanceTransform.gameObject)
        {
            go.GetComponent<UIEventListener>().onClick = null;
            GuidanceManager.Instance.IGuidance.NextStep();
        }
    }

    private Transform getView(int type, string stepData)
    {
        // Type 1 looks up an item view by the numeric id in stepData. Type 2 reads a board
        // position as two '_'-separated numbers. Any other type, or a missing view or element,
        // gives null, which makes StartGuidance() do nothing.
        if (type == 1)
        {
            // 根据类型确定，不通过views配置文件
            ItemView itemView=ItemViewManager.Instance.GetItemView(int.Parse(stepData));
            if (itemView != null)
            {
                return itemView.transform;
            }
        }
        else if (type == 2)
        {
            GamePanel gamePanel=GameControler.Instance.gamePanel;

            string[] paramS=stepData.Split('_');

            Element element=gamePanel.GetElement(int.Parse(paramS[0]), int.Parse(paramS[1]));
            if (element != null)
            {
                maskOutEles.Add(element);

                return element.transform;
            }
        }

        return null;
    }

    private void FromTo(int direction, Vector3 from, Vector2 posOff)
    {
        if (!isStart || !isStartGuidance)
        {
            return;
        }

        float tempOffX = offX;
        
        m_handle.transform.localRotation = new Quaternion(0, 0, 0, 0);

        if (direction == 0)
        {
            m_handle.transform.Rotate(new Vector3(0, 0, -90));
            tempOffX = offX;
        }
        else
        {
            m_handle.transform.Rotate(new Vector3(0, 0, 90));
            tempOffX = -offX;
        }

        m_handle.transform.position = from;

        // The hand is first placed on the target in world space, then shifted by posOff in local
        // space. For example, a local position of (100,50) with posOff (10,-20) and direction 0
        // tweens from (110,30) to (140,30).
        Vector3 to = m_handle.transform.localPosition;
        to = new Vector3(to.x + posOff.x, to.y + posOff.y, to.z);
        m_handle.transform.localPosition = to;

        // 设置参数
        m_tweenPosition.from = to;
        m_tweenPosition.to = new Vector3(to.x + tempOffX, to.y, to.z);

        Visiable(true);
    }

    private void onCancelElement()
    {
        if (maskOutEles.Count == 0)
        {
            ItemUseView.Instance.InitEleAttack();
        }
        else
        {
            ItemUseView.Instance.InitEleAttack(maskOutEles, true);
        }
    }
}
