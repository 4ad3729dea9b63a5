/*
 * At Start, points every vertex normal of this object's mesh straight up, so lighting matches
 * level ground whatever the vertices' shape.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class GrassControl : MonoBehaviour
{
	private Transform cam;
	
	private float dist;

	public GrassControl()
	{
	}

	public virtual void Start()
	{
		MeshFilter meshFilter = this.GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (meshFilter != null)
		{
			// The mesh property returns this object's own copy, so other objects sharing the mesh
			// keep their normals.
			Mesh mesh = meshFilter.mesh;
			Vector3[] normals = mesh.normals;
			for (int i = 0; i < normals.Length; i++)
			{
				normals[i] = new Vector3(0f, 1f, 0f);
			}
			// The normals array is a copy and must be assigned back for the change to take effect.
			mesh.normals = normals;
		}
		cam = GameObject.Find("Main Camera").transform;
	}

	public virtual void Main()
	{
	}
}
