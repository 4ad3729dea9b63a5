/*
 * Holds, as statics, the saved settings, player choices, track choice, round and editor state and
 * world limits that the other scripts share, and draws the Settings screen with Unity's
 * immediate-mode GUI. Start refreshes the custom track list, matches the list index and page to
 * the saved trackType and trackName, and loads that track into GUISettingss.track. Each OnGUI pass
 * draws four sections on a canvas 1024 units wide, and changes take effect as soon as a control
 * returns a different value. Picking a track reloads it at once. An online track that does not
 * load is downloaded by a coroutine, which puts the earlier choice back if that fails. The lobby
 * section reads and writes GUIQuabetix's statics and runs its coroutines on GUIQuabetix.instance.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

[Serializable]
public class GUISettingss : MonoBehaviour
{
	// Saved settings: PlayIntroSound.InitializeGame reads them, GUINavegation.SavePreferences writes them.
	[NonSerialized]
	public static float volumeFX = 1f;
	[NonSerialized]
	public static float volumeBG = 0.5f;
	[NonSerialized]
	public static float volumeEngines = 1f;
	[NonSerialized]
	public static string trackName = "01 - Basics_Bumps";
	[NonSerialized]
	public static int trackType;
	[NonSerialized]
	public static int selectedTerrain;
	[NonSerialized]
	public static bool showInstructions = true;
	[NonSerialized]
	public static bool showControls = true;
	[NonSerialized]
	public static bool invertControls;
	[NonSerialized]
	public static bool horizControls = true;
	[NonSerialized]
	public static bool analogControl;
	[NonSerialized]
	public static bool accelControl;
	[NonSerialized]
	public static bool fastRender;
	[NonSerialized]
	public static bool nightMode;
	[NonSerialized]
	public static bool fasterRender;
	[NonSerialized]
	public static bool classicControl;
	[NonSerialized]
	public static bool showNavBar = true;
	[NonSerialized]
	public static int gameMode;
	[NonSerialized]
	public static int defaultLanguage = 2;
	[NonSerialized]
	public static string langsVersions = string.Empty;
	[NonSerialized]
	public static UnityScript.Lang.Array trackTimeList = new UnityScript.Lang.Array();
	[NonSerialized]
	public static UnityScript.Lang.Array ratedTracks = new UnityScript.Lang.Array();

	// Rider, bike and helmet choices, one entry a player.
	[NonSerialized]
	public static int[] pilot = new int[] {0, 1};
	[NonSerialized]
	public static int[] bike = new int[] {0, 1};
	[NonSerialized]
	public static int[] helmet = new int[] {1, 1};
	[NonSerialized]
	public static int[] riderStyle = new int[] {0, 1};
	[NonSerialized]
	public static int[] bikeStyle = new int[] {0, 0};
	[NonSerialized]
	public static int[] helmetStyle = new int[] {0, 0};
	[NonSerialized]
	public static int[] style = new int[2];
	[NonSerialized]
	public static int[] helmetColor = new int[2];
	[NonSerialized]
	public static bool[] hasAlleyOops = new bool[2];
	[NonSerialized]
	public static bool[] hasTrialRats = new bool[2];
	[NonSerialized]
	public static bool hasHelmet;
	[NonSerialized]
	public static bool isFree;

	// Game options set at start.
	[NonSerialized]
	public static bool decorate = true;
	[NonSerialized]
	public static bool replay = true;
	[NonSerialized]
	public static bool multiplayer;
	[NonSerialized]
	public static bool vr;
	[NonSerialized]
	public static bool interpolation;
	[NonSerialized]
	public static bool ps3;
	[NonSerialized]
	public static bool gamePad;
	[NonSerialized]
	public static int player = 1;
	[NonSerialized]
	public static string player1 = string.Empty;
	[NonSerialized]
	public static string player2 = string.Empty;
	[NonSerialized]
	public static bool proxyUse;
	[NonSerialized]
	public static bool activateProxyUse;

	// Tracks: trackType indexes trackTypes (0 built-in, 1 online, 2 custom, 3 PS3).
	[NonSerialized]
	public static string[] trackTypes = new string[] {"Original", "Online", "Custom", "PS3"};
	[NonSerialized]
	public static string[] trackList = new string[] {"01 - Basics_Bumps", "02 - Rolling_Hills", "03 - Big_Steps", "04 - Trap_Alley"};
	[NonSerialized]
	public static string[] onlineTrackList = new string[0];
	[NonSerialized]
	public static string[] customTrackList = new string[0];
	[NonSerialized]
	public static string[] ps3TrackList = new string[0];
	/// <summary>
	/// Position of trackName within TrackNames(trackType); Start, PickTrack and Accept keep the two
	/// in step.
	/// </summary>
	[NonSerialized]
	public static int listIndex;
	[NonSerialized]
	public static Track track;
	[NonSerialized]
	public static Vector3[] currentTrackPoints = new Vector3[0];
	[NonSerialized]
	public static bool isOnlineTrackLoaded = true;
	[NonSerialized]
	public static bool isTrackOfNewVersion;

	// Round state.
	[NonSerialized]
	public static bool canPlay;
	[NonSerialized]
	public static bool startNewGame;
	[NonSerialized]
	public static bool firstTime = true;
	[NonSerialized]
	public static bool disabled;
	[NonSerialized]
	public static bool isOnReplay;
	[NonSerialized]
	public static bool isEndReached;
	[NonSerialized]
	public static bool isPlayStarted;
	[NonSerialized]
	public static bool isPlayStarted2;
	[NonSerialized]
	public static bool isCameraReady;
	[NonSerialized]
	public static bool isCameraReady2;
	[NonSerialized]
	public static bool isPilotCrashed;
	[NonSerialized]
	public static bool isPilot2Crashed;
	[NonSerialized]
	public static Vector3 checkpoint;
	[NonSerialized]
	public static Quaternion checkpointR = Quaternion.identity;
	[NonSerialized]
	public static Vector3 checkpoint2;
	[NonSerialized]
	public static Quaternion checkpointR2 = Quaternion.identity;
	[NonSerialized]
	public static UnityScript.Lang.Array checkpoints = new UnityScript.Lang.Array();
	[NonSerialized]
	public static UnityScript.Lang.Array checkpoints2 = new UnityScript.Lang.Array();

	// Editor state.
	[NonSerialized]
	public static bool isLineEdit;
	[NonSerialized]
	public static bool lineEnded;
	[NonSerialized]
	public static bool retrace;
	[NonSerialized]
	public static bool isSaving;
	[NonSerialized]
	public static bool isLoading;
	[NonSerialized]
	public static bool isLoadingFiles;
	[NonSerialized]
	public static bool isTerrainLoaded;
	[NonSerialized]
	public static bool isObjectInstanced;
	[NonSerialized]
	public static bool isGhostByke;
	[NonSerialized]
	public static bool isTakingImage;
	[NonSerialized]
	public static bool isHelping;
	[NonSerialized]
	public static int currentTotalWeight;

	// Limits, in world units. The drawn line keeps within +-maxLineHeight and the pencil x range
	// of +-2150 (limCamPosX - 500); pins and pieces keep within +-maxCubeHeight.
	[NonSerialized]
	public static float widthLimit = 1024f;
	[NonSerialized]
	public static float maxLineHeight = 800f;
	[NonSerialized]
	public static float maxCubeHeight = 1000f;
	[NonSerialized]
	public static float lineWidth = 80f;
	[NonSerialized]
	public static float blockSize = 160f;
	[NonSerialized]
	public static float deltaObjectPos = 20f;
	[NonSerialized]
	public static float limCamPosX = 2650f;
	[NonSerialized]
	public static float limCamPosY = 1000f;
	[NonSerialized]
	public static float maxCamPosZ = -3000f;
	[NonSerialized]
	public static float minCamPosZ = -400f;
	[NonSerialized]
	public static float cameraSpeed = 2000f;
	[NonSerialized]
	public static float birdLimitX = 2650f;
	[NonSerialized]
	public static float birdLimitY = 600f;
	[NonSerialized]
	public static float birdLimitZ = 300f;

	// The Settings screen: what to play (track type and track, terrain, game mode), the controls, graphics,
	// volumes and language, each player's rider, bike and helmet, and the online lobby. The navigation bar
	// beside it starts the Game, and its SavePreferences keeps these choices.
	private const int tracksPerPage = 16;
	private const int riders = 4;
	private const int bikes = 2;
	private const int helmets = 4;
	private const int styles = 3;
	private static string[] terrainNames = new string[] {"Mountains", "Desert", "Mountain Path", "Woods"};
	private static string[] gameModes = new string[] {"One Player", "Two Players", "Two Players Race"};

	// The track list on show (picking a track from it sets trackType), its page, and whose rider is on show.
	private int shownType;
	private int page;
	private int rider;
	// The turning rider preview, which shows the player whose tab is open.
	private SpinnerPilots preview;

	public virtual void Start ()
	{
		// The custom list is rebuilt first so that TrackNames(2) is current before the saved name
		// is looked up in it.
		FindCustomTracks();
		preview = FindObjectOfType(typeof(SpinnerPilots)) as SpinnerPilots;
		shownType = trackType;
		// IndexOf gives -1 when the saved name is not in the list, and Max turns that into 0. For
		// example, type 0 with "03 - Big_Steps" gives 2, and an unknown name gives 0.
		listIndex = Mathf.Max(0, Array.IndexOf(TrackNames(trackType), trackName));
		// Integer division puts index 20 on page 1 and index 15 on page 0.
		page = listIndex / tracksPerPage;
		LoadSelectedTrack();
	}

	// The player's own tracks: the .trk files of the custom tracks folder, '_' shown as a space.
	public static void FindCustomTracks ()
	{
		// Every .trk file in the custom folder becomes one entry; "My_Track.trk" is listed as "My
		// Track".
		string[] files = Directory.GetFiles(new Track().GetCustomDirectoryPath(), "*.trk");
		string[] names = new string[files.Length];
		for (int i = 0; i < files.Length; i++)
			names[i] = Path.GetFileNameWithoutExtension(files[i]).Replace('_', ' ');
		// With an ordinal sort, upper-case names come before lower-case ones, so "Zed" is listed
		// before "apple".
		Array.Sort(names, StringComparer.Ordinal);
		// The finished array replaces the old one in one assignment, so readers see either the old
		// list or the new one.
		customTrackList = names;
	}

	private static string[] TrackNames (int type)
	{
		// Any type other than 1, 2 or 3, out-of-range values included, falls back to the built-in
		// list.
		if (type == 1)
			return onlineTrackList;
		if (type == 2)
			return customTrackList;
		if (type == 3)
			return ps3TrackList;
		return trackList;
	}

	// The lobby hashes and sends GUISettingss.track, so it is the chosen track, loaded.
	private static bool LoadSelectedTrack ()
	{
		track = new Track(trackName, trackType);
		// The result tells whether the track could be loaded locally; GUISettingss.track is
		// replaced either way.
		return track.LoadTrackInt();
	}

	private void PickTrack (int type, int index)
	{
		// The previous choice is kept before it is overwritten, so that DownloadTrack can restore
		// it.
		int oldType = trackType, oldIndex = listIndex;
		string oldName = trackName;
		Track old = track;
		trackType = type;
		listIndex = index;
		trackName = TrackNames(type)[index];
		// Only an online track, and only when a downloader exists, is fetched after a failed load;
		// for other types the new choice stays as it is.
		if (!LoadSelectedTrack() && type == 1 && TrackDownloader.GetInstance() != null)
			StartCoroutine(DownloadTrack(oldType, oldIndex, oldName, old));
	}

	// An online track not kept yet is fetched now; the bar waits for it. One that does not load is not chosen: the
	// choice before it comes back.
	private IEnumerator DownloadTrack (int oldType, int oldIndex, string oldName, Track old)
	{
		TrackDownloader downloader = TrackDownloader.GetInstance();
		// The name is captured so that, after the download, the code can tell whether the player
		// picked something else in the meantime.
		string name = trackName;
		isOnlineTrackLoaded = false;
		// Names are stored with underscores; spaces are turned back into them for the download.
		yield return StartCoroutine(downloader.DownloadTrack(name.Replace(' ', '_')));
		// If another track was picked during the download, the result is dropped, and the new
		// choice is neither committed nor rolled back.
		if (name == trackName && trackType == 1)
		{
			Track online = downloader.errorLoading ? null : new Track(name, downloader.trackData);
			if (online != null && online.LoadOnlineTrack())
				track = online;
			else
			{
				trackType = oldType;
				listIndex = oldIndex;
				trackName = oldName;
				track = old;
			}
		}
		// This runs whichever way the download went, so the flag is always cleared after the
		// yield.
		isOnlineTrackLoaded = true;
	}

	public virtual void OnGUI ()
	{
		// For example, a 2048-pixel-wide screen gives a scale of 2, so every rectangle below is
		// drawn at twice its size.
		float scale = 1f*Screen.width/widthLimit;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, Vector3.up), new Vector3(scale, scale, 1));
		// Visible height in canvas units: a 1920x1080 screen gives 1024*1080/1920 = 576, so the
		// error line is drawn at y 506.
		float height = widthLimit*Screen.height/Screen.width;

		// While the lobby logs in or is in use the choices stay as they are.
		GUI.enabled = !disabled;
		TrackSection(20, 320);
		OptionsSection(360, 300);
		RiderSection(680, 324);
		LobbySection(680, 324);

		// Turned back on so that the two status lines below always stay readable.
		GUI.enabled = true;
		GUI.Label(new Rect(20, height-70, widthLimit-40, 25), GUIQuabetix.errorstring);
		// The lobby message is shown only while an invitation is pending or the lobby has hidden
		// its controls.
		if (GUIQuabetix.hidesome || GUIQuabetix.invited != string.Empty || GUIQuabetix.invitedby != string.Empty)
			GUI.Label(new Rect(20, height-40, widthLimit-40, 25), GUIQuabetix.msgstring);
	}

	private void TrackSection (float x, float w)
	{
		GUI.Label(new Rect(x, 70, w, 20), LanguageManager.GetText("Track Type"));
		// The PS3 tab is offered only when that list has entries, which gives four buttons instead
		// of three.
		int types = ps3TrackList.Length > 0 ? 4 : 3;
		string[] texts = new string[types];
		for (int i = 0; i < types; i++)
			texts[i] = LanguageManager.GetText(trackTypes[i]);
		int type = GUI.SelectionGrid(new Rect(x, 90, w, 30), shownType, texts, types);
		if (type != shownType)
		{
			shownType = type;
			// A new tab starts at its first page, and opening the custom tab rescans the folder.
			page = 0;
			if (type == 2)
				FindCustomTracks();
		}

		GUI.Label(new Rect(x, 125, w, 20), LanguageManager.GetText("Track") + ": " + LanguageManager.GetText(trackName));
		string[] names = TrackNames(shownType);
		int first = page*tracksPerPage;
		// For example, 20 names on page 1 give first = 16 and count = 4; a page past the end gives
		// a count of 0 or less and no grid.
		int count = Mathf.Min(tracksPerPage, names.Length - first);
		if (count > 0)
		{
			texts = new string[count];
			for (int i = 0; i < count; i++)
				texts[i] = LanguageManager.GetText(names[first + i]);
			// The chosen track is highlighted only when the viewed tab is its type; the value is
			// relative to the current page.
			int selected = trackType == shownType ? listIndex - first : -1;
			// Each row of two is 30 units tall, so 5 names need (5+1)/2 = 3 rows, a height of 90.
			int picked = GUI.SelectionGrid(new Rect(x, 150, w, 30*((count + 1)/2)), selected, texts, 2);
			if (picked != selected)
				PickTrack(shownType, first + picked);
		}
		else if (shownType == 1 && TrackDownloader.GetInstance() != null && !TrackDownloader.GetInstance().isListLoaded)
			GUI.Label(new Rect(x, 150, w, 25), LanguageManager.GetText("Loading tracks..."));
		else
			GUI.Label(new Rect(x, 150, w, 25), LanguageManager.GetText("No tracks"));
		// The page buttons appear only when the list has more than one page; each one moves only
		// while there is a page in its direction.
		if (names.Length > tracksPerPage)
		{
			if (GUI.Button(new Rect(x, 395, w*0.5f-5, 25), LanguageManager.GetText("Previous Page")) && page > 0)
				page--;
			if (GUI.Button(new Rect(x + w*0.5f+5, 395, w*0.5f-5, 25), LanguageManager.GetText("Next Page")) && first + tracksPerPage < names.Length)
				page++;
		}

		// A picked terrain is applied on the next Game (TerrainControl takes it while firstTime).
		GUI.Label(new Rect(x, 430, w, 20), LanguageManager.GetText("Terrain"));
		int terrain = GUI.SelectionGrid(new Rect(x, 450, w, 50), selectedTerrain, Texts(terrainNames), 2);
		if (terrain != selectedTerrain)
		{
			selectedTerrain = terrain;
			firstTime = true;
		}

		GUI.Label(new Rect(x, 510, w, 20), LanguageManager.GetText("Game Mode"));
		int mode = GUI.SelectionGrid(new Rect(x, 530, w, 75), gameMode, Texts(gameModes), 1);
		if (mode != gameMode)
		{
			gameMode = mode;
			// Mode 0 is a single player; both two-player modes set multiplayer.
			multiplayer = mode != 0;
		}
	}

	private void OptionsSection (float x, float w)
	{
		GUI.Label(new Rect(x, 70, w, 20), LanguageManager.GetText("Controls"));
		showInstructions = GUI.Toggle(new Rect(x, 90, w, 22), showInstructions, LanguageManager.GetText("Show Instructions"));
		showControls = GUI.Toggle(new Rect(x, 112, w, 22), showControls, LanguageManager.GetText("Show Controls"));
		invertControls = GUI.Toggle(new Rect(x, 134, w, 22), invertControls, LanguageManager.GetText("Invert Controls"));
		horizControls = GUI.Toggle(new Rect(x, 156, w, 22), horizControls, LanguageManager.GetText("Horizontal Controls"));
		analogControl = GUI.Toggle(new Rect(x, 178, w, 22), analogControl, LanguageManager.GetText("Analog Control"));
		classicControl = GUI.Toggle(new Rect(x, 200, w, 22), classicControl, LanguageManager.GetText("Classic Control"));
		showNavBar = GUI.Toggle(new Rect(x, 222, w, 22), showNavBar, LanguageManager.GetText("Navigation Bar"));

		GUI.Label(new Rect(x, 255, w, 20), LanguageManager.GetText("Graphics"));
		fastRender = GUI.Toggle(new Rect(x, 275, w, 22), fastRender, LanguageManager.GetText("Fast Render"));
		// Faster rendering leaves out the decoration and the replay, as at start.
		bool faster = GUI.Toggle(new Rect(x, 297, w, 22), fasterRender, LanguageManager.GetText("Faster Render"));
		// These are set only when the toggle changes, so otherwise decorate and replay keep
		// whatever was set elsewhere; Recorder.replay is kept in step with them.
		if (faster != fasterRender)
		{
			fasterRender = faster;
			decorate = !faster;
			replay = !faster;
			Recorder.replay = replay;
		}
		nightMode = GUI.Toggle(new Rect(x, 319, w, 22), nightMode, LanguageManager.GetText("Night Mode"));

		// Volumes in five steps: off, 25%, 50%, 75%, full.
		GUI.Label(new Rect(x, 350, w, 20), LanguageManager.GetText("Sound"));
		volumeFX = Volume(new Rect(x, 370, w, 25), volumeFX, LanguageManager.GetText("Effects"));
		volumeBG = Volume(new Rect(x, 400, w, 25), volumeBG, LanguageManager.GetText("Music"));

		GUI.Label(new Rect(x, 435, w, 20), LanguageManager.GetText("Language"));
		// A new index here makes the next LanguageManager.GetText call load that language's table,
		// because the loaded language no longer matches.
		defaultLanguage = GUI.SelectionGrid(new Rect(x, 455, w, 100), defaultLanguage, LanguageManager.langNames, 3);
	}

	private static float Volume (Rect rect, float volume, string name)
	{
		string[] texts = new string[5];
		for (int i = 0; i < 5; i++)
			texts[i] = name + " " + (i*25) + "%";
		// The volume is rounded to the nearest quarter step: 0.5 gives 2 (50%), and 0.3 gives 1.2,
		// so 1 (25%).
		int level = Mathf.Clamp(Mathf.RoundToInt(volume*4), 0, 4);
		int picked = GUI.SelectionGrid(rect, level, texts, 5);
		// The value is kept unless a different step is clicked, so a volume between steps such as
		// 0.3 lasts until the player clicks one.
		return picked == level ? volume : picked*0.25f;
	}

	private void RiderSection (float x, float w)
	{
		GUI.Label(new Rect(x, 70, w, 20), LanguageManager.GetText("Rider"));
		// rider is 0 or 1 and indexes each per-player array below.
		rider = GUI.SelectionGrid(new Rect(x, 90, w, 25), rider, new string[] {LanguageManager.GetText("Player") + " 1", LanguageManager.GetText("Player") + " 2"}, 2);
		// The preview follows the open tab when a SpinnerPilots was found in Start.
		if (preview) preview.selector = rider;
		pilot[rider] = GUI.SelectionGrid(new Rect(x, 120, w, 25), pilot[rider], Numbered("Rider", riders), riders);
		bike[rider] = GUI.SelectionGrid(new Rect(x, 150, w, 25), bike[rider], Numbered("Bike", bikes), bikes);
		// Helmet 0 is none; 1 to 4 are the helmets.
		string[] texts = new string[helmets + 1];
		texts[0] = LanguageManager.GetText("No Helmet");
		Array.Copy(Numbered("Helmet", helmets), 0, texts, 1, helmets);
		// Five choices in three columns make two rows, hence the height of 50.
		helmet[rider] = GUI.SelectionGrid(new Rect(x, 180, w, 50), helmet[rider], texts, 3);
		riderStyle[rider] = GUI.SelectionGrid(new Rect(x, 235, w, 25), riderStyle[rider], Numbered("Rider Style", styles), styles);
		bikeStyle[rider] = GUI.SelectionGrid(new Rect(x, 265, w, 25), bikeStyle[rider], Numbered("Bike Style", styles), styles);
		helmetStyle[rider] = GUI.SelectionGrid(new Rect(x, 295, w, 25), helmetStyle[rider], Numbered("Helmet Style", styles), styles);
	}

	// The online lobby: log in, pick a player and invite them to the chosen track, or answer an invitation.
	private void LobbySection (float x, float w)
	{
		GUIQuabetix lobby = GUIQuabetix.instance;
		GUI.Label(new Rect(x, 335, w, 20), LanguageManager.GetText("Online Game"));
		if (!GUIQuabetix.loggedin)
		{
			GUIQuabetix.username = GUI.TextField(new Rect(x, 360, w, 25), GUIQuabetix.username);
			GUIQuabetix.password = GUI.PasswordField(new Rect(x, 390, w, 25), GUIQuabetix.password, '*');
			if (GUI.Button(new Rect(x, 420, w, 30), LanguageManager.GetText("Login")))
				lobby.StartCoroutine(lobby.TestAndLogin());
			// While logged out, only the login controls are drawn.
			return;
		}

		// The lobby is re-enabled even when disabled is set, so that Logout stays usable while the
		// other sections are greyed out.
		GUI.enabled = true;
		GUI.Label(new Rect(x, 360, w-110, 25), GUIQuabetix.username);
		if (GUI.Button(new Rect(x+w-100, 360, 100, 25), LanguageManager.GetText("Logout")))
			lobby.StartCoroutine(lobby.Logout());
		// Once hidesome is set, for instance by Accept, only the name and Logout remain.
		if (GUIQuabetix.hidesome)
			return;

		// An incoming invitation is handled before one's own outgoing invitation.
		if (GUIQuabetix.invitedby != string.Empty)
		{
			if (GUI.Button(new Rect(x, 390, w*0.5f-5, 25), LanguageManager.GetText("Accept")))
				Accept(lobby);
			if (GUI.Button(new Rect(x+w*0.5f+5, 390, w*0.5f-5, 25), LanguageManager.GetText("Decline")))
			{
				lobby.StartCoroutine(lobby.SendMsg(GUIQuabetix.protocol + " Invitation denied from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
				GUIQuabetix.invitedby = string.Empty;
			}
		}
		else if (GUIQuabetix.invited != string.Empty)
		{
			if (GUI.Button(new Rect(x, 390, w, 25), LanguageManager.GetText("Cancel Invitation")))
			{
				lobby.StartCoroutine(lobby.SendMsg(GUIQuabetix.protocol + " Invitation cancelled from " + GUIQuabetix.username + " to " + GUIQuabetix.invited));
				GUIQuabetix.invited = string.Empty;
			}
		}
		else if (GUI.Button(new Rect(x, 390, w, 25), LanguageManager.GetText("Invite")) && GUIQuabetix.selectfriend >= 0 && GUIQuabetix.selectfriend < GUIQuabetix.friendslist.Length)
			lobby.Invite();

		// Who is in the room, with their status beside them.
		int n = GUIQuabetix.friendslist.Length;
		if (n > 0)
		{
			// The list is 25 units tall per name, and the joined statuses line up beside the rows
			// one line each.
			GUIQuabetix.selectfriend = GUI.SelectionGrid(new Rect(x, 420, w-100, 25*n), GUIQuabetix.selectfriend, GUIQuabetix.friendslist, 1);
			GUI.Label(new Rect(x+w-95, 420, 95, 25*n), string.Join("\n", GUIQuabetix.statuslist));
		}
	}

	// Takes the invitation's track, tells the inviter, and joins the game they start.
	private void Accept (GUIQuabetix lobby)
	{
		// The invitation carries a list number and a track number, used as trackType and
		// listIndex.
		trackType = GUIQuabetix.templistNumber;
		listIndex = GUIQuabetix.temptrackNumber;
		string[] names = TrackNames(trackType);
		// trackName is replaced only when the index falls within that list.
		if (listIndex < names.Length)
			trackName = names[listIndex];
		LoadSelectedTrack();
		// The tab switches to the accepted track's list so that it is shown highlighted.
		shownType = trackType;
		GUIQuabetix.opponent = GUIQuabetix.invitedby;
		GUIQuabetix.hidesome = true;
		lobby.StartCoroutine(lobby.SendMsg(GUIQuabetix.protocol + " Invitation accepted from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
		// Gotoplay is given 2, the same value gameMode uses for "Two Players Race".
		lobby.StartCoroutine(lobby.Gotoplay(2));
	}

	private static string[] Texts (string[] keys)
	{
		string[] texts = new string[keys.Length];
		for (int i = 0; i < keys.Length; i++)
			texts[i] = LanguageManager.GetText(keys[i]);
		return texts;
	}

	/// <summary>
	/// For example, ("Rider", 4) gives the translated "Rider" followed by 1 to 4.
	/// </summary>
	private static string[] Numbered (string key, int count)
	{
		string[] texts = new string[count];
		for (int i = 0; i < count; i++)
			texts[i] = LanguageManager.GetText(key) + " " + (i + 1);
		return texts;
	}
}
