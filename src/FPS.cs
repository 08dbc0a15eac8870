/*
 * Shows a smoothed frame time and frame rate in the top-left corner, only while Constants.DEBUG is
 * set.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Update()
	{
		if (Constants.DEBUG) {
			// Moving average: each frame moves the estimate 10% toward the latest delta, so 0.02
			// followed by a 0.03 frame gives 0.021.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}
	}
	
	void OnGUI()
	{
		if (Constants.DEBUG) {
			int w = Screen.width, h = Screen.height;
			
			GUIStyle style = new GUIStyle();
			
			// Label height and font size are 2% of screen height with integer division, so a 1080
			// pixel screen gives 21.
			Rect rect = new Rect(0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperLeft;
			style.fontSize = h * 2 / 100;
			style.normal.textColor = Color.yellow;
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} FPS)", msec, fps);
			GUI.Label(rect, text, style);
		}
	}
}
