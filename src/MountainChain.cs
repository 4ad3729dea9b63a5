using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MountainChain : MonoBehaviour {
	
	//----------- 3d mesh var
	
	public GameObject cubeCol;
	public Transform[] decorations;
	public Transform rock;
	public Transform[] foliage;
	public float maxSlope;
	
	public int baseSideOffset = 0;
	
	//how many units are use to mirrored the line
	public int sideOffset = 0;
	public int lineSmoothFactor = 0;
	//the parabolic section is a part the foundation of the terrain
	public int extensionFactor = 3;
	//outside the triangle the terrain is lower function of the amplitude
	public float heightOffset = 0.0f;
	public Material MeshMaterial = null;
	public Material insideMaterial = null;
	public PhysicMaterial physMaterial = null;
	
	private GameObject collider2;
	private float pondHeight;
	
	private Vector3[] innerArray;
	
	public float mountainWidthFactor=1;
	private float origBaseOffset=0;
	private float savedBaseSideOffset=0;
	private float savedSideOffset=0;
	
	private GameObject intCubeCol;
	//2d array
	private UnityScript.Lang.Array mountainData;
	private bool isActive = false;
	//terrain array length
	private int arrayLength = 0;
	private int arrayWidth = 0;
	private float TerrainAmplitude=0;//terrain amplitude
	private int sideDownOffset=0;//side enlarged part
	//noise generation var
	//variables to experiment with:
	public float lacunarity=6.18f;//fractal variation between 1.5~2.6
	public float h = 0.69f;//fractal h variable, deal with self-similarity between 0.3~0.9
	public float octaves=8.379f;//fractal octaves between 1.0~8.0
	public float offset = 0.75F;//fractal ridged variable
	public float scale = 0.09f;//scale variable for the terrain between 0.015~0.05
	public float scaleX=0.02f;
	public float scaleY=0.1f;
	private Perlin perlin;
	private FractalNoise fractal;
	private Transform myColliderObj;
	private int myColliderOffset;
	
	private Vector3[] myMeshVertices;
	private Vector3[] myMeshNormals;
	
	public Transform treesParent;
	public Transform grassParent;
	public Transform grassParent2;
	
	private Texture2D blendTexture;
	private Texture2D trackTexture;
	private Texture2D blendedMap;//the material's blend map with this terrain's blend added
	
	private bool[] canPlant;
	
	public Transform pond;
	private float[,] pondDepth;
	private Transform tpond;
	
	private UnityScript.Lang.Array plantsArr;
	
	private bool isLoaded = false;//check if mountain has been loaded
	private bool hasChanged = false;//check if mountain side offset has been modified (this case when the player drags a node)
	
	public void Start ()
	{
		plantsArr = new UnityScript.Lang.Array();
		//this is set for recalculate the parabolic section size
		origBaseOffset = baseSideOffset + 1;
		savedBaseSideOffset=baseSideOffset;//set the side offset for enable parabol calculation when the node is draged
		savedSideOffset=sideOffset;//same with this
		if (!GetComponent(typeof(MeshFilter))) {
			gameObject.AddComponent(typeof(MeshFilter));
		}
		if (!GetComponent(typeof(MeshRenderer))) {
			gameObject.AddComponent<MeshRenderer>();
		}
		
		
		sideDownOffset=sideOffset-10;
		myColliderOffset = sideOffset-15;
		
		if (!(mountainWidthFactor > 0)) {
			mountainWidthFactor=1;
		}
	}
	
	//Activate this mountain
	public void ActivateTerrain ()
	{
		//destroy blendmap if any
		if(blendTexture)
			Destroy(blendTexture);
		//destroy trackmap if any
		if(trackTexture)
			Destroy(trackTexture);
		//destroy the blended copy of the material's blend map if any
		if(blendedMap)
			Destroy(blendedMap);
		
		//(re)initialize perlin noise
		perlin = new Perlin();		
		fractal = new FractalNoise(h,lacunarity,octaves,perlin);
		
		isActive = true;//self
		
		Create2DArray();
		
		SmoothCurve();
		
		GenerateMesh();
		
		if(GUISettingss.decorate==true)
			if(Application.loadedLevelName=="Game")
			StartCoroutine(GenerateDecorations());
		
		GenerateCollider();
		
		ModifyBlendmap();
		
		innerArray = null;//no more used
	}
	
	//code following is self-explaining
	
	//deactivate mountain (hide it)
	public void DeactivateTerrain ()
	{
		isActive = false;
		if(hasChanged)
		{
			sideOffset = (int)savedSideOffset;
			baseSideOffset = (int)savedBaseSideOffset;
		}
		
		((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.Clear();
		
		if (myColliderObj != null) {
			Destroy(myColliderObj.gameObject);
		}
		
		foreach (Transform elem in plantsArr)
		{
			Destroy(elem.gameObject);
		}
		
		if (plantsArr != null) {
			plantsArr.Clear();
		}
		
		// The grass blades and the grass merged from them go with the terrain, and a decoration
		// pass still laying them stops.
		StopAllCoroutines();
		foreach (Transform grass in new Transform[] { grassParent, grassParent2 }) {
			foreach (Transform blade in grass)
				Destroy(blade.gameObject);
			(grass.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();
		}
		
		if (collider2 != null) {
			Destroy((collider2.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh);
		}
		Destroy(collider2);
	}
	
	public void Create2DArray ()
	{
		UnityScript.Lang.Array sArray = new UnityScript.Lang.Array();
		
		// These offsets are scaled here and are put back from savedBaseSideOffset/savedSideOffset in
		// DeactivateTerrain, so each activation without a deactivation in between grows them
		// again.
		sideOffset += (sideOffset-1)*lineSmoothFactor;
		baseSideOffset += (baseSideOffset-1)*lineSmoothFactor;
		// This overrides the value set in Start (sideOffset-10), so the decoration and flattening
		// loops use sideOffset-15 after the first activation; the colliders start where the
		// flattened ends stop.
		sideDownOffset=sideOffset-15;
		myColliderOffset = sideOffset-15;
		
		hasChanged=true;//(modified)
		innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);
					
		//terrain length is based on input array count & side offset value
		arrayLength = innerArray.Length + (sideOffset*2);
		//terrain width is based on side offset & double mirror base offset + 3 for flat part
		arrayWidth = baseSideOffset*2*extensionFactor+3;
		
		for (int j = 0; j<arrayLength; j++) {
			
			sArray[j]=new UnityScript.Lang.Array();
			
			for (int k = 0; k<arrayWidth +2 + 1; k++) {
				(sArray[j] as UnityScript.Lang.Array)[k]=0.0f;
				//flatten curve at the begining and the end of the 2d array
				if (j<sideOffset) {
					(sArray[j] as UnityScript.Lang.Array)[k]=innerArray[0].y;
				}
				else if(j>= arrayLength-sideOffset) {
					(sArray[j] as UnityScript.Lang.Array)[k]=innerArray[innerArray.Length-1].y;
				}
				else if (k >= baseSideOffset && k <= baseSideOffset+2 && j >= sideOffset) {
					(sArray[j] as UnityScript.Lang.Array)[k]=innerArray[j-sideOffset].y;
				}
			}
		}
		float sum=0;
		// Averages the 20 track heights around the middle of the smoothed line; the track needs at
		// least 20 points or the index leaves the array.
		for(int i= (int)(innerArray.Length*0.5f-10);i<(int)(innerArray.Length*0.5f+10);i++)
		{
			sum+=innerArray[i].y;
		}
		// The divisor matches the 20 samples of the loop above.
		pondHeight=sum/(20);
		
		mountainData = sArray;//set the mountain to self
	}
	
	public void SmoothCurve()
	{
		if (extensionFactor==1) {//copy points
			SmoothSingle();
		}
		else {
			SmoothMore();
		}
	}
	
	public void SmoothMore () 
	{
		float val1 = 0;
		float val2 = 0;
		float noise;
		float drop;
		int i = 0;
		int j = 0;
		
		float bowl;
		float noiseWeight;
		// First column past the left parabola and the three track columns; noise is written from
		// here to the far edge.
		float baseIndex = 2*baseSideOffset + 3;
		
		for (j = 0; j<arrayLength; j++) {
			//generates noise
			for (i = (int)baseIndex; i<arrayWidth +3; i++) {
				
				
				// Time.time shifts the noise sample, so each activation gives a different height
				// field.
				noise = 100.0f*fractal.HybridMultifractal((j) * scaleX + Time.time,(i) * scaleY + Time.time, offset);
				
				// Quadratic bowl around row 250 and column 20, with column distance weighted 20
				// times; where it stays small the noise is damped and the ground sinks, which
				// forms the pond basin. For j=251, i=20 the value is 0, so noiseWeight is 0 and
				// drop is -150.
				bowl=((j-250)*(j-252)+(i-20)*(i-20)*20)*0.0001f;
				noiseWeight=Mathf.Clamp(bowl,0,1);
				// Limits the extra drop to the range -150..0 around the bowl center.
				drop=Mathf.Clamp(bowl,0,0.15f)*1000-150;
				(mountainData[j] as UnityScript.Lang.Array)[i] = noise*
					noiseWeight+pondHeight-100+drop;
			}
			
		}
		// Lowered by the same 100 subtracted above, so pondHeight matches the basin floor used for
		// the water surface and the tree height limit.
		pondHeight-=100;
		//smooth narrow side
		for (j = sideDownOffset; j<arrayLength-sideDownOffset; j++) {
			for (i = 0; i<baseIndex; i++) {
				if (i<(baseSideOffset)) {
					// Left side: a downward parabola from the track height at column
					// baseSideOffset, reaching roughly -(maxLineHeight+heightOffset) at column 0.
					val1 = UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + GUISettingss.maxLineHeight+heightOffset;
					val2 = -val1/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + val2*Mathf.Pow(baseSideOffset-i-0.25f,2);
				}
				else if (i>(baseSideOffset+2)) {
					// Right side: a parabola from the track height up to the noise height already
					// written at baseIndex, so the two regions meet without a step.
					val1 = -UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) +
					UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[(int)baseIndex]).ToString());
					val2 = val1/Mathf.Pow(baseSideOffset+1,2);
					
					(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + val2*Mathf.Pow(i-baseSideOffset-2,2);
				}
			}
		}
		//flaten start of the mountain 2d array
		for (i = 0; i<arrayWidth +2 + 1; i++) {
			for (j = 0; j<sideDownOffset; j++) {
				// Rows before sideDownOffset fall off on a parabola from row sideDownOffset toward
				// the start of the grid; sideDownOffset must be above zero or the division fails.
				val1 = UnityBuiltins.parseFloat(((mountainData[sideDownOffset] as UnityScript.Lang.Array)[i]).ToString()) + GUISettingss.maxLineHeight+heightOffset;
				val2 = -val1/Mathf.Pow(sideDownOffset,2);
				
				(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[sideDownOffset] as UnityScript.Lang.Array)[i]).ToString()) + val2*Mathf.Pow(sideDownOffset-j,2);
			}
		}
		//flaten end of the mountain 2d array
		for (i = 0; i<arrayWidth +2 + 1; i++) {
			for (j = arrayLength-sideDownOffset; j<arrayLength; j++) {
				// Same fall-off mirrored toward the end, anchored on the last row that keeps its
				// shape.
				val1 = UnityBuiltins.parseFloat(((mountainData[arrayLength-sideDownOffset-1] as UnityScript.Lang.Array)[i]).ToString()) + GUISettingss.maxLineHeight+heightOffset;
				val2 = -val1/Mathf.Pow(sideDownOffset,2);
				
				(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[arrayLength-sideDownOffset-1] as UnityScript.Lang.Array)[i]).ToString()) + val2*Mathf.Pow(j-arrayLength+sideDownOffset,2);
			}
		}
	}
	
	/// <summary>
	/// Used when extensionFactor is 1: the right side follows a smoothed noisy base line instead of
	/// a full noise field.
	/// </summary>
	public void SmoothSingle () 
	{
		float val1 = 0;
		float val2 = 0;
		
		int i = 0;
		int j = 0;
		
		//copy for smooth
		float[] baseY = new float[arrayLength];
		float[] baseY2 = new float[arrayLength];
		
		//linear average extend width
		for (j = 0; j<arrayLength; j++) {
			// Reads column baseSideOffset, which Create2DArray filled with the track height, so
			// this depends on running after it.
			baseY[j] =GUISettingss.maxLineHeight*0.25f - UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString())
			+ 100.0f*fractal.HybridMultifractal((j) * scaleX + Time.time,(baseSideOffset) * scaleX + Time.time, offset);
		}
		
		float tmpfloat = 0;
		//using a moving average filter to default dirty curve and smoothin it
		//a moving avaerage filter is a calculation to analyze a set of data
		//by creatin a series of averages of different selection of element in the full data
		int tmpint = 0;
		
		//average range 3 to 3 
		for (j = 0; j<arrayLength; j++) {
			// The first and last three rows have no full 7-sample window and are copied as they
			// are.
			if (j < 3 || j >= arrayLength-3) {//edge values
				tmpfloat = baseY[j];
			}
			else {//average 3 values before and 3 values after
				tmpfloat = 0;
				for(tmpint = j-3;tmpint<=j+3;tmpint++)
				{
					tmpfloat += baseY[tmpint]; 
				}
				// Seven samples: three before, the center and three after.
				tmpfloat/=7.0f;
				
				
			}
			//then assign the average of neightbours to a second array
			baseY2[j] = tmpfloat;
		}
		
		for (j = sideDownOffset; j<arrayLength-sideDownOffset; j++) {
			for (i = 0; i<arrayWidth +3; i++) {
				if (i<(baseSideOffset)) {
					
					val1 = UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + GUISettingss.maxLineHeight+heightOffset;
					val2 = -val1/Mathf.Pow(baseSideOffset,2);
					
					(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + val2*Mathf.Pow(baseSideOffset-i-0.25f,2);
				}
				else if (i>(baseSideOffset+2)) {
					val1 = baseY2[j];
					val2 = val1/(Mathf.Pow((baseSideOffset),2));
					(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + val2*Mathf.Pow(i-baseSideOffset-2,2);
				}
			}
		}
		
		//flaten start of the mountain 2d array
		for (i = 0; i<arrayWidth +2 + 1; i++) {
			for (j = 0; j<sideDownOffset; j++) {
				if (i<=(baseSideOffset+2)) {
					val1 = UnityBuiltins.parseFloat(((mountainData[sideDownOffset] as UnityScript.Lang.Array)[i]).ToString()) + GUISettingss.maxLineHeight+heightOffset;
					val2 = -val1/Mathf.Pow(sideDownOffset,2);
					
					(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[sideDownOffset] as UnityScript.Lang.Array)[i]).ToString()) + val2*Mathf.Pow(sideDownOffset-j,2);
				}
				else {
					val1 = baseY2[j];
					val2 = val1/(Mathf.Pow((baseSideOffset),2));
					(mountainData[j] as UnityScript.Lang.Array)[i] =UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + val2*Mathf.Pow(i-baseSideOffset-2,2);
				}
			}
		}
		//flaten end of the mountain 2d array
		for (i = 0; i<arrayWidth +2 + 1; i++) {
			for (j = arrayLength-sideDownOffset; j<arrayLength; j++) {
				if (i<=(baseSideOffset+2)) {
					val1 = UnityBuiltins.parseFloat(((mountainData[arrayLength-sideDownOffset-1] as UnityScript.Lang.Array)[i]).ToString()) + GUISettingss.maxLineHeight+heightOffset;
					val2 = -val1/Mathf.Pow(sideDownOffset,2);
					(mountainData[j] as UnityScript.Lang.Array)[i] = UnityBuiltins.parseFloat(((mountainData[arrayLength-sideDownOffset-1] as UnityScript.Lang.Array)[i]).ToString()) + val2*Mathf.Pow(j-arrayLength+sideDownOffset,2);
				}
				else {
					val1 = baseY2[j];
					val2 = val1/(Mathf.Pow((baseSideOffset),2));
					(mountainData[j] as UnityScript.Lang.Array)[i] =UnityBuiltins.parseFloat(((mountainData[j] as UnityScript.Lang.Array)[baseSideOffset]).ToString()) + val2*Mathf.Pow(i-baseSideOffset-2,2);
				}
			}
		}
	}
	
	public void GenerateMesh ()
	{
		Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		// Vertices are stored column-major: index j*arrayLength+i, with j the width column and i
		// the row along the track.
		myMeshVertices = new Vector3[arrayLength*(arrayWidth +2 + 1)];
		//arrays needed to generate the terrain
		//array of the 3d points triangulated
		int[] triangles = new int[(arrayLength -1)*(arrayWidth +2 + 1-1)*6];
		//uvs for applying a texture
		Vector2[] tmpUv = new Vector2[arrayLength*(arrayWidth +2 + 1)];
		
		//the x where the line starts, calculated with the count of element of the input array, adding mirror offset
		float startingXval = innerArray[1].x-innerArray[0].x;
		// Side column spacing shrinks with smoothing so the mesh keeps its total width when more
		// columns are added.
		float sideLineWidth = GUISettingss.lineWidth*mountainWidthFactor*(1.0f/(lineSmoothFactor+1.0f));
		
		float nX = innerArray[0].x - startingXval*sideOffset;
		float nZ = -mountainWidthFactor*(GUISettingss.lineWidth)*origBaseOffset;
		
		float tmp1=0;
		float tmp2=0;
		float tmp3=0;
		float tmp4=0;
		
		
		
		// One flag per cell of the decoration area: rows without the sideDownOffset margins times
		// columns from baseSideOffset+6 up to arrayWidth-1.
		canPlant=new bool[(arrayLength - 2*sideDownOffset)*(arrayWidth-baseSideOffset-7)];
		
		int decLength=arrayLength - 2*sideDownOffset;
		
		for (int i = 0; i<arrayLength; i++) {
			for (int j = 0; j<arrayWidth +2 + 1; j++) {
				if(j>baseSideOffset+2)//Outside triangle
				{
					myMeshVertices[j*arrayLength + i] = new Vector3(nX + (i*startingXval), UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString()), GUISettingss.lineWidth + (j-baseSideOffset-2)*sideLineWidth );//SIDE PART
					
					// Only interior cells are tested, so the i±1 and j±1 neighbours below always
					// exist.
					if(j>=((baseSideOffset)+6)&&j<arrayWidth-1 &&//-1 to be sure no 0
						i >=sideDownOffset && i < arrayLength-sideDownOffset)
					{
	
						tmp1 = Mathf.Abs((UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString())-
							UnityBuiltins.parseFloat(((mountainData[i-1] as UnityScript.Lang.Array)[j]).ToString()))/startingXval);
						tmp2 = Mathf.Abs((UnityBuiltins.parseFloat(((mountainData[i+1] as UnityScript.Lang.Array)[j]).ToString())-
							UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString()))/startingXval);
						tmp3 = Mathf.Abs((UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString())-
							UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j-1]).ToString()))/sideLineWidth);
						tmp4 = Mathf.Abs((UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j+1]).ToString())-
							UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString()))/sideLineWidth);
						// The steepest of the four neighbour slopes decides whether a plant may go
						// here.
						tmp1=Mathf.Max(Mathf.Max(Mathf.Max(tmp1,tmp2),tmp3),tmp4);
						
						canPlant[(j-baseSideOffset-6)*decLength+(i-sideDownOffset)]=tmp1<maxSlope;
						// Cells more than 300 above the pond level are never planted, whatever
						// their slope.
						if(UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString())>pondHeight+300)
						{
							canPlant[(j-baseSideOffset-6)*decLength+(i-sideDownOffset)]=false;
						}
					}
					
				}
				else if(j<baseSideOffset) //Outside left triangle 
				{
					// The left side ignores mountainWidthFactor in its spacing, unlike the right
					// side.
					myMeshVertices[j*arrayLength + i] = new Vector3(nX + (i*startingXval), UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString()), ( (j)*(GUISettingss.lineWidth)*(1.0f/(lineSmoothFactor+1.0f))) + nZ/mountainWidthFactor );//left side part
				}
				else {//In triangle
					myMeshVertices[j*arrayLength + i] = new Vector3(nX + (i*startingXval), UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString()), (( j-baseSideOffset+origBaseOffset-1)*GUISettingss.lineWidth ) + nZ/mountainWidthFactor );//central part
				}
			}
		}
		//the triangle are create by counting each grid 2 triangles
		//a grid is 4 points
		int triangleCount = 0;
		//count triangle by making a grid of 2x2
		//which means each 4 points counting are a grid
		for (int z = 0; z<arrayLength -1; z++) {
			for (int x = 0; x<arrayWidth +2 + 1-1; x++) {
				
				triangles[triangleCount] = (x  )* arrayLength + (z);
				triangles[triangleCount+1] = (x +1)* arrayLength + (z);
				triangles[triangleCount +2] = (x  )* arrayLength+ (z+1);
				//other half of our grid
				//this expressions calculate the grid line by line regarding arraylenght,x and z index
				triangles[triangleCount +3] =  (x +1) * arrayLength + (z);
				triangles[triangleCount +4] =  (x +1) * arrayLength + (z+1); 
				triangles[triangleCount +5] =  (x )* arrayLength + (z+1) ;
				//go to the next grid
				triangleCount += 6;
			}
		}
		//create uv for the terrain x is lat y is long 
		float nXx = 1.0F/(arrayLength-1);
		float nYy = 1.0F/(arrayWidth +2 + 1-1);
		for (int zz = 0; zz<arrayLength ; zz++) {
			for (int xx = 0; xx<arrayWidth +2 + 1; xx++) {
				tmpUv[xx*arrayLength+zz] =  new Vector2(zz*nXx,xx*nYy);
			}
		}
		//reset mesh informations
		mesh.vertices = myMeshVertices;
		mesh.triangles = triangles;
		mesh.uv = tmpUv;
		//send to renderer configured at launch time
		GetComponent<Renderer>().material = MeshMaterial;
		// Normals are needed after the triangles are set; decorations later read them from
		// myMeshNormals.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		//copy terrain normall for easier calculation of other object.
		myMeshNormals = mesh.normals;
		
		// Runs last because it reads myMeshVertices filled above.
		GenerateFlat();
	
	}
	
	public void Update()
	{
		if(tpond)
		{
			// Stops the water shader animation while recording playback is paused, ended or
			// stopping.
			if(Recorder.Instance.IsPause||Recorder.Instance.IsPlaybackEnded||Recorder.Instance.isStopping)
			{
				tpond.GetComponent<Renderer>().material.SetFloat("_Speed",0);
			}
			else
			{
				tpond.GetComponent<Renderer>().material.SetFloat("_Speed",0.1f);
			}
		}
	}
	
	public IEnumerator GenerateDecorations ()
	{
		if(GUISettingss.decorate)
		{
			// A temporary mesh collider lets the raycasts below hit the terrain itself.
			gameObject.AddComponent<MeshCollider>();
			
			//generate water
			tpond = Instantiate(pond) as Transform;
			tpond.name = "Pond";
			Vector3 pondPosition = tpond.position;
			pondPosition.y=pondHeight;
			tpond.position = pondPosition;
			
			Mesh tmpMsh = (tpond.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
			
			Vector3[] vertices = tmpMsh.vertices;
			bool waterObstructedFlag=false;
			for(int k=0;k<vertices.Length;k++)
			{
				// Scales the pond mesh up 900 times and moves it to the pond position.
				vertices[k] *= 900;
				vertices[k] += tpond.position;
				// Only rim vertices are tested; if terrain lies below any of them the water would
				// show past the basin, so the pond is removed.
				if(Vector3.Distance(vertices[k],tpond.position) > 850)
				{
					if(Physics.Raycast(vertices[k], -Vector3.up))
					{
						waterObstructedFlag=true;
					}
				}
			}
			if(waterObstructedFlag) 	
				Destroy(tpond.gameObject); 
			else
				plantsArr.Add(tpond);
			
			
			//destroy our mesh, not needed could use propertie with raycast
			Destroy(GetComponent("MeshCollider"));
		}
		//planttss
		Transform instance;
		//generate trees AND ROCKS
		Transform parent =treesParent;
		
		
		instance = null;
		int sampleRow=0;
		int sampleColumn=0;
		
		int l=0;
		int j=0;
		int i=0;
		
		int plantChance=8;
		int jitter=10;
		
		
		
		int iIter=10;
		int jIter=10;
		// Rows and columns are stepped so that about ten samples fall on each axis; with fewer
		// than ten columns every column is sampled.
		int iLen=(arrayLength - 2*sideDownOffset)/(iIter);
		int jLen=Mathf.Max((arrayWidth - 7-baseSideOffset)/jIter, 1);
		int decLength=arrayLength - 2*sideDownOffset;
		
		int jTreeNb=0;
		int iTreeNb=0;
		
		
		for (j = sideDownOffset; j<arrayLength-sideDownOffset; j+=iLen) {
			jTreeNb++;
			
			iTreeNb=0;
			for (i = baseSideOffset+6; i<arrayWidth-1; i+=jLen) {
				iTreeNb++;
				
				//instantiate terrain feature
				l=decorations.Length;
				int d = Random.Range(0,l);
				
				// Jitters the sample along the track by up to jitter rows and shifts odd
				// columns by a third of that.
				sampleRow=j + Random.Range(j-jitter <= 0 ? 0 :-jitter ,jitter)+((i%2==0)?0:(jitter/3));
				sampleColumn=i+Random.Range(i-1 <= 0 ? 0 :-1 ,1);
				
				// Same layout as canPlant in GenerateMesh.
				int indexer=((sampleColumn-baseSideOffset-6)*decLength+(sampleRow-sideDownOffset));
				
				//leftside without trees
				if(iTreeNb<5 && jTreeNb>4 && jTreeNb<8){
					continue;
				}
				
				if(iTreeNb>8){
					continue;
				}
				
				
				
				// Jittered indices can fall outside the flags, so those samples are skipped.
				if(indexer >0 && indexer<canPlant.Length && sampleRow>=sideDownOffset && sampleRow<arrayLength-sideDownOffset)
					if(canPlant[((sampleColumn-baseSideOffset-6)*decLength+(sampleRow-sideDownOffset))] && Random.Range(1,10)<plantChance) {
						instance = Instantiate(decorations[d]) as Transform;
						instance.parent = parent;
						// Uses the jittered cell's vertex as position, so plants sit on the mesh
						// surface.
						instance.localPosition = myMeshVertices[sampleColumn*arrayLength + sampleRow];
						
						instance.localScale=Vector3.one*Random.Range(45f,65f);
						instance.localRotation = Quaternion.Euler(0,Random.Range(0,360),0);
						plantsArr.Add(instance);
					}
					else if(GUISettingss.decorate==true)
					{
						instance=Instantiate(rock) as Transform;
						
						instance.parent = parent;
						instance.localPosition = myMeshVertices[sampleColumn*arrayLength + sampleRow];
						
						instance.localScale=Vector3.one*Random.Range(100f,200f);
						instance.localRotation=Quaternion.Euler(Random.Range(0,360),Random.Range(0,360),0);
						plantsArr.Add(instance);
					}
			}
		}
		
		//generate fir grass 1st level
		if(GUISettingss.decorate==true)
		{
			Transform grass=grassParent;
			parent = grass;
			
			// Eight rows past each margin; needs sideDownOffset of at least 9, since i-1 is read
			// below.
			for (i = sideDownOffset-8; i<arrayLength-sideDownOffset+8; i+=1) {
				for (j = 7; j<10; j+=1) {
					for (int k=0;k<6;k+=1)
					{
						// Column 9 only gets the first three strips, so it does not overlap the
						// second grass layer.
						if(j==9&&k>2)
							continue;
						
						// Skips stretches where adjacent vertices are more than 30 apart, such as
						// steep drops.
						if(Vector3.Distance(myMeshVertices[j*arrayLength + i],myMeshVertices[j*arrayLength + i-1])<=30)
						{
							
							instance = Instantiate(foliage[0]) as Transform;
							instance.parent = parent;
							instance.localPosition = Vector3.Lerp(myMeshVertices[j*arrayLength + i],myMeshVertices[(j+1)*arrayLength + i],k*1.0f/6.0f);
							if(j==7)
								instance.Translate(new Vector3(0,-10+2*k*1.0f,0));
							// Tilts the grass about z to follow the surface normal, in degrees
							// (57.29578 per radian).
							float tilt=57.29578f * Mathf.Atan2(myMeshNormals[j*arrayLength+i].y,myMeshNormals[j*arrayLength+i].x) - 90;
							Vector3 angles=instance.localEulerAngles;
							angles.z=tilt;
							instance.localEulerAngles =angles;
							
							instance.localScale=new Vector3(3,1,3)*Random.Range(12f,15f);
							instance.Rotate(0,Random.Range(0,360),0);
						}
						
						
					}
				}
			}
			
			canPlant=null;
			instance=null;
			parent=null;
			
			// Waits a frame before combining the grass into one mesh.
			yield return null;
			
			//combine childs
			MeshFilter[] cFilters = grass.GetComponentsInChildren<MeshFilter>();
			// Only combines below 4000 pieces, keeping the merged mesh within vertex limits; above
			// that the pieces stay separate.
			if (cFilters.Length < 4000) {
				
				CombineInstance[] cCombine = new CombineInstance[cFilters.Length];
				
				for (i = 0; i < cFilters.Length; ++i) {
					cCombine[i].mesh = cFilters[i].sharedMesh;
					cCombine[i].transform = cFilters[i].transform.localToWorldMatrix;
					// The source objects are hidden once merged, so grass is not drawn twice.
					cFilters[i].gameObject.active = false;
				}
				
				
				(grass.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = new Mesh();
				(grass.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.CombineMeshes(cCombine);
				// Activates the grass parent so the combined mesh is drawn.
				grass.gameObject.active = true;
			}
			
			
			grass=grassParent2;
			parent = grass;
			
			for (i = sideDownOffset-8; i<arrayLength-sideDownOffset+8; i+=1) {
				for (j = 10; j<13; j+=1) {
					for (int k=0;k<4;k+=1)
					{
						// Column 10 only keeps its last strip, continuing where the first layer
						// stopped.
						if(j==10&&k<3)
							continue;
						if(Vector3.Distance(myMeshVertices[j*arrayLength + i],myMeshVertices[j*arrayLength + i-1])<=30)
						{
							
							instance = Instantiate(foliage[1]) as Transform;
							instance.parent = parent;
							instance.localPosition = Vector3.Lerp(myMeshVertices[j*arrayLength + i],myMeshVertices[(j+1)*arrayLength + i],k*1.0f/4.0f+0.1f);
							if(j==12)
								instance.Translate(new Vector3(0,-(1.5f*k*1.0f),0));
							float tilt=57.29578f * Mathf.Atan2(myMeshNormals[j*arrayLength+i].y,myMeshNormals[j*arrayLength+i].x) - 90;
							Vector3 angles=instance.localEulerAngles;
							angles.z=tilt;
							instance.localEulerAngles = angles;
							
							instance.localScale=new Vector3(3,1,3)*Random.Range(12f,15f);
							instance.Rotate(0,Random.Range(0,360),0);
						}
						
						
					}
				}
			}
			
			canPlant=null;
			instance=null;
			parent=null;
			
			yield return null;
			
			//combine childs
			cFilters = grass.GetComponentsInChildren<MeshFilter>();
			if (cFilters.Length < 4000) {
				
				CombineInstance[] cCombine = new CombineInstance[cFilters.Length];
				
				for (i = 0; i < cFilters.Length; ++i) {
					cCombine[i].mesh = cFilters[i].sharedMesh;
					cCombine[i].transform = cFilters[i].transform.localToWorldMatrix;
					cFilters[i].gameObject.active = false;
				}
				
				
				(grass.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = new Mesh();
				(grass.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.CombineMeshes(cCombine);
				grass.gameObject.active = true;
			}
		}
	}
	
	public void GenerateCollider ()
	{
	
		//for detecting collisions with a pawn
		
		TerrainControl.trace = new List<Vector3>();//collisions detection, vectorial distances
		//1and 2 some open var
		Vector3 v1;//before
		Vector3 v2;//after
		Vector3 vec;
		float rot;
		float length;
		
		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.parent = transform.parent;
		myColliderObj.position = Vector3.zero;
		
		// Follows the last track column (baseSideOffset) and places one box per segment between
		// adjacent vertices.
		for (int j = myColliderOffset-1; j<arrayLength-myColliderOffset+1; j++) {
			
			v1 = myMeshVertices[(baseSideOffset*arrayLength) + j ];
			v2 = myMeshVertices[(baseSideOffset*arrayLength) + j +1];
			//vec from this point to next
			vec = v2-v1;
			//calculate width of collider depending of the distance between this step and the one next to it.
			length = vec.magnitude;
			
			// Segment angle in the x-y plane, in degrees, used to tilt the box along the slope.
			rot = 57.29578f * Mathf.Atan2(vec.y,vec.x);
			//create the collider
			vec.z=200;
			// Box center is the segment midpoint with z forced to 200.
			vec = v1+vec * 0.5f;
			//used to detect collisions and generatevalues on the pawn

			TerrainControl.trace.Add(vec);
			
			//add a collider and rotate it
			intCubeCol = Instantiate(cubeCol,vec,Quaternion.Euler(0,0,rot)) as GameObject;
			
			// Moves the box down half of an assumed 25-unit height so its top lies on the surface.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up*12.5f;
			intCubeCol.transform.parent = myColliderObj.transform;
			//ajust length
			Vector3 colScale = intCubeCol.transform.localScale;
			colScale.x = length;
			intCubeCol.transform.localScale = colScale;
			(intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = physMaterial;
		}
	
	}
	//create a blendmap on the terrain just to change the texture a bit
	public void ModifyBlendmap ()
	{
		
		// Each grid cell becomes a 3x6 pixel block; tmpint and tmpint4 hold the block origin.
		blendTexture = new Texture2D(arrayLength*3, (arrayWidth +2)*6);
		
		//fractal settings used only for the blendmap
		float blendLacunarity=6.28f;//fractal specific variable
		float blendH = 0.58f;
		float blendOctaves=8.319f;
		float blendOffset=1.04f;
		float blendScale=0.09f;
		
		perlin = new Perlin();
		fractal = new FractalNoise(blendH,blendLacunarity,blendOctaves,perlin);
		
		float tmpfloat2=0;
		float tmpfloat3=0;
		//offset for blendmap part
		int tmpint=0;
		int tmpint2=0;
		int tmpint3=0;
		int tmpint4=0;
		Color tmpcolor=new Color(1,1,1,1);
		
		float noise=0;
		int i;
		int j;
		
		for ( i = 0; i<arrayLength; i++) {
			for (j = 0; j<arrayWidth +2; j++) {//foreach counter
				if(j>=baseSideOffset+2)
				{//in second triangle being 0 to +
					tmpfloat2 = UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j]).ToString()) - UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[j-1]).ToString());
					// Steps of 200 or more between neighbouring columns are marked as cliffs with
					// a fixed blue value.
					if(Mathf.Abs(tmpfloat2)>=200)
					{
						for(tmpint2=tmpint;tmpint2<tmpint+3;tmpint2++)
						{
							for(tmpint3=tmpint4;tmpint3<tmpint4+6;tmpint3++)
							{
								tmpcolor= new Color(1,1,0.6f,1);
								blendTexture.SetPixel(tmpint2, tmpint3, tmpcolor);
							}
						}
					}
					else
					{
						for(tmpint2=tmpint;tmpint2<tmpint+3;tmpint2++)
						{
							for(tmpint3=tmpint4;tmpint3<tmpint4+6;tmpint3++)
							{
								tmpfloat3 = Time.deltaTime;
								noise = fractal.HybridMultifractal(tmpint2 * blendScale + tmpfloat3*0.6f,tmpint3 * blendScale + tmpfloat3*0.6f, blendOffset);
								noise = noise * 0.3f;
								// Blue rises with the step height and with the pixel's position
								// inside the block.
								noise+=0.005f*Mathf.Abs(tmpfloat2)*0.05f*(tmpint3-tmpint4);
								tmpcolor= new Color(1,1,noise,1);
								blendTexture.SetPixel(tmpint2, tmpint3, tmpcolor);
							}
						}
					}
				}
				else
				{
					for(tmpint2=tmpint;tmpint2<tmpint+3;tmpint2++)
					{
						for(tmpint3=tmpint4;tmpint3<tmpint4+6;tmpint3++)
						{
							tmpfloat3 = Time.deltaTime;
							noise = fractal.HybridMultifractal(tmpint2 * blendScale + tmpfloat3*0.6f,tmpint3 * blendScale + tmpfloat3*0.6f, blendOffset);
							noise = noise * 0.3f;
							tmpcolor= new Color(1,1,noise,1);
							blendTexture.SetPixel(tmpint2, tmpint3, tmpcolor);
						}
					}
				}
				
				
				tmpint4+=6;
			}
			tmpint+=3;
			tmpint4=0;
		}
		
		
		blendTexture.Apply();
		
		// Works on a copy of the material's blend map so the shared texture asset is left
		// unchanged.
		Texture2D oTexture = (Texture2D)Instantiate(GetComponent<Renderer>().material.GetTexture("_BlendMap"));
		//ajust the size of blendmap before seting it
		TextureScaler.scale(blendTexture, oTexture.width, oTexture.height,FilterMode.Bilinear);
		//blendmap color computing is not that affected with big arrays
		for(i=0;i<oTexture.width;i++)
		{
			for(j=0;j<oTexture.height;j++)
			{
				Color tmpCol = blendTexture.GetPixel(i,j);
				tmpcolor = oTexture.GetPixel(i,j);
				// Only the blue channel is added; the other channels keep the copied map's values.
				tmpcolor.b = tmpcolor.b + tmpCol.b;
				oTexture.SetPixel(i,j,tmpcolor);
			}
		}
		
		oTexture.Apply();
		blendedMap = oTexture;
		GetComponent<Renderer>().material.SetTexture("_BlendMap",oTexture);
	}
	
	//not used
	public void CreateTrackmap ()
	{
		trackTexture = new Texture2D(arrayLength*10, (arrayWidth +2)*20);
		
		float noise=0;
		int i;
		int j;
		int j2;
		int j3;
		int j4=0;
		int j5=0;
		
		for ( j = 0; j<arrayLength; j++) {
			for (i = 0; i<arrayWidth +2; i++) {
				noise = 1;
				if(i==baseSideOffset||i==baseSideOffset+1)
					noise=0;
				for(j2=j5;j2<j5+10;j2++)
				{
					for(j3=j4;j3<j4+20;j3++)
					{
						trackTexture.SetPixel(j2, j3, new Color(1,1,1,noise));
					}
				}
				j4+=20;
			}
			j5+=10;
			j4=0;
		}
		
		trackTexture.Apply();
		GetComponent<Renderer>().material.SetTexture("_TrackMap",trackTexture);
	}
	
	//generate a simple collider of the same size as the terrain but with a depth offset
	public void GenerateFlat()
	{
		//flat collider as inside part
		collider2 = new GameObject();
		collider2.name = "FlatInside";
		collider2.transform.parent = transform;
		collider2.transform.localPosition = Vector3.zero;
		Mesh mesh = new Mesh();
		// Two rows: row 0 is pushed down to y -3000, row 1 follows the track column, which closes
		// the underside.
		Vector3[] vertices = new Vector3[arrayLength*2];
		int[] triangles2 = new int[(arrayLength -1)*1*6];
		Vector2[] arrayUvs = new Vector2[arrayLength*2];
		
		int nx2=0;
		int nz2=0;
		
		for (nx2 = 0; nx2<arrayLength; nx2++) {
			for (nz2 = 0; nz2<2; nz2++) {
				if (nz2==0) {//all to the left
					vertices[nx2] = myMeshVertices[nx2];
					// Row 0 takes its z from the track column so the wall stands upright under the
					// track.
					vertices[nx2].z=myMeshVertices[baseSideOffset*arrayLength + nx2].z;
					vertices[nx2].y=-3000;
				}
				else {//all to the right
					vertices[arrayLength+nx2] = myMeshVertices[baseSideOffset*arrayLength + nx2];
				}
			}
		}
		int counter=0;
		for (int x = 0; x<arrayLength -1; x++) {
			for (int z = 0; z<1; z++) {
				
				triangles2[counter] = z* arrayLength + (x);
				triangles2[counter+1] = (z +1)* arrayLength + (x);
				triangles2[counter +2] = z* arrayLength + (x+1);
				//other half of our grid
				//this expressions calculate the grid line by line regarding arraylenght,x and z index
				triangles2[counter +3] =  (z +1) * arrayLength + (x);
				triangles2[counter +4] =  (z +1) * arrayLength + (x+1); 
				triangles2[counter +5] =  z * arrayLength + (x+1) ;
				//go to the next grid
				counter += 6;
			}
		}
		//create the terrain uv map, x is lat y is long
		float nx = 1.0F/(arrayLength-1);
		float ny = 1.0F/(1);
		for (int z2 = 0; z2<arrayLength ; z2++) {
			for (int x2 = 0; x2<2; x2++) {
				arrayUvs[x2*arrayLength+z2] =  new Vector2(z2*nx,x2*ny);
			}
		}
		//update the terrain mesh
		mesh.vertices = vertices;
		mesh.triangles = triangles2;
		mesh.uv = arrayUvs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		(collider2.AddComponent(typeof(MeshFilter)) as MeshFilter).mesh = mesh;
		MeshRenderer meshRenderer = (collider2.AddComponent(typeof(MeshRenderer))as MeshRenderer);
		meshRenderer.material = insideMaterial;
		//disable shadows
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
	}
}
