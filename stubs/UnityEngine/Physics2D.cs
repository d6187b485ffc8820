// Stand-in for the Unity 4 engine (UnityEngine): Physics2D queries and the fixed-step simulation, plain geometry.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float fraction { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		// Colliders touching a trigger after the last step (pairs by reference).
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
		{
			Vector2 d = end - start;
			float len = d.magnitude;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			if (len == 0f)
				return 0;
			foreach (Collider2D col in Colliders(layerMask))
			{
				Geo g = col.World();
				float t;
				Vector2 n;
				if (g != null && Cast(g, start, d, len, out t, out n))
					hits.Add(new RaycastHit2D { point = start + d * t, normal = n,
						fraction = t, collider = col });
			}
			hits.Sort((a, b) => a.fraction.CompareTo(b.fraction));
			int count = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < count; i++)
				results[i] = hits[i];
			return count;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			Geo circle = new Geo { c = point, r = radius };
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D col in Colliders(layerMask))
			{
				Geo g = col.World();
				if (g != null && Overlap(circle, g))
					found.Add(col);
			}
			return found.ToArray();
		}

		// Called by the player loop after FixedUpdate on every fixed step.
		internal static void Simulate(float step)
		{
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
				if (rb.gameObject.activeInHierarchy)
					rb.Step(step);

			List<Collider2D> all = Colliders(~0);
			Rigidbody2D[] bodies = new Rigidbody2D[all.Count];
			Geo[] geos = new Geo[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				bodies[i] = all[i].attachedRigidbody;
				geos[i] = all[i].World();
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
			List<(Collider2D, Collider2D)> enters = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					// Pairs where neither collider is a trigger are skipped, so solid colliders
					// never block each other or get OnCollisionEnter2D here as they do in Unity.
					// Every layer is checked against every other, with no layer collision matrix.
					if (!a.isTrigger && !b.isTrigger || bodies[i] == bodies[j] || geos[i] == null || geos[j] == null)
						continue;
					if (!Overlap(geos[i], geos[j]))
						continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
						enters.Add((a, b));
				}
			touching = now;
			// Only OnTriggerEnter2D is sent. A pair that stops overlapping just drops out of
			// touching with no OnTriggerExit2D, and no OnTriggerStay2D is ever sent, though Unity
			// sends both.
			foreach ((Collider2D a, Collider2D b) in enters)
			{
				a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
			}
		}

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
					list.Add(c);
			return list;
		}

		// A world shape: a circle (r >= 0) or points p, a closed convex polygon or an open chain.
		internal sealed class Geo
		{
			public Vector2 c;
			public float r = -1f;
			public Vector2[] p;
			public bool closed;

			public static Geo Poly(Transform t, bool closed, params Vector2[] local)
			{
				Vector2[] p = new Vector2[local.Length];
				for (int i = 0; i < p.Length; i++)
					p[i] = t.TransformPoint(new Vector3(local[i].x, local[i].y, 0f));
				return new Geo { p = p, closed = closed };
			}

			public int Segments { get { return p.Length < 2 ? 0 : closed ? p.Length : p.Length - 1; } }

			public Vector2 A(int i) { return p[i]; }

			public Vector2 B(int i) { return p[(i + 1) % p.Length]; }
		}

		internal static bool Inside(Geo g, Vector2 q)
		{
			if (g.r >= 0f)
				return (q - g.c).sqrMagnitude <= g.r * g.r;
			if (!g.closed || g.p.Length < 3)
				return false;
			bool pos = false, neg = false;
			for (int i = 0; i < g.Segments; i++)
			{
				float c = Cross(g.B(i) - g.A(i), q - g.A(i));
				pos |= c > 0f;
				neg |= c < 0f;
			}
			return !(pos && neg);
		}

		// First point where start + d*t (t in 0..1) meets the shape; the normal faces the start.
		static bool Cast(Geo g, Vector2 s, Vector2 d, float len, out float t, out Vector2 n)
		{
			t = 2f;
			n = new Vector2(0f, 0f);
			if (Inside(g, s))
			{
				t = 0f;
				n = new Vector2(-d.x / len, -d.y / len);
				return true;
			}
			if (g.r >= 0f)
			{
				Vector2 f = s - g.c;
				float a = Vector2.Dot(d, d), b = 2f * Vector2.Dot(f, d), c = Vector2.Dot(f, f) - g.r * g.r, disc = b * b - 4f * a * c;
				if (disc < 0f)
					return false;
				t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
				if (t < 0f || t > 1f)
					return false;
				n = new Vector2((s.x + d.x * t - g.c.x) / g.r, (s.y + d.y * t - g.c.y) / g.r);
				return true;
			}
			for (int i = 0; i < g.Segments; i++)
			{
				Vector2 e = g.B(i) - g.A(i);
				float tt, u;
				if (Intersect(s, d, g.A(i), e, out tt, out u) && tt < t)
				{
					t = tt;
					float el = e.magnitude;
					n = new Vector2(-e.y / el, e.x / el);
					if (Vector2.Dot(n, d) > 0f)
						n = new Vector2(-n.x, -n.y);
				}
			}
			return t <= 1f;
		}

		static bool Overlap(Geo a, Geo b)
		{
			if (a.r >= 0f && b.r >= 0f)
				return (a.c - b.c).sqrMagnitude < (a.r + b.r) * (a.r + b.r);
			if (b.r >= 0f)
			{
				Geo x = a;
				a = b;
				b = x;
			}
			if (a.r >= 0f)
			{
				if (Inside(b, a.c))
					return true;
				for (int i = 0; i < b.Segments; i++)
					if (SegDist2(a.c, b.A(i), b.B(i)) < a.r * a.r)
						return true;
				return false;
			}
			for (int i = 0; i < a.Segments; i++)
				for (int j = 0; j < b.Segments; j++)
				{
					float t, u;
					if (Intersect(a.A(i), a.B(i) - a.A(i), b.A(j), b.B(j) - b.A(j), out t, out u))
						return true;
				}
			return b.p.Length > 0 && Inside(a, b.p[0]) || a.p.Length > 0 && Inside(b, a.p[0]);
		}

		// s + d*t == q + e*u with t and u in 0..1.
		static bool Intersect(Vector2 s, Vector2 d, Vector2 q, Vector2 e, out float t, out float u)
		{
			float den = Cross(d, e);
			t = u = 0f;
			if (Math.Abs(den) < 1e-12f)
				return false;
			Vector2 w = q - s;
			t = Cross(w, e) / den;
			u = Cross(w, d) / den;
			return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
		}

		static float SegDist2(Vector2 q, Vector2 a, Vector2 b)
		{
			Vector2 e = b - a;
			float ee = Vector2.Dot(e, e);
			float t = ee > 0f ? Math.Max(0f, Math.Min(1f, Vector2.Dot(q - a, e) / ee)) : 0f;
			return (q - (a + e * t)).sqrMagnitude;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
		{
			public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
			{
				return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
			}

			public int GetHashCode((Collider2D, Collider2D) x)
			{
				return RuntimeHelpers.GetHashCode(x.Item1) * 31 + RuntimeHelpers.GetHashCode(x.Item2);
			}
		}
	}
}
