// Stand-in for the Unity 4 engine (UnityEngine): Debug, logs to stderr; errors also go to Host.Errors.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Host.Errors.Add(message == null ? "null" : message.ToString());
		}
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
