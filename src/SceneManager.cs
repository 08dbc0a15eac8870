/*
 * MonoBehaviour singleton for the battle scene. It loads scenes through GameScene, owns the main
 * and skybox cameras, and moves the camera along a CameraPath from one monster position to the
 * next. CameraStop receives a stop description, pauses and places the camera, and either hands the
 * monster there to AttackManager or resumes. CameraPlay resumes only while stops remain, and waits
 * for ProcessManager's onKeepGame once the goal is met or steps run out. After a game win, Update
 * slowly narrows both cameras' field of view.
 */
using System;
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// These strings equal this class's method names; CAMERAPLAY is passed to Invoke by
    /// CameraPlay(float).
    /// </summary>
    public const string CAMERASTART = "CameraStart";
    public const string CAMERASTOP = "CameraStop";
    public const string CAMERAPLAY = "CameraPlay";

    /// <summary>
    /// Static so CameraMoving can be read without an instance; true from a Play until the next
    /// Pause.
    /// </summary>
    private static bool cameraMoving = false;

    public UnityEngine.Object mapMusic;

    /// <summary>
    /// Destroyed in Start; the array keeps its length with null entries.
    /// </summary>
    public GameObject[] m_taizis;

    private Transform m_transform;

    private Camera mainCamera;
    private Camera skyboxCamera;

    public Transform MTransform
    {
        get
        {
            return m_transform;
        }
    }

    public static bool CameraMoving
    {
        get
        {
            return cameraMoving;
        }
    }

    private CameraPath cp = null;
    private CameraPathAnimator cpa = null;
    public CameraPathAnimator CPA
    {
        get
        {
            return cpa;
        }
    }
    /// <summary>
    /// Main camera's starting field of view, saved on first access to MainCamera; the win zoom
    /// stops 20 below it.
    /// </summary>
    private float  fieldOfView = 0;

    private GameScene gameScene = new GameScene();

    public GameScene GameScene
    {
        get
        {
            return gameScene;
        }
    }

    private string musiceBgName = "game_1";

    /// <summary>
    /// instance is set in Start, so Instance is null before then and after Destroy.
    /// </summary>
    SceneManager()
    {
    }

    private static SceneManager instance = null;

    public static SceneManager Instance
    {
        get
        {
            return instance;
        }
    }

    private bool isLoaded = false;
    public bool IsLoaded
    {
        get
        {
            return isLoaded;
        }
    }

    public Camera MainCamera
    {
        get
        {
            // First access also enables the camera's AudioListener and spawns the music player
            // under the camera. After Destroy clears mainCamera, the next access repeats all of
            // this.
            if (mainCamera == null)
            {
                mainCamera = GetComponentInChildren<Camera>();
                fieldOfView = mainCamera.fieldOfView;
                mainCamera.GetComponent<AudioListener>().enabled = true;
                UnityEngine.GameObject musicPlayer=UnityEngine.Object.Instantiate(mapMusic) as GameObject;
                musicPlayer.name = "MusicPlayer";
                musicPlayer.transform.parent = mainCamera.transform;

                musicPlayer.transform.position = mainCamera.transform.position;
                MusicManager bgMusice = musicPlayer.GetComponent<MusicManager>();
                // The track is whatever LoadScene last chose when the camera is first accessed.
                bgMusice.musicName = this.musiceBgName;
            }
            return mainCamera;
        }
    }

    public Camera SkyboxCamera
    {
        get
        {
            if (skyboxCamera == null)
            {
                // Needs the scene object already loaded, since the camera is found as its child
                // named SkyboxCamera.
                Transform tf = GameScene.SceneObj.transform.Find("SkyboxCamera");
                skyboxCamera = tf.GetComponent<Camera>();
            }
            return skyboxCamera;
        }
    }

    void Start()
    {
        instance = this;
        m_transform = transform;
        for (int i = 0, j = m_taizis.Length; i < j; i++)
        {
            UnityEngine.Object.Destroy(m_taizis[i]);
            m_taizis[i] = null;
        }
        ProcessManager.Instance.onGameWin += GameOverCameraPath;
    }

    private bool isTweenCamera = false;

    // Update is called once per frame
    void Update()
    {
        if (!isTweenCamera)
            return;
        // Each frame both cameras narrow by 0.1 until the main one is within 20 of its start: from
        // 60 that takes 200 frames to reach 40.
        if (this.MainCamera.fieldOfView > fieldOfView - 20)
        {
            this.MainCamera.fieldOfView -= 0.1f;
            SkyboxCamera.fieldOfView -= 0.1f;
        }
       
    }


    public void Destroy()
    {
        instance = null;
        m_transform = null;
        // Both handlers are removed; removing one that was never added has no effect.
        ProcessManager.Instance.onGameWin -= GameOverCameraPath;
        ProcessManager.Instance.onKeepGame -= onKeepGame;
        mainCamera = null;
        gameScene.Destroy();
        cp = null;
        cpa = null;
        isLoaded = false;
        cameraMoving = false;
    }

    public void LoadScene(int sceneId)
    {
        if (cpa != null)
        {
            cpa.Stop();
        }

        isLoaded = false;
        // Scenes 1 and 2 use game_1; every other id uses game_2.
        if (sceneId == 1 || sceneId == 2) musiceBgName = "game_1";
        else musiceBgName = "game_2";
        // GameScene fills cpa and cp through ref; the camera starts only when loading reports
        // success.
        bool result = gameScene.LoadScene(sceneId, ref cpa, ref cp);
        if (result)
        {
        CameraStart();
        }
    }

    private void GameOverCameraPath()
    {
        isTweenCamera = true;
    }
    private int currPos = 0;
    private int lastPos = 0;

    public void CameraStart()
    {
        // cpa must already be set by a successful LoadScene, as it is used without a null check.
        cpa.Stop();
        Data.Monstor[] monsters = gameScene.GetAllMonster();
        // With no monsters, currPos and lastPos are both 0, so CameraPlay does not start movement.
        if (monsters == null || monsters.Length == 0)
        {
            currPos = lastPos = 0;
            isLoaded = true;
            CameraPlay();
            return;
        }
        currPos = 0;//一定为0
        lastPos = monsters[monsters.Length - 1].pos;
        // Seeks just before the first monster's stop: a first monster at pos 3 seeks to
        // eventList[2], converted with DeNormalisePercentage, minus 0.04. Positions 0 and 1 both
        // clamp to event 0.
        int pos = monsters[0].pos - 1;
        if (pos < 0) pos = 0;
        float seek = cp.eventList[pos].percent;
        seek = cp.DeNormalisePercentage(seek) - 0.040f;
        SeekCamera(seek);
        isLoaded = true;
        // isLoaded is true here, so this starts playback.
        PlayPauseCamera(isLoaded);
    }
    public event ProcessManager.VoidDelegate onCameraStartMove;
    public event ProcessManager.VoidDelegate onCameraStopMove;
    /// <summary>
    /// eventParams is underscore-separated: a stop index, then x, y and z parsed invariantly.
    /// "2_1.5_0_-3" stops at position 2 with the camera at (1.5, 0, -3). Ignored until a scene has
    /// loaded.
    /// </summary>
    public void CameraStop(string eventParams)
    {
        if(!isLoaded)
        {
            return;
        }
        string[] sa = eventParams.Split('_');
        int pos = int.Parse(sa[0]);
        System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
        Vector3 postion = new UnityEngine.Vector3(float.Parse(sa[1], invariant), float.Parse(sa[2], invariant), float.Parse(sa[3], invariant));
        currPos = pos;
        PlayPauseCamera(false);
        MainCamera.transform.position = postion;
        if(gameScene.GetMonsterNum() > 0)
        {       
            MonsterView monster = gameScene.GetMonster (currPos);
            // A missing or dead monster at this stop lets the camera continue; a live one goes to
            // AttackManager and the camera stays paused.
            if (monster == null || monster.IsDie)
            {
                AttackManager.Instance.UpdateMonster();
                CameraPlay();
            }
            else
            {
                AttackManager.Instance.UpdateMonster (monster);
            }
        }
        else
        {
            CameraPlay();
        }
    }
    public void CameraPlay()
    {
        // Moves on only while stops remain before the last monster's position. If the goal is done
        // or no steps are left, it subscribes to onKeepGame and waits instead of playing.
        if (currPos < lastPos)
        {
            if (GameControler.Instance.gameUI.IsDoneGoal||GameControler.Instance.gameUI.Step <= 0)
            {
                ProcessManager.Instance.onKeepGame += this.onKeepGame;
            }
            else
            {
                PlayPauseCamera(true);
            }
        }
    }

    private void onKeepGame()
    {
        PlayPauseCamera(true);
        // Unsubscribes itself so the wait fires once.
        ProcessManager.Instance.onKeepGame -= this.onKeepGame;
    }

    public void CameraPlay(float time)
    {
        // A time of zero or less does nothing.
        if (time > 0)
        {
            Invoke(SceneManager.CAMERAPLAY, time);
        }
    }

    private void PlayPauseCamera(bool isPlay)
    {
        if (CPA == null)
        {
            return;
        }
        // onCameraStartMove fires before Play and onCameraStopMove after Pause, so stop listeners
        // already see cameraMoving as false.
        if (isPlay)
        {
            if(this.onCameraStartMove != null) this.onCameraStartMove();
            CPA.Play();
            cameraMoving = true;
        }
        else
        {
            CPA.Pause();
            cameraMoving = false;
            if (this.onCameraStopMove != null) this.onCameraStopMove();
        }
    }
    private void SeekCamera(float seek)
    {
        if (CPA == null)
        {
            return;
        }
        CPA.Seek(seek);
    }

}
