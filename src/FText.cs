/*
 * Makes a floating number effect. test scales the object to three times its size and tweens it 3
 * units upward over 3 seconds. Each update of that tween starts fade tweens on every child sprite,
 * and when the tween completes the object is destroyed.
 */
using UnityEngine;
using Toolkit;
using Holoville.HOTween;

public class FText : MonoBehaviour {
		
	void Start () {
		
	}
	
	void Update () {
	}

	public void test () {
		Vector3 pos = this.transform.position;
		this.transform.localScale = new Vector3 (3, 3, 3);
		HOTween.To (this.transform, 3, new TweenParms ().Prop ("position", new Vector3 (pos.x, pos.y + 3, pos.z)).Ease (EaseType.EaseOutBack)
		           .OnUpdate (onUpDate).OnComplete (onComplete));
	}

	void onUpDate () {
		SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer> ();
		Color color;
		foreach (SpriteRenderer sprite in sprites) {
			if (sprite) {
				color = sprite.color;
				color.a = 0;
				// Only alpha changes, moving toward 0 over 4 seconds.
				HOTween.To (sprite, 4, new TweenParms ().Prop ("color", color).Ease (EaseType.EaseOutBack));
			}
		}
	}

	void onComplete () {
		Destroy (this.gameObject);
	}
}
