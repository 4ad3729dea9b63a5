using UnityEngine;
using Xunit;

public class TerrainTests
{
	// The Game scene with the default track's line, its terrain switched to index.
	static TerrainControl Build (int index)
	{
		Play.Fresh();
		Play.Start("Game");
		Engine.Frame();
		TerrainControl control = GameObject.Find("Terrains").GetComponent<TerrainControl>();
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
