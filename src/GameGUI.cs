using System;
using Boo.Lang.Runtime;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Style for the left-hand HUD label (elapsed time or local player wins) and for the
	/// instructions title on mobile and desktop.
	/// </summary>
	public GUIStyle timerStyleHD;

	/// <summary>
	/// Style for the right-hand HUD label, which shows the best time or the opponent's wins.
	/// </summary>
	public GUIStyle timerStyle2HD;

	/// <summary>
	/// Style for the centred bottom label that shows titlestate or GUIQuabetix.errorstring.
	/// </summary>
	public GUIStyle trackStyleHD;

	/// <summary>
	/// Skin for the leftmost button of each end-screen row; centralSkin and rightSkin below style
	/// the middle and rightmost buttons.
	/// </summary>
	public GUISkin leftSkin;

	public GUISkin centralSkin;

	public GUISkin rightSkin;

	/// <summary>
	/// Skin for the controls overlay labels. OnGUI changes its label fontSize and alignment, then
	/// sets fontSize back to 0 at the end of each instructions branch.
	/// </summary>
	public GUISkin aloneSkin;

	public GUISkin normalSkin;

	/// <summary>
	/// Skin used only while the New Version Required window is drawn.
	/// </summary>
	public GUISkin windowSkin;

	public GUISkin emptySkin;

	/// <summary>
	/// Skin for the PS3 star-selection grid, drawn over the star boxes so the highlighted cell
	/// marks the star under the cursor.
	/// </summary>
	public GUISkin emptySkinPS3;

	/// <summary>
	/// Style for the end-screen message from DisplayMessage, or for GUIQuabetix.msgstring while
	/// info is being exchanged.
	/// </summary>
	public GUIStyle messageSTyle;

	public GUIStyle messageSTylePS3;

	public GUIStyle messageBlackPS3;

	/// <summary>
	/// Controls images for desktop, PS3 and mobile; OnGUI picks one by platform flags while the
	/// instructions are still shown.
	/// </summary>
	public Texture2D instructionsImage;

	public Texture2D instructionsPS3;

	public Texture2D instructionsMobile;

	public Texture2D[] playbackImgs;

	public GUISkin leftSkinPS3;

	public GUISkin centralSkinPS3;

	public GUISkin rightSkinPS3;

	private float trackTime;

	/// <summary>
	/// Race time. Update adds real seconds times conversionFactor to it, and FormatTime displays it
	/// as if it were seconds.
	/// </summary>
	private float timer;

	/// <summary>
	/// Best stored time for the current track. GetTrackTime returns 6000 when none is stored, and
	/// OnGUI hides the Best label for any value of 6000 or more.
	/// </summary>
	private float bestTime;

	/// <summary>
	/// minutes, seconds and fracSec hold the parts that FormatTime computed last; nothing else in
	/// this class reads them.
	/// </summary>
	private int minutes;

	private int seconds;

	private int fracSec;

	/// <summary>
	/// True while the timer may run; Update sets it when the camera becomes ready outside a replay,
	/// and the restart, replay and save paths clear it.
	/// </summary>
	private bool startCounting;

	/// <summary>
	/// Stays 0 until Start resumes one frame after its yield, so the timer cannot grow during that
	/// first frame; after that it is 1/6.
	/// </summary>
	private float conversionFactor;

	/// <summary>
	/// LevelControl on the object named Manager; it runs RestartLevel and PrepareForReplay as
	/// coroutines started here.
	/// </summary>
	private LevelControl gameManager;

	private Camera mainCamera;

	/// <summary>
	/// False while the controls overlay is shown; any key or face button, or a new-version track,
	/// sets it to true.
	/// </summary>
	private bool isInstructionsGone;

	/// <summary>
	/// Rider hips object. Update looks it up each frame until the bike clone exists, then reads its
	/// x position.
	/// </summary>
	private GameObject rider;

	/// <summary>
	/// Index of the current track in GUISettingss.trackTimeList, set by GetTrackTime and written to
	/// by UpdateTrackTime. It equals the list length when the track has no entry.
	/// </summary>
	private int trackTimeIndex;

	/// <summary>
	/// Set when this run beat bestTime; DisplayMessage then shows the new best time instead of
	/// Track Completed.
	/// </summary>
	private bool isTimeBeaten;

	/// <summary>
	/// Position of the new-version window. GUI.Window returns the dragged rect, and OnGUI stores it
	/// back here so the move persists across frames.
	/// </summary>
	private Rect loadErrorRect;

	private bool isWindows;

	/// <summary>
	/// Length of the track list chosen by trackType, used to wrap listIndex back to 0.
	/// </summary>
	private int supLimit;

	/// <summary>
	/// Guards UpdateTrackTime. OnGUI starts that coroutine on every GUI event while the end screen
	/// is up, so only the first call per finish saves and sends the time. Restart and next-track
	/// paths reset it.
	/// </summary>
	private bool timecheck;

	/// <summary>
	/// Text appended to Track Completed, holding the all-players best from the server. It is empty
	/// when the request failed or has not answered yet.
	/// </summary>
	private string bestonline;

	/// <summary>
	/// Average track rating from the server. A value of -1 marks a failed request, and OnGUI then
	/// hides the stars.
	/// </summary>
	private float rating;

	/// <summary>
	/// Five star textures, one per box, refilled by RatingToStars each time rating changes.
	/// </summary>
	public Texture2D[] stars;

	public Texture2D emptystar;

	public Texture2D halfstar;

	public Texture2D fullstar;

	/// <summary>
	/// Variants used instead of the plain star textures when GUISettingss.ps3 is set.
	/// </summary>
	public Texture2D emptystarY;

	public Texture2D halfstarY;

	public Texture2D fullstarY;

	/// <summary>
	/// False while the player may still rate an online track; it is true for offline tracks, for
	/// tracks already in ratedTracks, and after a SetRating call succeeds.
	/// </summary>
	private bool rated;

	/// <summary>
	/// Small logo drawn in the bottom-left corner while a video is being saved.
	/// </summary>
	public Texture2D logoMini;

	/// <summary>
	/// Set by OnGUI once a save-video playback has ended. While it is set, the end screen reduces
	/// to Restart (navRef 0) and Next Track (navRef 1).
	/// </summary>
	private bool videoSaved;

	/// <summary>
	/// Cursor for the pad-driven menus. Values 0 to 4 select end buttons, in order Restart, Replay,
	/// Play/Pause (only during replay), Save Video and Next Track, shifting down when some are
	/// absent. Values 11 to 15 select stars 1 to 5.
	/// </summary>
	private int navRef;

	/// <summary>
	/// Edge latch for analog and D-pad input. One cursor step happens per push, and the stick or
	/// pad must return to neutral before the next step.
	/// </summary>
	private bool bodyLeanZero = true;

	/// <summary>
	/// Localisation key shown as the bottom title. An empty string hides the title.
	/// </summary>
	private string titlestate;

	/// <summary>
	/// isCameraReady as seen in the previous Update, used to detect when it turns on or off.
	/// </summary>
	private bool prevcamReady;

	/// <summary>
	/// True until the camera first becomes ready, so the first loss of readiness before any GO does
	/// not switch the title back to Ready.
	/// </summary>
	private bool firstpass;

	[NonSerialized]
	public static bool showEndButtons;

	/// <summary>
	/// Makes DisplayMessage count a win only once per finish, although OnGUI calls it every frame.
	/// </summary>
	private bool displayFlag;

	/// <summary>
	/// Height and width of the virtual canvas that OnGUI lays out in, set at the top of each OnGUI
	/// call.
	/// </summary>
	private float maxheight;

	private float maxwidth;

	private bool isMobile;

	/// <summary>
	/// Render target for the GUI in VR mode. OnGUI draws into it on repaint, and guiNav then draws
	/// its own GUI into it.
	/// </summary>
	public RenderTexture capturedGUI;
	public GUINavegation guiNav;

	/// <summary>
	/// Coroutine form of Start. Everything up to the first yield runs in the first frame, and
	/// conversionFactor is set only when Unity resumes it on the next frame.
	/// </summary>
	public virtual IEnumerator Start()
	{
		if(Application.platform==RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer)
			isMobile=true;
		
		this.displayFlag = false;
		GUIQuabetix.msgstring = string.Empty;
		GameGUI.showEndButtons = true;
		GUISettingss.isEndReached = false;
		this.timer = 0f;
		this.startCounting = false;
		this.firstpass = true;
		// Seeding from the current value keeps Update from seeing a false ready-edge on its first
		// frame.
		this.prevcamReady = GUISettingss.isCameraReady;
		this.titlestate = GUISettingss.trackName.Replace("_", " ");
		// Shows the track name, with underscores turned into spaces, until this coroutine sets
		// titlestate to Ready after 12 seconds. It overwrites titlestate whatever Update has set
		// in the meantime.
		base.StartCoroutine(this.TimedTitleChange("Ready", 12f));
		this.videoSaved = false;
		this.rated = true;
		this.navRef = 3;
		// Only trackType 1 tracks take ratings. For them the cursor starts on the fifth star
		// (navRef 15) and the current average is fetched, unless the track is already in
		// ratedTracks.
		if (GUISettingss.trackType == 1)
		{
			this.rated = false;
			this.navRef = 15;
			base.StartCoroutine(this.GetRating());
			// Boo runtime membership test; it is true when trackName is an element of the
			// ratedTracks collection.
			if (RuntimeServices.op_Member(GUISettingss.trackName, GUISettingss.ratedTracks))
			{
				this.rated = true;
				this.navRef = 3;
			}
		}
		this.bestonline = string.Empty;
		this.timecheck = false;
		// Depends on a GameObject named Manager carrying a LevelControl; the cast and the calls
		// made later need it to be present.
		this.gameManager = (LevelControl)GameObject.Find("Manager").GetComponent(typeof(LevelControl));
		this.mainCamera = Camera.main;
		this.bestTime = this.GetTrackTime();
		this.isInstructionsGone = !GUISettingss.showInstructions;
		this.isTimeBeaten = false;
		// Centres a 400x200 window: on a 1280x720 screen its corner is at (440, 210).
		this.loadErrorRect = new Rect(Screen.width * 0.5f - 200f, Screen.height * 0.5f - 150f, 400f, 200f);
		this.isWindows = (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor);
		yield return null;
		this.conversionFactor = 1f / 6f;
	}

	public virtual IEnumerator TimedTitleChange(string newTitle, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		this.titlestate = newTitle;
	}

	/// <summary>
	/// Per-frame logic, in this order: find the rider, start or reset the timer, dismiss the
	/// instructions, set the lock check, run the PS3 end-menu navigation, and track title changes
	/// from the camera state. An early return while paused skips everything after it.
	/// </summary>
	public virtual void Update()
	{
		if (this.rider == null && GameObject.Find("Moto(Clone)") != null)
		{
			this.rider = GameObject.Find("Moto(Clone)/Rider/Hips");
		}
		// The timer starts when the camera becomes ready outside a replay. Otherwise it is stopped
		// and zeroed when there is no checkpoint list, or when the list is empty, counting had
		// started and the camera is no longer ready.
		if (!this.startCounting && GUISettingss.isCameraReady && !GUISettingss.isOnReplay)
		{
			this.startCounting = true;
		}
		else if (GUISettingss.checkpoints == null || (GUISettingss.checkpoints != null && GUISettingss.checkpoints.length == 0 && this.startCounting && !GUISettingss.isCameraReady))
		{
			this.startCounting = false;
			this.timer = 0f;
		}
		if (this.startCounting && !GUISettingss.isEndReached)
		{
			// At 60 frames per second each frame adds (1/60) x (1/6), so one real second adds
			// about 0.1667 to the timer.
			this.timer += Time.deltaTime * this.conversionFactor;
		}
		// Face buttons on pads 1 and 2 count as a key press for dismissing the instructions.
		bool padButtonPressed = false;
		if (InputManager.GetButton("A", 1) || InputManager.GetButton("B", 1) || InputManager.GetButton("X", 1) || InputManager.GetButton("Y", 1))
		{
			padButtonPressed = true;
		}
		if (InputManager.GetButton("A", 2) || InputManager.GetButton("B", 2) || InputManager.GetButton("X", 2) || InputManager.GetButton("Y", 2))
		{
			padButtonPressed = true;
		}
		if ((!this.isInstructionsGone && (Input.anyKeyDown || padButtonPressed)) || GUISettingss.isTrackOfNewVersion)
		{
			this.isInstructionsGone = true;
		}
		// Uses Unity's object-to-bool test on the rider. The check turns on once the hips reach x
		// >= 0 or the scaled timer reaches 30, which is 180 real seconds at the 1/6 factor.
		if (this.rider && (this.rider.transform.position.x >= 0f || this.timer >= 30f))
		{
			LockControl.check = true;
		}
		// Pad and keyboard menu navigation runs only for PS3 mode at the end of a track; other
		// platforms use the mouse buttons in OnGUI.
		if (GUISettingss.ps3 && GUISettingss.isEndReached)
		{
			if (Input.GetAxis("Body Lean") == 0f && Input.GetAxis("Body Lean 2") == 0f && !InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
			{
				this.bodyLeanZero = true;
			}
			// Left step. The clamps after it depend on the menu shown. With a saved video or while
			// logged in, the range is 0..1. For a rated track the range is 0..3, and without
			// replay the values 1 and 2 are skipped. An unrated track keeps the cursor at 11 or
			// above.
			if (this.bodyLeanZero && (Input.GetKeyDown("left") || Input.GetAxis("Body Lean") < -0.5f || Input.GetAxis("Body Lean 2") < -0.5f || InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2)))
			{
				// Returning here also skips the camera-ready title checks and the prevcamReady
				// update at the end of Update for this frame.
				if (GUINavegation.paused)
				{
					return;
				}
				this.bodyLeanZero = false;
				this.navRef--;
				if (this.videoSaved || GUIQuabetix.loggedin)
				{
					if (this.navRef < 0)
					{
						this.navRef = 0;
					}
				}
				else if (this.rated)
				{
					if (this.navRef < 0)
					{
						this.navRef = 0;
					}
					// Without replay only Restart (0) and Next Track (3) exist, so a step from 3
					// onto 2 lands on 0.
					if (!GUISettingss.replay && (this.navRef == 1 || this.navRef == 2))
					{
						this.navRef = 0;
					}
					if (!GUISettingss.isOnReplay && this.navRef > 3)
					{
						this.navRef = 3;
					}
				}
				else if (this.navRef < 11)
				{
					this.navRef = 11;
				}
			}
			// Right step. With a saved video or while logged in, the cap is 1. During replay a
			// rated track caps at 4. Otherwise it caps at 3, and 1 or 2 jump to 3 when replay is
			// off. An unrated track caps at 15.
			if (this.bodyLeanZero && (Input.GetKeyDown("right") || Input.GetAxis("Body Lean") > 0.5f || Input.GetAxis("Body Lean 2") > 0.5f || InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2)))
			{
				if (GUINavegation.paused)
				{
					return;
				}
				this.bodyLeanZero = false;
				this.navRef++;
				if (this.videoSaved || GUIQuabetix.loggedin)
				{
					if (this.navRef > 1)
					{
						this.navRef = 1;
					}
				}
				else if (this.rated)
				{
					if (GUISettingss.isOnReplay)
					{
						if (this.navRef > 4)
						{
							this.navRef = 4;
						}
					}
					else
					{
						if (this.navRef > 3)
						{
							this.navRef = 3;
						}
						if (!GUISettingss.replay && (this.navRef == 1 || this.navRef == 2))
						{
							this.navRef = 3;
						}
					}
				}
				else if (this.navRef > 15)
				{
					this.navRef = 15;
				}
			}
			// Confirm button (Brake, or A on either pad) acts on the item that navRef selects.
			if (Input.GetButtonDown("Brake") || InputManager.GetButtonDown("A", 1) || InputManager.GetButtonDown("A", 2))
			{
				if (GUINavegation.paused)
				{
					return;
				}
				// A new-version track sends the player to the Settings scene, logging out first
				// when logged in.
				if (GUISettingss.isTrackOfNewVersion)
				{
					if (GUIQuabetix.loggedin)
					{
						base.StartCoroutine(GUIQuabetix.instance.Logout());
					}
					Application.LoadLevel("Settings");
				}
				// Logged-in match: 0 asks for the same track again, and 1 advances listIndex and
				// hands over to GatewayToNext. Both hide the end buttons and show the
				// exchanging-info message.
				if (GUIQuabetix.loggedin)
				{
					if (this.navRef == 0)
					{
						GUIQuabetix.restartGame = true;
						GameGUI.showEndButtons = false;
						GUIQuabetix.msgstring = LanguageManager.GetText("ExchangingInfo");
					}
					if (this.navRef == 1)
					{
						GUISettingss.listIndex++;
						this.supLimit = 0;
						if (GUISettingss.trackType == 0)
						{
							this.supLimit = GUISettingss.trackList.Length;
						}
						else if (GUISettingss.trackType == 1)
						{
							this.supLimit = GUISettingss.onlineTrackList.Length;
						}
						else if (GUISettingss.trackType == 3)
						{
							this.supLimit = GUISettingss.ps3TrackList.Length;
						}
						else
						{
							this.supLimit = GUISettingss.customTrackList.Length;
						}
						// Wraps past the end: with a list of 5 and index 4, the increment gives 5,
						// which is reset to 0.
						if (GUISettingss.listIndex >= this.supLimit)
						{
							GUISettingss.listIndex = 0;
						}
						GUIQuabetix.instance.GatewayToNext();
						GameGUI.showEndButtons = false;
						GUIQuabetix.msgstring = LanguageManager.GetText("ExchangingInfo");
					}
				}
				else
				{
					// Offline end menu. 0 restarts, either by reloading the Game scene in
					// multiplayer or by letting LevelControl restart the level.
					if (this.navRef == 0)
					{
						this.timecheck = false;
						this.videoSaved = false;
						this.startCounting = false;
						GUISettingss.isEndReached = false;
						this.timer = 0f;
						if (GUISettingss.multiplayer)
						{
							Application.LoadLevel("Game");
						}
						else
						{
							base.StartCoroutine(this.gameManager.RestartLevel());
						}
						this.isTimeBeaten = false;
					}
					// 1 starts a replay with sound, unless a video was saved, in which case 1
					// means Next Track below. The return leaves the rest of this frame's Update
					// undone.
					if (this.navRef == 1 && !this.videoSaved)
					{
						this.videoSaved = false;
						this.startCounting = false;
						base.StartCoroutine(this.gameManager.PrepareForReplay());
						this.isTimeBeaten = false;
						GUISettingss.isOnReplay = true;
						base.StartCoroutine(this.StopPlay(true));
						return;
					}
					else
					{
						// During replay, 2 toggles playback: it resumes when paused or stopping,
						// and pauses otherwise.
						if (GUISettingss.isOnReplay && this.navRef == 2)
						{
							if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
							{
								Recorder.Instance.StartPlayback(true);
							}
							else
							{
								Recorder.Instance.PausePlayBack();
							}
						}
						// Save Video sits at 3 during replay and at 2 otherwise. It starts a
						// silent playback with saveVideo set and moves the cursor to 1, the Next
						// Track slot of the saved-video menu.
						if ((GUISettingss.isOnReplay && this.navRef == 3) || (!GUISettingss.isOnReplay && this.navRef == 2))
						{
							this.videoSaved = false;
							VideoControl.saveVideo = true;
							this.startCounting = false;
							base.StartCoroutine(this.gameManager.PrepareForReplay());
							this.isTimeBeaten = false;
							GUISettingss.isOnReplay = true;
							base.StartCoroutine(this.StopPlay(false));
							this.navRef = 1;
						}
						// Next Track sits at 4 during replay, at 3 otherwise, or at 1 once a video
						// is saved. Both branches do the same.
						if ((GUISettingss.isOnReplay && this.navRef == 4) || ((!GUISettingss.isOnReplay && this.navRef == 3) || (this.videoSaved && this.navRef == 1)))
						{
							if (GUISettingss.isOnReplay)
							{
								this.GoToNextTrack();
								return;
							}
							else
							{
								this.GoToNextTrack();
								return;
							}
						}
						else if (!this.rated && this.navRef > 10 && this.navRef < 16)
						{
							base.StartCoroutine(this.SetRating(this.navRef - 10));
						}
						else
						{
							// Any other value is pulled back to 3; for example a cursor at 0 after
							// a replay is treated as 3.
							if (this.navRef > 3)
							{
								this.navRef = 3;
							}
							if (this.navRef < 1)
							{
								this.navRef = 3;
							}
						}
					}
				}
			}
		}
		// Rising edge of camera readiness: show GO, and clear the title 12 seconds later.
		if (GUISettingss.isCameraReady && !this.prevcamReady)
		{
			this.titlestate = "GO";
			this.firstpass = false;
			base.StartCoroutine(this.TimedTitleChange(string.Empty, 12f));
		}
		// Falling edge after the first GO: show Ready again, as when the level restarts.
		if (!GUISettingss.isCameraReady && this.prevcamReady && !this.firstpass)
		{
			this.titlestate = "Ready";
		}
		this.prevcamReady = GUISettingss.isCameraReady;
	}

	/// <summary>
	/// Moves to the next track in the list chosen by trackType. Type 0 uses trackList, 1 uses
	/// onlineTrackList, 3 uses ps3TrackList, and any other type uses customTrackList. The index
	/// wraps to 0 past the end, and the Game scene is then reloaded. With an empty list the index
	/// is reset to 0, and the array access then throws.
	/// </summary>
	public virtual void GoToNextTrack()
	{
		this.timecheck = false;
		GUISettingss.listIndex++;
		this.supLimit = 0;
		if (GUISettingss.trackType == 0)
		{
			this.supLimit = GUISettingss.trackList.Length;
		}
		else if (GUISettingss.trackType == 1)
		{
			this.supLimit = GUISettingss.onlineTrackList.Length;
		}
		else if (GUISettingss.trackType == 3)
		{
			this.supLimit = GUISettingss.ps3TrackList.Length;
		}
		else
		{
			this.supLimit = GUISettingss.customTrackList.Length;
		}
		if (GUISettingss.listIndex >= this.supLimit)
		{
			GUISettingss.listIndex = 0;
		}
		if (GUISettingss.trackType == 0)
		{
			GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
		}
		else if (GUISettingss.trackType == 1)
		{
			GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
		}
		else if (GUISettingss.trackType == 3)
		{
			GUISettingss.trackName = GUISettingss.ps3TrackList[GUISettingss.listIndex];
		}
		else
		{
			GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
		}
		GUISettingss.isEndReached = false;
		Application.LoadLevel("Game");
	}


	/// <summary>
	/// Immediate-mode drawing for every GUI event. It first picks a canvas size and matrix, then
	/// draws the new-version window or the HUD, the instructions and the end screen, then the VR
	/// hand-off and the video logo.
	/// </summary>
	public virtual void OnGUI()
	{
		// In VR the GUI is drawn only on Repaint events, into capturedGUI, which is cleared to
		// transparent first, on a 1024x1024 canvas. Layout and input events return at once, so the
		// mouse buttons do not react in VR.
		if (GUISettingss.vr) {
			if (Event.current.type == EventType.Repaint) {
				RenderTexture.active = this.capturedGUI;
				GL.Clear (false, true, new Color (0f, 0f, 0f, 0f));
			} else {
				return;
			}
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f)), new Vector3(1f, 1f, 1f));
			maxwidth=1024;
			maxheight=1024;
		}else if (Screen.width < GUISettingss.widthLimit || isMobile) {
			// Narrow screens and mobile scale the GUI so that layout always assumes widthLimit
			// pixels of width. For example, with widthLimit 1280 on a 640x360 screen the scale is
			// 0.5 and maxheight becomes 1280*360/640 = 720.
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0f, new Vector3 (0f, 1f, 0f)), new Vector3 (1f*Screen.width / GUISettingss.widthLimit, 1f*Screen.width / GUISettingss.widthLimit, 1f));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
		} else {
			maxwidth = Screen.width;
			maxheight = Screen.height;
		}
		// A track made for a newer version replaces the whole GUI with a window that leads back to
		// Settings.
		if (GUISettingss.isTrackOfNewVersion) {
			GUI.skin = this.windowSkin;
			this.loadErrorRect = GUI.Window (50, this.loadErrorRect, new GUI.WindowFunction (this.DisplayLoadingErrorWindow), LanguageManager.GetText ("New Version Required"));
		} else {
			GUI.skin = this.normalSkin;
			// The HUD shows only during live play, not during replay or video saving. Logged-in
			// matches show both names and wins; otherwise the time and the best time show, and
			// only in gameMode 0.
			if (!VideoControl.saveVideo && !GUISettingss.isOnReplay) {
				if (GUIQuabetix.loggedin) {
					if (!GUISettingss.vr) {
						GUI.Label (new Rect (20f, maxheight - 60, 250f, 20f), GUIQuabetix.username + "\n" + LanguageManager.GetText ("Wins:") + " " + GUIQuabetix.wins1.ToString (CultureInfo.InvariantCulture), this.timerStyleHD);
						GUI.Label (new Rect (maxwidth - 270f, maxheight - 60, 250f, 20f), GUIQuabetix.opponent + "\n" + LanguageManager.GetText ("Wins:") + " " + GUIQuabetix.wins2.ToString (CultureInfo.InvariantCulture), this.timerStyle2HD);
					}
				} else if (!GUISettingss.vr) {
					if (GUISettingss.gameMode == 0) {
						GUI.Label (new Rect (20f, maxheight - 40, 250f, 20f), LanguageManager.GetText ("Time:") + " " + this.FormatTime (this.timer), this.timerStyleHD);
					}
					if (!(this.bestTime >= 6000f) && GUISettingss.gameMode == 0) {
						GUI.Label (new Rect (maxwidth - 270f, maxheight - 40, 250f, 20f), LanguageManager.GetText ("Best:") + " " + this.FormatTime (this.bestTime), this.timerStyle2HD);
					}
				}
			}
			if (!GUISettingss.vr && GUISettingss.gameMode == 0) {
				// The title shares its slot with the error string and yields to it whenever an
				// error message is set.
				if (GUIQuabetix.errorstring == string.Empty && this.titlestate != string.Empty) {
					GUI.Label (new Rect (maxwidth * 0.5f - 300f, maxheight - 40, 600f, 20f), LanguageManager.GetText (this.titlestate), this.trackStyleHD);
				}
			}
			if (GUIQuabetix.errorstring != string.Empty) {
				GUI.Label (new Rect (maxwidth * 0.5f - 300f, maxheight - 40, 600f, 20f), GUIQuabetix.errorstring, this.trackStyleHD);
			}
			// The controls overlay stays up until the camera is ready or a key dismisses it. Each
			// platform branch places its labels over the positions of its own image.
			if (!GUISettingss.isCameraReady && !this.isInstructionsGone) {
				if (GUISettingss.ps3) {
					float offset = 0f;
					// In VR the overlay moves up 240 units on the 1024-unit canvas.
					if (GUISettingss.vr)
						offset = -240;
					GUI.skin = this.normalSkin;
					GUI.Box (new Rect (maxwidth * 0.5f - 400f, maxheight * 0.5f - 240 + offset, 800f, 480f), this.instructionsPS3);
					GUI.Label (new Rect (maxwidth * 0.5f - 100f, maxheight * 0.5f - 200 + offset, 200f, 60f), LanguageManager.GetText ("Instructions"), this.trackStyleHD);
					GUI.skin = this.aloneSkin;
					GUI.skin.label.fontSize = 20;
					GUI.skin.label.alignment = TextAnchor.UpperRight;
					GUI.Label (new Rect (maxwidth * 0.5f - 390f, maxheight * 0.5f - 50 + offset, 150f, 60f), LanguageManager.GetText ("Lean Front"));
					GUI.Label (new Rect (maxwidth * 0.5f - 390f, maxheight * 0.5f + 7 + offset, 150f, 60f), LanguageManager.GetText ("Lean Back"));
					GUI.skin.label.alignment = TextAnchor.UpperCenter;
					GUI.Label (new Rect (maxwidth * 0.5f - 40f, maxheight * 0.5f + 120 + offset, 200f, 60f), LanguageManager.GetText ("Camera"));
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					GUI.Label (new Rect (maxwidth * 0.5f + 235f, maxheight * 0.5f - 125 + offset, 145f, 60f), LanguageManager.GetText ("Pause"));
					GUI.Label (new Rect (maxwidth * 0.5f + 235f, maxheight * 0.5f - 95 + offset, 145f, 60f), LanguageManager.GetText ("Forward"));
					GUI.Label (new Rect (maxwidth * 0.5f + 235f, maxheight * 0.5f - 65 + offset, 145f, 60f), LanguageManager.GetText ("Reverse"));
					GUI.Label (new Rect (maxwidth * 0.5f + 235f, maxheight * 0.5f - 35 + offset, 145f, 60f), LanguageManager.GetText ("Brake"));
					GUI.skin.label.fontSize = 0;
				} else if (isMobile) {
					GUI.skin = this.normalSkin;
					GUI.Box (new Rect (maxwidth * 0.5f - 400f, maxheight * 0.5f - 240, 800f, 480f), this.instructionsMobile);
					GUI.Label (new Rect (maxwidth * 0.5f - 325f, maxheight * 0.5f - 180, 200f, 60f), LanguageManager.GetText ("Instructions"), this.timerStyleHD);

					GUI.skin = this.aloneSkin;
					GUI.skin.label.fontSize = 20;
					GUI.skin.label.alignment = TextAnchor.UpperCenter;
					GUI.Label (new Rect (maxwidth * 0.5f - 375f, maxheight * 0.5f + 70, 150f, 60f), LanguageManager.GetText ("Lean Back"));
					GUI.Label (new Rect (maxwidth * 0.5f - 215f, maxheight * 0.5f + 170, 150f, 60f), LanguageManager.GetText ("Lean Front"));
					GUI.Label (new Rect (maxwidth * 0.5f + 55f, maxheight * 0.5f + 170, 150f, 60f), LanguageManager.GetText ("Reverse"));
					GUI.Label (new Rect (maxwidth * 0.5f + 205f, maxheight * 0.5f + 70, 150f, 60f), LanguageManager.GetText ("Forward"));

					GUI.Label (new Rect (maxwidth * 0.5f - 100f, maxheight * 0.5f - 184, 200f, 60f), LanguageManager.GetText ("Zoom Out"));
					GUI.Label (new Rect (maxwidth * 0.5f - 75f, maxheight * 0.5f + 7, 150f, 60f), LanguageManager.GetText("Brake"));
					GUI.skin.label.alignment = TextAnchor.UpperRight;

					GUI.Label (new Rect (maxwidth * 0.5f - 310f, maxheight * 0.5f - 128, 200f, 60f), LanguageManager.GetText("Retire"));

					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					GUI.Label (new Rect (maxwidth * 0.5f + 115f, maxheight * 0.5f - 128, 200f, 60f), LanguageManager.GetText("Restart"));
					GUI.skin.label.fontSize = 0;
				} else
				{
					GUI.skin = this.normalSkin;
					GUI.Box(new Rect(maxwidth * 0.5f - 400f, maxheight * 0.5f - 240f, 800f,500f), this.instructionsImage);
					GUI.Label(new Rect(maxwidth * 0.5f - 325f, maxheight * 0.5f - 180f,200f, 60f), LanguageManager.GetText("Instructions"), this.timerStyleHD);
					GUI.skin = this.aloneSkin;
					GUI.skin.label.fontSize = 20;
					GUI.Label(new Rect(maxwidth * 0.5f - 257f, maxheight * 0.5f - 92f, 150f, 60f), LanguageManager.GetText("Retire"));
					GUI.Label(new Rect(maxwidth * 0.5f - 5f, maxheight * 0.5f - 92f, 150f, 60f), LanguageManager.GetText("Forward"));
					GUI.Label(new Rect(maxwidth * 0.5f + 295f, maxheight * 0.5f - 92f, 150f, 60f), LanguageManager.GetText("Brake"));
					GUI.Label(new Rect(maxwidth * 0.5f - 257f, maxheight * 0.5f + 75f, 150f, 60f), LanguageManager.GetText("Lean Back"));
					GUI.Label(new Rect(maxwidth * 0.5f - 5f, maxheight * 0.5f + 75f, 150f, 60f), LanguageManager.GetText("Reverse"));
					GUI.Label(new Rect(maxwidth * 0.5f + 230f, maxheight * 0.5f + 75f, 150f, 60f), LanguageManager.GetText("Lean Front"));
					GUI.skin.label.alignment = TextAnchor.UpperCenter;
					GUI.Label(new Rect(maxwidth * 0.5f - 385f, maxheight * 0.5f + 190f, 150f, 60f), LanguageManager.GetText("Restart"));
					GUI.Label(new Rect(maxwidth * 0.5f - 225f, maxheight * 0.5f + 190f, 150f, 60f), LanguageManager.GetText("Zoom In"));
					GUI.Label(new Rect(maxwidth * 0.5f - 75f, maxheight * 0.5f + 190f, 150f, 60f), LanguageManager.GetText("Zoom Out"));
					GUI.Label(new Rect(maxwidth * 0.5f + 78f, maxheight * 0.5f + 190f, 150f, 60f), LanguageManager.GetText("Back Camera"));
					GUI.Label(new Rect(maxwidth * 0.5f + 235f, maxheight * 0.5f + 190f, 150f, 60f), LanguageManager.GetText("Side Camera"));
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					GUI.skin.label.fontSize = 0;
				}
			}
			// End screen. The replay branch shows playback controls, and the other branch shows
			// the result box with its end buttons and stars.
			if (GUISettingss.isEndReached) {
				int btnWidth = 150;
				// Language index 6 gets wider buttons, 180 instead of 150.
				if (GUISettingss.defaultLanguage == 6) {
					btnWidth = 180;
				}
				if (GUISettingss.replay && GUISettingss.isOnReplay) {
					// While a video is being saved nothing is drawn. Once playback ends,
					// videoSaved is set, and the next frames show the Restart / Next Track box.
					if (VideoControl.saveVideo) {
						if (Recorder.Instance.IsPlaybackEnded) {
							this.videoSaved = true;
						}
					} else if (videoSaved == true) {
						float offset = 0f;
						if (GUISettingss.vr)
							offset = -200;
						// VR raises the box by 200, while the non-PS3 buttons below keep their
						// unshifted y.
						GUI.Box (new Rect (maxwidth * 0.5f - 200f, maxheight * 0.5f - 100 + offset, 400f, 200f), string.Empty);
						if (!GUISettingss.ps3) {
							GUI.skin = this.leftSkin;
							if (GUI.Button (new Rect (maxwidth * 0.5f - btnWidth, maxheight * 0.5f - 30f, btnWidth, 60f), LanguageManager.GetText ("Restart"))) {
								this.timecheck = false;
								this.videoSaved = false;
								Recorder.Instance.StartPlayback (true);
								this.startCounting = false;
								GUISettingss.isEndReached = false;
								this.timer = 0f;
								if (GUISettingss.multiplayer) {
									Application.LoadLevel ("Game");
								} else {
									base.StartCoroutine (this.gameManager.RestartLevel ());
								}
								this.isTimeBeaten = false;
							}
							GUI.skin = this.rightSkin;
							if (GUI.Button (new Rect (maxwidth * 0.5f + 0, maxheight * 0.5f - 30f, btnWidth, 60f), LanguageManager.GetText ("Next Track"))) {
								this.timecheck = false;
								GUISettingss.listIndex++;
								this.supLimit = 0;
								if (GUISettingss.trackType == 0) {
									this.supLimit = GUISettingss.trackList.Length;
								} else if (GUISettingss.trackType == 1) {
									this.supLimit = GUISettingss.onlineTrackList.Length;
								} else if (GUISettingss.trackType == 3) {
									this.supLimit = GUISettingss.ps3TrackList.Length;
								} else {
									this.supLimit = GUISettingss.customTrackList.Length;
								}
								if (GUISettingss.listIndex >= this.supLimit) {
									GUISettingss.listIndex = 0;
								}
								if (GUISettingss.trackType == 0) {
									GUISettingss.trackName = GUISettingss.trackList [GUISettingss.listIndex];
								} else if (GUISettingss.trackType == 1) {
									GUISettingss.trackName = GUISettingss.onlineTrackList [GUISettingss.listIndex];
								} else if (GUISettingss.trackType == 3) {
									GUISettingss.trackName = GUISettingss.ps3TrackList [GUISettingss.listIndex];
								} else {
									GUISettingss.trackName = GUISettingss.customTrackList [GUISettingss.listIndex];
								}
								GUISettingss.isEndReached = false;
								Application.LoadLevel ("Game");
							}
						} else {
							GUI.skin = this.leftSkin;
							// One-cell SelectionGrid idiom. The cell is highlighted when navRef
							// minus its offset is 0. The grid returns its input unchanged unless
							// the cell is clicked, and a click returns 0, so navRef becomes that
							// cell's offset.
							navRef = GUI.SelectionGrid (new Rect (maxwidth * 0.5f - btnWidth, maxheight * 0.5f - 30f +offset, btnWidth, 60f), navRef, new string[]{
							LanguageManager.GetText ("Restart")
						}, 1);
							GUI.skin = this.rightSkin;
							navRef = 1 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 0, maxheight * 0.5f - 30f + offset, btnWidth, 60f), navRef - 1, new string[]{
							LanguageManager.GetText ("Next Track")
						}, 1);
						}
					}else if (!GUISettingss.ps3) {
						GUI.skin = this.leftSkin;
						if (GUI.Button (new Rect (maxwidth * 0.5f - 375f, maxheight -60, 150f, 60f), LanguageManager.GetText ("Restart"))) {
							this.timecheck = false;
							this.videoSaved = false;
							this.startCounting = false;
							GUISettingss.isEndReached = false;
							this.timer = 0f;
							if (GUISettingss.multiplayer) {
								Application.LoadLevel ("Game");
							} else {
								base.StartCoroutine (this.gameManager.RestartLevel ());
							}
							this.isTimeBeaten = false;
						}
						GUI.skin = this.centralSkin;
						if (GUI.Button (new Rect (maxwidth * 0.5f - 225f, maxheight - 60, 150f, 60f), LanguageManager.GetText ("Replay"))) {
							this.videoSaved = false;
							this.startCounting = false;
							base.StartCoroutine (this.gameManager.PrepareForReplay ());
							this.isTimeBeaten = false;
							GUISettingss.isOnReplay = true;
							base.StartCoroutine (this.StopPlay (true));
						}
						// The middle button shows Play when the recorder is paused or stopping and
						// Pause otherwise, and calls the matching Recorder method.
						if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping) {
							if (GUI.Button (new Rect (maxwidth * 0.5f - 75f, maxheight - 60, 150f, 60f), LanguageManager.GetText ("Play"))) {
								Recorder.Instance.StartPlayback (true);
							}
						} else if (GUI.Button (new Rect (maxwidth * 0.5f - 75f, maxheight - 60, 150f, 60f), LanguageManager.GetText ("Pause"))) {
							Recorder.Instance.PausePlayBack ();
						}
						if (GUI.Button (new Rect (maxwidth * 0.5f + 75f, maxheight - 60, 150f, 60f), LanguageManager.GetText ("Save Video"))) {
							this.videoSaved = false;
							VideoControl.saveVideo = true;
							this.startCounting = false;
							base.StartCoroutine (this.gameManager.PrepareForReplay ());
							this.isTimeBeaten = false;
							GUISettingss.isOnReplay = true;
							base.StartCoroutine (this.StopPlay (false));
						}
						GUI.skin = this.rightSkin;
						if (GUI.Button (new Rect (maxwidth * 0.5f + 225f, maxheight - 60, btnWidth, 60f), LanguageManager.GetText ("Next Track"))) {
							this.timecheck = false;
							GUISettingss.listIndex++;
							this.supLimit = 0;
							if (GUISettingss.trackType == 0) {
								this.supLimit = GUISettingss.trackList.Length;
							} else if (GUISettingss.trackType == 1) {
								this.supLimit = GUISettingss.onlineTrackList.Length;
							} else if (GUISettingss.trackType == 3) {
								this.supLimit = GUISettingss.ps3TrackList.Length;
							} else {
								this.supLimit = GUISettingss.customTrackList.Length;
							}
							if (GUISettingss.listIndex >= this.supLimit) {
								GUISettingss.listIndex = 0;
							}
							if (GUISettingss.trackType == 0) {
								GUISettingss.trackName = GUISettingss.trackList [GUISettingss.listIndex];
							} else if (GUISettingss.trackType == 1) {
								GUISettingss.trackName = GUISettingss.onlineTrackList [GUISettingss.listIndex];
							} else if (GUISettingss.trackType == 3) {
								GUISettingss.trackName = GUISettingss.ps3TrackList [GUISettingss.listIndex];
							} else {
								GUISettingss.trackName = GUISettingss.customTrackList [GUISettingss.listIndex];
							}
							GUISettingss.isEndReached = false;
							Application.LoadLevel ("Game");
						}
					} else if (GUISettingss.vr) {
						// While paused, the grids are drawn disabled so clicks cannot move navRef;
						// GUI.enabled is turned back on afterwards.
						if (GUINavegation.paused) {
							GUI.enabled = false;
						}
						GUI.skin = this.leftSkin;
						navRef = GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 375f, 120, 150f, 60f), navRef, new string[] {
							LanguageManager.GetText ("Restart")
						}, 1);
						GUI.skin = this.centralSkin;
						navRef = 1 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 225f, 120, 150f, 60f), navRef - 1, new string[] {
							LanguageManager.GetText ("Replay")
						}, 1);
						if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping) {
							navRef = 2 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 75f, 120, 150f, 60f), navRef - 2, new string[] {
								LanguageManager.GetText ("Play")
							}, 1);
						} else {
							navRef = 2 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 75f, 120, 150f, 60f), navRef - 2, new string[] {
								LanguageManager.GetText ("Pause")
							}, 1);
						}
						navRef = 3 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 75f, 120, btnWidth, 60f), navRef - 3, new string[] {
							LanguageManager.GetText ("Save Video")
						}, 1);
						GUI.skin = this.rightSkin;
						navRef = 4 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 225f, 120, btnWidth, 60f), navRef - 4, new string[] {
							LanguageManager.GetText ("Next Track")
						}, 1);
						GUI.enabled = true;
					} else {
						if (GUINavegation.paused) {
							GUI.enabled = false;
						}
						GUI.skin = this.leftSkin;
						navRef = GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 375f, maxheight - 60, 150f, 60f), navRef, new string[] {
							LanguageManager.GetText ("Restart")
						}, 1);
						GUI.skin = this.centralSkin;
						navRef = 1 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 225f, maxheight - 60, 150f, 60f), navRef - 1, new string[] {
							LanguageManager.GetText ("Replay")
						}, 1);
						if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping) {
							navRef = 2 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 75f, maxheight - 60, 150f, 60f), navRef - 2, new string[] {
								LanguageManager.GetText ("Play")
							}, 1);
						} else {
							navRef = 2 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 75f, maxheight - 60, 150f, 60f), navRef - 2, new string[] {
								LanguageManager.GetText ("Pause")
							}, 1);
						}
						navRef = 3 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 75f, maxheight - 60, btnWidth, 60f), navRef - 3, new string[] {
							LanguageManager.GetText ("Save Video")
						}, 1);
						GUI.skin = this.rightSkin;
						navRef = 4 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 225f, maxheight - 60, btnWidth, 60f), navRef - 4, new string[] {
							LanguageManager.GetText ("Next Track")
						}, 1);
						GUI.enabled = true;
					}
				} else {
					// VR moves the result box up 190, and gameMode 2 moves it a further 35.
					int offset = 0;
					if (GUISettingss.vr) {
						offset = -190;
					}
					if(GUISettingss.gameMode == 2)
						offset -= 35;
					// Online tracks get a 350-high box to leave room for the stars; the other
					// track types use 300.
					if (GUISettingss.trackType == 1) {
						GUI.Box (new Rect (maxwidth * 0.5f - 350f, maxheight * 0.5f - 190f + offset, 700f, 350f), string.Empty);
					}
					if (GUISettingss.trackType == 0) {
						GUI.Box (new Rect (maxwidth * 0.5f - 350f, maxheight * 0.5f - 190f + offset, 700f, 300f), string.Empty);
					}
					if (GUISettingss.trackType == 2) {
						GUI.Box (new Rect (maxwidth * 0.5f - 350f, maxheight * 0.5f - 190f + offset, 700f, 300f), string.Empty);
					}
					if (GUISettingss.trackType == 3) {
						GUI.Box (new Rect (maxwidth * 0.5f - 350f, maxheight * 0.5f - 190f + offset, 700f, 300f), string.Empty);
					}
					if (GameGUI.showEndButtons) {
						GUI.Label (new Rect (maxwidth * 0.5f - 200f, maxheight * 0.5f - 140f + offset, 400f, 300f), this.DisplayMessage (), this.messageSTyle);
					} else {
						GUI.Label (new Rect (maxwidth * 0.5f - 200f, maxheight * 0.5f - 70f + offset, 400f, 200f), GUIQuabetix.msgstring, this.messageSTyle);
					}
					if (GUISettingss.gameMode == 0) {
						// Started on every GUI event while the end screen is up; timecheck turns
						// every call after the first into a no-op.
						base.StartCoroutine (this.UpdateTrackTime ());
					}
					// In logged-in matches only the player who holds endController sees Same Track
					// and Next Track.
					if (GUIQuabetix.loggedin) {
						if (GUISettingss.ps3) {
							if (GameGUI.showEndButtons && GUIQuabetix.endController) {
								if (GUINavegation.paused) {
									GUI.enabled = false;
								}
								GUI.skin = this.leftSkin;
								navRef = GUI.SelectionGrid (new Rect (maxwidth * 0.5f - btnWidth, maxheight * 0.5f - 20f + offset, btnWidth, 60f), navRef, new string[] {
								LanguageManager.GetText ("Same Track")
								}, 1);
								GUI.skin = this.rightSkin;
								navRef = 1 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 0, maxheight * 0.5f - 20f + offset, btnWidth, 60f), navRef - 1, new string[] {
									LanguageManager.GetText ("Next Track")
								}, 1);
								GUI.enabled = true;
							}
						} else if (GameGUI.showEndButtons && GUIQuabetix.endController) {
							GUI.skin = this.leftSkin;
							if (GUI.Button (new Rect (maxwidth * 0.5f - btnWidth, maxheight * 0.5f - 20f + offset, btnWidth, 60f), LanguageManager.GetText ("Same Track"))) {
								GUIQuabetix.restartGame = true;
								GameGUI.showEndButtons = false;
								GUIQuabetix.msgstring = LanguageManager.GetText ("ExchangingInfo");
							}
							GUI.skin = this.rightSkin;
							if (GUI.Button (new Rect (maxwidth * 0.5f + 0, maxheight * 0.5f - 20f + offset, btnWidth, 60f), LanguageManager.GetText ("Next Track"))) {
								GUISettingss.listIndex++;
								this.supLimit = 0;
								if (GUISettingss.trackType == 0) {
									this.supLimit = GUISettingss.trackList.Length;
								} else if (GUISettingss.trackType == 1) {
									this.supLimit = GUISettingss.onlineTrackList.Length;
								} else if (GUISettingss.trackType == 3) {
									this.supLimit = GUISettingss.ps3TrackList.Length;
								} else {
									this.supLimit = GUISettingss.customTrackList.Length;
								}
								if (GUISettingss.listIndex >= this.supLimit) {
									GUISettingss.listIndex = 0;
								}
								GUIQuabetix.instance.GatewayToNext ();
								GameGUI.showEndButtons = false;
								GUIQuabetix.msgstring = LanguageManager.GetText ("ExchangingInfo");
							}
						}
					} else {
						int btnGap = 0;
						// Without replay only Restart and Next Track are drawn, and btnGap moves
						// both 150 units inward. Restart then starts at w/2 - 300 + 150 = w/2 -
						// 150 and Next Track at w/2 + 150 - 150 = w/2.
						if (!GUISettingss.replay) {
							btnGap = 150;
						}
						if (GUISettingss.ps3) {
							if (GUINavegation.paused) {
								GUI.enabled = false;
							}
							GUI.skin = this.leftSkin;
							navRef = GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 300f + btnGap, maxheight * 0.5f - 20f + offset, 150f, 60f), navRef, new string[] {
								LanguageManager.GetText ("Restart")
							}, 1);
							// The PS3 grid offsets stay 0..3 even when Replay and Save Video are
							// absent, which is why Update skips 1 and 2 when replay is off.
							if (GUISettingss.replay) {
								GUI.skin = this.centralSkin;
								navRef = 1 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 150f, maxheight * 0.5f - 20f + offset, 150f, 60f), navRef - 1, new string[] {
									LanguageManager.GetText ("Replay")
								}, 1);
								navRef = 2 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f, maxheight * 0.5f - 20f + offset, 150f, 60f), navRef - 2, new string[] {
									LanguageManager.GetText ("Save Video")
								}, 1);
							}
							GUI.skin = this.rightSkin;
							navRef = 3 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 150f - btnGap, maxheight * 0.5f - 20f + offset, btnWidth, 60f), navRef - 3, new string[] {
								LanguageManager.GetText ("Next Track")
							}, 1);
							GUI.enabled = true;
						} else {
							GUI.skin = this.leftSkin;
							if (GUI.Button (new Rect (maxwidth * 0.5f - 300f + btnGap, maxheight * 0.5f - 20f + offset, 150f, 60f), LanguageManager.GetText ("Restart"))) {
								this.timecheck = false;
								this.videoSaved = false;
								this.startCounting = false;
								GUISettingss.isEndReached = false;
								this.timer = 0f;
								if (GUISettingss.multiplayer) {
									Application.LoadLevel ("Game");
								} else {
									base.StartCoroutine (this.gameManager.RestartLevel ());
								}
								this.isTimeBeaten = false;
							}
							if (GUISettingss.replay) {
								GUI.skin = this.centralSkin;
								if (GUI.Button (new Rect (maxwidth * 0.5f - 150f, maxheight * 0.5f - 20f + offset, 150f, 60f), LanguageManager.GetText ("Replay"))) {
									this.videoSaved = false;
									this.startCounting = false;
									base.StartCoroutine (this.gameManager.PrepareForReplay ());
									this.isTimeBeaten = false;
									GUISettingss.isOnReplay = true;
									base.StartCoroutine (this.StopPlay (true));
								}
								if (GUI.Button (new Rect (maxwidth * 0.5f, maxheight * 0.5f - 20f + offset, 150f, 60f), LanguageManager.GetText ("Save Video"))) {
									this.videoSaved = false;
									VideoControl.saveVideo = true;
									this.startCounting = false;
									base.StartCoroutine (this.gameManager.PrepareForReplay ());
									this.isTimeBeaten = false;
									GUISettingss.isOnReplay = true;
									base.StartCoroutine (this.StopPlay (false));
								}
							}

							GUI.skin = this.rightSkin;
							if (GUI.Button (new Rect (maxwidth * 0.5f + 150f - btnGap, maxheight * 0.5f - 20f + offset, btnWidth, 60f), LanguageManager.GetText ("Next Track"))) {
								this.timecheck = false;
								GUISettingss.listIndex++;
								this.supLimit = 0;
								if (GUISettingss.trackType == 0) {
									this.supLimit = GUISettingss.trackList.Length;
								} else if (GUISettingss.trackType == 1) {
									this.supLimit = GUISettingss.onlineTrackList.Length;
								} else if (GUISettingss.trackType == 3) {
									this.supLimit = GUISettingss.ps3TrackList.Length;
								} else {
									this.supLimit = GUISettingss.customTrackList.Length;
								}
								if (GUISettingss.listIndex >= this.supLimit) {
									GUISettingss.listIndex = 0;
								}
								if (GUISettingss.trackType == 0) {
									GUISettingss.trackName = GUISettingss.trackList [GUISettingss.listIndex];
								} else if (GUISettingss.trackType == 1) {
									GUISettingss.trackName = GUISettingss.onlineTrackList [GUISettingss.listIndex];
								} else if (GUISettingss.trackType == 3) {
									GUISettingss.trackName = GUISettingss.ps3TrackList [GUISettingss.listIndex];
								} else {
									GUISettingss.trackName = GUISettingss.customTrackList [GUISettingss.listIndex];
								}
								GUISettingss.isEndReached = false;
								Application.LoadLevel ("Game");
							}
						}
					}
					// Stars appear only for online tracks in gameMode 0 or 1, and only when the
					// last rating request did not fail.
					if (!(this.rating <= -1f) && GUISettingss.trackType == 1 && GUISettingss.gameMode < 2) {
						if (!this.rated) {
							GUI.Label (new Rect (maxwidth * 0.5f - 57f, maxheight * 0.5f + 60f, 200f, 30f), LanguageManager.GetText ("Rate this Track"));
						}
						GUI.skin = this.emptySkin;
						GUI.Box (new Rect (maxwidth * 0.5f - 75f, maxheight * 0.5f + 90f, 30f, 30f), this.stars [0]);
						GUI.Box (new Rect (maxwidth * 0.5f - 45f, maxheight * 0.5f + 90f, 30f, 30f), this.stars [1]);
						GUI.Box (new Rect (maxwidth * 0.5f - 15f, maxheight * 0.5f + 90f, 30f, 30f), this.stars [2]);
						GUI.Box (new Rect (maxwidth * 0.5f + 15f, maxheight * 0.5f + 90f, 30f, 30f), this.stars [3]);
						GUI.Box (new Rect (maxwidth * 0.5f + 45f, maxheight * 0.5f + 90f, 30f, 30f), this.stars [4]);
						if (GUISettingss.ps3) {
							// On PS3 the selectable star grid is drawn only while the cursor is on
							// a star, mapping stars 1..5 to navRef 11..15.
							if (!this.rated && this.navRef > 10 && this.navRef < 16) {
								GUI.skin = this.emptySkinPS3;
								navRef = 11 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 75f, maxheight * 0.5f + 90f, 30f, 30f), this.navRef - 11, new string[]{string.Empty}, 1);
								navRef = 12 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 45f, maxheight * 0.5f + 90f, 30f, 30f), this.navRef - 12, new string[]{string.Empty}, 1);
								navRef = 13 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f - 15f, maxheight * 0.5f + 90f, 30f, 30f), this.navRef - 13, new string[]{string.Empty}, 1);
								navRef = 14 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 15f, maxheight * 0.5f + 90f, 30f, 30f), this.navRef - 14, new string[]{string.Empty}, 1);
								navRef = 15 + GUI.SelectionGrid (new Rect (maxwidth * 0.5f + 45f, maxheight * 0.5f + 90f, 30f, 30f), this.navRef - 15, new string[]{string.Empty}, 1);
							}
						} else if (!this.rated) {
							// Mouse rating: each invisible button over a star sends its 1..5
							// value.
							if (GUI.Button (new Rect (maxwidth * 0.5f - 75f, maxheight * 0.5f + 90f, 30f, 30f), string.Empty)) {
								base.StartCoroutine (this.SetRating (1));
							}
							if (GUI.Button (new Rect (maxwidth * 0.5f - 45f, maxheight * 0.5f + 90f, 30f, 30f), string.Empty)) {
								base.StartCoroutine (this.SetRating (2));
							}
							if (GUI.Button (new Rect (maxwidth * 0.5f - 15f, maxheight * 0.5f + 90f, 30f, 30f), string.Empty)) {
								base.StartCoroutine (this.SetRating (3));
							}
							if (GUI.Button (new Rect (maxwidth * 0.5f + 15f, maxheight * 0.5f + 90f, 30f, 30f), string.Empty)) {
								base.StartCoroutine (this.SetRating (4));
							}
							if (GUI.Button (new Rect (maxwidth * 0.5f + 45f, maxheight * 0.5f + 90f, 30f, 30f), string.Empty)) {
								base.StartCoroutine (this.SetRating (5));
							}
						}
					}
				}


			}
			// Lets guiNav draw into the same texture, then restores rendering to the screen.
			if (GUISettingss.vr) {
				guiNav.OnGUItoTex();
				RenderTexture.active=null;
			}
			// While saving video the logo is drawn on screen. In VR the canvas is reset to the
			// real screen size first.
			if (VideoControl.saveVideo) {
				if (GUISettingss.vr) {
					GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0f, new Vector3 (0f, 1f, 0f)), new Vector3 (1f, 1f, 1f));
					maxwidth = Screen.width;
					maxheight = Screen.height;
				}
				GUI.Label (new Rect (10f, maxheight - 60, 168f, 60f), logoMini);
			}
		}
	}

	/// <summary>
	/// Body of the new-version window. Ok logs out when logged in and loads the Settings scene, and
	/// the whole window can be dragged.
	/// </summary>
	public virtual void DisplayLoadingErrorWindow(int windowID)
	{
		GUI.Label(new Rect(20f, 50f, 360f, 200f), LanguageManager.GetText("Please Update"));
		if (GUI.Button(new Rect(150f, 120f, 100f, 60f), "Ok"))
		{
			if (GUIQuabetix.loggedin)
			{
				base.StartCoroutine(GUIQuabetix.instance.Logout());
			}
			Application.LoadLevel("Settings");
		}
		GUI.DragWindow();
	}

	/// <summary>
	/// Splits a time in seconds into mm:ss:hh. For 75.25 it gives minutes 1, seconds 15 and
	/// hundredths 25, which prints as 01:15:25. Minutes above 99 print with more digits.
	/// </summary>
	public virtual string FormatTime(float dataTime)
	{
		this.minutes = (int)(dataTime * (1f / 60f));
		this.seconds = (int)(dataTime % 60f);
		this.fracSec = (int)((dataTime - Mathf.Floor(dataTime)) * 100f);
		return string.Format("{0:00}:{1:00}:{2:00}", this.minutes, this.seconds, this.fracSec);
	}

	/// <summary>
	/// Builds the end-screen text each frame. Logged-in matches show winner and track-choice text,
	/// gameMode 0 shows the best time or completion, gameMode 1 shows congratulations, and gameMode
	/// 2 shows two-player results. Any other case returns an empty string.
	/// </summary>
	public virtual string DisplayMessage()
	{
		if (GUIQuabetix.loggedin)
		{
			string trackChoiceText = null;
			// Cleared on every call while the logged-in end screen shows, so receivedHash stays
			// empty during that time.
			GUIQuabetix.receivedHash = string.Empty;
			if (GUIQuabetix.endController)
			{
				trackChoiceText = LanguageManager.GetText("SelectTrack");
			}
			else
			{
				// A player without endController waits for the opponent to choose the next track.
				trackChoiceText = LanguageManager.GetText("PleaseWaitFor") + " " + GUIQuabetix.opponent + "\n\n" + LanguageManager.GetText("ToDecideTrack");
			}
			if (EndSensor.winner == 1)
			{
				if (!this.displayFlag)
				{
					this.displayFlag = true;
					//Primer participante
					GUIQuabetix.wins1++;
				}
				return LanguageManager.GetText("YouAreWinner") + "\n\n" + trackChoiceText;
			}
			if (EndSensor.winner == 2)
			{
				if (!this.displayFlag)
				{
					this.displayFlag = true;
					GUIQuabetix.wins2++;
				}
				return GUIQuabetix.opponent + " " + LanguageManager.GetText("IsTheWinner") + "\n\n" + trackChoiceText;
			}
			// No winner decided yet: returns null, so the label shows no text.
			return null;
		}
		if (GUISettingss.gameMode == 0)
		{
			if (this.isTimeBeaten)
			{
				return LanguageManager.GetText("Best Time") + " " + this.FormatTime(this.timer);
			}
			return LanguageManager.GetText("Track Completed") + this.bestonline;
		}
		if (GUISettingss.gameMode == 1)
		{
			return LanguageManager.GetText("Track Completed") + "\n\n" + LanguageManager.GetText("Congratulations!");
		}
		if (GUISettingss.gameMode == 2)
		{
			if (GUISettingss.vr) {
				if (EndSensor.winner == 1) {
					return LanguageManager.GetText("Winner");
				} else if (EndSensor.winner == 2) {
					return LanguageManager.GetText("Loser");
				}
			} else {
				if (EndSensor.winner == 1) {
					// The newlines separate the two results vertically within the 300-high label,
					// one for each side of the split screen.
					return LanguageManager.GetText ("Winner") + "\n\n\n\n\n\n" + LanguageManager.GetText ("Loser");
				} else if (EndSensor.winner == 2) {
					return LanguageManager.GetText ("Loser") + "\n\n\n\n\n\n" + LanguageManager.GetText ("Winner");
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Looks up the stored best time for trackName. Entries have the form name|time; for example,
	/// Hill|12.5 returns 12.5. With no match it returns 6000 and leaves trackTimeIndex equal to the
	/// list length.
	/// </summary>
	public virtual float GetTrackTime()
	{
		string savedName = string.Empty;
		this.trackTimeIndex = GUISettingss.trackTimeList.length;
		for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
		{
			savedName = (GUISettingss.trackTimeList[i] as string).Split('|')[0];
			if (savedName.Equals(GUISettingss.trackName))
			{
				this.trackTimeIndex = i;
				break;
			}
		}
		if (this.trackTimeIndex >= GUISettingss.trackTimeList.length)
		{
			return 6000f;
		}
		return UnityBuiltins.parseFloat((GUISettingss.trackTimeList[this.trackTimeIndex] as string).Split('|')[1]);
	}

	/// <summary>
	/// Runs once per finish (see timecheck). A new best is written back to trackTimeList. Except on
	/// trackType 2, the time is then sent to the server with an MD5 hash, and the reply is read as
	/// the all-players best.
	/// </summary>
	public virtual IEnumerator UpdateTrackTime()
	{
		if (!this.timecheck)
		{
			this.timecheck = true;
			// A strict less-than; a time equal to the best does not count as beaten.
			if (!(this.timer >= this.bestTime))
			{
				this.bestTime = this.timer;
				GUISettingss.trackTimeList[this.trackTimeIndex] = GUISettingss.trackName + "|" + this.timer.ToString();
				this.isTimeBeaten = true;
			}
			if (GUISettingss.trackType != 2)
			{
				string hash = Md5.Md5Sum(this.timer.ToString() + "HASH_SALT_PLACEHOLDER");
				WWW gettime = new WWW("http://game-server.example/Motorbike/GetTime.php?Track=" + GUISettingss.trackName.Replace(" ", "_") + "&Time=" + this.timer.ToString(CultureInfo.InvariantCulture) + "&Hash=" + hash);
				yield return gettime;
				// On failure the message shows only Track Completed; on success the reply is
				// parsed as a float and formatted like the local times.
				if (gettime.error != null)
				{
					this.bestonline = string.Empty;
				}
				else
				{
					this.bestonline = "\n\n" + LanguageManager.GetText("All Players Best: ") + this.FormatTime(UnityBuiltins.parseFloat(gettime.text));
				}
			}
		}
	}

	/// <summary>
	/// Restarts playback from a clean stop. The one-second wait gives StopPlayBack time to settle
	/// before StartPlayback is called, with or without sound.
	/// </summary>
	public virtual IEnumerator StopPlay(bool withSound)
	{
		Recorder.Instance.StopPlayBack();
		yield return new WaitForSeconds(1f);
		Recorder.Instance.StartPlayback(withSound);
	}

	/// <summary>
	/// Maps the average rating to five star images. Star i is full above i - 0.25 and half above i
	/// - 0.75. For rating 3.4 that gives full, full, full, half, empty, and rating -1 leaves all
	/// five empty.
	/// </summary>
	public virtual void RatingToStars()
	{
		if (GUISettingss.ps3)
		{
			int i = 1;
			while (i < 6)
			{
				if (this.rating > i - 0.25)
				{
					this.stars[i - 1] = this.fullstarY;
				}
				else if (this.rating > i - 0.75)
				{
					this.stars[i - 1] = this.halfstarY;
				}
				else
				{
					this.stars[i - 1] = this.emptystarY;
				}
				i++;
			}
		}
		else
		{
			int i = 1;
			while (i < 6)
			{
				if (this.rating > i - 0.25)
				{
					this.stars[i - 1] = this.fullstar;
				}
				else if (this.rating > i - 0.75)
				{
					this.stars[i - 1] = this.halfstar;
				}
				else
				{
					this.stars[i - 1] = this.emptystar;
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Fetches the average rating for the current track, with the name underscored and hashed. A
	/// failed request sets rating to -1, which hides the stars; otherwise the reply is parsed. The
	/// stars are refreshed either way.
	/// </summary>
	public virtual IEnumerator GetRating()
	{
		string trackName = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(trackName + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://game-server.example/Motorbike/GetRating.php?Track=" + trackName + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			this.rating = -1;
		}
		else
		{
			this.rating = UnityBuiltins.parseFloat(getrating.text);
		}
		this.RatingToStars();
	}

	/// <summary>
	/// Sends a 1..5 rating and reads back the new average. On success the track is marked rated,
	/// the cursor moves to 2, and the track name is pushed onto ratedTracks so that later Starts
	/// skip rating it. On failure the stars are hidden.
	/// </summary>
	public virtual IEnumerator SetRating(int myRating)
	{
		string trackName = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(trackName + "HASH_SALT_PLACEHOLDER");
		WWW setrating = new WWW("http://game-server.example/Motorbike/SetRating.php?Track=" + trackName + "&Rating=" + myRating.ToString(CultureInfo.InvariantCulture) + "&Hash=" + hash);
		yield return setrating;
		if (setrating.error != null)
		{
			this.rating = -1;
		}
		else
		{
			this.rating = UnityBuiltins.parseFloat(setrating.text);
			this.rated = true;
			this.navRef = 2;
			GUISettingss.ratedTracks.Push(GUISettingss.trackName);
		}
		this.RatingToStars();
	}
}
