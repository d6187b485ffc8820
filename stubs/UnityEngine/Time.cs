// Stand-in for the Unity 4 engine (UnityEngine): Time, frame and fixed-step clocks advanced by the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		static float s_DeltaTime;
		internal static bool inFixedStep;

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		/// <summary>
		/// Unity smooths this value over recent frames, but this stub returns the last frame's
		/// scaled delta as it is.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			s_DeltaTime = dt * timeScale;
			time += s_DeltaTime;
			timeSinceLevelLoad += s_DeltaTime;
			unscaledTime += dt;
		}

		internal static void Reset()
		{
			s_DeltaTime = unscaledDeltaTime = time = timeSinceLevelLoad = unscaledTime = 0;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			inFixedStep = false;
		}
	}
}
