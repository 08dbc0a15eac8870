/*
 * Base for the switchable UI systems that UIControler drives. open initializes lazily, once, and
 * gives subclasses hooks through onInit, onOpen and onClose. It also reports each open and close
 * to guidance by sysName and plays a panel sound. changeDepth raises this panel, and every
 * UIBaseChild under it, including inactive ones, by one amount; resetDepth puts those depths back,
 * and close calls resetDepth before hiding.
 */
using UnityEngine;
using System;

/// <summary>  
/// UIPanel基类
/// </summary>  
public class UIBase : MonoBehaviour
{
    /// <summary>  
    /// 系统名
    /// </summary>  
    public string sysName;
    /// <summary>
    /// Makes init run only once; it is set after onInit returns.
    /// </summary>
    bool isInited;

    /// <summary>
    /// Taken in init, so changeDepth needs open to have run first; resetDepth returns early while
    /// this is still null.
    /// </summary>
    protected UIPanel panel;
    /// <summary>
    /// Holds only the depth from before the most recent changeDepth call.
    /// </summary>
    private int preDepth;
    /// <summary>
    /// Set by changeDepth, so resetDepth puts back only a depth that was raised.
    /// </summary>
    private bool isDepthChanged;

    /// <summary>
    /// Suffix of the open and close sound names, so a value of 1 plays "open_panel_1" and
    /// "close_panel_1".
    /// </summary>
    public int panelSound = 1;

    /// <summary>  
    /// 激活
    /// </summary>  
    public void activeSystem()
    {
        gameObject.SetActive(true);
    }

    /// <summary>  
    /// 隐藏
    /// </summary>  
    public void deactiveSystem()
    {
        gameObject.SetActive(false);
    }

    private void init()
    {
        if (isInited)
        {
            return;
        }
        panel = gameObject.GetComponent<UIPanel>();
        Debug.Log(panel);
        onInit();
        isInited = true;
    }

    /// <summary>
    /// The map hand shows only while the main panel is open. param reaches onOpen unchanged.
    /// </summary>
    public void open(System.Object param)
    {
        if (this is UIMainPanel)
        {
            MapControler.instance.mapCamera.ShowHideHand(true);
        }
        else
        {
            MapControler.instance.mapCamera.ShowHideHand(false);
        }

        init();
        onOpen(param);
        MainGuidance.Instance.Next("open_" + sysName);

        SoundManager.instance.Play("open_panel_" + panelSound, MapControler.instance.mapCamera.realCamera.transform);
    }

    public void close()
    {
        // Closing an inactive system does nothing, so a repeated close repeats neither onClose nor
        // the guidance step.
        if (gameObject.activeSelf)
        {
            resetDepth();
            onClose();
            gameObject.SetActive(false);
            MainGuidance.Instance.Next("close_" + sysName);
            
        }
    }


    /// <summary>  
    /// 修改UI深度
    /// </summary>  
    /// <param name="depth">基础深度增加量</param>
    public void changeDepth(int depth)
    {
        preDepth = panel.depth;
        // The argument is an amount added, not a target: depth 10 with changeDepth(2000) gives
        // 2010, and resetDepth brings back 10.
        panel.depth = depth + panel.depth;
        isDepthChanged = true;
        UIBaseChild[] childs = GetComponentsInChildren<UIBaseChild>(true);
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].changeDepth(depth);
        }
    }

    public void resetDepth()
    {
        if (panel == null || !isDepthChanged)
        {
            return;
        }
        isDepthChanged = false;
        panel.depth = preDepth;
        UIBaseChild[] childs = GetComponentsInChildren<UIBaseChild>(true);
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].resetDepth();
        }
    }

    /// <summary>  
    /// 覆盖此方法
    /// </summary>  
    protected virtual void onInit()
    {

    }
    /// <summary>  
    /// 覆盖此方法
    /// </summary>  
    protected virtual void onOpen(System.Object param)
    {

    }
    /// <summary>  
    /// 覆盖此方法
    /// </summary>  
    protected virtual void onClose()
    {

    }

    public virtual void onTest() { }

    public void closeSelf()
    {
        UIControler.instance.closeCurrent();
    }

    /// <summary>  
    /// 系统返回键被点击
    /// </summary>  
    public virtual void onSystemBtnBackClick()
    {
        // By default the back button closes whatever UIControler holds as current, which is
        // normally this system.
        closeSelf();
    }

    public void gotoMain()
    {
        UIControler.instance.gotoMain();
    }

    public void PlayCloseSound()
    {
        SoundManager.instance.Play("close_panel_" + panelSound, MapControler.instance.mapCamera.realCamera.transform);
    }
}

/// <summary>  
/// UIPanel基类的子成员,需挂载在每一个UIPanel或者UISprite上
/// </summary>  
public class UIBaseChild : MonoBehaviour
{
    /// <summary>
    /// A UIPanel on the same object wins; sp is looked up only when there is no UIPanel.
    /// </summary>
    UIPanel panel;
    UISprite sp;
    private int preDepth;
    void Awake()
    {
        setComponets();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void setComponets()
    {
        panel = gameObject.GetComponent<UIPanel>();
        if (panel == null)
        {
            sp = gameObject.GetComponent<UISprite>();
        }
    }

    public void changeDepth(int depth)
    {
        // Components are looked up again on every call, so children found while inactive, whose
        // Awake has not run, still work.
        setComponets();
        if (panel != null)
        {
            preDepth = panel.depth;
            panel.depth = depth + panel.depth;
        }
        else if (sp != null)
        {
            preDepth = sp.depth;
            sp.depth = depth + sp.depth;
        }
    }

    public void resetDepth()
    {
        setComponets();
        if (panel != null)
        {
            // Restores whatever the last changeDepth saved; without an earlier changeDepth,
            // preDepth is 0.
            panel.depth = preDepth;
        }
        else if (sp != null)
        {
            sp.depth = preDepth;
        }
    }

    void OnClick()
    {
        Debug.Log(gameObject.name);
    }
}
