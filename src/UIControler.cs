/*
 * Keeps one current UI system and a stack of systems beneath it. Start registers every UIBase
 * child that has a nonempty sysName, hides them, and opens "Main". A pop-up pushes the current
 * system, which stays visible, while a non-pop-up closes the current system and everything
 * stacked. Each open finishes at the end of the frame, raising the system by 1000 per stacked
 * system, with darkPanel one below. closeCurrent pops back to the previous system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Data;


/// <summary>  
/// UI主控制器,cs文件不要挂载在UIRoot对象上,否则只能在UIRoot上调用start,update等unity自动开始的方法
/// </summary>  
public class UIControler : MonoBehaviour
{
    /// <summary>
    /// Depth gap per stack level: with two stacked systems, the new one is raised by 2000 and
    /// darkPanel sits at 1999.
    /// </summary>
    const int STACK_DEPTH_OFFSET = 1000;
    public static UIControler instance;

    public UIPanel darkPanel;
    UIBase currentSystem;
    Dictionary<string, UIBase> systems = new Dictionary<string, UIBase>();
    Stack<UIBase> sysStack = new Stack<UIBase>();

    public bool canDragMap()
    {
        // Map dragging is allowed only when there is no current system or the current one is named
        // "Main".
        if (currentSystem == null || currentSystem.sysName.Equals("Main"))
        {
            return true;
        }
        return false;
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        init();
        deactiveAll();
        gotoMain();

        // When sign-in is available, the Sign system opens as a pop-up over Main.
        if (GameService.Instance.SignInService.canSignInNow())
        {
            this.openSystem("Sign", true);
        }

        GameService.Instance.systemBtnCLickEvent += onSystemBtnCLick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        GameService.Instance.systemBtnCLickEvent -= onSystemBtnCLick;
        instance = null;
    }

    void onSystemBtnCLick(int btn)
    {
        //安卓返回键
        if (btn == Constants.SYSTEM_BTN_BACK)
        {
            // The back button is ignored while the loading view is open.
            if (UILoadingView.instance != null && UILoadingView.instance.IsOpen)
            {
                return;
            }
            if (currentSystem != null)
            {
                currentSystem.onSystemBtnBackClick();
            }
        }
    }

    void init()
    {
        UIBase[] boxes = GetComponentsInChildren<UIBase>(true);
        foreach (UIBase b in boxes)
        {
            if (b.sysName == null || b.sysName.Equals(string.Empty))
            {
                continue;
            }
            // Dictionary.Add throws if a second system has the same sysName.
            systems.Add(b.sysName, b);
        }
    }

    void deactiveAll()
    {
        darkPanel.gameObject.SetActive(false);

        // Without includeInactive, only systems that are active at this point get deactivated.
        UIBase[] baseSystems = GetComponentsInChildren<UIBase>();
        for (int i = 0; i < baseSystems.Length; i++)
        {
            baseSystems[i].deactiveSystem();
        }
    }

    public void openSystem(string systemName, bool popUp, System.Object param)
    {
        // While the player's mapPoint is below 3, egg and pet systems are refused with a hint, and
        // nothing is pushed or closed.
        if (systems.ContainsKey(systemName) && (systems[systemName] is UIEggPanel || systems[systemName] is UIPetPanel))
        {
            if (Account.player.mapPoint < 3)
            {
                UIHintView.Instance.Show("系统尚未开启");
                return;
            }
        }

        if (popUp)
        {
            pushSystem();
        }
        else
        {
            hideAll();
        }

        // An unknown name falls back to Main, after the push or the hide has already happened.
        if (systems.ContainsKey(systemName))
        {
            UIBase sys = systems[systemName];
            openSystem(sys, param);
        }
        else
        {
            gotoMain();
        }
    }

    public void openSystem(string systemName)
    {
        openSystem(systemName, false);
    }

    /// <summary>  
    /// 开启一个系统
    /// </summary>  
    /// <param name="systemName">系统名</param>
    /// <param name="popUp">是否叠加</param>
    public void openSystem(string systemName, bool popUp)
    {
        openSystem(systemName, popUp, null);
    }

    public void gotoMain()
    {
        openSystem("Main");
    }

    public void gotoBuyGem()
    {
        openSystem("Shop", true, 3);
    }

    public void gotoBuyEnergy()
    {
        openSystem("BuyEnergy", true);
    }

    /// <summary>  
    /// 开启一个系统
    /// </summary>  
    /// <param name="sys">系统</param>
    void openSystem(UIBase sys, System.Object param)
    {
        currentSystem = sys;
        sys.activeSystem();

        // activeSystem runs now so the object is active; open and the depth change wait for the
        // end of the frame in the coroutine.
        StartCoroutine(openSystemAfterFrame(sys, param));

    }

    IEnumerator openSystemAfterFrame(UIBase sys, System.Object param)
    {
        yield return new WaitForEndOfFrame();
        sys.open(param);

        // The main system is never raised, and nothing is raised while the stack is empty.
        if (sysStack.Count > 0 && !(sys is UIMainPanel))
        {
            sys.changeDepth(sysStack.Count * STACK_DEPTH_OFFSET);
        }
    }

    void hideAll()
    {
        if (currentSystem != null)
        {
            currentSystem.close();
            currentSystem = null;
        }

        while (sysStack.Count > 0)
        {
            sysStack.Pop().close();
        }
        resetDarkPanel();
    }

    public void pushSystem()
    {
        if (currentSystem == null)
        {
            return;
        }
        sysStack.Push(currentSystem);
        resetDarkPanel();
    }

    public void closeCurrent()
    {
        if (currentSystem == null)
        {
            return;
        }
        currentSystem.close();
        currentSystem = null;
        if (sysStack.Count > 0)
        {
            // The popped system is not reopened: it stayed active while stacked and simply becomes
            // current again.
            currentSystem = sysStack.Pop();
            resetDarkPanel();
        }
        if (currentSystem != null)
        {
            if (currentSystem is UIMainPanel)
            {
                MapControler.instance.mapCamera.ShowHideHand(true);
            }
        }
    }

    public void resetDarkPanel()
    {
        if (sysStack.Count > 0)
        {
            darkPanel.gameObject.SetActive(true);
            // With one stacked system this is 999, just under the 1000 raise of the pop-up opened
            // above it.
            darkPanel.depth = sysStack.Count * STACK_DEPTH_OFFSET - 1;
        }
        else
        {
            darkPanel.gameObject.SetActive(false);
        }
    }

    public void showMsgBox(string msg)
    {
        openSystem("MsgBox", true, msg);
    }

    public void showStartPanel(int pointId)
    {
        openSystem("Start", true, pointId);
    }
}
