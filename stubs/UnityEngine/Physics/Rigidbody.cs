// Stand-in for UnityEngine.Rigidbody: moved by Physics.Step (gravity, velocity, ground).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;

		/// <summary>
		/// Only position changes here; Unity also rotates bodies by angular velocity.
		/// </summary>
		internal void Step(float dt)
		{
			if (useGravity) velocity += Physics.gravity * dt;
			Collider body = null;
			foreach (Component c in gameObject.GetComponents(typeof(Collider)))
				if (((Collider)c).enabled && !((Collider)c).isTrigger) { body = (Collider)c; break; }
			if (body == null)
			{
				Vector3 p = transform.position + velocity * dt;
				float g = Physics.Ground(p.x, p.z);
				if (p.y < g) { p.y = g; if (velocity.y < 0f) velocity.y = 0f; }
				transform.position = p;
				return;
			}
			CollisionFlags f = Physics.Slide(body, velocity * dt);
			if ((f & CollisionFlags.Below) != 0 && velocity.y < 0f) velocity.y = 0f;
			if ((f & CollisionFlags.Above) != 0 && velocity.y > 0f) velocity.y = 0f;
			if ((f & CollisionFlags.Sides) != 0) { velocity.x = 0f; velocity.z = 0f; }
		}
	}
}
