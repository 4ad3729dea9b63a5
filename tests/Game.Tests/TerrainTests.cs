using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TerrainTests
{
	// The Game scene with the default track's line, its terrain switched to index; the chain's grass blades are a triangle
	// each, so the grass merged from them shows.
	static TerrainControl Build (int index)
	{
		Play.Fresh();
		Play.Start("Game");
		TerrainControl control = GameObject.Find("Terrains").GetComponent<TerrainControl>();
		Mesh blade = new Mesh();
		blade.vertices = new Vector3[] { Vector3.zero, Vector3.right, Vector3.up };
		blade.triangles = new int[] { 0, 1, 2 };
		foreach (Transform grass in control.terrains[0].GetComponent<MountainChain>().foliage) grass.GetComponent<MeshFilter>().sharedMesh = blade;
		Engine.Frame();
		control.ActivateTerrain(index);
		Engine.Frame();
		return control;
	}

	static bool Near (Vector3 a, Vector3 b) { return Mathf.Abs(a.x - b.x) < 0.05f && Mathf.Abs(a.y - b.y) < 0.05f; }

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void ATerrainLaysOneBoxAlongEachSegmentOfTheLineAndTracesItsHeights (int index)
	{
		TerrainControl control = Build(index);
		MonoBehaviour terrain = control.terrains[index].GetComponent<MonoBehaviour>();
		int smoothing = (int)terrain.GetType().GetField("lineSmoothFactor").GetValue(terrain);
		Vector3[] line = Smoother.SmoothArray(GUISettingss.currentTrackPoints, smoothing);
		Assert.True(control.terrains[index].GetComponent<MeshFilter>().sharedMesh.vertexCount > 0);

		Transform boxes = GameObject.Find("ColliderContainer").transform;
		Assert.Equal(boxes.childCount, TerrainControl.trace.Count);
		int first = 0;
		while (first < boxes.childCount && !Near(TerrainControl.trace[first], (line[0] + line[1]) * 0.5f)) first++;
		Assert.True(first + line.Length - 1 <= boxes.childCount);
		for (int i = 0; i < line.Length - 1; i++)
		{
			Vector3 middle = (line[i] + line[i + 1]) * 0.5f;
			Transform box = boxes.GetChild(first + i);
			Assert.True(Near(box.position + box.up * 12.5f, middle));
			float slope = Mathf.Rad2Deg * Mathf.Atan2(line[i + 1].y - line[i].y, line[i + 1].x - line[i].x);
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(box.eulerAngles.z, slope)) < 0.01f);
			Assert.True(Near(TerrainControl.trace[first + i], middle));
			Assert.Equal(TerrainControl.trace[first].z, TerrainControl.trace[first + i].z);
		}
	}

	// The chain as built, and the dunes without smoothing: then narrower than the six steps their decorations take across
	// them, as in the Game.
	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 0)]
	public void ATerrainsColumnsRunFromTheNearSideAcrossTheLineToTheFarSide (int index, int smoothing)
	{
		TerrainControl control = Build(index);
		MonoBehaviour terrain = control.terrains[index].GetComponent<MonoBehaviour>();
		terrain.GetType().GetField("lineSmoothFactor").SetValue(terrain, smoothing);
		control.ActivateTerrain(index);
		Vector3[] vertices = control.terrains[index].GetComponent<MeshFilter>().sharedMesh.vertices;
		int rows = 1;
		while (vertices[rows].x > vertices[rows - 1].x) rows++;
		for (int k = rows + rows / 2; k < vertices.Length; k += rows) Assert.True(vertices[k].z > vertices[k - rows].z);
	}

	static HashSet<GameObject> Everything ()
	{
		HashSet<GameObject> all = new HashSet<GameObject>();
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
			if (t.parent == null) foreach (Transform part in t.GetComponentsInChildren<Transform>(true)) all.Add(part.gameObject);
		return all;
	}

	// A terrain built again, decorations on as in the Game, keeps nothing its last build made: objects (the chain's merged
	// grass blades too, and its pond) nor its blend map.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void ReloadingATerrainLeavesNothingOfItsLastBuild (int index)
	{
		TerrainControl control = Build(index);
		Engine.Frame();
		Engine.Frame();
		HashSet<GameObject> before = Everything();
		control.ReloadTerrain();
		Engine.Frame();
		Engine.Frame();
		HashSet<GameObject> made = Everything();
		made.ExceptWith(before);
		Texture map = control.terrains[index].GetComponent<Renderer>().sharedMaterial.GetTexture("_BlendMap");
		control.ReloadTerrain();
		Engine.Frame();
		Engine.Frame();
		foreach (GameObject go in made) Assert.True(go == null, go.name);
		Assert.True(map == null || map == control.terrains[index].GetComponent<Renderer>().sharedMaterial.GetTexture("_BlendMap"));
	}

	// Nothing in the game builds the path's track map yet; made after its blend map, it marks the track columns across it.
	[Fact]
	public void ThePathsTrackMapMarksItsTrackColumnsOnItsBlendMap ()
	{
		MountainPath path = Build(2).terrains[2].GetComponent<MountainPath>();
		path.ModifyBlendmap();
		path.CreateTrackmap();
		Texture2D map = (Texture2D)path.GetComponent<Renderer>().sharedMaterial.GetTexture("_BlendMap");
		// The map spans the grid's columns but the last one.
		float column = map.height / (2f * path.baseSideOffset + 5);
		for (int c = path.baseSideOffset - 1; c <= path.baseSideOffset + 2; c++)
			Assert.Equal(c == path.baseSideOffset || c == path.baseSideOffset + 1 ? 1f : 0f, map.GetPixel(map.width / 2, (int)(column * (c + 0.5f))).r);
	}

	// Birds and the pieces tagged "Tree" are cleared by tag by the callers, as the level does before clearing the terrain.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void ClearingTheTerrainLeavesNoTerrainObjects (int index)
	{
		TerrainControl control = Build(index);
		control.ActivateTerrain(1000);
		Engine.Frame();
		Assert.Null(GameObject.Find("ColliderContainer"));
		Assert.Null(GameObject.Find("FlatInside"));
		foreach (MeshFilter filter in Object.FindObjectsOfType(typeof(MeshFilter)))
			Assert.True(filter.sharedMesh == null || filter.sharedMesh.vertexCount == 0, filter.name);
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
			Assert.False(t.name.EndsWith("(Clone)") && t.tag != "Bird" && t.tag != "Tree" && !t.root.name.StartsWith("Moto"), t.name);
	}

	[Fact]
	public void SmoothArrayKeepsThePointsAndPutsFactorPointsBetweenNeighbours ()
	{
		Vector3[] points = { new Vector3(0, 0, 0), new Vector3(40, 10, 0), new Vector3(80, -20, 0), new Vector3(120, 5, 0) };
		Vector3[] copy = (Vector3[])points.Clone();
		Vector3[] smooth = Smoother.SmoothArray(points, 3);
		Assert.Equal(13, smooth.Length);
		for (int k = 0; k < points.Length; k++) Assert.Equal(points[k], smooth[k * 4]);
		Assert.Equal(copy, points);
		Assert.Equal(points, Smoother.SmoothArray(points, 0));
		Assert.NotSame(points, Smoother.SmoothArray(points, 0));
	}
}
