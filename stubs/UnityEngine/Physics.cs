// Stand-in for UnityEngine's physics: bodies move by velocity and gravity, joints break by force, overlapping collider bounds send trigger and collision messages; queries test the bounds. No contact or joint solving.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }
	public enum CollisionDetectionMode { Discrete = 0, ContinuousDynamic = 2 }

	public class PhysicMaterial : Object {}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		// The project's layer names; the game names only "GhostBike" (the static ghost bike's layer).
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer (string layerName)
		{
			if (layerName == "GhostBike") return 18;
			return System.Array.IndexOf(names, layerName);
		}
	}

	// Queries test the world bounds of the enabled colliders of active objects; there is no contact solving.
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static bool[,] ignored = new bool[32, 32];
		const int DefaultRaycastLayers = ~4;

		public static void IgnoreLayerCollision (int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, out hit);
		}
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
		}
		public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, maxDistance, layerMask, out hit);
		}
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, out hitInfo);
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius) { return OverlapSphere(position, radius, ~0); }
		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		// The nearest collider whose bounds the ray enters within maxDistance; a ray starting inside a box misses it.
		static bool Cast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			float best = maxDistance;
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				float d;
				if (b.Contains(origin) || !b.IntersectRay(ray, out d) || d > best) continue;
				best = d;
				hit.collider = c;
				hit.distance = d;
				hit.point = origin + ray.direction * d;
			}
			return hit.collider != null;
		}

		static HashSet<long> touching = new HashSet<long>();
		static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();

		// One fixed step: bodies move, then the pairs of colliders whose bounds meet get their messages.
		internal static void Simulate (float dt)
		{
			List<Collider> all = new List<Collider>();
			List<Rigidbody> attached = new List<Rigidbody>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Joint> joints = new List<Joint>();
			int moving = 0;
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component k in go.components)
				{
					Rigidbody r = k as Rigidbody;
					if (r != null) bodies.Add(r);
					if (k is Joint) joints.Add((Joint)k);
					Collider c = k as Collider;
					if (c == null || !c.enabled) continue;
					all.Add(c);
					attached.Add(c.attachedRigidbody);
					if (attached[attached.Count - 1] != null) moving++;
				}
			}
			Move(bodies, dt);
			Break(joints, bodies);
			HashSet<long> now = new HashSet<long>();
			Bounds[] box = new Bounds[all.Count];
			if (moving > 0) for (int i = 0; i < all.Count; i++) box[i] = all[i].bounds;
			for (int i = 0; i < all.Count && moving > 0; i++)
			{
				if (attached[i] == null) continue;
				for (int j = 0; j < all.Count; j++)
				{
					if (i == j || (attached[j] != null && j < i) || attached[i] == attached[j] || !box[i].Intersects(box[j])) continue;
					if (ignored[all[i].gameObject.layer, all[j].gameObject.layer]) continue;
					long key = ((long)all[i].GetInstanceID() << 32) | (uint)all[j].GetInstanceID();
					now.Add(key);
					pairs[key] = new Collider[] { all[i], all[j] };
					Touch(all[i], all[j], touching.Contains(key) ? "Stay" : "Enter");
				}
			}
			foreach (long key in touching)
				if (!now.Contains(key) && Object.Alive(pairs[key][0]) && Object.Alive(pairs[key][1])) Touch(pairs[key][0], pairs[key][1], "Exit");
			touching = now;
		}

		// Each body moves in the world by its own velocity: as in the engine, a body below another one in the hierarchy is not
		// carried along by that one's motion (the poses are worked out first, then set from the top of the hierarchy down).
		static void Move (List<Rigidbody> all, float dt)
		{
			List<Rigidbody> bodies = all.FindAll(r => !r.isKinematic);
			bodies.Sort((a, b) => Depth(a.transform) - Depth(b.transform));
			Vector3[] to = new Vector3[bodies.Count];
			Quaternion[] turned = new Quaternion[bodies.Count];
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody r = bodies[i];
				if (r.useGravity) r.velocity += gravity * dt;
				r.velocity *= Mathf.Clamp01(1f - r.drag * dt);
				r.angularVelocity *= Mathf.Clamp01(1f - r.angularDrag * dt);
				if ((r.constraints & RigidbodyConstraints.FreezePositionZ) != 0) r.velocity.z = 0f;
				to[i] = r.transform.position + r.velocity * dt;
				float speed = r.angularVelocity.magnitude;
				turned[i] = speed > 0f ? Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, r.angularVelocity / speed) * r.transform.rotation : r.transform.rotation;
			}
			for (int i = 0; i < bodies.Count; i++)
			{
				bodies[i].transform.position = to[i];
				bodies[i].transform.rotation = turned[i];
			}
		}
		static int Depth (Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }

		// A joint breaks when the forces or torques put on its two bodies this step reach its break force or torque: its object
		// is told OnJointBreak and the joint is removed. Joints pass no force on (no joint solving).
		static void Break (List<Joint> joints, List<Rigidbody> bodies)
		{
			foreach (Joint j in joints)
			{
				Rigidbody own = j.GetComponent<Rigidbody>(), other = j.connectedBody;
				float force = (own != null ? own.pushed : 0f) + (other != null ? other.pushed : 0f);
				float torque = (own != null ? own.twisted : 0f) + (other != null ? other.twisted : 0f);
				if (!Object.Alive(j) || (force < j.breakForce && torque < j.breakTorque)) continue;
				j.gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
				Engine.DestroyNow(j);
			}
			foreach (Rigidbody r in bodies) r.pushed = r.twisted = 0f;
		}

		static void Touch (Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Tell(a, "OnTrigger" + phase, b);
				Tell(b, "OnTrigger" + phase, a);
				return;
			}
			Tell(a, "OnCollision" + phase, Hit(a, b));
			Tell(b, "OnCollision" + phase, Hit(b, a));
		}

		// What a collider's object (and its body's object) is told about the other one.
		static void Tell (Collider c, string message, object about)
		{
			if (!Object.Alive(c) || !c.gameObject.activeInHierarchy) return;
			c.gameObject.SendMessage(message, about, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject) r.gameObject.SendMessage(message, about, SendMessageOptions.DontRequireReceiver);
		}

		static Collision Hit (Collider self, Collider other)
		{
			Collision c = new Collision();
			c.collider = other;
			c.rigidbody = other.attachedRigidbody;
			Rigidbody mine = self.attachedRigidbody;
			// The other's velocity less this one's: an approach along the normal (which points at this collider) is positive.
			c.relativeVelocity = (c.rigidbody != null ? c.rigidbody.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
			ContactPoint p = new ContactPoint();
			Vector3 centre = self.bounds.center;
			p.point = other.bounds.ClosestPoint(centre);
			p.normal = (centre - p.point).normalized;
			c.contacts = new ContactPoint[] { p };
			return c;
		}

		static List<Collider> Colliders (int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}
	}
}
