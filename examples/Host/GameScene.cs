// The Game scene's builder: the objects that the Game scene's scripts look up or are handed.
using System;
using System.Collections;
using UnityEngine;

public static class GameScene
{
	public static void Build ()
	{
		GameObject manager = new GameObject("Manager");
		manager.AddComponent<Recorder>();
		Part("Main Camera", "MainCamera", typeof(Camera));
		TerrainControl terrains = Terrains();
		terrains.StartCoroutine(LoadDefaultTrack(terrains));
	}

	// Until the level loads tracks: the default built-in track's line and terrain, once the scene's scripts have started.
	static IEnumerator LoadDefaultTrack (TerrainControl terrains)
	{
		yield return null;
		// As the level loads a built-in track.
		Track track = new Track("01 - Basics_Bumps", ((TextAsset)Resources.Load("Tracks/01_-_Basics_Bumps")).bytes);
		track.trackType = 0;
		track.LoadOnlineTrack();
		GUISettingss.currentTrackPoints = track.trackLine;
		terrains.ActivateTerrain(track.terrainIndex);
	}

	// "Terrains": TerrainControl with its sky, grounds, winds, birds, posts, goals and obstacle palette, and the four terrains under it.
	static TerrainControl Terrains ()
	{
		GameObject go = new GameObject("Terrains");
		SkyGroundControl sky = go.AddComponent<SkyGroundControl>();
		sky.skyCone = Part("SkyCone", null, typeof(MeshRenderer));
		sky.skyboxes = Materials("Skybox", 8);
		sky.clouds = Materials("Clouds", 8);
		sky.grounds = Parts("Ground", 4);

		TerrainControl control = go.AddComponent<TerrainControl>();
		control.skyGroundCtrl = sky;
		control.winds = Parts("Wind", 4);
		control.birds = new GameObject[4];
		for (int i = 0; i < 4; i++) control.birds[i] = Prefab(Part("Bird" + i, "Bird", typeof(AudioSource)));
		control.starterPoint = Prefab(Part("StartGoal", "StartEnd"));
		control.enderPoint = Prefab(Part("EndGoal", "StartEnd"));
		Child(Part("StartPoint", null), "StartFlag", typeof(MeshRenderer));
		Child(Part("EndPoint", null), "EndFlag", typeof(MeshRenderer));
		GameObject post = Part("LightPost", "Tree");
		Transform farol = Child(post, "Farol", typeof(MeshRenderer));
		Child(farol.gameObject, "Spotlight", typeof(Light));
		Child(post, "Column", typeof(MeshRenderer));
		control.lightPost = Prefab(post).transform;
		control.numOfPosts = 4;
		control.postMaterials = Materials("Post", 4);
		control.obstaclesMaterials = Materials("Obstacle", 4);
		control.obstacleSounds = new AudioClip[4];
		for (int i = 0; i < 4; i++) control.obstacleSounds[i] = AudioClip.Create("ObstacleSound" + i, 44100, 1, 44100, false);
		// The palette holds the pieces the built-in tracks name, by their index: Ramp-0, Block-1, Plank-2, Barrel-3.
		string[] pieces = { "Ramp", "Block", "Plank", "Barrel" };
		control.obstaclesTerrain = new GameObject[pieces.Length];
		control.imagesTerrain = new Texture2D[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			control.obstaclesTerrain[i] = Prefab(Part(pieces[i], null));
			control.imagesTerrain[i] = new Texture2D(64, 64);
		}

		// A ground box: 25 high, as the terrains lower it by half that, and deep enough to hold the riding plane (z 0).
		GameObject cubeCol = Part("CubeCol", null, typeof(BoxCollider), typeof(AudioSource), typeof(TerrainSound));
		cubeCol.transform.localScale = new Vector3(1f, 25f, 200f);
		cubeCol.GetComponent<TerrainSound>().terrainSound = AudioClip.Create("TerrainSound", 22050, 1, 44100, false);
		Prefab(cubeCol);
		PhysicMaterial ground = new PhysicMaterial();
		control.terrains = new GameObject[] { Mountain(go, cubeCol, ground), Desert(go, cubeCol, ground), Path(go, cubeCol, ground), Wood(go, cubeCol, ground) };
		return control;
	}

	// The terrains' sizes suit the tracks' lines of about a hundred points 40 apart, smoothed to twice as many: the chain's
	// pond basin (row 250) falls mid-line and its grass (from column 7) just past its track columns (5 to 7); the wood
	// track's pillars (380 before the line) stand on its points; the dunes and the path are wide enough for their
	// decoration steps across (a step of 0 never ends).
	static GameObject Mountain (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "MountainChain").gameObject;
		MountainChain t = go.AddComponent<MountainChain>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = BlendMaterial("MountainChain");
		t.insideMaterial = new Material();
		t.baseSideOffset = 3;
		t.sideOffset = 75;
		t.lineSmoothFactor = 1;
		t.maxSlope = 1f;
		t.decorations = Prefabs("Tree", 3, "Tree");
		t.rock = Rock();
		t.foliage = new Transform[2];
		for (int i = 0; i < 2; i++) t.foliage[i] = Prefab(Part("Foliage" + i, "Tree", typeof(MeshFilter), typeof(MeshRenderer), typeof(GrassControl))).transform;
		t.pond = Prefab(Part("Pond", "TerrainObject", typeof(MeshFilter), typeof(MeshRenderer))).transform;
		t.treesParent = Child(go, "Trees");
		t.grassParent = Child(go, "Grass", typeof(MeshFilter), typeof(MeshRenderer));
		t.grassParent2 = Child(go, "Grass2", typeof(MeshFilter), typeof(MeshRenderer));
		return go;
	}

	static GameObject Desert (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "DesertDunes").gameObject;
		DesertDunes t = go.AddComponent<DesertDunes>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = BlendMaterial("DesertDunes");
		t.insideMaterial = new Material();
		t.baseSideOffset = 6;
		t.sideOffset = 30;
		t.lineSmoothFactor = 1;
		t.maxSlope = 1f;
		t.decorations = Prefabs("Cactus", 3, "Tree");
		t.storm = Prefab(Part("Storm", null, typeof(ParticleSystem), typeof(MeshRenderer))).transform;
		t.pyramid = Prefab(Part("Pyramid", "TerrainObject")).transform;
		return go;
	}

	static GameObject Path (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "MountainPath").gameObject;
		MountainPath t = go.AddComponent<MountainPath>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = BlendMaterial("MountainPath");
		t.MeshMaterialDecor = BlendMaterial("MountainPathDecor");
		t.insideMaterial = new Material();
		t.baseSideOffset = 5;
		t.sideOffset = 30;
		t.lineSmoothFactor = 1;
		t.noiseAmplitude = 0.5f;
		t.decorations = Prefabs("Pine", 3, "Tree");
		t.rock = Rock();
		t.waterfall = Prefab(Part("Waterfall", "TerrainObject", typeof(ParticleSystem), typeof(MeshRenderer))).transform;
		t.retainer = Prefab(Part("Retainer", "TerrainObject", typeof(AudioSource), typeof(PauseScript))).transform;
		return go;
	}

	static GameObject Wood (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "WoodTrack").gameObject;
		WoodTrack t = go.AddComponent<WoodTrack>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = new Material();
		t.sideOffset = 10;
		t.lineSmoothFactor = 1;
		t.endings = Child(go, "Endings", typeof(MeshFilter), typeof(MeshRenderer)).gameObject;
		t.cubeElement = Pillar("CubeElement");
		t.cubeFullElement = Pillar("CubeFullElement");
		t.rampElement = Prefab(Part("RampElement", "TerrainObject", typeof(MeshFilter), typeof(MeshRenderer)));
		t.zeppelin = Prefab(Part("Zeppelin", "TerrainObject", typeof(ZepAnimator))).transform;
		return go;
	}

	// A support piece: its "Cube" child lends the supports their material.
	static GameObject Pillar (string name)
	{
		GameObject go = Part(name, "TerrainObject");
		Child(go, "Cube", typeof(MeshFilter), typeof(MeshRenderer));
		return Prefab(go);
	}

	static Transform Rock ()
	{
		GameObject go = Part("Rock", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(RockRandomizer));
		go.GetComponent<RockRandomizer>().materiales = Materials("Rock", 4);
		return Prefab(go).transform;
	}

	// A terrain's material: the blend map its script reads and writes.
	static Material BlendMaterial (string name)
	{
		Material m = new Material();
		m.name = name;
		m.SetTexture("_BlendMap", new Texture2D(256, 256));
		return m;
	}

	static Material[] Materials (string name, int count)
	{
		Material[] list = new Material[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = new Material();
			list[i].name = name + i;
		}
		return list;
	}

	static GameObject Part (string name, string tag, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		if (tag != null) go.tag = tag;
		return go;
	}

	static Transform Child (GameObject parent, string name, params Type[] types)
	{
		Transform t = new GameObject(name, types).transform;
		t.parent = parent.transform;
		return t;
	}

	static GameObject[] Parts (string name, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = Part(name + i, null);
		return list;
	}

	static GameObject Prefab (GameObject go) { return Engine.Prefab(go); }

	static Transform[] Prefabs (string name, int count, string tag)
	{
		Transform[] list = new Transform[count];
		for (int i = 0; i < count; i++) list[i] = Prefab(Part(name + i, tag)).transform;
		return list;
	}
}
