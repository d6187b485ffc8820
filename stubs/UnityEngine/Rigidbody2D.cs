// Stand-in for the Unity 4 engine (UnityEngine): Rigidbody2D, moved by Physics2D.Simulate each fixed step.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public float drag;
		public float gravityScale = 1f;
		Vector2 force;

		public void AddForce(Vector2 force)
		{
			this.force = this.force + force;
		}

		// Box2D's order: forces and gravity into velocity, damping, then velocity into position.
		internal void Step(float dt)
		{
			Vector2 g = Physics2D.gravity;
			velocity = new Vector2(velocity.x + (force.x / mass + g.x * gravityScale) * dt,
				velocity.y + (force.y / mass + g.y * gravityScale) * dt);
			float k = 1f / (1f + dt * drag);
			velocity = new Vector2(velocity.x * k, velocity.y * k);
			force = new Vector2(0f, 0f);
			if (velocity.x != 0f || velocity.y != 0f)
				transform.position = transform.position + new Vector3(velocity.x * dt, velocity.y * dt, 0f);
		}
	}

	public class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D()
		{
		}
	}

	public class SliderJoint2D : Behaviour
	{
		public bool useMotor;
	}
}
