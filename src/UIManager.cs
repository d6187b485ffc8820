/*
 * Sets up the screen for a scene. It keeps the device awake, caps the frame rate, scales the
 * orthographic camera to a design size and records the world-space screen corners and DPI. It also
 * encloses the visible area with an edge collider and sends "OnUpdateUI" through
 * Utils.BroadcastAll. The order matters: the corners depend on the fitted camera, and the collider
 * uses those corners.
 */
using System.Linq;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public const int DesiredFps = 60;

	[System.NonSerialized]
	public Vector2 upperLeft;

	[System.NonSerialized]
	public Vector2 upperRight;

	[System.NonSerialized]
	public Vector2 lowerLeft;

	[System.NonSerialized]
	public Vector2 lowerRight;

	[System.NonSerialized]
	public float DPI;

	[System.NonSerialized]
	public bool FitedByWidth;

	private GameObject boo;

	private void Awake()
	{
		// -1 is Unity's SleepTimeout.NeverSleep value.
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = DesiredFps;
		FitCamera();
		CalculateCornerPoints();
		CreateLimitingCollider();
		UpdateFlexibles();
		if (Debug.isDebugBuild)
		{
			GetComponent<FPSCounter>().enabled = true;
		}
		GameObject finalBackground = GameObject.Find("FinalBackground");
		if (finalBackground != null && finalBackground.transform.childCount > 0)
		{
			boo = new GameObject("Boo holder");
			boo.AddComponent<ParallaxTesto>();
			// The children are copied to a list first, because reparenting while enumerating the
			// transform would change the collection being read.
			foreach (Transform item in finalBackground.transform.Cast<Transform>().ToList())
			{
				item.parent = boo.transform;
			}
		}
	}

	private void FitCamera()
	{
		Vector2 designSize = new Vector2(13.6421f, 20.46316f);
		float width = Screen.width;
		float height = Screen.height;
		float aspect = width / height;
		// Screens narrower than the design aspect keep the full design height. Wider screens keep
		// the full design width. For 1080x1920, the aspect is 0.5625, below about 0.667, so the
		// size is about 10.23.
		if (aspect < designSize.x / designSize.y)
		{
			camera.orthographicSize = designSize.y / 2f;
			FitedByWidth = false;
		}
		else
		{
			camera.orthographicSize = designSize.x / 2f * height / width;
			FitedByWidth = true;
		}
	}

	private void CalculateCornerPoints()
	{
		upperLeft = camera.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f));
		upperRight = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		lowerLeft = camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		lowerRight = camera.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f));
		DPI = Screen.dpi;
		// When Screen.dpi reports 0, a fallback is used. The formula reduces to 420 * 326 / 640,
		// about 213.94.
		if (DPI < 0.0001)
		{
			float referenceWidth = 420f;
			float retinaWidth = 640f;
			float referenceDpi = 87f;
			float retinaDpi = 326f;
			DPI = referenceWidth / referenceDpi / (retinaWidth / retinaDpi) * referenceDpi;
		}
	}

	private void CreateLimitingCollider()
	{
		GameObject limitingCollider = new GameObject("LimitingCollider");
		limitingCollider.layer = LayerMask.NameToLayer(SettingsManager.Instance.UniversalColliderLayer);
		EdgeCollider2D edgeCollider = limitingCollider.AddComponent<EdgeCollider2D>();
		// The fifth point repeats the first, which closes the loop around all four screen edges.
		edgeCollider.points = new Vector2[5] { upperRight, upperLeft, lowerLeft, lowerRight, upperRight };
		edgeCollider.sharedMaterial = SettingsManager.Instance.ShapePhysicsMaterial;
	}

	private void UpdateFlexibles()
	{
		Utils.BroadcastAll("OnUpdateUI");
	}
}
