/*
 * Builds a mountain-shaped terrain mesh around a smoothed track line, plus a row of box colliders
 * along the track edge, a wall mesh below the track and optional scenery. ActivateTerrain runs the
 * steps in a fixed order. Create2DArray fills the height grid mountainData from
 * GUISettingss.currentTrackPoints, and AddNoise shapes the slopes and ends. GenerateMesh turns the
 * grid into vertices and builds the wall, then decorations and colliders read the vertex array
 * myMeshVertices. DeactivateTerrain undoes all of this, including the sideOffset growth from
 * Create2DArray, so activation and deactivation are expected to alternate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MountainPath : MonoBehaviour
{
	public GameObject cubeCol = null;
	public Transform[] decorations = null;
	public Transform rock = null;
	public int baseSideOffset = 0;
	public int sideOffset = 0;
	public int lineSmoothFactor = 0;
	public float noiseAmplitude = 0f;
	public float downHeight = 0f;
	public Material MeshMaterial = null;
	public Material MeshMaterialDecor = null;
	public Material insideMaterial = null;
	public PhysicMaterial physMaterial = null;
	/// <summary>
	/// Fractal noise settings passed to FractalNoise in ActivateTerrain; offset and scale are used
	/// when AddNoise samples the far slope.
	/// </summary>
	public float lacunarity = 6.18f;
	public float h = 0.69f;
	public float octaves = 8.379f;
	public float offset = 0.75f;
	public float scale = 0.09f;
	public Transform waterfall = null;
	public Transform retainer = null;
	private GameObject collider2 = null;
	/// <summary>
	/// Every plant, rock, waterfall and retainer that is spawned is added here so DeactivateTerrain
	/// can destroy it.
	/// </summary>
	private UnityScript.Lang.Array plantsArr = null;
	private Vector3[] innerArray = null;
	/// <summary>
	/// Inspector values captured in Start; DeactivateTerrain restores them because Create2DArray
	/// enlarges sideOffset on every activation.
	/// </summary>
	private float savedBaseSideOffset = 0f;
	private float savedSideOffset = 0f;
	private GameObject intCubeCol = null;
	/// <summary>
	/// Grid of boxed floats, one inner array per row with arrayWidth + 3 columns; values are read
	/// back through ToString and parseFloat.
	/// </summary>
	private UnityScript.Lang.Array mountainData = null;
	private bool isActive = false;
	private int arrayLength = 0;
	private int arrayWidth = 0;
	/// <summary>
	/// Set only in Start, from the inspector sideOffset before Create2DArray enlarges it, so the
	/// bent end bands keep their size across activations.
	/// </summary>
	private int sideDownOffset = 0;
	private Perlin perlin = null;
	private FractalNoise fractal = null;
	private Transform myColliderObj = null;
	/// <summary>
	/// Also set only in Start; the collider run begins myColliderOffset - 1 rows in from the start
	/// of the grid.
	/// </summary>
	private int myColliderOffset = 0;
	/// <summary>
	/// Column-major layout: the vertex for grid cell (row, column) sits at column * arrayLength +
	/// row, and decorations, colliders and the flat wall all index it this way.
	/// </summary>
	private Vector3[] myMeshVertices = null;
	private Texture2D blendTexture = null;
	private Texture2D trackTexture = null;
	/// <summary>
	/// Set by Create2DArray so that DeactivateTerrain knows the offsets need restoring.
	/// </summary>
	private bool hasChanged = false;
	private bool isLoaded = false;
	public virtual void Start()
	{
		this.plantsArr = new UnityScript.Lang.Array();
		this.savedBaseSideOffset = this.baseSideOffset;
		this.savedSideOffset = this.sideOffset;
		if (!this.GetComponent(typeof(MeshFilter)))
			this.gameObject.AddComponent(typeof(MeshFilter));
		if (!this.GetComponent(typeof(MeshRenderer)))
			this.gameObject.AddComponent<MeshRenderer>();
		// Example: an inspector sideOffset of 30 gives 20 end rows that AddNoise bends down, and a
		// collider run that starts at row 9.
		this.sideDownOffset = this.sideOffset - 10;
		this.myColliderOffset = this.sideOffset - 20;
	}
	
	public virtual void ActivateTerrain()
	{
		// Textures left from a previous activation are released before a new terrain is built.
		if (this.blendTexture)
			UnityEngine.Object.Destroy(this.blendTexture);
		if (this.trackTexture)
			UnityEngine.Object.Destroy(this.trackTexture);
		// AddNoise also offsets its samples by Time.time, so activations at different times give
		// different far slopes.
		this.perlin = new Perlin();
		this.fractal = new FractalNoise(this.h, this.lacunarity, this.octaves, this.perlin);
		this.isActive = true;
		this.Create2DArray();
		this.AddNoise();
		// GenerateMesh needs innerArray for the x spacing, so innerArray is dropped only after the
		// whole build; the steps after it read myMeshVertices instead.
		this.GenerateMesh();
		if (GUISettingss.decorate && Application.loadedLevelName == "Game")
			this.GenerateDecorations();
		this.GenerateCollider();
		this.innerArray = null;
	}
	
	public virtual void DeactivateTerrain()
	{
		this.isActive = false;
		if (this.hasChanged)
		{
			// Without this restore, the next Create2DArray would enlarge the already enlarged
			// sideOffset again.
			this.sideOffset = (int)this.savedSideOffset;
			this.baseSideOffset = (int)this.savedBaseSideOffset;
		}
		((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh.Clear();
		UnityEngine.Object.Destroy(this.blendTexture);
		UnityEngine.Object.Destroy(this.trackTexture);
		if (this.myColliderObj != null)
			UnityEngine.Object.Destroy(this.myColliderObj.gameObject);
		if (this.plantsArr != null)
		{
			foreach (Transform plant in this.plantsArr)
				UnityEngine.Object.Destroy(plant.gameObject);
			this.plantsArr.Clear();
		}
		// The flat wall's mesh is created in code, so it is destroyed explicitly along with its
		// object.
		if (this.collider2 != null)
			UnityEngine.Object.Destroy((this.collider2.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh);
		UnityEngine.Object.Destroy(this.collider2);
	}
	
	public virtual void Create2DArray()
	{
		UnityScript.Lang.Array rows = new UnityScript.Lang.Array();
		// Grows the end-row count with the smoothing factor: 30 with lineSmoothFactor 2 becomes 30
		// + 29 * 2 = 88 rows.
		this.sideOffset += (this.sideOffset - 1) * this.lineSmoothFactor;
		this.hasChanged = true;
		this.innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, this.lineSmoothFactor);
		// Example: 100 smoothed points and sideOffset 88 give 276 rows, with track row r reading
		// innerArray[r - 88]; baseSideOffset 10 gives a width of 23, plus three rim columns.
		this.arrayLength = this.innerArray.Length + this.sideOffset * 2;
		this.arrayWidth = this.baseSideOffset * 2 + 3;
		for (int row = 0; row < this.arrayLength; row++)
		{
			rows[row] = new UnityScript.Lang.Array();
			// The three columns beyond arrayWidth form the rim that AddNoise later copies from the
			// last slope column.
			for (int column = 0; column < this.arrayWidth + 2 + 1; column++)
			{
				(rows[row] as UnityScript.Lang.Array)[column] = 0f;
				// Lead-in rows hold the first track height and the lead-out rows hold the last
				// track height, so the ends are flat before noise shapes them.
				if (row < this.sideOffset)
					(rows[row] as UnityScript.Lang.Array)[column] = this.innerArray[0].y;
				else
				if (row >= this.arrayLength - this.sideOffset)
					(rows[row] as UnityScript.Lang.Array)[column] = this.innerArray[this.innerArray.Length - 1].y;
				else
				if (column == this.baseSideOffset || column == this.baseSideOffset + 1 || column == this.baseSideOffset + 2)
					if (row >= this.sideOffset)
						(rows[row] as UnityScript.Lang.Array)[column] = this.innerArray[row - this.sideOffset].y;
			}
		}
		this.mountainData = rows;
	}
	
	public virtual void AddNoise()
	{
		float height = 0;
		float slope = 0f;
		// Slopes are computed only for rows sideDownOffset to arrayLength - sideDownOffset - 1;
		// the rows outside this band are bent down afterward from its edge rows.
		int row = this.sideDownOffset;
		int column = 0;
		for (;row < this.arrayLength - this.sideDownOffset; row++) {
			column = 0;
			for (;column < this.arrayWidth; column++) {
				if (column < this.baseSideOffset) {
					// The near side is a straight ramp from -maxLineHeight - downHeight at column
					// 0 up to the track height at column baseSideOffset, where slope times column
					// cancels the offset exactly.
					height = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[row] as UnityScript.Lang.Array)[this.baseSideOffset].ToString()) + GUISettingss.maxLineHeight + this.downHeight;
					slope = height / this.baseSideOffset;
					(this.mountainData[row] as UnityScript.Lang.Array)[column] = -GUISettingss.maxLineHeight - this.downHeight + slope * column;
				}
				else
				if (column > this.baseSideOffset + 2) {
					// The far side rises by a noise height clamped to 1300..1600, scaled by
					// distance from the track; at column arrayWidth - 1 the factor is
					// (baseSideOffset + 2 - 2) / baseSideOffset = 1, so the top edge sits 1300 to
					// 1600 above the track.
					height = 100 * this.fractal.HybridMultifractal(row * this.scale + Time.time, column * this.scale + Time.time, this.offset) + 1200;
					slope = Mathf.Clamp(height, 1300f, 1600f) * (column - this.baseSideOffset - 2) / this.baseSideOffset;
					(this.mountainData[row] as UnityScript.Lang.Array)[column] = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[row] as UnityScript.Lang.Array)[this.baseSideOffset].ToString()) + slope;
				}
			}
			// Rim columns repeat the last slope column, so the far edge ends in a level strip
			// across z.
			column = this.arrayWidth;
			for (;column < this.arrayWidth + 2 + 1; column++)
				(this.mountainData[row] as UnityScript.Lang.Array)[column] = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[row] as UnityScript.Lang.Array)[this.arrayWidth - 1].ToString());
		}
		// Start rows follow a parabola down from row sideDownOffset; at row 0 the value is edge -
		// (edge + maxLineHeight + downHeight) = -maxLineHeight - downHeight.
		column = 0;
		for (;column < this.arrayWidth + 2 + 1; column++) {
			row = 0;
			for (;row < this.sideDownOffset; row++) {
				height = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[this.sideDownOffset] as UnityScript.Lang.Array)[column].ToString()) + GUISettingss.maxLineHeight + this.downHeight;
				slope = -height / Mathf.Pow(this.sideDownOffset, 2);
				(this.mountainData[row] as UnityScript.Lang.Array)[column] = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[this.sideDownOffset] as UnityScript.Lang.Array)[column].ToString()) + slope * Mathf.Pow(this.sideDownOffset - row, 2);
			}
		}
		// End rows mirror this from row arrayLength - sideDownOffset - 1, with the drop growing by
		// the squared distance past the band.
		column = 0;
		for (;column < this.arrayWidth + 2 + 1; column++) {
			row = this.arrayLength - this.sideDownOffset;
			for (;row < this.arrayLength; row++) {
				height = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[this.arrayLength - this.sideDownOffset - 1] as UnityScript.Lang.Array)[column].ToString()) + GUISettingss.maxLineHeight + this.downHeight;
				slope = -height / Mathf.Pow(this.sideDownOffset, 2);
				(this.mountainData[row] as UnityScript.Lang.Array)[column] = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[this.arrayLength - this.sideDownOffset - 1] as UnityScript.Lang.Array)[column].ToString()) + slope * Mathf.Pow(row - this.arrayLength + this.sideDownOffset, 2);
			}
		}
	}
	
	public virtual void GenerateMesh()
	{
		Mesh mesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		// There are arrayWidth + 3 columns of arrayLength vertices each, and every grid quad needs
		// 6 triangle indices.
		this.myMeshVertices = new Vector3[this.arrayLength * (this.arrayWidth + 2 + 1)];
		int[] triangles = new int[((this.arrayLength - 1) * (this.arrayWidth + 2 + 1 - 1) * 6)];
		Vector2[] uvs = new Vector2[this.arrayLength * (this.arrayWidth + 2 + 1)];
		// Row spacing in x comes from the first two smoothed points, and startX steps back
		// sideOffset rows so that row sideOffset lands on innerArray[0].x; at least two smoothed
		// points are needed.
		float stepX = this.innerArray[1].x - this.innerArray[0].x;
		float startX = this.innerArray[0].x - stepX * this.sideOffset;
		// Places column baseSideOffset at z = -0.5 lineWidth and column baseSideOffset + 1 at +0.5
		// lineWidth, which centers the track on z = 0.
		float startZ = GUISettingss.lineWidth * (-0.5f - this.baseSideOffset);
		int row, column;
		for (row = 0; row < this.arrayLength; row++) {
			column = 0;
			for (;column < this.arrayWidth + 2 + 1; column++) {
				float height = UnityScript.Lang.UnityBuiltins.parseFloat((this.mountainData[row] as UnityScript.Lang.Array)[column].ToString());
				// Rows more than 10 rows away from the track rows get random x jitter of up to 10
				// * noiseAmplitude. Inside that range, every column except the two track columns
				// gets z jitter toward -z of up to 80 * noiseAmplitude, so the driving surface
				// stays exact.
				if (row < this.sideOffset - 10 || row > this.arrayLength - this.sideOffset + 9) {
					this.myMeshVertices[column * this.arrayLength + row] = new Vector3(startX + row * stepX + UnityEngine.Random.Range(-this.noiseAmplitude, this.noiseAmplitude) * 10, height, startZ + column * GUISettingss.lineWidth);
				}
				else
				if (column < this.baseSideOffset || column > this.baseSideOffset + 1) {
					this.myMeshVertices[column * this.arrayLength + row] = new Vector3(startX + row * stepX, height, startZ + column * GUISettingss.lineWidth + UnityEngine.Random.Range(-this.noiseAmplitude, 0f) * 80);
				}
				else {
					this.myMeshVertices[column * this.arrayLength + row] = new Vector3(startX + row * stepX, height, startZ + column * GUISettingss.lineWidth);
				}
			}
		}
		int index = 0;
		for (row = 0; row < this.arrayLength - 1; row++) {
			column = 0;
			for (;column < this.arrayWidth + 2 + 1 - 1; column++) {
				// Each quad (row, column) is split into two triangles that share the edge between
				// (column + 1, row) and (column, row + 1).
				triangles[index++] = column * this.arrayLength + row;
				triangles[index++] = (column + 1) * this.arrayLength + row;
				triangles[index++] = column * this.arrayLength + row + 1;
				triangles[index++] = (column + 1) * this.arrayLength + row;
				triangles[index++] = (column + 1) * this.arrayLength + row + 1;
				triangles[index++] = column * this.arrayLength + row + 1;
			}
		}
		// u runs from 0 to 1 along the path and v from 0 to 1 across it, one step per grid cell.
		float uStep = 1f / (this.arrayLength - 1);
		float vStep = 1f / (this.arrayWidth + 2 + 1 - 1);
		for (row = 0; row < this.arrayLength; row++) {
			for (column = 0; column < this.arrayWidth + 2 + 1; column++) {
				uvs[column * this.arrayLength + row] = new Vector2(row * uStep, column * vStep);
			}
		}
		mesh.vertices = this.myMeshVertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		if (GUISettingss.decorate)
			this.GetComponent<Renderer>().material = this.MeshMaterialDecor;
		else
			this.GetComponent<Renderer>().material = this.MeshMaterial;
		// Normals must exist before RecalculateTangents reads them, and GenerateFlat reads the
		// finished myMeshVertices, so it runs last.
		mesh.RecalculateNormals();
		this.RecalculateTangents(mesh);
		mesh.RecalculateBounds();
		this.GenerateFlat();
	}
	
	/// <summary>
	/// Builds per-vertex tangents from triangle positions and UVs. Each triangle adds its UV-space
	/// s and t directions to its three vertices, then each sum is made orthogonal to the normal,
	/// and w stores the handedness as +1 or -1.
	/// </summary>
	public virtual void RecalculateTangents(Mesh theMesh)
	{
		int vertexCount = theMesh.vertexCount;
		Vector3[] vertices = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] uvs = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length / 3;
		Vector4[] tangents = new Vector4[vertexCount];
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		int triangleIndex = 0;
		int n = 0;
		for (;n < triangleCount; n++) {
			int i1 = triangles[triangleIndex];
			int i2 = triangles[triangleIndex + 1];
			int i3 = triangles[triangleIndex + 2];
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
			// With the grid UVs from GenerateMesh, both triangles of a quad have a UV determinant
			// of -uStep * vStep, which is never zero, so r stays finite.
			float r = 1f / (s1 * t2 - s2 * t1);
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
			tan1[i1] = tan1[i1] + sdir;
			tan1[i2] = tan1[i2] + sdir;
			tan1[i3] = tan1[i3] + sdir;
			tan2[i1] = tan2[i1] + tdir;
			tan2[i2] = tan2[i2] + tdir;
			tan2[i3] = tan2[i3] + tdir;
			triangleIndex += 3;
		}
		n = 0;
		for (;n < vertexCount; n++) {
			Vector3 normal = normals[n];
			Vector3 tangent = tan1[n];
			Vector3.OrthoNormalize(ref normal, ref tangent);
			tangents[n].x = tangent.x;
			tangents[n].y = tangent.y;
			tangents[n].z = tangent.z;
			// The sign of the normal-tangent cross product against the summed t direction tells
			// whether the bitangent is mirrored.
			tangents[n].w = Vector3.Dot(Vector3.Cross(normal, tangent), tan2[n]) >= 0 ? 1f : -1f;
		}
		theMesh.tangents = tangents;
	}
	
	public virtual void GenerateDecorations()
	{
		Transform parent = this.transform;
		Transform instance = null;
		Transform holder = null;
		int row = 0;
		int column = 0;
		int vertexRow = 0;
		int vertexColumn = 0;
		int decorationIndex = 0;
		int plantChance = 7;
		int jitter = 5;
		Vector3 slopeDir = Vector3.zero;
		int rowSteps = 10;
		int columnSteps = 4;
		// Decorations sample a 10 by 4 grid over the far slope; a narrow slope samples every
		// column.
		int rowStep = (this.arrayLength - 2 * this.sideDownOffset) / rowSteps;
		int columnStep = Mathf.Max((this.arrayWidth - this.baseSideOffset - 4) / columnSteps, 1);
		int rowCount = 0;
		int columnCount = 0;
		bool shifted = false;
		for (row = this.sideDownOffset + 1; row < this.arrayLength - this.sideDownOffset - 1; row += rowStep) {
			rowCount++;
			columnCount = 0;
			for (column = this.baseSideOffset + 3; column < this.arrayWidth - 1; column += columnStep) {
				columnCount++;
				decorationIndex = UnityEngine.Random.Range(0, this.decorations.Length);
				// Row jitter is -5..4, or 0..4 near the grid start, because integer Random.Range
				// excludes its max. Every other placement is pushed half a row step further;
				// shifted flips per placed column, not per row.
				vertexRow = row + UnityEngine.Random.Range(row - jitter <= 0 ? 0 : -jitter, jitter) + ((shifted) ? rowStep / 2 : 0);
				vertexColumn = column;
				// A fifth sampled column, as in the example above, is skipped before anything is
				// placed and without flipping shifted.
				if (columnCount > 4) {
					continue;
				}
				// Points from this vertex toward the previous row's vertex; plants are nudged 20
				// to 50 percent along it.
				slopeDir = this.myMeshVertices[vertexColumn * this.arrayLength + vertexRow - 1] - this.myMeshVertices[vertexColumn * this.arrayLength + vertexRow];
				// Random.Range(1, 10) yields 1 to 9, so six of nine draws give a plant, but only
				// on the 3rd to 9th sampled rows; every other spot gets a rock.
				if (UnityEngine.Random.Range(1, 10) < plantChance && rowCount > 2 && rowCount < 10) {
					holder = (new GameObject("Decoration")).transform;
					holder.parent = parent;
					instance = UnityEngine.Object.Instantiate(this.decorations[decorationIndex]) as Transform;
					instance.parent = holder;
					instance.localPosition = Vector3.zero;
					holder.localPosition = this.myMeshVertices[vertexColumn * this.arrayLength + vertexRow] + slopeDir * UnityEngine.Random.Range(0.2f, 0.5f);
					holder.localScale = Vector3.one * UnityEngine.Random.Range(30f, 60f);
					holder.localRotation = UnityEngine.Quaternion.Euler(290, 0, 0);
					foreach (Transform child in holder)
						child.localRotation = UnityEngine.Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
					this.plantsArr.Add(holder);
				}
				else
				if (GUISettingss.decorate) {
					instance = UnityEngine.Object.Instantiate(this.rock) as Transform;
					instance.parent = parent;
					instance.localPosition = this.myMeshVertices[vertexColumn * this.arrayLength + vertexRow];
					instance.localScale = Vector3.one * UnityEngine.Random.Range(100f, 200f);
					instance.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), 0);
					this.plantsArr.Add(instance);
				}
				shifted = !shifted;
			}
		}
		if (GUISettingss.decorate) {
			// Waterfalls sit on the far edge column 70 rows in from each end, so the grid needs at
			// least 71 rows; Simulate(10) advances the particles so they already appear to be
			// flowing.
			instance = UnityEngine.Object.Instantiate(this.waterfall, this.myMeshVertices[(this.arrayWidth - 1) * this.arrayLength + 70] + new Vector3(0, 0, -60), Quaternion.identity) as Transform;
			this.plantsArr.Add(instance);
			((ParticleSystem)instance.GetComponent(typeof(ParticleSystem))).Simulate(10f);
			if (GUISettingss.nightMode)
				instance.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.2f, 0.2392f, 0.2431f, 0.3764f));
			instance = UnityEngine.Object.Instantiate(this.waterfall, this.myMeshVertices[(this.arrayWidth - 1) * this.arrayLength + this.arrayLength - 70] + new Vector3(0, 0, -60), Quaternion.identity) as Transform;
			this.plantsArr.Add(instance);
			((ParticleSystem)instance.GetComponent(typeof(ParticleSystem))).Simulate(10f);
			if (GUISettingss.nightMode)
				instance.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.2f, 0.2392f, 0.2431f, 0.3764f));
			// Retainers follow the track edge height: y = 600 gives heightFactor 0.5, z = -475 and
			// a 7.5 degree tilt. A second pair 200 units further toward -z has its audio and
			// PauseScript disabled.
			Vector3 position = this.myMeshVertices[this.baseSideOffset * this.arrayLength + 70];
			float heightFactor = position.y / 1200f;
			position.z = -500f + heightFactor * 50f;
			instance = UnityEngine.Object.Instantiate(this.retainer, position, Quaternion.identity) as Transform;
			this.plantsArr.Add(instance);
			instance.Rotate(new Vector3(15f - heightFactor * 15f, 0f, 0f));
			position = this.myMeshVertices[this.baseSideOffset * this.arrayLength + this.arrayLength - 70];
			heightFactor = position.y / 1200f;
			position.z = -500f + heightFactor * 50f;
			instance = UnityEngine.Object.Instantiate(this.retainer, position, Quaternion.identity) as Transform;
			this.plantsArr.Add(instance);
			instance.Rotate(new Vector3(15f - heightFactor * 15f, 0f, 0f));
			position = this.myMeshVertices[this.baseSideOffset * this.arrayLength + 70];
			heightFactor = position.y / 1200f;
			position.z = -500f + heightFactor * 50f - 200f;
			instance = UnityEngine.Object.Instantiate(this.retainer, position, Quaternion.identity) as Transform;
			this.plantsArr.Add(instance);
			instance.Rotate(new Vector3(15f - heightFactor * 15f, 0f, 0f));
			((AudioSource)instance.GetComponent(typeof(AudioSource))).enabled = false;
			(instance.GetComponent("PauseScript") as PauseScript).enabled = false;
			position = this.myMeshVertices[this.baseSideOffset * this.arrayLength + this.arrayLength - 70];
			heightFactor = position.y / 1200f;
			position.z = -500f + heightFactor * 50f - 200f;
			instance = UnityEngine.Object.Instantiate(this.retainer, position, Quaternion.identity) as Transform;
			this.plantsArr.Add(instance);
			instance.Rotate(new Vector3(15f - heightFactor * 15f, 0f, 0f));
			((AudioSource)instance.GetComponent(typeof(AudioSource))).enabled = false;
			(instance.GetComponent("PauseScript") as PauseScript).enabled = false;
		}
	}
	
	public virtual void GenerateCollider()
	{
		// The shared trace list is replaced, then receives one midpoint per collider box, in path
		// order.
		TerrainControl.trace = new List<Vector3>();
		Vector3 start;
		Vector3 end;
		Vector3 segment;
		float angle;
		float length;
		this.myColliderObj = new GameObject("ColliderContainer").transform;
		this.myColliderObj.parent = this.transform.parent;
		this.myColliderObj.position = Vector3.zero;
		// Walks consecutive vertex pairs along column baseSideOffset, the near track edge; the
		// last pair reads row arrayLength - myColliderOffset + 1, so myColliderOffset must exceed
		// 1.
		for (int index = this.myColliderOffset - 1; index < this.arrayLength - this.myColliderOffset + 1; index++) {
			start = this.myMeshVertices[this.baseSideOffset * this.arrayLength + index];
			end = this.myMeshVertices[this.baseSideOffset * this.arrayLength + index + 1];
			segment = end - start;
			// Length is taken before z is overwritten, so each box spans its segment, while
			// setting z to 200 moves the midpoint 100 units toward +z.
			length = segment.magnitude;
			segment.z = 200f;
			// The factor 57.29578 converts the segment's slope angle from radians to degrees for
			// the Z rotation.
			angle = 57.29578f * Mathf.Atan2(segment.y, segment.x);
			segment = start + segment * 0.5f;
			TerrainControl.trace.Add(segment);
			this.intCubeCol = UnityEngine.Object.Instantiate(this.cubeCol, segment, Quaternion.Euler(0f, 0f, angle)) as GameObject;
			// Moves each box 12.5 units down along its own rotated up axis.
			this.intCubeCol.transform.position = this.intCubeCol.transform.position - this.intCubeCol.transform.up * 12.5f;
			this.intCubeCol.transform.parent = this.myColliderObj.transform;
			Vector3 cubeScale = this.intCubeCol.transform.localScale;
			cubeScale.x = length;
			this.intCubeCol.transform.localScale = cubeScale;
			(this.intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = this.physMaterial;
		}
	}
	
	public virtual void ModifyBlendmap()
	{
		// Rebuilds perlin and fractal with separate parameters, replacing the ones ActivateTerrain
		// made.
		this.blendTexture = new Texture2D(256, 256);
		float time = 0;
		float blendLacunarity = 6.28f;
		float blendH = 0.58f;
		float blendOctaves = 8.319f;
		float blendOffset = 1.04f;
		float blendScale = 0.09f;
		this.perlin = new Perlin();
		float value = 0;
		this.fractal = new FractalNoise(blendH, blendLacunarity, blendOctaves, this.perlin);
		for (int px = 0; px < 256; px++) {
			for (int py = 0; py < 256; py++) {
				// Time.deltaTime is read for each pixel, but all pixels in one call get the same
				// value.
				time = Time.deltaTime;
				value = this.fractal.HybridMultifractal(px * blendScale + time * 0.6f, py * blendScale + time * 0.6f, blendOffset);
				// Values below 0.3 become 0 and values above 0.6 become 1, giving an alpha mask
				// with hard regions and a soft band in between.
				if (!(value >= 0.3f))
					value = 0f;
				if (!(value <= 0.6f))
					value = 1f;
				Color color = new Color(1f, 1f, 1f, value);
				this.blendTexture.SetPixel(px, py, color);
			}
		}
		this.blendTexture.Apply();
		this.GetComponent<Renderer>().material.SetTexture("_BlendMap", this.blendTexture);
	}
	
	public virtual void CreateTrackmap()
	{
		// Each grid cell becomes a 10 by 20 pixel block, with x following rows and y following
		// columns, covering arrayWidth + 2 columns.
		this.trackTexture = new Texture2D(this.arrayLength * 10, (this.arrayWidth + 2) * 20);
		float red = 0f;
		int row = 0;
		int column = 0;
		int px = 0;
		int py = 0;
		Color blend = new Color(1f, 1f, 1f, 1f);
		int startX = 0;
		int startY = 0;
		for (row = 0; row < this.arrayLength; row++) {
			for (column = 0; column < this.arrayWidth + 2; column++) {
				red = 0;
				// Red marks only the two track columns; every other cell gets 0.
				if (column == this.baseSideOffset || column == this.baseSideOffset + 1)
					red = 1;
				for (px = startX; px < startX + 10; px++) {
					for (py = startY; py < startY + 20; py++) {
						this.trackTexture.SetPixel(px, py, new Color(red, 1f, 1f, 1f));
					}
				}
				startY += 20;
			}
			startX += 10;
			startY = 0;
		}
		this.trackTexture.Apply();
		// Works on a copy so the material's original _BlendMap is left unchanged; _BlendMap must
		// already be set, as ModifyBlendmap does.
		Texture2D blendMap = (Texture2D)UnityEngine.Object.Instantiate(this.GetComponent<Renderer>().material.GetTexture("_BlendMap"));
		// The track texture is resampled to the blend map's size so pixels line up one to one
		// before only the red channel is copied over.
		TextureScaler.scale(this.trackTexture, blendMap.width, blendMap.height, FilterMode.Bilinear);
		for (px = 0; px < blendMap.width; px++) {
			for (py = 0; py < blendMap.height; py++) {
				Color track = this.trackTexture.GetPixel(px, py);
				blend = blendMap.GetPixel(px, py);
				blend.r = track.r;
				blendMap.SetPixel(px, py, blend);
			}
		}
		blendMap.Apply();
		this.GetComponent<Renderer>().material.SetTexture("_BlendMap", blendMap);
	}
	
	/// <summary>
	/// Builds a two-row strip under the near track edge. The top row is column baseSideOffset of
	/// myMeshVertices; the bottom row takes x from column 0, z from the track edge and y = -3000,
	/// forming a wall below the track.
	/// </summary>
	public virtual void GenerateFlat()
	{
		this.collider2 = new GameObject();
		this.collider2.name = "FlatInside";
		this.collider2.transform.parent = this.transform;
		this.collider2.transform.localPosition = Vector3.zero;
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[this.arrayLength * 2];
		// One quad between each pair of neighbouring rows, 6 indices each.
		int[] triangles = new int[((this.arrayLength - 1) * 1 * 6)];
		Vector2[] uvs = new Vector2[this.arrayLength * 2];
		int row = 0;
		int side = 0;
		for (row = 0; row < this.arrayLength; row++) {
			side = 0;
			for (;side < 2; side++) {
				if (side == 0) {
					vertices[row] = this.myMeshVertices[row];
					vertices[row].z = this.myMeshVertices[this.baseSideOffset * this.arrayLength + row].z;
					vertices[row].y = -3000;
				}
				else {
					vertices[this.arrayLength + row] = this.myMeshVertices[this.baseSideOffset * this.arrayLength + row];
				}
			}
		}
		int index = 0;
		for (row = 0; row < this.arrayLength - 1; row++) {
			side = 0;
			for (;side < 1; side++) {
				triangles[index++] = side * this.arrayLength + row;
				triangles[index++] = (side + 1) * this.arrayLength + row;
				triangles[index++] = side * this.arrayLength + row + 1;
				triangles[index++] = (side + 1) * this.arrayLength + row;
				triangles[index++] = (side + 1) * this.arrayLength + row + 1;
				triangles[index++] = side * this.arrayLength + row + 1;
			}
		}
		float uStep = 1f / (this.arrayLength - 1);
		float vStep = 1f;
		for (row = 0; row < this.arrayLength; row++) {
			side = 0;
			for (; side < 2; side++) {
				uvs[side * this.arrayLength + row] = new Vector2(row * uStep, side * vStep);
			}
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		NormalSolver.RecalculateNormals(mesh, 10f);
		mesh.RecalculateBounds();
		(this.collider2.AddComponent(typeof(MeshFilter)) as MeshFilter).mesh = mesh;
		MeshRenderer meshRenderer = this.collider2.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		meshRenderer.material = this.insideMaterial;
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
	}
	
	public MountainPath()
	{
	}
}
