// Stand-in for the Unity 4 engine (UnityEngine): Camera (screen <-> world through its transform) and Screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		// First active enabled camera tagged MainCamera, else the first active enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

		// World units per pixel at distance z in front of the camera.
		float UnitsPerPixel(float z)
		{
			float half = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return 2f * half / Screen.height;
		}

		// The screen point's z is the distance in front of the camera, in world units.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = UnitsPerPixel(p.z);
			Vector3 local = new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float k = UnitsPerPixel(local.z);
			if (k == 0) k = 1e-6f;
			return new Vector3(local.x / k + Screen.width / 2f, local.y / k + Screen.height / 2f, local.z);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int _width = 1280, _height = 720;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = width; _height = height;
		}

		// Called by Host.Reset.
		internal static void Reset()
		{
			_width = 1280; _height = 720; dpi = 160f; sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
