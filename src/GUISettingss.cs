using System;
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
	public static string[] trackList = new string[] {"01 - Basics_Bumps", "02 - Rolling_Hills", "03 - Big_Steps"};
	[NonSerialized]
	public static string[] onlineTrackList = new string[0];
	[NonSerialized]
	public static string[] customTrackList = new string[0];
	[NonSerialized]
	public static string[] ps3TrackList = new string[0];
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
}
