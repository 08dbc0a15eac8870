/*
 * Wraps one AudioClip and creates a new AudioSource object each time it is played, either attached
 * to an emitter or at a fixed point. The shorter overloads default to volume 1, pitch 1 and no
 * looping.
 */
using UnityEngine;

public class Sound
{
	private AudioClip clip;
	public Sound(AudioClip _ac)
	{
		clip = _ac;
	}

	public AudioSource Play(Transform emitter)
	{
		return Play(emitter, 1, 1, false);
	}
	public AudioSource Play(Transform emitter, bool loop)
	{
		return Play(emitter, 1, 1, loop);
	}
	public AudioSource Play(Transform emitter, float volume, bool loop)
	{
		return Play(emitter, volume, 1, loop);
	}
	/// <summary>
	/// The returned source is configured but not started; the caller must call Play on it, as
	/// SoundManager does.
	/// </summary>
	public AudioSource Play(Transform emitter, float volume, float pitch, bool loop)
	{
		GameObject go = new GameObject("Audio:" + clip.name);
		go.transform.position = emitter.position;
		//play attachTo sound by default
		go.transform.parent = emitter;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;
		// Non-looping objects are destroyed after clip.length seconds, while looping ones remain
		// until the caller destroys them.
		if (!loop)
		{
			GameObject.Destroy(go, clip.length);
		}
		return source;
	}

	public AudioSource Play(Vector3 point)
	{
		return Play(point, 1, 1, false);
	}
	public AudioSource Play(Vector3 point, bool loop)
	{
		return Play(point, 1, 1, loop);
	}
	public AudioSource Play(Vector3 point, float volume, bool loop)
	{
		return Play(point, volume, 1, loop);
	}
	public AudioSource Play(Vector3 point, float volume, float pitch, bool loop)
	{
		GameObject go = new GameObject("Audio:" + clip.name);
		go.transform.position = point;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;
		if (!loop)
		{
			GameObject.DestroyObject(go, clip.length);
		}
		return source;
	}
}
