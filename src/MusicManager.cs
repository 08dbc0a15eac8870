/*
 * Plays one looping background track named by musicName, following the player's music setting.
 * Start registers the instance and schedules play after time seconds. GameService's music toggle
 * either schedules another delayed play or stops the track. playMusic always stops the previous
 * track before loading a new one from Resources and starting it.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
#region 变量
    private static MusicManager instance;

    /// <summary>
    /// 音源,默认会挂载一个音源组件
    /// </summary>
    public AudioSource audioSource;

    private AudioClip clip;

    public string musicName = string.Empty;

    /// <summary>
    /// 播放时间间隔
    /// </summary>
    public float time = 2f;

    public float volume = 1f;
#endregion

    public static MusicManager Instance {
        get {
            // Null until this component's Start has run.
            return instance;
        }
    }

    void Start()
    {
        instance = this;
        Invoke("play", time);
        GameService.Instance.musicChangeEvent += onMusicChange;
    }

    void OnDestroy()
    {
        stopMusic();
        GameService.Instance.musicChangeEvent -= onMusicChange;
    }

    void onMusicChange(bool isOpen)
    {
        if (isOpen)
        {
            Invoke("play", time);
        }
        else
        {
            stopMusic();
        }
    }

    public void play()
    {
        if (Data.Account.player.isOpenMusic)
        {
            playMusic(musicName);
        }
    }

    /// <summary>
    /// 播放指定名字的音乐
    /// </summary>
    /// <param name='fileName'>
    /// 音乐名字
    /// </param>
    public void playMusic(string fileName)
    {
        stopMusic();
        clip = Resources.Load("Audio/music/" + fileName) as AudioClip;
        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.pitch = 1.0f;
        audioSource.loop = true;
        audioSource.Play();
        Debug.Log("MusicManager::playMusic()");
    }

    /// <summary>
    /// 停止音乐播放
    /// </summary>
    public void stopMusic()
    {
        // A clip loaded by playMusic is what marks music as playing, so clearing it makes later
        // stops do nothing.
        if (clip != null)
        {
            audioSource.Stop();
            clip = null;
            Debug.Log("Stop music");
        }
    }
}
