/*
 * Counts frames against unscaled time. Each time updateInterval (0.5 s) passes, it sets fps to
 * frames divided by elapsed time, and OnGUI draws that value at the top left.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	public float updateInterval = 0.5f;

	[System.NonSerialized]
	public float fps;

	private int frames;

	private float elapsed;

	private GUIStyle style = new GUIStyle();

	private void Update()
	{
		frames++;
		elapsed += Time.unscaledDeltaTime;
		if (elapsed >= updateInterval)
		{
			fps = frames / elapsed;
			frames = 0;
			elapsed = 0f;
		}
	}

	private void OnGUI()
	{
		GUI.Box(new Rect(10f, 10f, 120f, 24f), new GUIContent { text = fps.ToString("F1") + " FPS" }, style);
	}
}
