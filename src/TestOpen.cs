/*
 * click toggles MapControler.isShowAllPoint and reloads the map when a MapControler instance
 * exists, the same effect as the opengate and closegate debug commands.
 */
using UnityEngine;

public class TestOpen : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	
	}

	public void click () {
		if (MapControler.isShowAllPoint) {
			hideAllMapPoints();
		} else {
			openAllMapPoints();
		}
	}

	static void openAllMapPoints () {
		MapControler.isShowAllPoint = true;
		
		if (MapControler.instance != null) {
			MapControler.instance.reload();
		}
	}

	static void hideAllMapPoints () {
		MapControler.isShowAllPoint = false;
		
		if (MapControler.instance != null) {
			MapControler.instance.reload();
		}
	}
}
