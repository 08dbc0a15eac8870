/*
 * Spawns an ElementRound object from ElementFactory at this object's position as a sibling. After
 * a 5 second delay it tweens the object over 2 seconds to the position of the object named end
 * while shrinking it to zero scale.
 */
using UnityEngine;
using Holoville.HOTween;

public class NguiTest : MonoBehaviour {
	void Start () {
		ElementFactory.Instance.Init();
		GameObject go = ElementFactory.Instance.getGameObj ("ElementRound");
		go.name = "ElementRound";
		go.transform.parent = transform.parent;
		// The depth comes from the sibling count, so it rises as more siblings exist.
		go.GetComponent<UISprite> ().depth = transform.parent.childCount + 1;
		go.transform.localScale = new Vector3 (1, 1, 1);
		// Only x and y are copied, so the new object sits at z 0.
		go.transform.position = new Vector3 (transform.position.x, transform.position.y);

		GameObject lastGo = GameObject.Find ("end");
		Vector3 endPos = lastGo.transform.position;
		StartMove (go, endPos);
	}

	void StartMove (GameObject obj, Vector3 end) {
		TweenParms tp = new TweenParms ();
		tp.Prop ("position", end).Prop("localScale", new Vector3(0, 0, 0));
		tp.Ease (EaseType.EaseOutQuad)
			.OnComplete (MoveComplete).Delay(5);
		HOTween.To (obj.transform, 2.0f, tp);
	}

	void MoveComplete () {
		Debug.Log ("move done...");
	}

	void Update () {
	
	}
}
