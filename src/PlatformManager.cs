/*
 * Lazily created singleton that calls an Android Java class. Each do method invokes a static
 * method of that class by name, passing its arguments along. initPlatform creates a GameObject
 * carrying PlatformObserver and marks it to survive scene loads.
 */
using UnityEngine;

public class PlatformManager {

	private static PlatformManager _instance;

	/// <summary>
	/// The Java class is bound when the singleton is first constructed, through the Instance
	/// getter.
	/// </summary>
	private AndroidJavaClass klass = new AndroidJavaClass ("com.savecuke.client.GameAPI");

	private GameObject observer;
	public PlatformObserver platformObserver;

	public static PlatformManager Instance {
		get {
			if (_instance == null) {
				_instance = new PlatformManager ();
			}
			return _instance;
		}
	}

	public void initPlatform(){
		observer = new GameObject ("PlatformObserver");
		platformObserver = observer.AddComponent<PlatformObserver> ();
		GameObject.DontDestroyOnLoad (observer);
	}

	public void doInit(){
		klass.CallStatic ("doGameInit");
	}

	public void doPay (int chargeId)
	{
		klass.CallStatic ("doPay", chargeId);
	}

	public void doExit ()
	{
		klass.CallStatic ("doExit");
	}

	public void doMoreGame ()
	{
		klass.CallStatic ("doMoreGame");
	}

	public void doReboot(){
		klass.CallStatic ("doReboot");
	}

	public void doUpdate(int sdkId, string param){
		klass.CallStatic ("doUpdate", sdkId, param);
	}

}
