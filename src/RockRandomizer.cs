/*
 * Roughens a rock's mesh once at start by shifting each vertex with Perlin noise of amplitude 0.3.
 * It then rebuilds normals, tangents and bounds and hands the result to the MeshCollider if there
 * is one. The material comes from materiales, chosen by TerrainControl's terrain index, and rocks
 * without a MeshCollider get a fixed offset for terrain indices 0 to 2. RecalculateTangents
 * derives per-vertex tangents from each triangle's positions and UVs.
 */
using System;
using UnityEngine;

/// <summary>
/// Rock randomizer.
/// </summary>
[Serializable]
public class RockRandomizer : MonoBehaviour
{
	private float noiseAmplitude;
	public Material[] materiales;
	private MeshCollider myCollider;
	private Perlin perlin;
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual void Start ()
	{
		noiseAmplitude = 0.3f;
		perlin = new Perlin();
        Mesh myMesh = ((GetComponent(typeof(MeshFilter)) as MeshFilter)).mesh;
		Vector3[] vertices = myMesh.vertices;
		// A second, untouched copy of the positions, so duplicates are matched by their original
		// coordinates rather than displaced ones.
		Vector3[] origVertices = myMesh.vertices;
		myCollider = (GetComponent(typeof(MeshCollider)) as MeshCollider);
		if (myCollider) {
			myCollider.convex = false;
		}
        bool didFound = false;
        for (int i = 0; i < vertices.Length; i++) {
			didFound = false;
			// Vertices that share a position copy the earlier vertex's displaced result so the
			// surface doesn't split apart; vertex 5 matching vertex 0 gets vertex 0's new
			// position.
			for (int j = 0; j < i; j++) {
				if (origVertices[j] == origVertices[i]) {
					vertices[i] = vertices[j];
					didFound = true;
					break;
				}
			}
			if (!didFound) {
				Vector3 tempVect = vertices[i];
				// Each axis samples the noise at the already shifted coordinates, so y uses the
				// new x, and z uses both.
				tempVect.x = tempVect.x + perlin.Noise(tempVect.x, tempVect.y, tempVect.z) * noiseAmplitude;
				tempVect.y = tempVect.y + perlin.Noise(tempVect.x, tempVect.y, tempVect.z) * noiseAmplitude;
				tempVect.z = tempVect.z + perlin.Noise(tempVect.x, tempVect.y, tempVect.z) * noiseAmplitude;
				vertices[i] = tempVect;
			}
		}
		myMesh.vertices = vertices;
		myMesh.RecalculateNormals();
		RecalculateTangents(myMesh);
		myMesh.RecalculateBounds();
		if (myCollider) {
			myCollider.sharedMesh = myMesh;
		}
		if (myCollider) {
			myCollider.convex = true;
		}
        int terrainIndex = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetTerrainIndex();
        // materiales needs an entry for every terrain index in use.
        GetComponent<Renderer>().material = materiales[terrainIndex];
		if (!myCollider && terrainIndex == 0) {
			Vector3 position = transform.position;
			position.z += 20;
			transform.position = position;
		}
		if (!myCollider && terrainIndex == 1) {
			Vector3 position = transform.position;
			position.y += 40;
			transform.position = position;
		}
		if (!myCollider && terrainIndex == 2) {
			Vector3 position = transform.position;
			position.z += 20;
			transform.position = position;
		}
	}

	/// <summary>
	/// Recalculates the tangents.
	/// </summary>
	/// <param name='theMesh'>
	/// The mesh.
	/// </param>
	public virtual void RecalculateTangents (Mesh theMesh)
	{
		int vertexCount = theMesh.vertexCount;
		Vector3[] vertices = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] uvs = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int numTris = triangles.Length / 3;
		
		Vector4[] tangents = new Vector4[vertexCount];
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		
		int tri = 0;
		
		for (int i = 0; i < numTris; i++) {
			int i1 = triangles[tri];
			int i2 = triangles[tri + 1];
			int i3 = triangles[tri + 2];
			
			Vector3 v1 = vertices[i1];
			Vector3 v2 = vertices[i2];
			Vector3 v3 = vertices[i3];
			
			Vector2 w1 = uvs[i1];
			Vector2 w2 = uvs[i2];
			Vector2 w3 = uvs[i3];
			
			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;
			
			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;
			
			float r = 1.0f / (s1 * t2 - s2 * t1);
			
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
			
			// Sums over every triangle that uses a vertex, so shared vertices get a combined
			// direction.
			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;
			
			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;
			
			tri += 3;
		}
		
		for (int i = 0; i < vertexCount; i++) {
			Vector3 n = normals[i];
			Vector3 t = tan1[i];
			
			// Gram-Schmidt orthogonalize
			Vector3.OrthoNormalize(ref n, ref t);
			tangents[i].x = t.x;
			tangents[i].y = t.y;
			tangents[i].z = t.z;
			
			// Calculate handedness
			tangents[i].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) < 0.0f) ? -1.0f : 1.0f;
		}
		
		theMesh.tangents = tangents;
	}
	
	public virtual void Main ()
	{
	}
}
