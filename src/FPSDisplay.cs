/*
 * Draws a frame-time and FPS readout at the top left with IMGUI. It is red below 10 fps, yellow
 * below 30 and green otherwise.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	private float deltaTime;

	private void Update()
	{
		// Moving average: each frame moves the estimate 10% toward the latest frame time, which
		// smooths spikes.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	private void OnGUI()
	{
		int num = Screen.width;
		int screenHeight = Screen.height;
		GUIStyle val = new GUIStyle();
		Rect val2 = new Rect(0f, 0f, (float)num, (float)(screenHeight * 2 / 100));
		val.alignment = TextAnchor.UpperLeft;
		// The font is 2% of screen height using integer division, e.g. 1080 gives 21.
		val.fontSize = screenHeight * 2 / 100;
		val.normal.textColor = new Color(1f, 1f, 1f, 1f);
		float frameTimeMs = deltaTime * 1000f;
		float fps = 1f / deltaTime;
		if (fps < 10f)
		{
			val.normal.textColor = Color.red;
		}
		else if (fps < 30f)
		{
			val.normal.textColor = Color.yellow;
		}
		else
		{
			val.normal.textColor = Color.green;
		}
		string text = $"{frameTimeMs:0.0} ms ({fps:0.} fps)";
		GUI.Label(val2, text, val);
	}
}
