// Stand-in for UnityEngine.Collider and its kinds: each is its world axis-aligned bounds.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// Local box (before the transform's scale and rotation).
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 ScaledSize(Vector3 s) { return s; }
		internal virtual bool Upright { get { return false; } }

		/// <summary>
		/// Unlike Unity, which gives an empty box, this is computed even for a disabled collider or
		/// an inactive object.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Quaternion r = t.rotation, q = Upright ? Quaternion.identity : r;
				Vector3 e = ScaledSize(s) * 0.5f;
				Vector3 ax = q * new Vector3(e.x, 0f, 0f), ay = q * new Vector3(0f, e.y, 0f), az = q * new Vector3(0f, 0f, e.z);
				Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(t.position + r * Vector3.Scale(LocalCenter, s), ext * 2f);
			}
		}

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent(typeof(Rigidbody)) as Rigidbody;
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 ScaledSize(Vector3 s) { return Vector3.Scale(size, s); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override bool Upright { get { return true; } }
		internal override Vector3 ScaledSize(Vector3 s)
		{
			return Vector3.one * (2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 ScaledSize(Vector3 s)
		{
			Vector3 v = Vector3.one * (2f * radius);
			v[direction] = Mathf.Max(height, 2f * radius);
			return Vector3.Scale(v, s);
		}
	}

	/// <summary>
	/// sharedMesh is unused: the bounds are a unit box under the transform, not the mesh's bounds
	/// as in Unity.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public bool isGrounded { get; private set; }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 ScaledSize(Vector3 s) { return Vector3.Scale(new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius), s); }
		internal override bool Upright { get { return true; } }

		/// <summary>
		/// Sweeps an axis-aligned box, with no slope limit or step offset as Unity has.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags f = Physics.Slide(this, motion);
			isGrounded = (f & CollisionFlags.Below) != 0;
			return f;
		}
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
