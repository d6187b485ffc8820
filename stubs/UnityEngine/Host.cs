// Stand-in for the Unity 4 engine (UnityEngine): Host, what a host program or a test calls to build scenes and step frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		static string s_Path = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);

		public static List<string> Errors { get; } = new List<string>();
		public static bool QuitRequested { get; internal set; }
		public static Vector3 Acceleration { get; set; }

		// The folder of Application.persistentDataPath; PlayerPrefs are read again from a new one.
		public static string PersistentDataPath
		{
			get { return s_Path; }
			set { s_Path = value; PlayerPrefs.Reset(); }
		}

		// A new empty world: objects (kept ones too), scenes, time, input, prefs in memory, logs.
		public static void Reset()
		{
			PlayerLoop.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Acceleration = default(Vector3);
			QuitRequested = false;
			Errors.Clear();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
			Screen.Reset();
			AudioListener.Reset();
		}

		// Scenes in build order: the index is the order added.
		public static void AddScene(string name, Action build) { PlayerLoop.scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		// Runs build, then wakes the objects it made (a scene load that destroys nothing).
		public static void Build(Action build) { PlayerLoop.RunBuilder(build); }

		public static void Step(float deltaTime = 1f / 60f) { PlayerLoop.Step(deltaTime); }

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		// What Input.touches returns during the next frame.
		public static void SetTouches(params Touch[] t) { Input.nextTouches = (Touch[])t.Clone(); }

		// Input.GetKeyDown(k) is true during the next frame.
		public static void PressKey(KeyCode k) { Input.nextKeys.Add(k); }
	}
}
