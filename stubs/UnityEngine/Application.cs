// Stand-in for the Unity 4 engine (UnityEngine): Application, scene loading and the app's state, as in the editor's play mode.
namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void LoadLevel(int index) { PlayerLoop.LoadLevel(index); }
		public static void LoadLevel(string name) { PlayerLoop.LoadLevel(name); }
		public static void Quit() { PlayerPrefs.Save(); Host.QuitRequested = true; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
