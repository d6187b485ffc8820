// Stand-in for the Unity 4 engine (UnityEngine): Input, the touches, keys and tilt the host sets for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		internal static Touch[] nextTouches;
		internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
		public static Vector3 acceleration { get { return Host.Acceleration; } }

		internal static void BeginFrame()
		{
			s_Touches = nextTouches ?? new Touch[0];
			nextTouches = null;
			s_Keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			nextTouches = null;
			s_Keys.Clear();
			nextKeys.Clear();
		}
	}

	/// <summary>
	/// Unity's Touch also carries deltaPosition, deltaTime and tapCount, but this stub holds only a
	/// finger id, a position and a phase.
	/// </summary>
	public struct Touch
	{
		int m_FingerId;
		Vector2 m_Position;
		TouchPhase m_Phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_Phase = phase;
		}

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, Menu = 319 }
}
