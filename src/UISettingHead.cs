/*
 * One avatar choice. Its id doubles as the sprite name, and a click asks the settings service to
 * switch to it.
 */
using UnityEngine;

public class UISettingHead : MonoBehaviour {
	public int headId;
	public UISprite headSprite;

	void Start () {
	}
	
	void Update () {
	}

	public void setHeadId (int head) {
		headId = head;
		headSprite.spriteName = head.ToString();
	}

	public void onClick () {
		GameService.Instance.SettingService.changeHead(headId);
	}
}
