/*
 * Tab button for one pet color. It shows the color's icon and can be lit or dimmed; a click
 * centers the panel on that color and advances guidance.
 */
using UnityEngine;

public class UIPetColor : MonoBehaviour {

	public UIPetPanel petPanel;
	public UISprite sp;
	public int color;

	void Start () {
		sp.spriteName = Util.colorToGoal(color)+string.Empty;
	}
	
	void Update () {}

	public void toLight () {
		sp.color = Color.white;
	}

	public void toDark () {
		sp.color = Color.gray;
	}

	public void onClick () {
		petPanel.onColorClick(color);

		if(MainGuidance.Instance != null) {
			MainGuidance.Instance.Next("select_Pet_"+color);
		}
	}
}
