// Stand-in for UnityEngine's Mesh, MeshFilter and CombineInstance: mesh arrays with real normals, bounds and combining.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	// Array properties hand out and take copies, as the engine does.
	public class Mesh : Object
	{
		internal MeshFilter user;
		Vector3[] v = new Vector3[0];
		Vector3[] n = new Vector3[0];
		Vector2[] t = new Vector2[0];
		Vector4[] tan = new Vector4[0];
		Color[] col = new Color[0];
		int[] tri = new int[0];
		Bounds box;

		public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])n.Clone(); } set { n = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])t.Clone(); } set { t = (Vector2[])value.Clone(); } }
		public Vector4[] tangents { get { return (Vector4[])tan.Clone(); } set { tan = (Vector4[])value.Clone(); } }
		public Color[] colors { get { return (Color[])col.Clone(); } set { col = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tri.Clone(); } set { tri = (int[])value.Clone(); } }
		public int vertexCount { get { return v.Length; } }
		public Bounds bounds { get { return box; } }

		public void Clear ()
		{
			v = new Vector3[0]; n = new Vector3[0]; t = new Vector2[0];
			tan = new Vector4[0]; col = new Color[0]; tri = new int[0];
			box = new Bounds();
		}

		// Each triangle adds its unnormalised face normal (twice its area) to its three corners; the sums are then normalised.
		public void RecalculateNormals ()
		{
			Vector3[] sum = new Vector3[v.Length];
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				int a = tri[i], b = tri[i + 1], c = tri[i + 2];
				Vector3 face = Vector3.Cross(v[b] - v[a], v[c] - v[a]);
				sum[a] += face; sum[b] += face; sum[c] += face;
			}
			for (int i = 0; i < sum.Length; i++) sum[i] = sum[i].normalized;
			n = sum;
		}

		public void RecalculateBounds ()
		{
			if (v.Length == 0) { box = new Bounds(); return; }
			box = new Bounds(v[0], Vector3.zero);
			for (int i = 1; i < v.Length; i++) box.Encapsulate(v[i]);
		}

		// Appends each instance's mesh moved by its matrix; a channel missing from some meshes is filled with zeros.
		public void CombineMeshes (CombineInstance[] combine)
		{
			int count = 0, indices = 0;
			bool hasN = false, hasT = false, hasTan = false, hasCol = false;
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				count += m.v.Length; indices += m.tri.Length;
				hasN |= m.n.Length > 0; hasT |= m.t.Length > 0; hasTan |= m.tan.Length > 0; hasCol |= m.col.Length > 0;
			}
			Vector3[] nv = new Vector3[count];
			Vector3[] nn = new Vector3[hasN ? count : 0];
			Vector2[] nt = new Vector2[hasT ? count : 0];
			Vector4[] ntan = new Vector4[hasTan ? count : 0];
			Color[] ncol = new Color[hasCol ? count : 0];
			int[] ntri = new int[indices];
			int at = 0, ti = 0;
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				Matrix4x4 mx = ci.transform;
				for (int i = 0; i < m.v.Length; i++)
				{
					nv[at + i] = mx.MultiplyPoint3x4(m.v[i]);
					if (i < m.n.Length) nn[at + i] = mx.MultiplyVector(m.n[i]).normalized;
					if (i < m.t.Length) nt[at + i] = m.t[i];
					if (i < m.col.Length) ncol[at + i] = m.col[i];
					if (i < m.tan.Length)
					{
						Vector3 d = mx.MultiplyVector(new Vector3(m.tan[i].x, m.tan[i].y, m.tan[i].z)).normalized;
						ntan[at + i] = new Vector4(d.x, d.y, d.z, m.tan[i].w);
					}
				}
				for (int i = 0; i < m.tri.Length; i++) ntri[ti++] = m.tri[i] + at;
				at += m.v.Length;
			}
			v = nv; n = nn; t = nt; tan = ntan; col = ncol; tri = ntri;
			RecalculateBounds();
		}

		internal Mesh Copy ()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.v = v; m.n = n; m.t = t; m.tan = tan; m.col = col; m.tri = tri; m.box = box;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// As in the engine, reading mesh gives this filter its own copy of a shared mesh (an empty one when it has none);
		// a mesh assigned through mesh is this filter's own.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (sharedMesh.user == this) return sharedMesh;
				else sharedMesh = sharedMesh.Copy();
				sharedMesh.user = this;
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null) value.user = this;
			}
		}
	}
}
