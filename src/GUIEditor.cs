using System;
using UnityEngine;

// The Editor scene's screen and shared state. The tool bar along the bottom holds the terrain's palette of pieces, the
// tools for the selected pieces, the terrains and the track's tools (retrace, new, test ride, save, load, help); a piece
// dropped on the bar is deleted (TrackElementControl.ReleaseObject). The line is drawn with the pencil (LineTracer) and the
// pins (PointControl); selecting, box selecting, copy and paste are EditHelper's keys and mouse.
[Serializable]
public class GUIEditor : MonoBehaviour
{
	// Serial of the last piece placed: each new or pasted piece takes the next one for its name.
	[NonSerialized]
	public static int numOfObjects;
	// The editor menu control the gamepad has selected (PencilControl and LineTracer hand it over
	// here): the palette pieces are 0 .. objLen-1 and the other controls are numbered around them.
	[NonSerialized]
	public static int focus;
	// Number of pieces in the terrains' obstacle palette.
	[NonSerialized]
	public static int objLen;
	// While the instructions are up the pencil stays hidden.
	[NonSerialized]
	public static bool showInstructions;

	// The level that builds a track (the one the scene opens with, and each one loaded), the drawn line, and the spawner
	// of the test ride's bike.
	public LevelControl levelControl;
	public LineTracer lineTracer;
	public Spawner spawner;

	private static string[] terrainNames = new string[] {"Mountains", "Desert", "Mountain Path", "Woods"};
	private static string[] instructions = new string[] {
		"Drag the pins up or down to set the heights of the start and the end.",
		"Hold the mouse button and draw the track from left to right.",
		"Pick a terrain, then place pieces from the palette and drag them onto the track.",
		"Click a piece to select it, Shift adds to the selection, drag on the board to select a box of pieces, Ctrl+A selects all.",
		"Ctrl+C copies and Ctrl+V pastes the selection. Hold Ctrl to snap a piece to the grid.",
		"Drop pieces on the bar to delete them. The arrows move the view, A and Z zoom."};

	private TerrainControl terrControl;
	private string saveName = string.Empty;
	// The track the level built has been taken as the line to edit.
	private bool isTaken;

	// A new editing session: no pieces yet, focus on the first piece, instructions as the player set them.
	public virtual void Start ()
	{
		numOfObjects = 0;
		focus = 0;
		terrControl = GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl;
		objLen = terrControl.GetTerrainObjects().Length;
		showInstructions = GUISettingss.showInstructions;
		GUISettingss.isHelping = showInstructions;
		GUISettingss.FindCustomTracks();
		if (GUISettingss.trackType == 2)
			saveName = GUISettingss.trackName;
	}

	public virtual void Update ()
	{
		// A track the level has built (the one the scene opens with, or one loaded) becomes the line to edit, and new
		// pieces number on from its last one.
		if (!isTaken && GUISettingss.isTerrainLoaded)
		{
			isTaken = true;
			lineTracer.SetPoints();
			numOfObjects = HighestSerial();
		}
		// The ride is over once the ghost bike is gone (GhostControl removes it).
		if (GUISettingss.isPlayStarted && !GUISettingss.isGhostByke)
			StopRide();
	}

	public virtual void OnGUI ()
	{
		float scale = 1f*Screen.width/GUISettingss.widthLimit;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, Vector3.up), new Vector3(scale, scale, 1));
		float width = GUISettingss.widthLimit;
		float height = width*Screen.height/Screen.width;

		if (GUISettingss.isGhostByke)
		{
			if (GUI.Button(new Rect(width*0.5f-60, height-50, 120, 40), LanguageManager.GetText("Stop Ride")))
				StopRide();
			return;
		}

		Rect panel = new Rect(width*0.5f-300, 120, 600, 250);
		if (GUISettingss.isTrackOfNewVersion)
		{
			GUI.Box(panel, string.Empty);
			GUI.Label(new Rect(panel.x+20, panel.y+20, 560, 60), LanguageManager.GetText("Please Update"));
			if (GUI.Button(new Rect(panel.x+240, panel.y+190, 120, 40), LanguageManager.GetText("Ok")))
			{
				GUISettingss.isTrackOfNewVersion = false;
				NewTrack();
			}
		}
		else if (showInstructions)
		{
			GUI.Box(panel, LanguageManager.GetText("Instructions"));
			for (int i = 0; i < instructions.Length; i++)
				GUI.Label(new Rect(panel.x+20, panel.y+30+i*25, 560, 25), LanguageManager.GetText(instructions[i]));
			if (GUI.Button(new Rect(panel.x+240, panel.y+190, 120, 40), LanguageManager.GetText("Close")))
				showInstructions = GUISettingss.isHelping = false;
		}
		else if (GUISettingss.isSaving)
		{
			GUI.Box(panel, LanguageManager.GetText("Save Track"));
			GUI.Label(new Rect(panel.x+20, panel.y+40, 560, 25), LanguageManager.GetText("Track Name"));
			saveName = GUI.TextField(new Rect(panel.x+20, panel.y+70, 560, 30), saveName);
			if (GUI.Button(new Rect(panel.x+170, panel.y+190, 120, 40), LanguageManager.GetText("Save")) && saveName.Trim().Length > 0)
				SaveTrack(saveName.Trim());
			if (GUI.Button(new Rect(panel.x+310, panel.y+190, 120, 40), LanguageManager.GetText("Cancel")))
				GUISettingss.isSaving = false;
		}
		else if (GUISettingss.isLoadingFiles)
		{
			GUI.Box(panel, LanguageManager.GetText("Load Track"));
			string[] names = GUISettingss.customTrackList;
			if (names.Length > 0)
			{
				int picked = GUI.SelectionGrid(new Rect(panel.x+20, panel.y+30, 560, 150), -1, names, 2);
				if (picked >= 0)
					LoadTrack(picked);
			}
			else
				GUI.Label(new Rect(panel.x+20, panel.y+30, 560, 25), LanguageManager.GetText("No tracks"));
			if (GUI.Button(new Rect(panel.x+240, panel.y+190, 120, 40), LanguageManager.GetText("Cancel")))
				GUISettingss.isLoadingFiles = false;
		}
		GUI.enabled = !GUISettingss.isTrackOfNewVersion && !showInstructions && !GUISettingss.isSaving && !GUISettingss.isLoadingFiles;
		bool enabled = GUI.enabled;

		// What to do next.
		string step = "Place pieces from the palette and drag them onto the track.";
		if (!GUISettingss.lineEnded)
			step = "Draw the track from the start pin to the end pin.";
		else if (!GUISettingss.isTerrainLoaded)
			step = "Pick a terrain.";
		GUI.Label(new Rect(10, height-120, width-20, 25), LanguageManager.GetText(step));

		// The palette and the tools for the selected pieces.
		GameObject[] palette = terrControl.GetTerrainObjects();
		float w = (width*0.5f-10)/palette.Length;
		GUI.enabled = enabled && GUISettingss.lineEnded;
		for (int k = 0; k < palette.Length; k++)
			if (GUI.Button(new Rect(10+k*w, height-90, w-4, 40), LanguageManager.GetText(palette[k].name)))
				NewPiece(k);
		TrackElementControl[] selected = Selected();
		GUI.enabled = enabled && selected.Length > 0;
		float x = width*0.5f;
		w = (width*0.5f-10)/6;
		if (GUI.Button(new Rect(x, height-90, w-4, 40), LanguageManager.GetText("Rotate Left")))
			foreach (TrackElementControl piece in selected)
				piece.AddRotation(-22.5f);
		if (GUI.Button(new Rect(x+w, height-90, w-4, 40), LanguageManager.GetText("Rotate Right")))
			foreach (TrackElementControl piece in selected)
				piece.AddRotation(22.5f);
		if (GUI.Button(new Rect(x+2*w, height-90, w-4, 40), LanguageManager.GetText("Resize")))
			foreach (TrackElementControl piece in selected)
				piece.Resize();
		if (GUI.Button(new Rect(x+3*w, height-90, w-4, 40), LanguageManager.GetText("Static/Dynamic")))
			foreach (TrackElementControl piece in selected)
				if (!piece.isForeverStatic && !piece.isForeverDynamic)
					piece.ChangeBehavior();
		if (GUI.Button(new Rect(x+4*w, height-90, w-4, 40), LanguageManager.GetText("Mode")))
			foreach (TrackElementControl piece in selected)
				piece.ChangeObstacleBehavior();
		if (GUI.Button(new Rect(x+5*w, height-90, w-4, 40), LanguageManager.GetText("Delete")))
			selected[0].DestroyMe();

		// The terrain, then the track's tools.
		GUI.enabled = enabled && GUISettingss.lineEnded;
		int current = GUISettingss.isTerrainLoaded ? terrControl.GetTerrainIndex() : -1;
		int terrain = GUI.SelectionGrid(new Rect(10, height-45, width*0.5f-14, 40), current, Texts(terrainNames), terrainNames.Length);
		if (terrain != current)
		{
			terrControl.ActivateTerrain(terrain);
			GUISettingss.isTerrainLoaded = true;
		}
		if (GUI.Button(new Rect(x, height-45, w-4, 40), LanguageManager.GetText("Retrace")))
		{
			GUISettingss.retrace = true;
			GUISettingss.lineEnded = false;
			GUISettingss.isLineEdit = true;
			GUISettingss.isTerrainLoaded = false;
		}
		GUI.enabled = enabled;
		if (GUI.Button(new Rect(x+w, height-45, w-4, 40), LanguageManager.GetText("New Track")))
			NewTrack();
		GUI.enabled = enabled && GUISettingss.isTerrainLoaded;
		if (GUI.Button(new Rect(x+2*w, height-45, w-4, 40), LanguageManager.GetText("Test Ride")))
			StartRide();
		GUI.enabled = enabled && GUISettingss.lineEnded;
		if (GUI.Button(new Rect(x+3*w, height-45, w-4, 40), LanguageManager.GetText("Save Track")))
			GUISettingss.isSaving = true;
		GUI.enabled = enabled;
		if (GUI.Button(new Rect(x+4*w, height-45, w-4, 40), LanguageManager.GetText("Load Track")))
		{
			GUISettingss.FindCustomTracks();
			GUISettingss.isLoadingFiles = true;
		}
		if (GUI.Button(new Rect(x+5*w, height-45, w-4, 40), LanguageManager.GetText("Help")))
			showInstructions = GUISettingss.isHelping = true;
	}

	// A piece of the palette where the mouse is (the middle of the view when the mouse is on the bar), named
	// "Label-paletteIndex-serial" and the only one selected. It follows the mouse while the button is held.
	private void NewPiece (int k)
	{
		Vector3 at = Input.mousePosition;
		if (at.y < 100)
			at = new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0);
		at.z = Camera.main.WorldToScreenPoint(Vector3.zero).z;
		GameObject prefab = terrControl.GetTerrainObjects()[k];
		GameObject go = Instantiate(prefab, Camera.main.ScreenToWorldPoint(at), prefab.transform.rotation) as GameObject;
		go.name = prefab.name + "-" + k + "-" + (++numOfObjects);
		(go.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isCreated = Input.GetKey(KeyCode.Mouse0);
		EditHelper.selectedObjects.Clear();
		EditHelper.selectedObjects.Add(go);
	}

	private static TrackElementControl[] Selected ()
	{
		TrackElementControl[] pieces = new TrackElementControl[EditHelper.selectedObjects.Count];
		for (int i = 0; i < pieces.Length; i++)
			pieces[i] = EditHelper.selectedObjects[i].GetComponent(typeof(TrackElementControl)) as TrackElementControl;
		return pieces;
	}

	// The serial of a piece is the third field of its name ("Label-paletteIndex-serial*extra").
	private static int HighestSerial ()
	{
		int highest = 0;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("TrackObject"))
		{
			string[] fields = go.name.Split('*')[0].Split('-');
			if (fields.Length > 2)
				highest = Mathf.Max(highest, UnityScript.Lang.UnityBuiltins.parseInt(fields[2]));
		}
		return highest;
	}

	// Clears the scene for a new line: no pieces, no terrain.
	private void NewTrack ()
	{
		EditHelper.selectedObjects.Clear();
		levelControl.Reset();
		GUISettingss.retrace = true;
		isTaken = true;
		numOfObjects = 0;
	}

	// The line, the terrain and every piece, written as a custom track; it becomes the track to play, and the Settings
	// list offers it. The other ends of bridges are left out: their places are in their bridge's name.
	private void SaveTrack (string name)
	{
		Track track = new Track(name, 2);
		track.trackLine = GUISettingss.currentTrackPoints;
		track.terrainIndex = terrControl.GetTerrainIndex();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("TrackObject"))
		{
			TrackElementControl piece = go.GetComponent(typeof(TrackElementControl)) as TrackElementControl;
			if (piece != null && go.name.Split('*')[0].Split('-').Length > 2)
				track.AddObstacle(new TrackObstacle(go.name, go.transform.position, go.transform.eulerAngles, go.transform.localScale.x, piece.isDynamic));
		}
		track.SaveCustomTrack();
		GUISettingss.FindCustomTracks();
		GUISettingss.trackName = name;
		GUISettingss.trackType = 2;
		GUISettingss.listIndex = Array.IndexOf(GUISettingss.customTrackList, name);
		GUISettingss.isSaving = false;
	}

	// The level builds the picked custom track as it does at start; Update then takes it for editing.
	private void LoadTrack (int index)
	{
		GUISettingss.isLoadingFiles = false;
		GUISettingss.trackType = 2;
		GUISettingss.listIndex = index;
		GUISettingss.trackName = saveName = GUISettingss.customTrackList[index];
		EditHelper.selectedObjects.Clear();
		levelControl.Reset();
		isTaken = false;
		GUISettingss.isLoading = true;
		levelControl.StartCoroutine(levelControl.LoadTrack());
	}

	// The test ride: the player's bike at the start, the camera following it until the ride is stopped or the bike is
	// gone; the pieces stay put meanwhile.
	private void StartRide ()
	{
		Vector3 start = levelControl.startingPoint.position;
		GUISettingss.checkpoint = new Vector3(start.x-100, start.y+2, 0);
		GUISettingss.checkpointR = Quaternion.identity;
		EditHelper.selectedObjects.Clear();
		GUISettingss.isGhostByke = true;
		GUISettingss.isPlayStarted = true;
		spawner.Begin();
	}

	private void StopRide ()
	{
		spawner.canBeginTracking = false;
		foreach (string name in new string[] {"Moto(Clone)", "Moto_Static(Clone)"})
			if (GameObject.Find(name) != null)
				Destroy(GameObject.Find(name));
		GUISettingss.isGhostByke = false;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isEndReached = false;
		Camera.main.transform.position = new Vector3(0, 0, GUISettingss.maxCamPosZ);
	}

	private static string[] Texts (string[] keys)
	{
		string[] texts = new string[keys.Length];
		for (int i = 0; i < keys.Length; i++)
			texts[i] = LanguageManager.GetText(keys[i]);
		return texts;
	}
}
