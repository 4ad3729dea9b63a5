/*
 * Builds a wooden track from the smoothed points in GUISettingss.currentTrackPoints:
 * ActivateTerrain turns the points into a table of five heights per sample, then builds from it
 * the rail mesh, two end caps, a chain of box colliders and stacked support pillars with ramps.
 * The table (mountainData), its length (arrayLength) and the vertex array (MeshVertices) are
 * shared fields, so Create2DArray, PrepareTrack and GenerateMesh must run in that order before
 * GenerateCollider and AddTrackPillars read them. DeactivateTerrain clears the meshes, destroys
 * objects tagged TerrainObject and the collider container, and restores sideOffset so the next
 * activation starts from the same padding. MergeMeshes folds the pieces under the Supports object
 * into one mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WoodTrack : MonoBehaviour 
{
	/// <summary>
	/// cubeCol is cloned once per track segment as a collider, cubeElement and cubeFullElement are
	/// pillar blocks, and rampElement is the sloped top of each pillar. endings is an existing
	/// object whose MeshFilter receives the two end caps.
	/// </summary>
	public GameObject  cubeCol, cubeElement, rampElement, cubeFullElement, endings;
    /// <summary>
    /// trackHeightOffset is added to the height used to count pillar floors in AddTrackPillars.
    /// </summary>
    public float trackHeightOffset, minRampHeight;
    /// <summary>
    /// AddTrackPillars multiplies raw point indices by lineSmoothFactor + 1 to find their rows in
    /// mountainData. sideOffset is the number of flat padding samples at each end, and
    /// Create2DArray enlarges it in place.
    /// </summary>
    public int lineSmoothFactor, sideOffset;
    public Material MeshMaterial;
    public PhysicMaterial physMaterial;
    public Transform[] clouds;
    public Transform zeppelin;

    private GameObject intCubeCol;
    private Vector3[] innerArray;           // internal points that will be smoothed
    private bool isActive;                  // is terrain already generated?
    /// <summary>
    /// Extra trailing samples that make arrayLength one more than a multiple of four.
    /// </summary>
    private int arrayOffset;              	// supports array offset
    private GameObject tempElement;
    private int numOfFloors;
    /// <summary>
    /// origSideOffset keeps sideOffset as it was before Create2DArray grew it.
    /// </summary>
    private float rampOffset, origSideOffset;
    /// <summary>
    /// One row per sample, each a five-entry untyped array of floats. Entries 1 and 2 are the
    /// rail's top edge (front and back); entries 0, 3 and 4 are the lower edges filled by
    /// PrepareTrack.
    /// </summary>
    private UnityScript.Lang.Array mountainData;
    private int arrayLength, arrayWidth;
    private GameObject supports;
    /// <summary>
    /// Container for the collider cubes. It is created by GenerateCollider and destroyed by
    /// DeactivateTerrain.
    /// </summary>
    private Transform myColliderObj;
    /// <summary>
    /// Set after the first pillar block, so the Supports renderer takes a material only once.
    /// </summary>
    private bool isMaterialAssigned;
    /// <summary>
    /// Kept as a field because GenerateCollider reads the top-front row of vertices after
    /// GenerateMesh has filled them.
    /// </summary>
    private Vector3[] MeshVertices;
    /// <summary>
    /// True once Create2DArray has enlarged sideOffset; DeactivateTerrain then restores it.
    /// </summary>
    private bool hasChanged;
    
    
    public virtual void Start()
    {
        // Saved before Create2DArray enlarges sideOffset. AddTrackPillars works in raw point units
        // and uses this saved value.
        origSideOffset = sideOffset;
        // GenerateMesh and DeactivateTerrain fetch these components with casts, so they are added
        // here if missing.
        if (!(MeshFilter)GetComponent(typeof(MeshFilter)))
            gameObject.AddComponent(typeof(MeshFilter));
        if (!(MeshRenderer)GetComponent(typeof(MeshRenderer)))
            gameObject.AddComponent<MeshRenderer>();
        // The Supports child sits at the track's local origin with its own filter and renderer.
        // Pillar pieces are parented to it, and MergeMeshes writes the combined mesh into it.
        supports = new GameObject("Supports");
        supports.transform.parent = transform;
        supports.transform.localPosition = Vector3.zero;
        supports.AddComponent(typeof(MeshFilter));
        supports.AddComponent<MeshRenderer>();
    }

    public virtual void ActivateTerrain()
    {
        isActive = true;
        // Order matters: PrepareTrack fills the columns that Create2DArray left at zero,
        // GenerateMesh reads mountainData and innerArray and also builds the colliders, and
        // AddTrackPillars reads mountainData.
        Create2DArray();
        PrepareTrack();
        GenerateMesh();
        if (GUISettingss.decorate && Application.loadedLevelName == "Game")
            GenerateDecorations();
        AddTrackPillars();
        // The smoothed points are dropped after use; the next activation rebuilds them.
        innerArray = null;
    }

    public virtual void DeactivateTerrain()
    {
        isActive = false;
        // Undoes the growth from Create2DArray. Without it, each cycle would grow sideOffset
        // again: with lineSmoothFactor 2 it would go 3, then 7, then 19.
        if (hasChanged)
            sideOffset = (int)origSideOffset;
        hasChanged = false;
        //reset the mesh
        ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.Clear();
        ((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh.Clear();
        ((MeshFilter)endings.GetComponent(typeof(MeshFilter))).mesh.Clear();
        // destroy all terrain objects
        GameObject[] terrainObjects = GameObject.FindGameObjectsWithTag("TerrainObject");
        for (var i = 0; i < terrainObjects.Length; i++)
        {
            Destroy(terrainObjects[i]);
        }
        // The container exists only after GenerateCollider has run, hence the null check.
        if (myColliderObj != null)
            Destroy(myColliderObj.gameObject);
    }

    public virtual void Create2DArray()
    {
        UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
        
        // Scales the padding to the smoothed sample count: each of the sideOffset - 1 gaps gains
        // lineSmoothFactor samples. For example, sideOffset 3 and lineSmoothFactor 2 give 3 + 2 *
        // 2 = 7.
        sideOffset += (sideOffset - 1) * lineSmoothFactor;
        hasChanged = true;

        innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);

        // set array length
        arrayLength = innerArray.Length + sideOffset * 2;

        // add points to avoid floor/cieling overrun
        arrayOffset = arrayLength % 4;
        // Pads arrayLength up to a multiple of four, then adds one more, so arrayLength - 1 is
        // always divisible by four. A length of 64 gives arrayOffset 0 + 1 and a final length of
        // 65. A length of 63 gives 63 % 4 = 3, so arrayOffset becomes 1 + 1 = 2 and the length
        // again becomes 65.
        if (arrayOffset > 0)
            arrayOffset = 4 - arrayOffset;
        arrayLength += arrayOffset += 1;

        // Five entries per row, one for each lengthwise edge of the rail's closed cross-section.
        arrayWidth = 5;
        // add Y offset to begin and of the track
        for (var i = 0; i < arrayLength; i++)
        {
            arr[i] = new UnityScript.Lang.Array();
            for (var j = 0; j < arrayWidth; j++)
            {
                // floor and cieling point left
                (arr[i] as UnityScript.Lang.Array)[j] = 0f;
                // Leading padding rows copy the first point's height into all five columns. The
                // trailing region starts sideOffset + arrayOffset + 1 rows before the end and
                // copies the last point's height. Middle row i sets only columns 1 and 2, from
                // smoothed point i - sideOffset, and leaves 0, 3 and 4 at zero. The last point
                // itself lands in the first trailing row.
                if (i < sideOffset)
                    (arr[i] as UnityScript.Lang.Array)[j] = innerArray[0].y;
                // floor and cieling point right
                else if (i >= arrayLength - sideOffset - arrayOffset - 1)
                    (arr[i] as UnityScript.Lang.Array)[j] = innerArray[innerArray.Length - 1].y;
                // rider
                else if (j == 1 || j == 2)
                    if (i >= sideOffset)
                        (arr[i] as UnityScript.Lang.Array)[j] = innerArray[i - sideOffset].y;
            }
        }
        // Stored for PrepareTrack and the mesh, collider and pillar builders.
        mountainData = arr;
    }

    public virtual void PrepareTrack()
    {
        // Columns 0 and 4 become 20 below column 1, and column 3 becomes 20 below column 2. Values
        // go through ToString and parseFloat because the rows hold untyped entries.
        for (var i = 0; i < arrayLength; i++)
        {
            (mountainData[i] as UnityScript.Lang.Array)[0] = UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[1]).ToString()) - 20;
            (mountainData[i] as UnityScript.Lang.Array)[4] = (mountainData[i] as UnityScript.Lang.Array)[0];
            (mountainData[i] as UnityScript.Lang.Array)[3] = UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[2]).ToString()) - 20;
        }
    }

    public virtual void GenerateMesh()
    {
        Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;

        // The vertex for edge i of sample j sits at i * arrayLength + j, so each edge forms one
        // contiguous run along the track.
        MeshVertices = new Vector3[arrayLength * arrayWidth];
        
        // One quad for each pair of neighbouring samples and neighbouring edges, with two
        // triangles per quad.
        int[] MeshTriangles = new int[(arrayLength - 1) * (arrayWidth - 1) * 3 * 2];
        int[] supTriangles = new int[(arrayLength - 1) * (arrayWidth - 1) * 3];
        Vector2[] meshUVs = new Vector2[arrayLength * arrayWidth];

        // Spacing comes from the first two smoothed points. startPoint steps back sideOffset
        // spacings, so sample sideOffset lands exactly on innerArray[0].x.
        float xOffset = innerArray[1].x - innerArray[0].x;
        float startPoint = innerArray[0].x - xOffset * sideOffset;
        // The front face lies at z = -lineWidth and the back face at +lineWidth (thickness + 2 *
        // lineWidth). Edges 0, 1 and 4 use the front; edges 2 and 3 use the back.
        float thickness = GUISettingss.lineWidth * -1;

        // create verts
        for (var j = 0; j < arrayLength; j++)
        {
            for (var i = 0; i < arrayWidth; i++)
            {
                // The first and last samples, and edges 1 and 2 everywhere, take heights straight
                // from mountainData. The inner test then puts edge 1 at the front and edge 2 at
                // the back.
                if (j == 0 || j == arrayLength - 1)
                    if (i < 2 || i == 4)
                        MeshVertices[i * arrayLength + j] = new Vector3(startPoint + j * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[i]).ToString()), thickness);
                    else
                        MeshVertices[i * arrayLength + j] = new Vector3(startPoint + j * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[i]).ToString()), thickness + GUISettingss.lineWidth * 2);
                else if (i == 1 || i == 2)
                    if (i < 2 || i == 4)
                        MeshVertices[i * arrayLength + j] = new Vector3(startPoint + j * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[i]).ToString()), thickness);
                    else
                        MeshVertices[i * arrayLength + j] = new Vector3(startPoint + j * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[i]).ToString()), thickness + GUISettingss.lineWidth * 2);
				else
				{
					// For lower edges of inner samples, the PrepareTrack heights are not used.
					// Instead the vertex is pushed 20 units from the rail along the normal of the
					// chord from the previous sample to the next. With a=(0,10) and c=(2,10) the
					// normal is (0,-1), so the vertex lands 20 below b. With c=(2,12) the normal
					// is (1,-1)/√2.
					var a = new Vector2(startPoint + (j - 1) * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j - 1] as UnityScript.Lang.Array)[1]).ToString()));
					var b = new Vector2(startPoint + j * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[1]).ToString()));
					var c = new Vector2(startPoint + (j + 1) * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[j+1] as UnityScript.Lang.Array)[1]).ToString()));
					var normalDir = new Vector2(c.y - a.y, -(c.x-a.x)).normalized;
					var extDir = b + normalDir * 20;

					if (i < 2 || i == 4)
						MeshVertices[i * arrayLength + j] = new Vector3(extDir.x, extDir.y, thickness);
					else
						MeshVertices[i * arrayLength + j] = new Vector3(extDir.x, extDir.y, thickness + GUISettingss.lineWidth * 2);
				}
			}
        }

        // create triangles
        int count = 0;
        // Each quad joins edges i and i+1 at samples j and j+1. Edge 4 repeats edge 0's positions,
        // so the loop closes with its own UVs.
        for (var j = 0; j < arrayLength - 1; j++)
        {
            for (var i = 0; i < arrayWidth - 1; i++)
            {
                MeshTriangles[count++] = i * arrayLength + j;
                MeshTriangles[count++] = (i + 1) * arrayLength + j;
                MeshTriangles[count++] = i * arrayLength + j + 1;

                MeshTriangles[count++] = (i + 1) * arrayLength + j;
                MeshTriangles[count++] = (i + 1) * arrayLength + j + 1;
                MeshTriangles[count++] = i * arrayLength + j + 1;
            }
        }

        // create UVs
        float xDist = 1 / (float)(arrayLength - 1);
        float yDist = 1 / (float)(arrayWidth - 1);

        // u runs from 0 to 1 along the track, and v is a fixed value per edge. Edge 0 has v 0 and
        // edge 4 has v 1, which is why the closing edge needs a separate vertex row.
        for (var j = 0; j < arrayLength; j++)
            for (var i = 0; i < arrayWidth; i++)
            {
                float yCoord = 0;
                if (i == 1)
                    yCoord = 0.056640625f;
                if (i == 2)
                    yCoord = 0.5f;
                if (i == 3)
                    yCoord = 0.5566406f;
                if (i == 4)
                    yCoord = 1;
                meshUVs[i * arrayLength + j] = new Vector2(j * xDist, yCoord);
            }

        mesh.vertices = MeshVertices;
        mesh.triangles = MeshTriangles;
        GetComponent<Renderer>().material = MeshMaterial;
        mesh.uv = meshUVs;
        
        // Normals and UVs must already be on the mesh here, because RecalculateTangents reads
        // mesh.normals and mesh.uv.
        NormalSolver.RecalculateNormals(mesh, 60);
        RecalculateTangents(mesh);
        mesh.RecalculateBounds();

		// Runs after the vertices are built, since GenerateCollider reads MeshVertices.
		GenerateCollider();

        // create endings!
        Mesh endingsMesh = ((MeshFilter)endings.GetComponent(typeof(MeshFilter))).mesh;

        // Two quads: vertices 0-3 close the first sample and 4-7 close the last, using edges 0-3
        // of those rows. Edges 0-1 take the front z and edges 2-3 the back z.
        Vector3[] endingsVertices = new Vector3[8];
        int[] endingsTriangles = new int[8 + 4];
        Vector2[] endingsUVs = new Vector2[8];

        for (var i = 0; i < 4; i++)
            if (i < 2)
            {
                endingsVertices[i] = new Vector3(startPoint, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[0] as UnityScript.Lang.Array)[i]).ToString()), thickness);
                endingsVertices[i + 4] = new Vector3(startPoint + (arrayLength - 1) * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[arrayLength - 1] as UnityScript.Lang.Array)[i]).ToString()), thickness);
            } else
            {
                endingsVertices[i] = new Vector3(startPoint, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[0] as UnityScript.Lang.Array)[i]).ToString()), thickness + GUISettingss.lineWidth * 2);
                endingsVertices[i + 4] = new Vector3(startPoint + (arrayLength - 1) * xOffset, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[arrayLength - 1] as UnityScript.Lang.Array)[i]).ToString()), thickness + GUISettingss.lineWidth * 2);
            }

        int iu = 0;
        // The start cap is wound 2,1,0 / 0,3,2, and the end cap runs in the opposite order 4,5,6 /
        // 6,7,4, so the two caps face away from each other.
        endingsTriangles[iu++] = 2;
        endingsTriangles[iu++] = 1;
        endingsTriangles[iu++] = 0;
        endingsTriangles[iu++] = 0;
        endingsTriangles[iu++] = 3;
        endingsTriangles[iu++] = 2;

        endingsTriangles[iu++] = 4;
        endingsTriangles[iu++] = 5;
        endingsTriangles[iu++] = 6;
        endingsTriangles[iu++] = 6;
        endingsTriangles[iu++] = 7;
        endingsTriangles[iu++] = 4;

        // Both caps map to the same small texture patch, u 0 to 0.05 and v 0 to 0.25.
        endingsUVs[0] = new Vector2(0, 0);
        endingsUVs[1] = new Vector2(0, 0.25f);
        endingsUVs[2] = new Vector2(0.05f, 0.25f);
        endingsUVs[3] = new Vector2(0.05f, 0);

        endingsUVs[4] = new Vector2(0, 0);
        endingsUVs[5] = new Vector2(0, 0.25f);
        endingsUVs[6] = new Vector2(0.05f, 0.25f);
        endingsUVs[7] = new Vector2(0.05f, 0);


        endingsMesh.vertices = endingsVertices;
        endingsMesh.triangles = endingsTriangles;
        endings.GetComponent<Renderer>().material = MeshMaterial;
        endingsMesh.uv = endingsUVs;
        // The caps use Unity's own RecalculateNormals rather than NormalSolver.
        endingsMesh.RecalculateNormals();
        RecalculateTangents(endingsMesh);
        endingsMesh.RecalculateBounds();
    }

    public virtual void GenerateDecorations()
    {
        // The setting is checked again here, so callers other than ActivateTerrain also respect
        // it.
        if (GUISettingss.decorate)
        {
            Transform zeppelinCopy = Instantiate(zeppelin);
            // These are integer Random.Range calls, so the upper bound is excluded; x falls
            // between -4000 and 3999.
            zeppelinCopy.localPosition = new Vector3(Random.Range(-4000, 4000), Random.Range(1000, 3000), Random.Range(4000, 6000));
        }
    }

    public virtual void GenerateCollider()
    {
        // A new list, also published as TerrainControl.trace, receives one midpoint per track
        // segment.
        List<Vector3> trace = TerrainControl.trace = new List<Vector3>();

        Vector3 A = new Vector3();
        Vector3 B = new Vector3();
        Vector3 C = new Vector3();
        float rotation = 0;
        float length = 0;
        // A new container is placed under the track's parent at world origin on each call.
        myColliderObj = new GameObject("ColliderContainer").transform;
        myColliderObj.parent = transform.parent;
        myColliderObj.position = Vector3.zero;


        for (int i = 0; i < arrayLength - 1; i++)
        {
            // Segments follow edge 1 (top front). Length and angle come from the xy difference,
            // since z is the same along that edge. z is then set to 200, so the midpoint A + C/2
            // sits at A.z + 100. For example, A=(0,0) and B=(3,4) give length 5, rotation ≈53.13°
            // and midpoint xy (1.5,2).
            A = MeshVertices[(1) * arrayLength + i];
            B = MeshVertices[(1) * arrayLength + i + 1];

            C = B - A;

            length = C.magnitude;
            C.z = 200;

            rotation = 180 / Mathf.PI * Mathf.Atan2(C.y, C.x);

            C = A + C * .5f;

            trace.Add(C);
            intCubeCol = (GameObject)Instantiate(cubeCol, C, Quaternion.Euler(0, 0, rotation));
            // The box is moved 12.5 down along its rotated up, which is perpendicular to the
            // segment. Its x scale is then set to the segment length so consecutive boxes meet.
            intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up * 12.5f;
            intCubeCol.transform.parent = myColliderObj;
            Vector3 scale = intCubeCol.transform.localScale;
            scale.x = length;
            intCubeCol.transform.localScale = scale;
            (intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = physMaterial;
        }
    }

    // method that adds pillars to the track
    public virtual void AddTrackPillars()
    {
        // Variables that change by lineWidth
        int raysLength = 20;

        // Pillars are placed in raw point units, using the spacing of the unsmoothed points.
        float xDistance = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;

        float startPoint = GUISettingss.currentTrackPoints[0].x - 380;
        // points counts raw points plus the original padding. divider maps raw index k to
        // mountainData row k * divider.
        int points = (int)(GUISettingss.currentTrackPoints.Length + origSideOffset * 2);
        int divider = lineSmoothFactor + 1;

        int count = 0;

        // for step 4 pixels through the track create a pillar
        for (var i = 2; i < points - 2; i += 4)
        {
            // Lowest top-edge height over raw points i-2 through i+2. Pillar i sits at startPoint
            // + i * xDistance.
            float minHeight = Mathf.Min(UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i - 2) * divider] as UnityScript.Lang.Array)[1]).ToString()),
                                        UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i - 1) * divider] as UnityScript.Lang.Array)[1]).ToString()),
                                        UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i) * divider] as UnityScript.Lang.Array)[1]).ToString()),
                                        UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i + 1) * divider] as UnityScript.Lang.Array)[1]).ToString()),
                                        UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i + 2) * divider] as UnityScript.Lang.Array)[1]).ToString()));

            // For example, minHeight 100, maxLineHeight 300, trackHeightOffset 0 and blockSize 80
            // give 400 / 80 = 5 floors. The cast truncates, and a zero or negative result adds no
            // blocks.
            numOfFloors = (int)((minHeight + GUISettingss.maxLineHeight + trackHeightOffset) / GUISettingss.blockSize);

            for (var j = 0; j < numOfFloors; j++)
            {
                count++;
                // Blocks stack downward from 20 below the rail in blockSize steps. The first
                // pillar, and pillars with i > points - 6, use the full block.
                if (i == 2 || i > points - 6)
                    tempElement = (GameObject)Instantiate(cubeFullElement, new Vector3(startPoint + i * xDistance, minHeight - raysLength - GUISettingss.blockSize * j, 0), Quaternion.identity);
                else
                    tempElement = (GameObject)Instantiate(cubeElement, new Vector3(startPoint + i * xDistance, minHeight - raysLength - GUISettingss.blockSize * j, 0), Quaternion.identity);
                tempElement.transform.localScale = new Vector3(160, 160, 160);
                tempElement.transform.parent = supports.transform;
                // The Supports renderer copies the material of the first block's Cube child, once,
                // for use by the merged mesh.
                if (!isMaterialAssigned)
                {
                    supports.GetComponent<Renderer>().material = tempElement.transform.Find("Cube").GetComponent<Renderer>().material;
                    isMaterialAssigned = true;
                }
            }
            count++;
            // Next, we add Ramp element that and part of the Terrain
            var xRay = 0.9f * (UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i + 2) * divider] as UnityScript.Lang.Array)[1]).ToString()) - UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i - 2) * divider] as UnityScript.Lang.Array)[1]).ToString()));

            // xRay is 0.9 times the height change across the five points. The ramp is raised by
            // blockSize * |xRay| / 160 and its y scale is |xRay|: heights 100 and 140 with
            // blockSize 80 give xRay 36 and a raise of 18. On a flat or falling stretch the ramp
            // is turned 180° around y.
            tempElement = (GameObject)Instantiate(rampElement, new Vector3(startPoint + i * xDistance, minHeight - raysLength + GUISettingss.blockSize * Mathf.Abs(xRay) / 160, 0), Quaternion.identity);
            tempElement.transform.parent = supports.transform;
            if (!(xRay > 0))
            {
                Vector3 angles = tempElement.transform.eulerAngles;
                angles.y = 180;
                tempElement.transform.eulerAngles = angles;
            }

            tempElement.transform.localScale = new Vector3(160, Mathf.Abs(xRay), 160);
        }
    }

    // Merge Track pillars
    public virtual void MergeMeshes()
    {
        int n = 0;
        // Gathers the filters on Supports and all its children, including Supports' own filter.
        // Each becomes a CombineInstance in world space.
        Component[] filters = supports.gameObject.GetComponentsInChildren(typeof(MeshFilter));
        UnityScript.Lang.Array combine = new UnityScript.Lang.Array();
        CombineInstance instance = new CombineInstance();
        foreach (var f in filters)
        {
            n++;
            instance = new CombineInstance();
            instance.mesh = (f as MeshFilter).sharedMesh;
            instance.transform = (f as MeshFilter).transform.localToWorldMatrix;
            combine.Push(instance);
            // Only the first 391 filters counted have their renderers hidden; any later ones stay
            // drawn alongside the merged mesh.
            if (n < 392)
                (f as MeshFilter).GetComponent<Renderer>().enabled = false;
        }
        CombineInstance[] combined = (CombineInstance[])combine.ToBuiltin(typeof(CombineInstance));
        ((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
        ((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combined);
        // Switched back on because Supports' own filter is among those gathered, so its renderer
        // may have been hidden in the loop.
        supports.GetComponent<Renderer>().enabled = true;
    }

    /** Recomputes the tangents of the mesh.
     * Based on the Lengyel's Method described at http://web.archive.org/web/20090429232855/http://www.terathon.com/code/tangent.html
     */
    public virtual void RecalculateTangents(Mesh theMesh)
    {
        // Sums each triangle's texture-space directions onto its vertices, then orthogonalizes
        // them against the normals. The mesh must already have normals and UVs.
        int vertexCount = theMesh.vertexCount;

        Vector3[] vertexBuffer = theMesh.vertices;
        Vector3[] normalBuffer = theMesh.normals;
        Vector2[] uvBuffer = theMesh.uv;
        int[] indices = theMesh.triangles;
        int idx1, idx2, idx3;
        int mesh_face_count = indices.Length / 3;
        Vector4[] local_tangents = new Vector4[vertexCount];
        Vector3[] tan_1_Buffer = new Vector3[vertexCount];  // texture-space S-direction ("right side" direction of texture)
        Vector3[] tan_2_Buffer = new Vector3[vertexCount];  // texture-space T-direction ("top side" direction of texture)
        int index = 0;

        for (var currentTriangle = 0; currentTriangle < mesh_face_count; currentTriangle++)
        {
            //vertex index
            idx1 = indices[index];
            idx2 = indices[index + 1];
            idx3 = indices[index + 2];

            Vector3 P = vertexBuffer[idx1];
            Vector3 Q = vertexBuffer[idx2];
            Vector3 R = vertexBuffer[idx3];

            Vector2 tuv0 = uvBuffer[idx1];
            Vector2 tuv1 = uvBuffer[idx2];
            Vector2 tuv2 = uvBuffer[idx3];

            float x1 = Q.x - P.x;
            float x2 = R.x - P.x;
            float y1 = Q.y - P.y;
            float y2 = R.y - P.y;
            float z1 = Q.z - P.z;
            float z2 = R.z - P.z;

            float s1 = tuv1.x - tuv0.x;
            float s2 = tuv2.x - tuv0.x;
            float t1 = tuv1.y - tuv0.y;
            float t2 = tuv2.y - tuv0.y;

            // pre is the inverse of the triangle's UV determinant. tan_1 and tan_2 are the
            // object-space directions in which u and v grow across the triangle.
            float pre = 1.0f / (s1 * t2 - s2 * t1);

            Vector3 tan_1_direction = new Vector3((t2 * x1 - t1 * x2) * pre, (t2 * y1 - t1 * y2) * pre, (t2 * z1 - t1 * z2) * pre);
            Vector3 tan_2_direction = new Vector3((s1 * x2 - s2 * x1) * pre, (s1 * y2 - s2 * y1) * pre, (s1 * z2 - s2 * z1) * pre);

            // Every triangle adds to all three of its vertices, so a shared vertex combines its
            // neighbours' directions before normalization.
            tan_1_Buffer[idx1] += tan_1_direction;
            tan_1_Buffer[idx2] += tan_1_direction;
            tan_1_Buffer[idx3] += tan_1_direction;
            tan_2_Buffer[idx1] += tan_2_direction;
            tan_2_Buffer[idx2] += tan_2_direction;
            tan_2_Buffer[idx3] += tan_2_direction;

            index += 3;     // triangle done, move to the next one
        }


        for (var i = 0; i < vertexCount; i++)
        {
            Vector3 normal = normalBuffer[i];
            Vector3 tangent = tan_1_Buffer[i];

            // Gram-Schmidt orthogonalize
            Vector3.OrthoNormalize(ref normal, ref tangent);

            // store the tangent
            local_tangents[i].x = tangent.x;
            local_tangents[i].y = tangent.y;
            local_tangents[i].z = tangent.z;

            // handedness
            local_tangents[i].w = (Vector3.Dot(Vector3.Cross(normal, tangent), tan_2_Buffer[i]) >= 0f) ? 1f : -1f;
        }
        // w is +1 when normal × tangent points the same way as the summed v direction, otherwise
        // -1. Unity uses this sign to orient the bitangent.
        theMesh.tangents = local_tangents;
    }
}
