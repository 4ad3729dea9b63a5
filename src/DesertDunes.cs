/*
 * Builds a procedural desert track terrain around a smoothed line of track points. Init prepares
 * components and saves the offsets. ActivateTerrain then lays the track heights into a
 * row-by-column height grid, shapes walls, mountains and end ramps, and builds the mesh and its
 * inner curtain. It also adds optional decorations, one box collider per track segment, and a
 * blend map whose blue channel follows the grid's slopes. The grid, offsets and mesh vertices are
 * fields shared by these steps, so the call order matters. DeactivateTerrain destroys what
 * activation spawned and restores the offsets that activation widened.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

//<summary>
//<b>DesertDunes - Complete Track Mesh Generated Inside ( Version 1.1 )</b>
//This terrain extension generates a track mesh based on a set of points. It creates a mesh based on the line that is drawn - this 2D line is extended to the third dimension to create the standard outer terrain. Eventually the mesh is covered with a blend texture (used for sand, ect..) and decorated with vegetation.
//</summary>
[System.Serializable]
public class DesertDunes : MonoBehaviour {
	/// <summary>
	/// Prefab cloned once per track segment in GenerateCollider; it must carry a BoxCollider, whose
	/// material is set to physMaterial.
	/// </summary>
	public GameObject cubeCol;
	/// <summary>
	/// Prefabs picked at random for each plantable sample point in GenerateDecorations.
	/// </summary>
	public Transform[] decorations;
	public Transform storm;
	public Transform pyramid;
	
	public float maxSlope; //maximum slope where vegetation will be able to be placed
	
	//controls how the mesh is drawn
	public int baseSideOffset; //side offset to the mesh along a track
	public int sideOffset; //settings for smoothing
	public int lineSmoothFactor; //settings for smoothing
	public int extensionFactor = 1; //settings for smoothing - when bigger than one: adds more vertices to the terrain (===> smother effect)
	public float heightOffset; //height that is added to the heights, to prevent mesh from being under the line, due to smoothing procedures
	public Material MeshMaterial; //material for the outside of the mesh
	public Material insideMaterial; //material for the inside of the mesh
	public PhysicMaterial physMaterial;
	
	//to be ACCESSED by an in-game GUI
	public float mountainWidthFactor; //values <1 ==> more shape at high elevations and shallow at bottom and and smooth
	
	//to be EXPOSED in-game
	//params for a 'procedural terrain'
	public float lacunarity = 6.18f;
	public float h = 0.69f;
	public float octaves = 8.379f;
	public float offset = 0.75f;
	
	public float scaleX = 0.02f;
	public float scaleY = 0.1f;
	
	private GameObject collider2;
	/// <summary>
	/// Every decoration, storm and pyramid instance spawned by GenerateDecorations;
	/// DeactivateTerrain destroys each one and clears the list.
	/// </summary>
	private Array plantsArr;
	/// <summary>
	/// Smoothed track points for the current activation; read by Create2DArray and GenerateMesh,
	/// then released at the end of ActivateTerrain.
	/// </summary>
	private Vector3[] innerArray;
	/// <summary>
	/// Unsmoothed baseSideOffset plus one, set only in Init, so GenerateMesh can keep the inner
	/// side the same world width whatever lineSmoothFactor is.
	/// </summary>
	private float origBaseOffset;  //original values...
	private GameObject intCubeCol;
	/// <summary>
	/// Height grid: an Array of arrayLength rows, each an Array of arrayWidth + 3 float heights
	/// indexed by column across the track; values are read back through ToString and parseFloat.
	/// </summary>
	private Array mountainData;
	private bool isActive;
	private int arrayLength;
	private int arrayWidth;
	/// <summary>
	/// Copies of the inspector offsets taken in Init, restored by DeactivateTerrain because
	/// Create2DArray widens the live fields on each activation.
	/// </summary>
	private int savedBaseSideOffset;
	private int savedSideOffset; //for smoothing
	private float TerrainAmplitude;
	/// <summary>
	/// First row of the middle section; the rows before it, and the same count at the far end, form
	/// the sloped end ramps.
	/// </summary>
	private int sideDownOffset;
	private Perlin perlin;
	private FractalNoise fractal;
	private Transform myColliderObj;
	/// <summary>
	/// Number of rows at each end that GenerateCollider leaves without boxes.
	/// </summary>
	private int myColliderOffset;
	/// <summary>
	/// Mesh vertices laid out column-major: the vertex for grid row r and column c sits at c *
	/// arrayLength + r.
	/// </summary>
	private Vector3[] myMeshVertices;
	private Texture2D blendTexture;
	private Texture2D trackTexture;
	private Texture2D blendedMap; //the material's blend map with the sand blended in
	/// <summary>
	/// One flag per middle-row, outer-mountain grid cell, true when the local slope is below
	/// maxSlope; filled in GenerateMesh, then consumed and released by GenerateDecorations.
	/// </summary>
	private bool[] canPlant;
	private bool isLoaded;
	private bool hasChanged; //smootinh has changed!
	/// <summary>
	/// Mean track height over twenty points around the middle of the smoothed line; sets the base
	/// of the SmoothMore noise and the pyramid's height.
	/// </summary>
	private float pondHeight;
	
	/// <summary>
	/// Resets per-run state and defaults; DeactivateTerrain calls it again when the terrain is not
	/// active. The two side offsets derived here are replaced in Create2DArray.
	/// </summary>
	public virtual void Init() {
		plantsArr = new Array();
		
		//enforcing some security checks...
		if (extensionFactor < 1) extensionFactor = 1;
	
		savedBaseSideOffset = baseSideOffset;
		savedSideOffset = sideOffset;
		// Taken from the unsmoothed offset, so later widening by Create2DArray leaves it
		// unchanged.
		origBaseOffset = baseSideOffset + 1;
		
		//adding mesh renderer and filter to this gameObject...
		if (!GetComponent(typeof(MeshFilter))) gameObject.AddComponent(typeof(MeshFilter));
		if (!GetComponent(typeof(MeshRenderer))) gameObject.AddComponent<MeshRenderer>();

		sideDownOffset = sideOffset - 10;
		myColliderOffset = sideOffset - 15;
		
		// The negated test makes a zero, negative or NaN factor fall back to 1, which GenerateMesh
		// divides by.
		if (!(mountainWidthFactor > 0)) mountainWidthFactor = 1;
	}
	
	/// <summary>
	/// Rebuilds everything in a fixed order: the grid must exist before smoothing, the smoothed
	/// grid before the mesh, and the mesh vertices and canPlant before decorations and colliders.
	/// ModifyBlendmap runs last because it replaces the shared fractal with its own parameters.
	/// </summary>
	public virtual void ActivateTerrain() {
		if (blendTexture)
			Destroy(blendTexture);
		if(trackTexture)
			Destroy(trackTexture);
		if (blendedMap)
			Destroy(blendedMap);
		
		// A fresh noise source with the public terrain parameters, needed because the previous
		// ModifyBlendmap left fractal set to its blend-map parameters.
		perlin = new Perlin();
		fractal = new FractalNoise(h, lacunarity, octaves, perlin);
		
		isActive = true;
		Create2DArray();
		SmoothCurve();
		
		GenerateMesh();
		
		// Decorations spawn only in the scene named Game and only when decorating is enabled.
		if (GUISettingss.decorate && Application.loadedLevelName == "Game")
			GenerateDecorations();
		
		GenerateCollider();
		ModifyBlendmap();

		// GenerateMesh was the last reader of the smoothed points, so they are dropped here.
		innerArray = null;
	}
	
	/// <summary>
	/// Only an active terrain is torn down: the mesh is cleared, and the collider container, every
	/// decoration and the FlatInside object are destroyed. The widened offsets are restored so the
	/// next Create2DArray starts from the inspector values. While inactive it only re-runs Init.
	/// Textures stay until the next ActivateTerrain.
	/// </summary>
	public virtual void DeactivateTerrain() {
		if (isActive) {
			//reseting arrays:
			if (hasChanged) {
				sideOffset = savedSideOffset;
				baseSideOffset = savedBaseSideOffset;
			}
			hasChanged = false;

			//deleting...
			isActive = false;
			(GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();
			Destroy(myColliderObj.gameObject);

			foreach (Transform t in plantsArr)
				Destroy(t.gameObject);
			
			if (plantsArr != null)
				plantsArr.Clear();

			// The inside mesh was made with new Mesh in GenerateFlat, so it is destroyed
			// explicitly along with its object.
			Destroy(collider2.GetComponent<MeshFilter>().sharedMesh);
			Destroy(collider2);
		} 
		else Init();
	}
	
	//<summary>
	//This method fills up a 2D array using the points from TrackPoints Array
	//When needed it smooths the results and fills the missing points.
	//</summary>
	public virtual void Create2DArray() {
		
		Array dataArray = new Array();
		
		//setting attributes according to smoothing attributes...
		sideOffset = sideOffset + (sideOffset - 1) * (lineSmoothFactor);
		// Both offsets grow by lineSmoothFactor per original step: an offset of 20 with
		// lineSmoothFactor 2 becomes 20 + 19 * 2 = 58.
		baseSideOffset = baseSideOffset + (baseSideOffset - 1) * (lineSmoothFactor);
		// This overrides the sideOffset - 10 set in Init, so the smoothed ramps at both ends are
		// 15 rows shorter than sideOffset; the colliders start where the ramps end.
		sideDownOffset = sideOffset - 15;
		myColliderOffset = sideOffset - 15;
		// Marks the live offsets as differing from the saved ones, so DeactivateTerrain restores
		// them.
		hasChanged = true;
		
		//smoothingTrackPointsArray (for smooth lines):
		innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor); 
		
		// The smoothed line fills the middle rows, padded by sideOffset rows at each end. Across,
		// the track uses columns baseSideOffset to baseSideOffset + 2 with sides on both flanks,
		// and every row stores arrayWidth + 3 columns.
		arrayLength = innerArray.Length+sideOffset * 2;
		arrayWidth = baseSideOffset * 2 * extensionFactor + 3;

		int i = 0;
		int j = 0;
				
		//INIT Array
		for (i = 0; i < arrayLength; i++) {
			dataArray[i] = new Array();
			for (j = 0; j < arrayWidth+2+1; j++) {
				(dataArray[i] as Array)[j] = 0.0f;
				
				// End padding rows take the first or last point's height in every column; middle
				// rows set only the three track columns and leave the rest at 0 until SmoothCurve
				// shapes them.
				if (i < sideOffset) (dataArray[i] as Array)[j] = innerArray[0].y;
				else if (i >= arrayLength-sideOffset) (dataArray[i] as Array)[j] = innerArray[innerArray.Length-1].y;
				else if(j >=baseSideOffset && j <=baseSideOffset+2 && i >= sideOffset )(dataArray[i] as Array)[j] = innerArray[i-sideOffset].y;
			}
		}
		
		//calculating height for 'pond'
		float total = 0;

		// Averages twenty points centred on the middle: with 100 points this reads indices 40 to
		// 59. The line needs at least twenty points for the window to stay in range and match the
		// divisor.
		for (i = (int)(innerArray.Length*0.5f-10); i < (int)(innerArray.Length*0.5f+10); i++)
			total+= innerArray[i].y;
		
		pondHeight = total/20f;
		
		mountainData = dataArray;
	}
	
	/// <summary>
	/// With extensionFactor 1 the outer side follows smoothed noise tied to the track; wider grids
	/// get separate noise mountains.
	/// </summary>
	public virtual void SmoothCurve() {
		if (extensionFactor == 1) SmoothSingle();
		else SmoothMore();
	}
	
	/// <summary>
	/// Fills the outer columns from 2 * baseSideOffset + 3 onward with noise, bridges the gap to
	/// the track with parabolas, then bends both end sections down into ramps. Time.time shifts the
	/// noise so each activation differs.
	/// </summary>
	public virtual void SmoothMore() {
		float currentHeight = 0;
		float heightStep = 0;
		int i = 0;
		int j = 0;
		
		float intBaseSideOffset = 2*baseSideOffset + 3;
		
		//fill up new area with random height - this will only generate mountains...
		for (i = 0; i < arrayLength; i++) {
			// Noise heights sit around pondHeight - 300, scaled by 100.
			for (j = (int)intBaseSideOffset; j < arrayWidth+3; j++) {
				(mountainData[i] as Array)[j] = pondHeight-300 + 100*fractal.HybridMultifractal(i * scaleX + Time.time, j * scaleY + Time.time, offset);
			}
		}
		
		for (i = sideDownOffset; i < arrayLength - sideDownOffset; i++) {
			for (j = 0; j < intBaseSideOffset; j++) {
				// Inner wall: a parabola that keeps the track height beside the track and drops to
				// about -(maxLineHeight + heightOffset) at column 0. Example with baseSideOffset
				// 10, track height 50, maxLineHeight 100 and heightOffset 10: step = -160 / 100 =
				// -1.6, so column 9 gets about 49.1 and column 0 about -102.
				if (j < baseSideOffset) {
					
					currentHeight = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString())+GUISettingss.maxLineHeight+heightOffset;
					heightStep = -currentHeight/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + heightStep*Mathf.Pow(baseSideOffset-j-0.25f,2);
				} else if (j > baseSideOffset+2) {
					
					// Outer bridge: a parabola from the track height toward the noise height at
					// column 2 * baseSideOffset + 3. Dividing by (baseSideOffset + 1)² would reach
					// that height exactly at that column, so the last bridged column stops one
					// step short of it.
					currentHeight = -UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + UnityBuiltins.parseFloat((mountainData[i] as Array)[(int)intBaseSideOffset].ToString());
					heightStep = currentHeight/Mathf.Pow(baseSideOffset+1,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + heightStep*Mathf.Pow(j-baseSideOffset-2,2);
				}
			}
		}

		// Start ramp for every column: each row before sideDownOffset bends row sideDownOffset's
		// value down to exactly -(maxLineHeight + heightOffset) at row 0. It reads that row after
		// the middle loop has shaped it, so this loop must run second.
		for (j = 0; j < arrayWidth+2+1 ; j++) {
			for (i = 0; i < sideDownOffset; i++) {
				
				currentHeight = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString())+GUISettingss.maxLineHeight+heightOffset;
				heightStep = -currentHeight/Mathf.Pow(sideDownOffset,2);
				
				(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + heightStep*Mathf.Pow(sideDownOffset-i,2);
			}
		}
		
		//smoothing ending
		for (j = 0; j < arrayWidth+2+1 ; j++) {			
			// The end ramp mirrors the start, starting from row arrayLength - sideDownOffset - 1,
			// but its last row stops one step short of the full drop.
			for (i = arrayLength - sideDownOffset; i < arrayLength; i++) {
				
				currentHeight = UnityBuiltins.parseFloat((mountainData[arrayLength-sideDownOffset-1] as Array)[j].ToString())+GUISettingss.maxLineHeight+heightOffset;
				heightStep = -currentHeight/Mathf.Pow(sideDownOffset,2);
				
				(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[arrayLength-sideDownOffset-1] as Array)[j].ToString()) + heightStep*Mathf.Pow(i-arrayLength+sideDownOffset,2);
			}
		}	
	}
	
	/// <summary>
	/// Builds one noise-driven mountain profile per row, smooths it along the track and uses it to
	/// shape the outer side; the inner wall and the track-column ramps match SmoothMore.
	/// </summary>
	public virtual void SmoothSingle() {
		float currentHeight = 0;
		float heightStep = 0;
		int i = 0;
		int j = 0;
		
		//smoothing beggining
		float[] pHeights = new float[arrayLength];
		float[] pHeights2 = new float[arrayLength];
		
		//printing height points in array
		for (i = 0; i < arrayLength; i++) { 
			// Per-row offset from the track height to a target of a quarter of maxLineHeight plus
			// noise, so adding it back to the track height later cancels the track height out.
			pHeights[i] = GUISettingss.maxLineHeight*0.25f - UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + 100*fractal.HybridMultifractal(i * scaleX + Time.time, baseSideOffset * scaleX + Time.time, offset);
		}
		
		//transforming pHeights into pHeights2=
		float val = 0;
		int p = 0;
		
		for (i = 0; i < arrayLength; i++) {
			
			// Seven-point moving average along the track; the first and last three rows keep their
			// raw values because the window would leave the array.
			if (i < 3 || i >= arrayLength-3) val = pHeights[i];
			else {
				val = 0;
				for ( p = i-3; p <= i+3; p++) { 
					val+= pHeights[p];
				}
				val/=7;
			}
			pHeights2[i] = val;
		}
		
		//setting new heights
		for (i = sideDownOffset; i < arrayLength - sideDownOffset; i++) {
			for (j = 0; j < arrayWidth+3; j++) {
				if (j < baseSideOffset) {
					
					currentHeight = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString())+GUISettingss.maxLineHeight+heightOffset;
					heightStep = -currentHeight/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + heightStep*Mathf.Pow(baseSideOffset-j-0.25f,2);
				} else if (j > baseSideOffset+2) {
					
					// The outer parabola reaches the track height plus pHeights2 at column 2 *
					// baseSideOffset + 2. Without the averaging that is maxLineHeight / 4 plus
					// noise, whatever the track height, and the last three columns keep climbing
					// the same curve.
					currentHeight = pHeights2[i];
					heightStep = currentHeight/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + heightStep*Mathf.Pow(j-baseSideOffset-2,2);
				}
			}
		}
		
		for (j = 0; j < arrayWidth+2+1 ; j++) {
			for (i = 0; i < sideDownOffset; i++) {
				
				// Columns up to the track ramp down as in SmoothMore. Because j rises, column
				// baseSideOffset of these rows is already lowered when the mountain branch reads
				// it, so the end mountains follow the sinking track edge.
				if (j <= baseSideOffset+2) {
					//for wall
					currentHeight = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString())+GUISettingss.maxLineHeight+heightOffset;
					heightStep = -currentHeight/Mathf.Pow(sideDownOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + heightStep*Mathf.Pow(sideDownOffset-i,2);
				} else {
					//for mountains
					currentHeight = pHeights2[i];
					heightStep = currentHeight/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + heightStep*Mathf.Pow(j-baseSideOffset-2,2);
				}
			}
		}
		
		
		//smoothing ending
		for (j = 0; j < arrayWidth+2+1 ; j++) {			
			for (i = arrayLength - sideDownOffset; i < arrayLength; i++) {
				
				// As at the start, the track columns are ramped before the mountain columns read
				// column baseSideOffset.
				if (j <= baseSideOffset+2) {
					//for walls
					currentHeight = UnityBuiltins.parseFloat((mountainData[arrayLength-sideDownOffset-1] as Array)[j].ToString())+GUISettingss.maxLineHeight+heightOffset;
					heightStep = -currentHeight/Mathf.Pow(sideDownOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[arrayLength-sideDownOffset-1] as Array)[j].ToString()) + heightStep*Mathf.Pow(i-arrayLength+sideDownOffset,2);
				} else {
					currentHeight = pHeights2[i];
					heightStep = currentHeight/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + heightStep*Mathf.Pow(j-baseSideOffset-2,2);
				}
			}
		}
	}
	
	/// <summary>
	/// Turns the height grid into the terrain mesh: x steps along the track, y is the grid height,
	/// and z depends on the column's band. It also records plantable cells in canPlant and ends by
	/// building the inner curtain with GenerateFlat.
	/// </summary>
	public virtual void GenerateMesh() {
		//for custom mesh on the terrain surface
		Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		myMeshVertices = new Vector3[arrayLength * (arrayWidth+2+1)];
		int[] triangles = new int[(arrayLength-1) * ((arrayWidth+2+1)-1) * 6];
		Vector2[] uv = new Vector2[arrayLength * (arrayWidth+2+1)];
		
		
		//===========various calc values============
		float intDist = innerArray[1].x - innerArray[0].x;
		float intVertexOffset = GUISettingss.lineWidth * mountainWidthFactor * (1/(lineSmoothFactor+1.0f));
		// Moves x back by sideOffset rows so that row sideOffset lands on the first track point.
		float tempXDispl = innerArray[0].x - intDist*sideOffset;
		// Divided by mountainWidthFactor later, this gives -lineWidth * origBaseOffset, the z of
		// inner column 0.
		float tempZDispl = -mountainWidthFactor*GUISettingss.lineWidth*origBaseOffset;
		
		float distance1 = 0;
		float distance2 = 0;
		float distance3 = 0;
		float distance4 = 0;
		
		//===========end============
		canPlant = new bool[(arrayLength - (2*sideDownOffset))*(arrayWidth-(baseSideOffset)-7)];
		float y = (arrayLength - (2*sideDownOffset));

		for (int j = 0; j < arrayLength; j++) { 
			for (int i = 0; i < arrayWidth + 2 + 1; i++) {
				
				// Outer columns start just beyond one lineWidth from the centre and step by
				// intVertexOffset, so mountainWidthFactor stretches only this side.
				if (i > baseSideOffset+2) { //mountains - setting terrain vertex heights for the actual mesh
					myMeshVertices[i * arrayLength + j] = new Vector3(tempXDispl + j * intDist, UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()), GUISettingss.lineWidth + (i-baseSideOffset-2) * intVertexOffset);
					
					//calculating distances between points to later decide whether it is inclined enough for plants
					if (i >= (baseSideOffset+6) && i < (arrayWidth-1) && j >= sideDownOffset && j < arrayLength - sideDownOffset) {
						
						// Slope is the largest height change per unit distance to any of the four
						// neighbours. The row and column limits keep every neighbour inside the
						// grid and match canPlant's size, indexed as (column - baseSideOffset - 6)
						// * middle rows + (row - sideDownOffset).
						distance1 = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()) - UnityBuiltins.parseFloat((mountainData[j-1] as Array)[i].ToString()))/intDist);
						distance2 = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[j+1] as Array)[i].ToString()) - UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()))/intDist);
						distance3 = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()) - UnityBuiltins.parseFloat((mountainData[j] as Array)[i-1].ToString()))/intVertexOffset);
						distance4 = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[j] as Array)[i+1].ToString()) - UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()))/intVertexOffset);
						
						distance1 = Mathf.Max(Mathf.Max(Mathf.Max(distance1, distance2), distance3), distance4);
						canPlant[ (int)((i-baseSideOffset-6) * y + (j-sideDownOffset)) ] = distance1 < maxSlope;
					}
					

				} else if (i < baseSideOffset) { //mountains - setting terrain vertex heights for the actual mesh
					// Inner columns step by lineWidth / (lineSmoothFactor + 1). Example with an
					// unsmoothed offset of 5 and lineSmoothFactor 2: baseSideOffset is 13, column
					// 0 sits at z = -6 lineWidths and column 12 at -6 + 12 / 3 = -2, one step
					// before the track.
					myMeshVertices[i * arrayLength + j] = new Vector3(tempXDispl + j * intDist, UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()), tempZDispl/mountainWidthFactor + i * GUISettingss.lineWidth  * (1/(lineSmoothFactor+1.0f)));
				} else { //actual line - setting terrain vertex heights for the actual mesh
					// The three track columns land at z = -lineWidth, 0 and +lineWidth, since
					// origBaseOffset cancels out.
					myMeshVertices[i * arrayLength + j] = new Vector3(tempXDispl + j * intDist, UnityBuiltins.parseFloat((mountainData[j] as Array)[i].ToString()), tempZDispl/mountainWidthFactor + ((i - baseSideOffset)+origBaseOffset-1) *  GUISettingss.lineWidth);
				}
			}			
		}
		
		
		//generating triangles 
		int index = 0;
		
		// Two triangles per quad between neighbouring columns and rows, using the column-major
		// vertex index.
		for (int j = 0; j < arrayLength-1; j++) { 
			for (int i = 0; i < arrayWidth + 2 + 1 - 1; i++) {
				
				triangles[index++] = i * arrayLength + j;
				triangles[index++] = (i + 1) * arrayLength + j;
				triangles[index++] = i * arrayLength + j + 1;
				triangles[index++] = (i + 1) * arrayLength + j;
				triangles[index++] = (i + 1) * arrayLength + j + 1;
				triangles[index++] = i * arrayLength + j + 1;
				
			}
		}
		
		//generating UVs
		float arrUVx = 1.0f / (arrayLength-1);
		// UVs run from 0 to 1 along the track in u and across the columns in v.
		float arrUVy = 1.0f / (arrayWidth+2+1-1);

		for (int i = 0; i < arrayLength; i++) {
			for (int j = 0; j < arrayWidth + 2 + 1; j++) {
				uv[j * arrayLength + i] = new Vector2(i * arrUVx, j * arrUVy);
			}
		}

		mesh.vertices = myMeshVertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		
		// ModifyBlendmap later reads and replaces this material's _BlendMap texture.
		GetComponent<Renderer>().material = MeshMaterial;
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		GenerateFlat();
	}
	
	/// <summary>
	/// Samples the outer mountain cells on a coarse, jittered grid. At each valid sample it places
	/// a random decoration where canPlant allows and a roll passes, and a sand storm otherwise. One
	/// pyramid is added at the end.
	/// </summary>
	public virtual void GenerateDecorations() {
		Transform localTerrainTransform = transform;
		Transform terrainInstance = null;
		
		int decorationIndex = 0;

		//for generating tredds
		int plantChance = 5;
		int jitter = 10;
		
		int i = 0;
		int j = 0;
		
		int arrIndex = 0;
		
		float computedArrLength = arrayLength - (2*sideDownOffset);
		int x = 0;  
		int y = 0;  
		
		int offSetX = 6;
		int offSetY = 6;
		
		// Sample steps: about six samples along the track and about six across it; a narrow terrain
		// samples every column.
		int x2 = (arrayLength - (2*sideDownOffset))/offSetX;
		int y2 = Mathf.Max((arrayWidth-7-baseSideOffset)/offSetY, 1);
		
		int x2Index = 0;
		int yIndex = 0;
		
		// The row step x2 is nonzero only when the middle section has six or more rows; a step of
		// 0 would never advance this loop.
		for (i = sideDownOffset; i < arrayLength - sideDownOffset; i+=x2) {
			
			x2Index++;
			yIndex=0;
			
			for (j = (baseSideOffset+6); j < arrayWidth-1; j+=y2) { 
				
				yIndex++;
				
				decorationIndex = UnityEngine.Random.Range(0, decorations.Length);
				
				// Random jitter up to jitter rows, and odd columns are pushed forward by a
				// third of that to stagger the rows.
				x = i + UnityEngine.Random.Range ( (i-jitter) <= 0 ? 0 : -jitter ,  jitter ) +  ( j%2 != 0 ? jitter/3 : 0); 
				// Integer Random.Range excludes its maximum, so the column shifts by -1 or 0 and
				// the row jitter above spans -10 to 9, or 0 to 9 near the start; jitter / 3 is 3
				// in integer division.
				y = j + UnityEngine.Random.Range ( (j-1) <= 0 ? 0 : -1 , 1 );
				
				arrIndex = (int)((y-(baseSideOffset)-6) * computedArrLength + (x-sideDownOffset));
				// From the fifth sample across onward, the third to fifth passes along the track
				// place nothing.
				if (yIndex > 4 && x2Index>2 && x2Index<6)continue;
				
				// The else below belongs to the inner if, so a sample out of range spawns nothing.
				// A valid sample that is too steep or fails the roll becomes a storm; the roll
				// passes for 1 to 4 out of 1 to 9.
				if (arrIndex > 0 && arrIndex < canPlant.Length && x >= sideDownOffset && x < arrayLength - sideDownOffset)
				if( canPlant[ (int)((y-(baseSideOffset)-6) * computedArrLength + (x-sideDownOffset)) ] && UnityEngine.Random.Range(1, 10) < plantChance) { //it's mountain so we can plant...
					
					terrainInstance = Instantiate(decorations[decorationIndex]) as Transform;
					terrainInstance.parent = localTerrainTransform;
					terrainInstance.localPosition = myMeshVertices[y * arrayLength + x];
					terrainInstance.localScale = Vector3.one * UnityEngine.Random.Range(30f, 50f);
					terrainInstance.localRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0,360),0);
					plantsArr.Add(terrainInstance);
					
				} else { //otherwise place a sand storm
					
					terrainInstance = Instantiate(storm) as Transform;
					terrainInstance.parent = localTerrainTransform;
					// Storms float 10 units above the vertex and are tinted dark in night mode.
					terrainInstance.localPosition = myMeshVertices[y * arrayLength + x] + new Vector3(0, 10, 0);
					terrainInstance.localScale = Vector3.one * UnityEngine.Random.Range(100f, 200f);
					
					if (GUISettingss.nightMode)	terrainInstance.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.24f,0.24f,0.24f,0.16f));
					
					plantsArr.Add(terrainInstance);
				}
			}	
		}
		
		// The pyramid sits at a fixed local point, 50 units below pondHeight.
		if (GUISettingss.decorate) {
			
			terrainInstance = Instantiate(pyramid) as Transform;
			terrainInstance.parent = localTerrainTransform;
			terrainInstance.localPosition = new Vector3(0, pondHeight - 50, 4700);
			terrainInstance.localRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0,360),0);
			plantsArr.Add(terrainInstance);
		}
		

		// canPlant is dropped here, so another call needs a fresh GenerateMesh first.
		canPlant = null;
		terrainInstance = null;
		localTerrainTransform = null;
	}
	
	/// <summary>
	/// Lays one scaled box along each segment of track column baseSideOffset, skipping
	/// myColliderOffset rows at each end. Each segment midpoint is recorded in
	/// TerrainControl.trace, which is replaced on every call. The boxes sit in a ColliderContainer
	/// under this object's parent, which DeactivateTerrain destroys.
	/// </summary>
	public virtual void GenerateCollider() { 
		TerrainControl.trace = new List<Vector3>();
		Vector3 a;
		Vector3 b;
		Vector3 displ;
		float rotAngle;
		float length;
		
		myColliderObj = (new GameObject("ColliderContainer")).transform;
		myColliderObj.parent = transform.parent;
		myColliderObj.position = Vector3.zero;
		
		for (int i = myColliderOffset - 1; i < arrayLength - myColliderOffset + 1; i++) { 

			a = myMeshVertices[baseSideOffset * arrayLength + i];
			b = myMeshVertices[baseSideOffset * arrayLength + i + 1];
			
			displ = b - a; 
			length = displ.magnitude;
			// Both vertices share a z, so length is the true segment length. Setting z to 200
			// moves the midpoint below 100 units along z from the track edge.
			displ.z = 200;
			// Tilt about z from the segment: a rise of 10 over 10 along x gives 45 degrees and a
			// box length of about 14.14.
			rotAngle = Mathf.Rad2Deg*(Mathf.Atan2(displ.y, displ.x));

			displ = a + displ * 0.5f;
			
			TerrainControl.trace.Add(displ);
			
			intCubeCol = Instantiate(cubeCol, displ, Quaternion.Euler(0, 0, rotAngle));
			// Pushes the box 12.5 units along its own tilted up axis, below the midpoint already
			// stored in trace.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up* 12.5f;
			
			intCubeCol.transform.parent = myColliderObj.transform;
			Vector3 cubeScale = intCubeCol.transform.localScale;
			cubeScale.x = length;
			intCubeCol.transform.localScale = cubeScale;
			
			(intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = physMaterial;
		}
	}
	
	/// <summary>
	/// Paints a map of 3 by 6 pixels per grid cell whose blue channel falls as the height
	/// difference to the previous row or column grows, then adds noise. It writes that blue into a
	/// copy of the material's _BlendMap and keeps the copy's other channels. It replaces fractal
	/// with its own parameters.
	/// </summary>
	public virtual void ModifyBlendmap() {
		//------ PERLIN NOISE ----------
		blendTexture = new Texture2D(arrayLength*3, (arrayWidth+2)*6);
		
		float rLac = 6.28f;
		float rH = 0.58f;
		float rOct = 8.319f;
		
		float rOff =  1.04f;
		
		float rScaleX = 0.09f;
		
		//for perlin blendmapping...
		perlin = new Perlin();
		fractal = new FractalNoise(rH, rLac, rOct, perlin);
		
		//----- PERLIN NOISE--------------
		
		float yDistance = 0;
		float xDistance = 0;
		
		int x = 0;
		int y = 0;
		
		int pixelX = 0;
		int pixelY = 0;
		
		int pixelXOffset = 3;
		int mapX = 6;
		
		Color colorOfPixel = new Color(1,1,1,1); //without brightness
		
		for (int arrayY = 0; arrayY < arrayLength; arrayY++) {
			
			pixelY = 0;
			
			//for side
			for (int arrayX = 0; arrayX < arrayWidth + 2; arrayX++) {
				
				// The first row and column have no neighbour, so a fixed difference of 20 is used;
				// both 0.1 * 20 and 0.05 * 20 are at least 1, which drives blue to 0 before noise.
				if (arrayY < 1) yDistance = 20; 
				else yDistance = UnityBuiltins.parseFloat(((mountainData[arrayY] as Array)[arrayX]).ToString()) - UnityBuiltins.parseFloat(((mountainData[arrayY - 1] as Array)[arrayX]).ToString());
				
				if (arrayX < 1) xDistance = 20; 
				else xDistance = UnityBuiltins.parseFloat(((mountainData[arrayY] as Array)[arrayX]).ToString()) - UnityBuiltins.parseFloat(((mountainData[arrayY] as Array)[arrayX - 1]).ToString());
				
				x = pixelX;
				
				for (; x < pixelX + pixelXOffset; x++) {
					y = pixelY;
					
					for (; y < pixelY + mapX; y++) {
						
						// Time.deltaTime is the same throughout the call, so it shifts the noise
						// uniformly rather than animating it.
						float intTotalTime = Time.deltaTime;
						
						//reverting to values
						float intDeltaX = Mathf.Max(0.05f * Mathf.Abs(xDistance), 0.1f * Mathf.Abs(yDistance));
						colorOfPixel.b = 1.0f - intDeltaX;
						// The negated test also turns NaN into 0.
						if (!(colorOfPixel.b >= 0)) colorOfPixel.b = 0;
						
						colorOfPixel.b += fractal.HybridMultifractal(x * rScaleX + intTotalTime*0.6f , y * rScaleX + intTotalTime*0.6f, rOff) * 0.1f ;
						
						//update pixels:
						colorOfPixel = new Color(1, 1, colorOfPixel.b, 1);
						blendTexture.SetPixel(x, y, colorOfPixel);
					}
				}
				
				pixelY += mapX;
			}
			
			pixelX += pixelXOffset;
			pixelY = 0; 
		}
		
		blendTexture.Apply();
		
		//Apply blending:
		
		Texture2D blendMap = Instantiate(GetComponent<Renderer>().material.GetTexture("_BlendMap")) as Texture2D;
		// The noise texture is passed to TextureScaler.scale with the copy's size and is then read
		// pixel by pixel over that size.
		TextureScaler.scale(blendTexture, blendMap.width, blendMap.height, FilterMode.Bilinear);
		
		for (x = 0; x < blendMap.width; x++) {
			for (y = 0; y < blendMap.height; y++) {
				
				Color currentBlendPixelColor = blendTexture.GetPixel(x, y);
				colorOfPixel = blendMap.GetPixel(x, y);
				colorOfPixel.b = currentBlendPixelColor.b;
				
				blendMap.SetPixel(x,y, colorOfPixel);
			}
		}
		
		blendMap.Apply();
		// Kept so the next ActivateTerrain can destroy it.
		blendedMap = blendMap;
		
		GetComponent<Renderer>().material.SetTexture("_BlendMap", blendMap);
	}
	
	/// <summary>
	/// Builds a _TrackMap texture of 10 by 20 pixels per grid cell, white and opaque except in
	/// columns baseSideOffset and baseSideOffset + 1, which get alpha 0.
	/// </summary>
	public virtual void CreateTrackmap() {
		trackTexture = new Texture2D(arrayLength*10, (arrayWidth+2)*20);
		
		//for trackmap
		float blendStrength = 0;
		int arrayCounterX = 0;  
		int arrayCounterY = 0;  
		int tempx = 0;  
		int tempy = 0;
		
		int localBlendOffsetX = 0;  
		int localBlendOffsetY = 0;  
		
		for (arrayCounterY = 0; arrayCounterY < arrayLength; arrayCounterY++) {
			for (arrayCounterX = 0; arrayCounterX < arrayWidth + 2; arrayCounterX++) {
				
				blendStrength = 1;
				if (arrayCounterX == baseSideOffset || arrayCounterX == baseSideOffset+1) blendStrength = 0;

				for (tempx = localBlendOffsetX; tempx < localBlendOffsetX + 10; tempx++) {
					for (tempy = localBlendOffsetY; tempy < localBlendOffsetY + 20; tempy++) {
						
						trackTexture.SetPixel(tempx, tempy, new Color(1, 1, 1, blendStrength));
					}
				}

				localBlendOffsetY += 20;
			}
			
			localBlendOffsetX += 10;
			localBlendOffsetY = 0;
		}
		
		trackTexture.Apply();
		
		GetComponent<Renderer>().material.SetTexture("_TrackMap", trackTexture);
	}
	
	/// <summary>
	/// Builds a child FlatInside mesh, a vertical strip hanging from the track's inner edge at z =
	/// -lineWidth down to y = -3000. It is drawn with insideMaterial and no shadows and needs
	/// myMeshVertices, so GenerateMesh calls it last.
	/// </summary>
	public virtual void GenerateFlat() {
		//for custom mesh on the terrain surface
		
		collider2 = new GameObject();
		
		collider2.name = "FlatInside";
		collider2.transform.parent = transform;
		collider2.transform.localPosition = Vector3.zero;
		Mesh mesh = new Mesh();
		
		Vector3[] vertices = new Vector3[arrayLength * 2];
		int[] triangles = new int[(arrayLength-1) * 1 * 6];
		Vector2[] uv = new Vector2[arrayLength * 2];
		
		int triangleIndex = 0;
		int i = 0;
		
		//===========VERTICES And TRIANGLES 
		for (i = 0; i < arrayLength; i++) { 
			for (int j = 0; j < 2; j++) {
				if (j == 0) {
					// Column 0 of each row supplies x, and z comes from the track edge, so the
					// bottom edge lies straight below the top.
					vertices[i] = myMeshVertices[i];
					vertices[i].z = myMeshVertices[baseSideOffset* arrayLength + i].z;
					vertices[i].y = -3000;
				}
				else vertices[arrayLength+i] = myMeshVertices[baseSideOffset* arrayLength + i];
			}			
		}
		
		
		//generating triangles 
		triangleIndex = 0;
		int localTriangleOffsetX = 0;
		
		for (i = 0; i < arrayLength-1; i++) {
			// A single strip, so this inner loop runs once.
			for (localTriangleOffsetX = 0; localTriangleOffsetX < 1; localTriangleOffsetX++) {
				
				triangles[triangleIndex++] = localTriangleOffsetX * arrayLength + i;
				triangles[triangleIndex++] = (localTriangleOffsetX + 1) * arrayLength + i;
				triangles[triangleIndex++] = localTriangleOffsetX * arrayLength + i + 1;
				
				triangles[triangleIndex++] = (localTriangleOffsetX + 1) * arrayLength + i;
				triangles[triangleIndex++] = (localTriangleOffsetX + 1) * arrayLength + i + 1;
				triangles[triangleIndex++] = localTriangleOffsetX * arrayLength + i + 1;
			}
		}
		
		//given UV here
		float arrUVx = 1.0f / (arrayLength-1);
		float arrUVy = 1;
		
		for (i = 0; i < arrayLength; i++) {
			for (int j = 0; j < 2; j++) {
				uv[j * arrayLength + i] = new Vector2(i * arrUVx, j * arrUVy);
			}
		}
		
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		
		MeshFilter terMesh = (collider2.AddComponent(typeof(MeshFilter)) as MeshFilter);
		terMesh.mesh = mesh;
		
		MeshRenderer meshRenderer = (collider2.AddComponent(typeof(MeshRenderer)) as MeshRenderer);
		meshRenderer.material = insideMaterial;
		
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
	}
}
