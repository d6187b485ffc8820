// Stand-in for the Unity 4 engine (UnityEngine): Animator that records triggers and cross-fades; a trigger the prefab maps to an animation event sends that message on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		// Trigger name -> message of the animation event its clip would send.
		public Dictionary<string, string> events = new Dictionary<string, string>();
		// Triggers set and states cross-faded to, in call order.
		public List<string> triggers = new List<string>();
		public List<string> crossFades = new List<string>();
		public float speed = 1f;

		// FNV-1a: stable across runs.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) { h ^= c; h *= 16777619; }
			lock (names) names[(int)h] = name;
			return (int)h;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			string message;
			if (events == null || !events.TryGetValue(name, out message)) return;
			PlayerLoop.Defer(() =>
			{
				if (this != null && gameObject != null) gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			});
		}

		public void SetTrigger(int id)
		{
			string name;
			lock (names) if (!names.TryGetValue(id, out name)) name = id.ToString();
			SetTrigger(name);
		}

		public void CrossFade(string stateName, float transitionDuration) { crossFades.Add(stateName); }
	}
}
