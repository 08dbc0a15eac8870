/*
 * Spawns a sibling copy of this sprite that tweens toward the target object and destroys itself
 * when its flight ends.
 */
using UnityEngine;

public class UIFlyEnergy : MonoBehaviour {
	public GameObject target;
	public TweenPosition tp;

	void Start () {
	}
	
	void Update () {
	
	}

	public void go () {
		GameObject go = GameObject.Instantiate (this.gameObject) as GameObject;
		go.transform.parent = this.gameObject.transform.parent;
		UISprite us = go.GetComponent<UISprite>();
		us.MakePixelPerfect();
		UIFlyEnergy uf = go.GetComponent<UIFlyEnergy>();
		// The clone sits under the same parent, so the tween's end point is the target's world
		// position converted into that parent's local space.
		uf.tp.to = this.transform.parent.InverseTransformPoint(target.transform.position);
		go.SetActive(true);
	}

	public void onFlyOver() {
		GameObject.Destroy(this.gameObject);
	}
}
