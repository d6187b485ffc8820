// Stand-in for the Unity 4 engine (UnityEngine): 2D colliders as plain shapes in world space.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		// A disabled or inactive collider is not in the physics world.
		public bool OverlapPoint(Vector2 point)
		{
			Physics2D.Geo g = World();
			return g != null && enabled && gameObject.activeInHierarchy && Physics2D.Inside(g, point);
		}

		// The shape in world space; a bare Collider2D has none.
		internal virtual Physics2D.Geo World()
		{
			return null;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center;

		internal override Physics2D.Geo World()
		{
			Vector3 s = transform.lossyScale;
			float k = System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
			return new Physics2D.Geo { c = transform.TransformPoint(new Vector3(center.x, center.y, 0f)), r = radius * k };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 center;

		internal override Physics2D.Geo World()
		{
			float x = size.x / 2f, y = size.y / 2f, cx = center.x, cy = center.y;
			return Physics2D.Geo.Poly(transform, true, new Vector2(cx - x, cy - y), new Vector2(cx + x, cy - y),
				new Vector2(cx + x, cy + y), new Vector2(cx - x, cy + y));
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public Vector2[] points
		{
			get { return (Vector2[])_points.Clone(); }
			set { _points = (Vector2[])value.Clone(); }
		}


		internal override Physics2D.Geo World()
		{
			return Physics2D.Geo.Poly(transform, false, _points);
		}
	}
}
