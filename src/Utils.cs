/*
 * Static helpers for the 2D game: vector rotation and conversions, colour ramps, search and
 * broadcast over objects, gizmo circles, layer masks, and offsetting a path into two mitred edges.
 * Rotate serves both DrawCircleGizmo and BlotLogic's circling push.
 */
using System;
using UnityEngine;

public static class Utils
{
	public static float AngleToRadians(float degrees)
	{
		return degrees * Mathf.PI / 180f;
	}

	public static Vector2 Rotate(Vector2 v, float degrees)
	{
		float r = AngleToRadians(degrees);
		float cos = Mathf.Cos(r), sin = Mathf.Sin(r);
		// Positive degrees turn counter-clockwise; for example, (1, 0) turned by 90 gives about
		// (0, 1).
		return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
	}

	// v turned by 90 degrees counter-clockwise (its left side).
	public static Vector2 NormaleVector2(Vector2 v)
	{
		return new Vector2(-v.y, v.x);
	}

	public static Vector2 Clone(this Vector2 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static Vector2 ToVector2(Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static Vector2 ToWorldVector2(Vector2 screenPosition)
	{
		// z is 0, so the x and y suit an orthographic camera, whose conversion does not depend on
		// depth.
		return ToVector2(Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f)));
	}

	public static void ResetTransform(Transform transform)
	{
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
	}

	// Colours spread evenly over t from 0 (first) to 1 (last).
	public static Color MultiLerp(Color[] colors, float t)
	{
		if (colors.Length == 1)
			return colors[0];
		// t is clamped to 0..1. For example, three colours and t = 0.75 give f = 1.5 and i = 1,
		// halfway from the second colour to the third. t = 1 gives i = 1 with weight 1, which is
		// the last colour.
		float f = (t > 0f ? (t < 1f ? t : 1f) : 0f) * (colors.Length - 1);
		int i = Math.Min((int)f, colors.Length - 2);
		return Color.Lerp(colors[i], colors[i + 1], f - i);
	}

	public static int FirstIndex<T>(T[] array, Func<T, bool> predicate)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (predicate(array[i]))
				return i;
		}
		return -1;
	}

	public static void BroadcastAll(string message)
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			// Only root objects are sent to, since BroadcastMessage already reaches their
			// descendants; each object gets the message once.
			if (t.parent == null)
				t.gameObject.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void DrawCircleGizmo(Transform transform, Color color, float radius)
	{
		const int segments = 32;
		Gizmos.color = color;
		Vector3 center = transform.position;
		Vector3 prev = center + new Vector3(radius, 0f, 0f);
		for (int i = 1; i <= segments; i++)
		{
			Vector2 p = Rotate(new Vector2(radius, 0f), 360f * i / segments);
			Vector3 next = center + new Vector3(p.x, p.y, 0f);
			Gizmos.DrawLine(prev, next);
			prev = next;
		}
	}

	public static int GetAllParticlesLayerMask()
	{
		int mask = 0;
		foreach (LogicColor color in Enum.GetValues(typeof(LogicColor)))
			mask |= 1 << color.ColorToParticleLayer();
		return mask;
	}

	// Two polylines at distance width on either side of the path: index 0 on the left of its
	// direction, index 1 on the right; inner corners mitred. A closed path ends on its first point,
	// and its closing corner is mitred too.
	public static Vector2[][] GenerateTwoOffsets(Vector2[] points, float width, bool closed)
	{
		int n = points.Length;
		var result = new Vector2[][] { new Vector2[n], new Vector2[n] };
		// A closed path whose last point repeats the first skips that copy as a neighbour. For
		// example, a square given as 5 points with points[4] = points[0] gives last = 3, so point
		// 0 looks back to 3 and point 4 ahead to 1.
		int last = (closed && n > 2 && (points[n - 1] - points[0]).sqrMagnitude < 1e-10f) ? n - 2 : n - 1;
		for (int i = 0; i < n; i++)
		{
			int prev = i - 1, next = i + 1;
			if (closed && i == 0) prev = last;
			if (closed && i == n - 1) next = (last == n - 1) ? 0 : 1;
			Vector2 inDir = prev >= 0 ? (points[i] - points[prev]).normalized : Vector2.zero;
			Vector2 outDir = next < n ? (points[next] - points[i]).normalized : inDir;
			// An open end uses its single segment's direction on both sides.
			if (prev < 0) inDir = outDir;
			Vector2 n1 = NormaleVector2(inDir), n2 = NormaleVector2(outDir);
			Vector2 miter = (n1 + n2).normalized;
			float cos = Vector2.Dot(miter, n1);
			// The mitre length is width / cos. At a right angle cos is about 0.707, so the offset
			// is about 1.41 × width. At cos 0.1 or less, the incoming normal at width is used
			// instead.
			Vector2 offset = cos > 0.1f ? miter * (width / cos) : n1 * width;
			result[0][i] = points[i] + offset;
			result[1][i] = points[i] - offset;
		}
		return result;
	}
}
