// Stand-in for UnityEngine.Physics: casts over colliders' world bounds, the terrain ground, rigidbodies and trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		internal Transform hitTransform;
		public Transform transform { get { return hitTransform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly int[] ignoredLayers = new int[32];
		static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>(PairComparer.Instance);
		static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
		static List<(Collider, Bounds)> stepStill;
		static List<Collider> stepMoving;
		static List<Terrain> stepTerrains;
		const float Eps = 1e-4f;

		internal static void Reset()
		{
			Array.Clear(ignoredLayers, 0, 32);
			ignoredPairs.Clear();
			touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		/// <summary>
		/// There is no ignore argument as in Unity, so a pair of layers, once ignored, stays
		/// ignored until Reset.
		/// </summary>
		public static void IgnoreLayerCollision(int a, int b)
		{
			ignoredLayers[a] |= 1 << b;
			ignoredLayers[b] |= 1 << a;
		}

		/// <summary>
		/// Pairs can only be added here, unlike Unity's ignore flag, which can also restore
		/// collision.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b) { ignoredPairs.Add((a, b)); }

		static bool Ignored(Collider a, Collider b)
		{
			return (ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0
				|| ignoredPairs.Contains((a, b));
		}

		// Enabled colliders of active, live objects, in scene order.
		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineLoop.LiveObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.GetComponents(typeof(Collider)))
						if (((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		static List<Terrain> Terrains()
		{
			List<Terrain> list = new List<Terrain>();
			foreach (GameObject go in EngineLoop.LiveObjects)
				if (go.activeInHierarchy)
				{
					Terrain t = go.GetComponent(typeof(Terrain)) as Terrain;
					if (t != null && t.enabled && t.terrainData != null) list.Add(t);
				}
			return list;
		}

		static bool OnTile(Terrain t, float x, float z)
		{
			Vector3 p = t.transform.position, s = t.terrainData.size;
			return x >= p.x && x <= p.x + s.x && z >= p.z && z <= p.z + s.z;
		}

		// Ground height: the terrain tile under (x, z), else 0.
		internal static float Ground(float x, float z)
		{
			foreach (Terrain t in stepTerrains ?? Terrains())
				if (OnTile(t, x, z)) return t.transform.position.y;
			return 0f;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, direction, 0f, maxDistance, layerMask), out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// Sorted by distance here; Unity gives the hits in no set order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, direction, radius, maxDistance, layerMask), out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask).ToArray();
		}

		/// <summary>
		/// Tests the sphere against each collider's world box, not its actual shape as in Unity.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius) list.Add(c);
			return list.ToArray();
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// A sphere of radius r (0 for a ray) swept from o along d: hits sorted by distance. Colliders already touching the start are skipped.
		static List<RaycastHit> Cast(Vector3 o, Vector3 d, float r, float maxDistance, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			d = d.normalized;
			if (d == Vector3.zero) return hits;
			Vector3 grow = Vector3.one * r;
			foreach (Collider c in Colliders())
			{
				if ((mask & (1 << c.gameObject.layer)) == 0) continue;
				// Every collider is cast against as its axis-aligned world box, so hits on
				// spheres, capsules and rotated boxes differ from Unity's exact shapes.
				Bounds b = c.bounds;
				float t; int axis;
				if (!RayBox(o, d, b.min - grow, b.max + grow, out t, out axis) || t > maxDistance) continue;
				Vector3 n = Vector3.zero;
				n[axis] = d[axis] > 0f ? -1f : 1f;
				hits.Add(new RaycastHit { point = o + d * t - n * r, normal = n, distance = t, collider = c, hitTransform = Owner(c) });
			}
			if (d.y < 0f)
				foreach (Terrain tr in Terrains())
				{
					// Terrain is flat at the tile's transform height; Unity samples the heightmap.
					float h = tr.transform.position.y;
					if ((mask & (1 << tr.gameObject.layer)) == 0 || o.y - r < h) continue;
					float t = (h + r - o.y) / d.y;
					Vector3 p = o + d * t;
					if (t > maxDistance || !OnTile(tr, p.x, p.z)) continue;
					hits.Add(new RaycastHit { point = new Vector3(p.x, h, p.z), normal = Vector3.up, distance = t,
						collider = tr.GetComponent(typeof(Collider)) as Collider, hitTransform = tr.transform });
				}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		// Unity's RaycastHit.transform: the rigidbody's transform, else the collider's.
		static Transform Owner(Collider c)
		{
			Rigidbody rb = c.attachedRigidbody;
			return rb != null ? rb.transform : c.transform;
		}

		// Slab test; false when the origin is inside the box (axis = the entry face's axis).
		static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tMin, out int axis)
		{
			float tMax = float.PositiveInfinity;
			tMin = 0f; axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) { tMin = t1; axis = i; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			return axis >= 0;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			return a0.x < b1.x - Eps && a1.x > b0.x + Eps && a0.y < b1.y - Eps && a1.y > b0.y + Eps && a0.z < b1.z - Eps && a1.z > b0.z + Eps;
		}

		static bool Within(Transform t, Transform root)
		{
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}

		// Moves the collider's object by motion, axis by axis (x, z, then y), stopped by non-trigger colliders and the ground.
		internal static CollisionFlags Slide(Collider self, Vector3 motion)
		{
			Transform tf = self.transform;
			Bounds b = self.bounds, sweep = b;
			sweep.Encapsulate(b.min + motion);
			sweep.Encapsulate(b.max + motion);
			List<Bounds> walls = new List<Bounds>();
			void Wall(Collider c, Bounds cb)
			{
				if (Overlap(cb, sweep) && !Overlap(cb, b) && !Within(c.transform, tf) && !Ignored(self, c)) walls.Add(cb);
			}
			if (stepStill != null)
			{
				foreach ((Collider c, Bounds cb) in stepStill) Wall(c, cb);
				foreach (Collider c in stepMoving) Wall(c, c.bounds);
			}
			else
				foreach (Collider c in Colliders())
					if (!c.isTrigger) Wall(c, c.bounds);
			CollisionFlags flags = CollisionFlags.None;
			Vector3 moved = Vector3.zero;
			foreach (int i in new[] { 0, 2, 1 })
			{
				float m = motion[i];
				if (m == 0f) continue;
				Bounds cur = b;
				cur.center += moved;
				Vector3 c0 = cur.min, c1 = cur.max;
				foreach (Bounds w in walls)
				{
					Vector3 w0 = w.min, w1 = w.max;
					bool across = true;
					for (int j = 0; j < 3; j++)
						if (j != i && !(c0[j] < w1[j] - Eps && c1[j] > w0[j] + Eps)) across = false;
					if (!across) continue;
					float lim = m > 0f ? w0[i] - c1[i] : w1[i] - c0[i];
					if (m > 0f ? lim > -Eps && lim < m : lim < Eps && lim > m)
					{
						m = m > 0f ? Mathf.Max(lim, 0f) : Mathf.Min(lim, 0f);
						flags |= i != 1 ? CollisionFlags.Sides : (motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above);
					}
				}
				moved[i] = m;
			}
			b.center += moved;
			float g = Ground(b.center.x, b.center.z);
			if (b.min.y < g) moved.y += g - b.min.y;
			if (b.min.y < g + 1e-3f && motion.y <= 0f) flags |= CollisionFlags.Below;
			tf.position += moved;
			return flags;
		}

		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in EngineLoop.LiveObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.GetComponents(typeof(Rigidbody))) bodies.Add((Rigidbody)c);
			// While the bodies move, the ground and the solid colliders without a rigidbody stay where they are: taken once.
			List<Collider> all = Colliders();
			stepTerrains = Terrains();
			stepStill = new List<(Collider, Bounds)>();
			stepMoving = new List<Collider>();
			if (bodies.Count > 0)
				foreach (Collider c in all)
					if (c.isTrigger) continue;
					else if (c.attachedRigidbody == null) stepStill.Add((c, c.bounds));
					else stepMoving.Add(c);
			try
			{
				foreach (Rigidbody rb in bodies)
					if (rb != null) rb.Step(dt);
			}
			finally { stepStill = null; stepMoving = null; stepTerrains = null; }

			// Triggers: a pair where one is a trigger and one side moves (Rigidbody or CharacterController), as Unity requires.
			int n = all.Count;
			Bounds?[] bs = new Bounds?[n];
			Rigidbody[] rbs = new Rigidbody[n];
			bool[] trig = new bool[n], mover = new bool[n];
			for (int i = 0; i < n; i++)
			{
				rbs[i] = all[i].attachedRigidbody;
				trig[i] = all[i].isTrigger;
				mover[i] = all[i] is CharacterController || rbs[i] != null;
			}
			// Each pair has a mover: pairs are sought from the movers only, then kept in scene order.
			List<(int, int)> pairs = new List<(int, int)>();
			for (int i = 0; i < n; i++)
				if (mover[i])
					for (int j = 0; j < n; j++)
						if (j != i && (!mover[j] || j > i) && (trig[i] || trig[j]) && (rbs[i] == null || rbs[i] != rbs[j])
							&& Overlap(bs[i] ??= all[i].bounds, bs[j] ??= all[j].bounds) && !Ignored(all[i], all[j]))
							pairs.Add(i < j ? (i, j) : (j, i));
			pairs.Sort();
			List<(Collider, Collider)> now = pairs.ConvertAll(p => (all[p.Item1], all[p.Item2]));
			HashSet<(Collider, Collider)> was = new HashSet<(Collider, Collider)>(touching, PairComparer.Instance);
			HashSet<(Collider, Collider)> isNow = new HashSet<(Collider, Collider)>(now, PairComparer.Instance);
			List<(Collider, Collider)> before = touching;
			touching = now;
			// Only enter and exit are sent: no OnTriggerStay, and no OnCollision messages for
			// solid contacts, unlike Unity.
			foreach ((Collider, Collider) p in now)
				if (!was.Contains(p)) Send("OnTriggerEnter", p.Item1, p.Item2);
			foreach ((Collider, Collider) p in before)
				if (!isNow.Contains(p)) Send("OnTriggerExit", p.Item1, p.Item2);
		}

		static void Send(string message, Collider a, Collider b)
		{
			Tell(message, a, b);
			Tell(message, b, a);
		}

		// To the collider's object and to its rigidbody's object, as Unity does.
		static void Tell(string message, Collider to, Collider other)
		{
			if (to == null || other == null) return;
			to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			internal static readonly PairComparer Instance = new PairComparer();
			public bool Equals((Collider, Collider) a, (Collider, Collider) b)
			{
				return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2) || ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1);
			}
			public int GetHashCode((Collider, Collider) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
			}
		}
	}
}
