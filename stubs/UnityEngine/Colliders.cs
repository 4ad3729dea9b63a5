// Stand-in for UnityEngine's colliders: shapes kept as data, with world bounds from the shape's local box.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;
		public PhysicMaterial material;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		// The axis-aligned world box around the shape's local box, through the transform's position, rotation and scale.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox();
				Vector3 c = local.center, e = local.extents;
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds world = new Bounds(m.MultiplyPoint3x4(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return world;
			}
		}

		internal virtual Bounds LocalBox () { return new Bounds(Vector3.zero, Vector3.zero); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox () { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBox () { return new Bounds(center, Vector3.one * (2f * radius)); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Bounds LocalBox ()
		{
			Vector3 size = Vector3.one * (2f * radius);
			size[direction] = Mathf.Max(height, 2f * radius);
			return new Bounds(center, size);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		// As in the engine, a new mesh collider takes the mesh of the object's MeshFilter.
		internal override void EngineAwake ()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (sharedMesh == null && filter != null) sharedMesh = filter.sharedMesh;
		}

		internal override Bounds LocalBox () { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox(); }
	}
}
