/*
 * Loads sound clips from Resources by name, caches one Sound per name and plays them on demand
 * through the single shared instance. getSound returns null when the player's audio setting is
 * off, the name is empty or the clip is missing, and Play then does nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 音乐管理器
/// </summary>
public class SoundManager
{
	public static SoundManager instance = new SoundManager();

	private Hashtable sounds = new Hashtable();

	private SoundManager()
	{
	}

    public Sound getSound(string fileName)
    {
        if (!Data.Account.player.isOpenAudio)
        {
            return null;
        }
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }

        if (sounds.Contains(fileName))
        {
            return (Sound)sounds[fileName];
        }

        AudioClip clip = Resources.Load("Audio/sound/" + fileName) as AudioClip;
        // Missing clips are not cached, so each later request for that name tries Resources.Load
        // again.
        if (clip == null)
        {
            Debug.Log("FSoundManager not find sound source");
            return null;
        }
        Sound sound = new Sound(clip);
        sounds.Add(fileName, sound);
        return sound;
    }

    public void clearAll()
    {
        sounds = new Hashtable();
    }

    public void Play(string soundName, Transform emitter)
    {
        Sound sound = getSound(soundName);
        if (sound != null)
        {
            sound.Play(emitter).Play();
        }
    }

    public void Play(string soundName, Transform emitter, float volume)
    {
        Sound sound = getSound(soundName);
        if (sound != null)
        {
            sound.Play(emitter, volume, false).Play();
        }
    }
}
