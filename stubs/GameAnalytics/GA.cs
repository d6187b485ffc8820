// Stand-in for GameAnalytics (GA.API.Design, GA_Queue): design events are queued for tests and logged; no server.
using System.Collections.Generic;
using UnityEngine;

namespace GA.API
{
	public static class Design
	{
		public static void NewEvent(string eventName)
		{
			GA_Queue.Add(eventName, null);
		}

		public static void NewEvent(string eventName, float eventValue)
		{
			GA_Queue.Add(eventName, eventValue);
		}

		public static void NewEvent(string eventName, Vector3 trackPosition)
		{
			GA_Queue.Add(eventName, trackPosition);
		}
	}
}

public static class GA_Queue
{
	// Events not yet submitted: Value is null, a float, or a Vector3.
	public static readonly List<(string Name, object Value)> Events = new List<(string Name, object Value)>();

	internal static void Add(string name, object value)
	{
		Debug.Log("GA design event: " + name + (value == null ? "" : " " + value));
		Events.Add((name, value));
	}

	public static void ForceSubmit()
	{
		Events.Clear();
	}
}
