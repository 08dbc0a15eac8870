/*
 * Drives the game's lifetime from one MonoBehaviour: Awake sets paths and loads data, Start
 * initialises services and calls GameService.onGameStart at the end of the first frame, and Update
 * ticks services every frame and routes the Escape and Home keys. Quitting saves and releases
 * assets, and destroying the component signals a scene change. The static flags make data loading,
 * init and release run once per process, even when the component is created again in a later
 * scene. The static show methods open overlay panels: they find the App on the AppObserver object,
 * load a prefab from Resources, and one frame later attach it under UI Root and pass it a
 * parameter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class App : MonoBehaviour
{
    /// <summary>
    /// These flags keep their values across scene loads because they are static. isLoaded still
    /// lets load register services again on each call.
    /// </summary>
    static bool isLoaded = false;
    static bool isInited = false;
    static bool isReleased = false;

    /// <summary>
    /// AppPanel.Awake sets this when a panel is instantiated, and closeAppPanel clears it. Only the
    /// latest panel is held.
    /// </summary>
    public static AppPanel currentAppPanel = null;

    void Awake()
    {
        // The path fields are filled before load runs.
        Constants.initConst();

        load();
    }

    void Start()
    {
        init();

        StartCoroutine(onStart());
    }

    IEnumerator onStart()
    {
        // This defers onGameStart until the end of the first frame, after the Start calls made in
        // that frame.
        yield return new WaitForEndOfFrame();

        GameService.Instance.onGameStart();
    }

    void OnApplicationPause()
    {
        TalkingDataTest.OnEnd();
    }

    void OnApplicationFocus()
    {
        TalkingDataTest.Init();
    }

    void OnApplicationQuit()
    {
        release();
    }

    void Update()
    {
        tick();

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape first closes the open app panel. It is ignored while a guidance step is
            // active, and only otherwise counts as the system back button.
            if (currentAppPanel != null)
            {
                currentAppPanel.closeAppPanel();
                return;
            }

            if (MainGuidance.Instance != null && MainGuidance.Instance.CurrGuidance != null)
            {
                return;
            }

            GameService.Instance.onSystemBtnClick(Constants.SYSTEM_BTN_BACK);
        }
        if (Input.GetKeyUp(KeyCode.Home))
        {
            GameService.Instance.onSystemBtnClick(Constants.SYSTEM_BTN_HOME);
        }
    }

    void OnDestroy()
    {
        sceneChange();
    }

    public static void load()
    {
        if (isLoaded)
        {
            // A repeat load, for example from a later scene's App, skips DB.init but registers
            // services again.
            GameService.Instance.registerServices();
            return;
        }

        DB.init();
        GameService.Instance.registerServices();

        isLoaded = true;
    }

    public static void init()
    {
        if (isInited)
        {
            return;
        }

        TalkingDataTest.Init();

        GameService.Instance.initServices();
        isInited = true;
    }

    public static void release()
    {
        if (isReleased)
        {
            return;
        }

        GameService.Instance.saveAll();
        DBAssetFactory.Instance.releaseAll();

        isReleased = true;
    }

    public static void sceneChange()
    {
        GameService.Instance.onSceneChange();
    }

    public static void tick()
    {
        GameService.Instance.tick();
    }

    
    public static bool isAppPanelShow()
    {
        return currentAppPanel != null;
    }

    public static void showExitPanel()
    {
        createAppPanel("AppExitPanel", null);
    }
    
    public static void showPayChoosePanel()
    {
        createAppPanel("AppPayChoosePanel", null);
    }

    public static void showPayWOPanel(int chargeId)
    {
        createAppPanel("AppPayWOPanel", chargeId);
    }
    
    public static void showTipPanel(String msg)
    {
        createAppPanel("AppTipPanel", msg);
    }
    
    public static void showUpdatePanel()
    {
        createAppPanel("AppUpdatePanel", null);
    }

    static void createAppPanel(string name, object param)
    {
        GameObject observer = GameObject.Find("AppObserver");
        // The static callers need an instance to run coroutines, so they use the App on
        // AppObserver.
        App app = observer.GetComponent<App>();
        app.createPanel(name, param);
    }

    void createPanel(string name, object param)
    {
        GameObject obj = Resources.Load("AppPanel/" + name) as GameObject;
        StartCoroutine(createPanelInternal(obj, param));
    }

    IEnumerator createPanelInternal(GameObject obj, object param)
    {
        // The panel is built at the end of the frame. Its Awake sets currentAppPanel before init
        // receives the parameter, for example the boxed chargeId from showPayWOPanel.
        yield return new WaitForEndOfFrame();
        GameObject root = GameObject.Find("UI Root");
        GameObject o = NGUITools.AddChild(root, obj);
        AppPanel appPanel = o.GetComponent<AppPanel>();
        appPanel.init(param);
    }
}
