// The Editor scene's builder: the objects that the editor's scripts look up or are handed.
using System;
using UnityEngine;

public static class EditorScene
{
	public static void Build ()
	{
		// The camera looks at the drawing plane (z 0) from afar and pans and zooms over it.
		GameObject camera = Part("Main Camera", typeof(Camera), typeof(AudioListener), typeof(CameraControl));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, GUISettingss.maxCamPosZ);
		// The Game's terrains and palette; pieces come from the palette at the size they are placed at.
		TerrainControl terrains = GameScene.Terrains();
		foreach (GameObject piece in terrains.obstaclesTerrain) piece.transform.localScale = Vector3.one * 50;
		Pin("StartPoint", -2000);
		Pin("EndPoint", 2000);

		// The level loads the track the editor opens with and each one loaded; its bike is the test ride's.
		GameObject manager = new GameObject("Manager");
		Recorder recorder = manager.AddComponent<Recorder>();
		LevelControl level = manager.AddComponent<LevelControl>();
		level.mainCamera = camera;
		level.startingPoint = GameObject.Find("StartPoint").transform;
		level.endPoint = GameObject.Find("EndPoint").transform;
		level.spawners = new Spawner[0];
		level.staticObjCollector = Part("StaticObjects").transform;
		level.staticPosts = Part("StaticPosts").transform;
		level.dynamicObjCollector = Part("DynamicObjects").transform;
		level.mainLight = Part("Main Light", typeof(Light));
		level.secondaryLight = Part("Secondary Light", typeof(Light));
		level.trialTracks = new TextAsset[GUISettingss.trackList.Length];
		for (int i = 0; i < level.trialTracks.Length; i++)
			level.trialTracks[i] = (TextAsset)Resources.Load("Tracks/" + GUISettingss.trackList[i].Replace(' ', '_'));

		// The line drawn, in steps of 40 (the shipped tracks' spacing), and the pencil that draws it.
		LineTracer line = Part("Line", typeof(MeshFilter), typeof(MeshRenderer), typeof(LineTracer)).GetComponent<LineTracer>();
		line.startingPoint = level.startingPoint.gameObject;
		line.endPoint = level.endPoint.gameObject;
		line.minDistance = 20;
		line.minSmoothDistance = 40;
		line.height = 10;
		line.lineColor = Color.white;
		line.minAngle = 30;
		line.movAvgLength = 2;
		PencilControl pencil = Part("Pencil", typeof(PencilControl)).GetComponent<PencilControl>();
		Child(pencil.gameObject, "Pencil", typeof(MeshRenderer));
		Child(pencil.gameObject, "Pin", typeof(MeshRenderer));
		pencil.blueprint = Part("Blueprint", typeof(MeshRenderer));
		pencil.blueprint.transform.position = new Vector3(0, 0, 600);
		pencil.lerpFactor = 10;

		// Behind the pieces: the group that moves a selection of several, and the board that box selects.
		Part("Selection", typeof(MultipleSelectorControl)).transform.position = new Vector3(0, 0, 200);
		GameObject board = Part("Board", typeof(BoxCollider), typeof(EditHelper));
		board.transform.position = new Vector3(0, 0, 500);
		board.GetComponent<BoxCollider>().size = new Vector3(2 * GUISettingss.limCamPosX, 2 * GUISettingss.maxCubeHeight, 10);
		board.GetComponent<EditHelper>().myStyle = new GUIStyle();

		// The screen, the bar and the pad cursor; the test ride's bike leaves when it falls through the ground.
		GameObject gui = Part("GUI", typeof(GUIEditor), typeof(GUINavegation), typeof(GUIMouse));
		GUIEditor editor = gui.GetComponent<GUIEditor>();
		editor.levelControl = level;
		editor.lineTracer = line;
		editor.spawner = GameScene.Spawners(recorder)[0];
		editor.spawner.bikes[1].AddComponent<GhostControl>();
		gui.GetComponent<GUIMouse>().cursor = new Texture2D(32, 32);
		gui.GetComponent<GUIMouse>().cursor3D = Part("Cursor3D");
	}

	// A pin of the line's end, dragged up and down by its box.
	static void Pin (string name, float x)
	{
		GameObject go = GameObject.Find(name);
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<BoxCollider>().size = new Vector3(150, 150, 50);
		go.AddComponent<PointControl>();
		Child(go, "Pin", typeof(MeshRenderer));
	}

	static GameObject Part (string name, params Type[] types) { return new GameObject(name, types); }

	static Transform Child (GameObject parent, string name, params Type[] types)
	{
		Transform t = new GameObject(name, types).transform;
		t.parent = parent.transform;
		return t;
	}
}
