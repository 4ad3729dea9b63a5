// Stands in for the normal solver helper script two terrains use: normals smoothed only across gentle edges, written anew.
using System.Collections.Generic;
using UnityEngine;

public class NormalSolver
{
	// Like Mesh.RecalculateNormals, but a vertex also takes in the faces of other vertices at the
	// same position when such a face meets one of its own within angle degrees; sharper edges stay hard.
	public static void RecalculateNormals (Mesh mesh, float angle)
	{
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		int faceCount = triangles.Length / 3;
		Vector3[] faces = new Vector3[faceCount];
		List<int>[] facesOf = new List<int>[vertices.Length];
		Dictionary<Vector3, List<int>> atPosition = new Dictionary<Vector3, List<int>>();
		for (int i = 0; i < vertices.Length; i++) {
			facesOf[i] = new List<int>();
			List<int> same;
			if (!atPosition.TryGetValue(vertices[i], out same))
				atPosition[vertices[i]] = same = new List<int>();
			same.Add(i);
		}
		for (int f = 0; f < faceCount; f++) {
			int a = triangles[f * 3], b = triangles[f * 3 + 1], c = triangles[f * 3 + 2];
			// Unnormalised, so bigger faces weigh more, as in Mesh.RecalculateNormals.
			faces[f] = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
			facesOf[a].Add(f);
			facesOf[b].Add(f);
			facesOf[c].Add(f);
		}
		Vector3[] normals = new Vector3[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			Vector3 sum = Vector3.zero;
			foreach (int f in facesOf[i])
				sum += faces[f];
			foreach (int j in atPosition[vertices[i]]) {
				if (j == i)
					continue;
				foreach (int g in facesOf[j]) {
					if (facesOf[i].Contains(g))
						continue;
					foreach (int f in facesOf[i]) {
						if (Vector3.Angle(faces[f], faces[g]) <= angle) {
							sum += faces[g];
							break;
						}
					}
				}
			}
			normals[i] = sum.normalized;
		}
		mesh.normals = normals;
	}
}
