// Stand-in for the Unity 4 engine (UnityEngine): GUI, GUIStyle, GUIContent, Gizmos and GL (nothing is drawn).
namespace UnityEngine
{
	public class GUIContent
	{
		/// <summary>
		/// A new object on each read here; Unity's none is one shared instance.
		/// </summary>
		public static GUIContent none { get { return new GUIContent(); } }
		public string text = "";
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class GL
	{
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 mat) { }
	}
}
