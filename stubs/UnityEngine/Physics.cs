// Stand-in for UnityEngine's physics queries and types: Physics, RaycastHit, LayerMask, PhysicMaterial, Collision, ContactPoint and the rigidbody enums.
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
