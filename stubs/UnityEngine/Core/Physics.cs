// Stand-in for Unity's physics (the engine's physics is not rebuilt): box colliders as boxes turned with their
// objects, sphere colliders as axis-aligned bounds, raycasts and overlaps against them, and each frame's trigger and
// collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		public Bounds bounds { get { return new ColliderBox(this).bounds; } }
		internal bool live { get { return !destroyed && _enabled && gameObject.inScene && gameObject.activeInHierarchy; } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	// A collider's box in the world: its centre, its turn (a box collider's is its object's, a sphere's none) and its
	// half sizes; the box and a point seen from its own frame.
	internal struct ColliderBox
	{
		internal Vector3 center, extents;
		internal Quaternion turn;

		internal ColliderBox(Collider c)
		{
			var local = c.LocalBounds;
			var s = c.transform.lossyScale;
			extents = Vector3.Scale(local.extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			center = c.transform.TransformPoint(local.center);
			turn = c is BoxCollider ? c.transform.rotation : Quaternion.identity;
		}

		internal Bounds ownBounds { get { return new Bounds(Vector3.zero, extents * 2); } }
		internal Vector3 Local(Vector3 p) { return Quaternion.Inverse(turn) * (p - center); }
		internal Vector3 Axis(int i) { return turn * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward); }

		// Half the box's length along a unit direction.
		internal float Reach(Vector3 n)
		{
			return Math.Abs(Vector3.Dot(Axis(0), n)) * extents.x + Math.Abs(Vector3.Dot(Axis(1), n)) * extents.y + Math.Abs(Vector3.Dot(Axis(2), n)) * extents.z;
		}

		// The world-aligned bounds round the box, as Collider.bounds answers.
		internal Bounds bounds { get { return new Bounds(center, 2 * new Vector3(Reach(Vector3.right), Reach(Vector3.up), Reach(Vector3.forward))); } }

		internal Vector3 Closest(Vector3 p)
		{
			var l = Local(p);
			return center + turn * new Vector3(Mathf.Clamp(l.x, -extents.x, extents.x), Mathf.Clamp(l.y, -extents.y, extents.y), Mathf.Clamp(l.z, -extents.z, extents.z));
		}

		// Separating axes: the two boxes' own axes and their cross products.
		internal bool Overlaps(ColliderBox o)
		{
			var d = o.center - center;
			for (var i = 0; i < 3; i++)
				for (var j = 0; j < 5; j++)
				{
					var n = j == 3 ? Axis(i) : j == 4 ? o.Axis(i) : Vector3.Cross(Axis(i), o.Axis(j));
					if (n.sqrMagnitude < 1e-6f) continue;
					n = n.normalized;
					if (Math.Abs(Vector3.Dot(d, n)) > Reach(n) + o.Reach(n)) return false;
				}
			return true;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
	}

	public sealed class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Mass and force mode are not looked at: the force is added as if the body had unit mass,
		/// while Unity's default mode divides by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		/// <summary>
		/// Gravity is fixed here with no setter, while Unity's Physics.gravity can be set.
		/// </summary>
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> All()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.live).ToList();
		}

		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			var ray = new Ray(origin, direction);
			var best = float.MaxValue;
			foreach (var c in All())
			{
				if (!InMask(c, layerMask)) continue;
				var b = new ColliderBox(c);
				var local = new Ray(b.Local(origin), Quaternion.Inverse(b.turn) * ray.direction);
				float d;
				if (!b.ownBounds.IntersectRay(local, out d) || d > maxDistance || d >= best) continue;
				best = d;
				hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c, normal = b.turn * Face(b.ownBounds, local.GetPoint(d)) };
			}
			return hitInfo.collider != null;
		}

		// The normal of the box face a point lies on (the face the ray entered by).
		static Vector3 Face(Bounds b, Vector3 p)
		{
			var rel = p - b.center;
			var e = b.extents;
			var dx = e.x - Math.Abs(rel.x); var dy = e.y - Math.Abs(rel.y); var dz = e.z - Math.Abs(rel.z);
			if (dx <= dy && dx <= dz) return new Vector3(rel.x >= 0 ? 1 : -1, 0, 0);
			if (dy <= dz) return new Vector3(0, rel.y >= 0 ? 1 : -1, 0);
			return new Vector3(0, 0, rel.z >= 0 ? 1 : -1);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return All().Where(c => InMask(c, layerMask) && Vector3.Distance(new ColliderBox(c).Closest(position), position) <= radius).ToArray();
		}

		// Overlapping pairs get OnTriggerEnter/Exit (one side a trigger) or OnCollisionEnter/Stay (neither);
		// as in Unity, a pair needs a rigidbody on one side.
		internal static void Simulate()
		{
			var all = All();
			var now = new HashSet<(Collider, Collider)>();
			var boxes = all.ToDictionary(c => c, c => new ColliderBox(c));
			var bounds = boxes.ToDictionary(p => p.Key, p => p.Value.bounds);
			var bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
			for (var i = 0; i < all.Count; i++)
				for (var j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[a], rb = bodies[b];
					// isKinematic is never read here, while Unity sends no collision messages
					// between two kinematic bodies or between a kinematic body and a collider with
					// no rigidbody.
					if (a.gameObject == b.gameObject || (ra == null && rb == null) || ra == rb) continue;
					if (!bounds[a].Intersects(bounds[b]) || !boxes[a].Overlaps(boxes[b])) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now.Add(key);
				}
			// Trigger pairs that stay touching get nothing after their enter message, where Unity
			// sends OnTriggerStay on each physics step.
			foreach (var pair in now)
			{
				var entered = !touching.Contains(pair);
				if (pair.Item1.isTrigger || pair.Item2.isTrigger)
				{
					if (entered) { Tell(pair.Item1, "OnTriggerEnter", pair.Item2); Tell(pair.Item2, "OnTriggerEnter", pair.Item1); }
				}
				else
				{
					var name = entered ? "OnCollisionEnter" : "OnCollisionStay";
					Tell(pair.Item1, name, Contact(pair.Item2, pair.Item1));
					Tell(pair.Item2, name, Contact(pair.Item1, pair.Item2));
				}
			}
			// Only trigger pairs get an exit message; collision pairs that part get no
			// OnCollisionExit, which Unity sends.
			foreach (var pair in touching)
				if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger))
				{
					if (pair.Item1.live && pair.Item2.live) { Tell(pair.Item1, "OnTriggerExit", pair.Item2); Tell(pair.Item2, "OnTriggerExit", pair.Item1); }
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		static Collision Contact(Collider other, Collider self)
		{
			var b = new ColliderBox(other);
			var centre = new ColliderBox(self).center;
			var p = b.Closest(centre);
			var n = (centre - p);
			n = n.sqrMagnitude > 0 ? n.normalized : b.turn * Face(b.ownBounds, b.Local(p));
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = p, normal = n } } };
		}

		static void Tell(Collider c, string message, object arg)
		{
			// Disabled scripts are skipped here, while Unity sends trigger and collision messages
			// to disabled MonoBehaviours as well.
			if (c.destroyed) return;
			foreach (var b in c.gameObject.components.OfType<MonoBehaviour>().ToList())
				if (b.isActiveAndEnabled) Engine.Send(b, message, arg);
		}

		internal static void Forget(Collider c)
		{
			if (!ReferenceEquals(c, null)) touching.RemoveWhere(p => ReferenceEquals(p.Item1, c) || ReferenceEquals(p.Item2, c));
		}

		internal static void Reset() { touching.Clear(); }
	}
}
