using System.Collections.Generic;
using UnityEngine;

public delegate void HttpResponseCallback (HttpRequest r);

/// <summary>
/// A GET through WWW; the callback gets the request, with its finished www, on the main thread.
/// </summary>
public class HttpRequest
{
	public string url;
	public WWW www;
	HttpResponseCallback callback;

	public HttpRequest (string url, HttpResponseCallback callback)
	{
		this.url = url;
		this.callback = callback;
	}

	public void go ()
	{
		www = new WWW (url);
		WWWPoller.wait (www, () => callback (this));
	}
}

/// <summary>
/// Calls back on the main thread when a WWW is done; it lives on its own object across scenes.
/// </summary>
public class WWWPoller : MonoBehaviour
{
	static WWWPoller instance;
	List<KeyValuePair<WWW, System.Action>> waiting = new List<KeyValuePair<WWW, System.Action>> ();

	public static void wait (WWW www, System.Action done)
	{
		if (instance == null) {
			GameObject go = new GameObject ("WWWPoller");
			DontDestroyOnLoad (go);
			instance = go.AddComponent<WWWPoller> ();
		}
		instance.waiting.Add (new KeyValuePair<WWW, System.Action> (www, done));
	}

	void Update ()
	{
		foreach (KeyValuePair<WWW, System.Action> w in waiting.ToArray ()) {
			if (w.Key.isDone) {
				waiting.Remove (w);
				w.Value ();
			}
		}
	}
}
