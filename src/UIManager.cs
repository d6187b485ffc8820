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
		GameObject val = GameObject.Find("FinalBackground");
		if (val != null && val.transform.childCount > 0)
		{
			boo = new GameObject("Boo holder");
			boo.AddComponent<ParallaxTesto>();
			foreach (Transform item in val.transform.Cast<Transform>().ToList())
			{
				item.parent = boo.transform;
			}
		}
	}

	private void FitCamera()
	{
		Vector2 val = new Vector2(13.6421f, 20.46316f);
		float num = Screen.width;
		float num2 = Screen.height;
		float num3 = num / num2;
		if (num3 < val.x / val.y)
		{
			camera.orthographicSize = val.y / 2f;
			FitedByWidth = false;
		}
		else
		{
			camera.orthographicSize = val.x / 2f * num2 / num;
			FitedByWidth = true;
		}
	}

	private void CalculateCornerPoints()
	{
		int num = 0;
		Vector3 val = new Vector3(0f, Screen.height, num);
		Vector3 val2 = new Vector3(Screen.width, Screen.height, num);
		Vector3 val3 = new Vector3(0f, 0f, num);
		Vector3 val4 = new Vector3(Screen.width, 0f, num);
		upperLeft = (Vector2)camera.ScreenToWorldPoint(val);
		upperRight = (Vector2)camera.ScreenToWorldPoint(val2);
		lowerLeft = (Vector2)camera.ScreenToWorldPoint(val3);
		lowerRight = (Vector2)camera.ScreenToWorldPoint(val4);
		DPI = Screen.dpi;
		if ((double)DPI < 0.0001)
		{
			float num2 = 420f;
			float num3 = 640f;
			float num4 = 87f;
			float num5 = 326f;
			DPI = num2 / num4 / (num3 / num5) * 87f;
		}
	}

	private void CreateLimitingCollider()
	{
		GameObject val = new GameObject("LimitingCollider");
		val.layer = LayerMask.NameToLayer(SettingsManager.Instance.UniversalColliderLayer);
		EdgeCollider2D val2 = val.AddComponent<EdgeCollider2D>();
		Vector2[] points = new Vector2[5] { upperRight, upperLeft, lowerLeft, lowerRight, upperRight };
		val2.points = points;
		val2.sharedMaterial = SettingsManager.Instance.ShapePhysicsMaterial;
	}

	private void UpdateFlexibles()
	{
		Utils.BroadcastAll("OnUpdateUI");
	}
}
