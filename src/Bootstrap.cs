/*
 * Runs the startup sequence before the game itself: platform init, then, when the network is
 * reachable, a request for an update manifest. The manifest may replace the center server URL,
 * offer a client update through a panel, and list data files with MD5 sums. Files are queued and
 * fetched one at a time through coroutines. Each is skipped when the local copy already matches
 * and written only when the download matches its sum. When the queue empties, or the network or
 * manifest request fails, startApp either asks for a reboot, if config.json was rewritten, or
 * activates the app observer and waits for the game start event to offer the start button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class Bootstrap : MonoBehaviour
{
    public GameObject appObserver;
    public LoginPanel loginPanel;
    public GameObject appUpdatePanel;
    public GameObject appRebootPanel;

    int clientUpdateSDK;
    string clientUpdateParam;
    bool clientUpdateForce;

    bool isNeedReboot = false;

    /// <summary>
    /// The manifest's files array; null when the manifest has none.
    /// </summary>
    JSONObject files;
    Queue<UpdateFile> downloads = new Queue<UpdateFile>();
    delegate void OnUpdateDelegate();
    OnUpdateDelegate updateFSM;
    /// <summary>
    /// The queue length when downloading began, used as the denominator for progress.
    /// </summary>
    int totalUpdateCount;
    public class UpdateFile
    {
        public string file;
        public string url;
        public string md5;
        /// <summary>
        /// Reads the file name, download URL and expected MD5 from one manifest entry.
        /// </summary>
        public UpdateFile(JSONObject j)
        {
            j.GetField(ref file, "file", null);
            j.GetField(ref url, "url", null);
            j.GetField(ref md5, "md5", null);
        }
    }


    void Awake()
    {
        PlatformManager.Instance.initPlatform();
    }


    void Start()
    {
        Constants.initConst();
        PlatformManager.Instance.doInit();
        
        // With no network the update check is skipped and the game starts with local data.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            startApp();
            return;
        }

        loginPanel.showProgressBar();
        StartCoroutine(getUpdateJson());
    }

    void Update()
    {      
        if (updateFSM != null)
        {
            updateFSM();
        }
    }

    IEnumerator getUpdateJson()
    {
        yield return new WaitForEndOfFrame();

        // With the initial constants the query is packinfo=100_1000_1000000.
        WWW www = new WWW(Constants.UPDATE_URL + "?packinfo=" + Constants.VERSION + "_" + Constants.SDK_GROUP + "_" + Constants.CHANNEL);
        Debug.Log(www.url);
        yield return www;
        
        if (string.IsNullOrEmpty(www.error))
        {
            JSONObject jo = new JSONObject(www.text);
            if(jo.HasField("centerUrl"))
            {
                jo.GetField(ref Constants.CENTER_SERVER_URL, "centerUrl", null);
                Debug.Log("centerUrl: " + Constants.CENTER_SERVER_URL);
            }
            files = jo["files"];
            
            JSONObject clientUpdate = jo["clientUpdate"];
            if(clientUpdate != null)
            {
                clientUpdate.GetField(ref clientUpdateSDK, "sdk", null);
                clientUpdate.GetField(ref clientUpdateParam, "param", null);
                clientUpdate.GetField(ref clientUpdateForce, "force", null);

                // A client update pauses the flow here. Data files are only fetched after the
                // player declines an update that is not forced.
                appUpdatePanel.SetActive(true);
            }
            else
            {
                startUpdateData();
            }
        }
        else
        {
            // A failed manifest request falls back to starting with local data.
            Debug.Log("update: " + www.error);  
            startApp();
        }
    }

    public void onClickUpdateOK()
    {
        // An sdk value of 0 means a plain URL to open; any other value is passed to the platform
        // layer.
        if(clientUpdateSDK == 0)
        {
            Application.OpenURL(clientUpdateParam);
        }
        else
        {
            PlatformManager.Instance.doUpdate(clientUpdateSDK, clientUpdateParam);
        }
    }

    public void onClickUpdateCancel()
    {
        // Declining a forced update quits; otherwise the data update continues.
        if(clientUpdateForce)
        {
            Application.Quit();
        }
        else
        {
            appUpdatePanel.SetActive(false);
            startUpdateData();
        }
    }

    private void startUpdateData()
    {
        if (files != null)
        {
            for (int i = 0; i < files.Count; i++)
            {
                UpdateFile uf = new UpdateFile(files[i]);
                downloads.Enqueue(uf);
            }
        }

        if (downloads.Count > 0)
        {
            loginPanel.showProgressBar();
            totalUpdateCount = downloads.Count;
            nextTask();
        }
        else
        {
            startApp();
        }
    }

    private bool isUpdateFile(UpdateFile updateFile)
    {
        string path = Constants.BASE_PATH + updateFile.file;
        string localMD5 = string.Empty;
        if (File.Exists(path))
        {
            localMD5 = Util.md5(File.ReadAllBytes(path));
            // The comparison ignores case, so upper- and lower-case hex digests of the same bytes
            // match.
            if (localMD5.ToLower().Equals(updateFile.md5.ToLower()))
            {
                Debug.Log(updateFile.file + " md5 equal , skip!");
                return false;
            }
            else
            {
                Debug.Log(updateFile.file + ":" + localMD5 + " != " + updateFile.md5);
            }
        }
        // A missing or differing local file needs downloading.
        return true;
    }
    
    private void nextTask()
    {

        if (downloads.Count > 0)
        {
            UpdateFile uf = downloads.Dequeue();
            // Progress counts the file just dequeued. With 4 files, the first shows 1/4 = 0.25,
            // and the last shows 1.0 before its download finishes.
            loginPanel.setProgress((float)(totalUpdateCount - downloads.Count) / totalUpdateCount);
            StartCoroutine(startDownloadTask(uf));
        }
        else
        {
            loginPanel.hideProgressBar();
            startApp();
        }
    }

    private IEnumerator startDownloadTask(UpdateFile updateFile)
    {
        yield return new WaitForEndOfFrame();
        if (isUpdateFile(updateFile))
        {
            Debug.Log("download: " + updateFile.url);
            WWW downloadWWW = new WWW(updateFile.url);
            yield return downloadWWW;

            // GetFullPath resolves any ".." in the manifest's file name before the folder check
            // below.
            string path = Path.GetFullPath(Constants.BASE_PATH + updateFile.file);
            // Only a file inside the data folder whose bytes match the manifest's MD5 is written.
            if (string.IsNullOrEmpty(downloadWWW.error) && path.StartsWith(Path.GetFullPath(Constants.BASE_PATH))
                && Util.md5(downloadWWW.bytes).ToLower().Equals(updateFile.md5.ToLower()))
            {
                File.WriteAllBytes(path, downloadWWW.bytes);
                // A new config.json only takes effect after a restart, so startApp shows the
                // reboot panel instead of starting.
                if (updateFile.file.Equals("config.json"))
                {
                    isNeedReboot = true;
                }
            }
        }
        // Failed or rejected downloads are not retried; the chain moves on to the next file.
        nextTask();
    }

    private void startApp()
    {
        loginPanel.hideProgressBar();

        if (isNeedReboot)
        {
            appRebootPanel.SetActive(true);
        }
        else
        {
            appObserver.SetActive(true);
            // onGameStarted runs when GameService raises gameStartEvent.
            GameService.Instance.gameStartEvent += new GameStartEvent(onGameStarted);
        }
    }
    
    void onGameStarted()
    {
        HttpCenterAPI.getGameServerInfo();
        loginPanel.showStartGameBtn();
    }
    
    public void onStartGameBtnClick()
    {
        HttpServerAPI.Login login = new HttpServerAPI.Login();
        login.accountId = AppConfig.Instance.currentAccount.accountId;
        login.accountKey = AppConfig.Instance.currentAccount.accountKey;
        login.go(loginCallback);

        TalkingDataTest.Instance.AccountPlayer(Data.Account.player);

        // The level loads right after the login request is sent. loginCallback runs later and
        // uploads account data whatever state is returned.
        Application.LoadLevel("Map");
    }

    void loginCallback(HttpServerAPI.ServerAPIRet r)
    {
        HttpServerAPI.LoginRet ret = (HttpServerAPI.LoginRet)r;
        Debug.Log("login ret state:" + ret.state);

        Data.Account.uploadData();
    }

    public void onRebootClick()
    {
        PlatformManager.Instance.doReboot();
    }

}
