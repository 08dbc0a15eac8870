/*
 * Loads an asset bundle from a local server in two ways. load is a coroutine that waits on the
 * download; load2 stores the request in a field and Update polls it. Either path instantiates the
 * bundle's main asset and then unloads the bundle.
 */
using UnityEngine;
using System.Collections;
	
	
public class UITest : MonoBehaviour {
	
	public UIPanel m1;
	public UIPanel m2;

	void Start () {
	
	}

	public void test () {
	}
	
	WWW www;
	
	public IEnumerator load () {
		Debug.Log ("111");
		// This local variable is separate from the field Update polls; version 3 must match a
		// cached copy for the cache to be used.
		WWW www = WWW.LoadFromCacheOrDownload ("http://localhost/test/ch.assetbundle", 3);
		Debug.Log ("222");
		yield return www;
		Debug.Log ("333");
		Instantiate (www.assetBundle.mainAsset);
		Debug.Log ("444");
		www.assetBundle.Unload (false);
	}
	
	public void load2 () {
		Debug.Log ("111");
		www = WWW.LoadFromCacheOrDownload ("http://localhost/test/ch.assetbundle", 3);
	}
	
	void OnGUI () {
		if(GUILayout.Button("Main Assetbundle")) {      
			
		}
	}
	
	void Update () {
		if(www != null && www.isDone) {
			Instantiate(www.assetBundle.mainAsset);
			Debug.Log ("444");
			// Unload(false) frees the bundle but keeps the assets the new instance uses.
			www.assetBundle.Unload(false);
			// Clearing the field stops Update from instantiating the asset again next frame.
			www = null;
		}
	}
}
