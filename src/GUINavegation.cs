/*
 * Runs the top navigation bar, the gamepad pause menu, frame-rate recovery and pause handling
 * shared by the Game, Settings, Editor and About scenes. Start sets navRef from the loaded scene,
 * sets the time scale (6 in Game and Editor, 1 elsewhere), saves preferences and, in VR, takes
 * over the headset's pause state. Update counts the FixedUpdate calls in each frame to decide when
 * to run FixFrameRate, follows VRPause edges, and in pad mode moves navRef and toggles pause.
 * ExecutePause then swaps the Game scene between fast and slow time. OnGUI draws through
 * OnGUItoTex, and StopGame ends an online session; the static paused, loading and gamestate flags
 * are shared with other scripts.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class GUINavegation : MonoBehaviour
{
	/// <summary>
	/// Skins for the mouse bar: the left button, the two middle buttons, the right button, and the
	/// single Logout button; skinBGletters draws the offset label behind each button in Game and
	/// Editor.
	/// </summary>
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;
	public GUISkin skinBGletters;
	/// <summary>
	/// Second camera's image, drawn full screen in VR or into half the screen in the multiplayer
	/// Game scene.
	/// </summary>
	public RenderTexture rendTexture;
	
	/// <summary>
	/// Same roles as the skins above, used when pad (ps3) navigation is on.
	/// </summary>
	public GUISkin skinleftPS3;
	public GUISkin skincenterPS3;
	public GUISkin skinrightPS3;
	public GUISkin skinalonePS3;
	
	[NonSerialized]
	public static bool showSecondCamera;
	[NonSerialized]
	public static bool paused;
	
	private bool showBar = true;
	/// <summary>
	/// Selected menu entry: 0 Game, 1 Settings, 2 Editor, 3 About, clamped to 0..3 in Update.
	/// </summary>
	private int navRef;
	/// <summary>
	/// Latch that lets a held d-pad move navRef one step; it resets once both pads release left and
	/// right.
	/// </summary>
	private bool bodyLeanZero = true;
	
	[NonSerialized]
	public static bool loading;
	
	/// <summary>
	/// Logical GUI width and height; they keep whatever the last draw path set.
	/// </summary>
	private float maxheight;
	private float maxwidth;
	
	[NonSerialized]
	public static string gamestate;
	
	/// <summary>
	/// Latch for the Y button, so holding it toggles pause once.
	/// </summary>
	private bool menuZero = true;

	/// <summary>
	/// Fixed steps run since the last Update; Update reads it and zeroes it each frame.
	/// </summary>
	private int fxupcount;
	/// <summary>
	/// Consecutive frames that ran more than 50 fixed steps.
	/// </summary>
	private int excdcount;
	/// <summary>
	/// Set once FixFrameRate(true) has run, so Update triggers the fix at most once per component.
	/// </summary>
	private bool fratefixd;
	
	private bool isMobile;
	
	/// <summary>
	/// FPS sampling: timeleft counts down from updateInterval, and accum and frames collect
	/// per-frame rates until then.
	/// </summary>
	private float updateInterval = 0.5f;
	private float accum = 0;
	private int frames = 0;
	private float timeleft = 0.5f;
	private string fpsText;
	private bool showFPS;
	
	/// <summary>
	/// Last frame's VRPause.paused, so Update acts only on edges.
	/// </summary>
	private bool prevVRPause;

	//initializes frame rate fixer, VR settings and game pad identification
	public IEnumerator Start()
	{
		prevVRPause = false;
		showFPS = false;
		// Passing false leaves fratefixd unset, so Update can still start one marked fix later.
		StartCoroutine(FixFrameRate(false));
		loading = false;
		navRef = 0;
		fxupcount = 0;
		excdcount = 0;
		fratefixd = false;
		paused = false;
		
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			isMobile = true;
		
		// The pad menu's highlight starts on the button of the scene now loaded.
		if(Application.loadedLevelName == "Game")
			navRef = 0;
		if(Application.loadedLevelName == "Settings")
			navRef = 1;
		if(Application.loadedLevelName == "Editor")
			navRef = 2;
		if(Application.loadedLevelName == "About")
			navRef = 3;
		
		// ExecutePause treats a time scale of exactly 6 as unpaused, so this value has to match
		// it.
		if(Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
			Time.timeScale = 6;
		else
			Time.timeScale = 1;
		
		// Only sources present when Start runs get the longer range.
		AudioSource[] AS = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource fx in AS)
				fx.maxDistance = 10000;
		
		// Pad IDs are identified once, then InputManager.iDSet skips it.
		if (GUISettingss.gamePad == true) 
		{
			if (InputManager.iDSet == false) 
			{
				StartCoroutine(InputManager.IdentifyIDs());
			}
		}
		
		// Preferences are written on every scene start as well as on quit.
		SavePreferences();
		
		//VR SETTINGS
		if (GUISettingss.vr == true && GUIAbout.appStore == AppStore.Oculus)
		{
			//Registering VR functions to responde to VR Events
			OVRManager.VrFocusAcquired += VrFocusAcquired;
			OVRManager.VrFocusLost += VrFocusLost;
	    	// OnDestroy removes these three handlers under the same condition.
	    	OVRManager.display.RecenteredPose += RecenteredPose;

			//placing the game on Pause if player activated it in Radio Station
			paused = RadioStation.paused;
			// Start is a coroutine so it can wait one frame here before ExecutePause swaps to slow
			// time and mutes audio.
			if (paused == true)
			{
				yield return null;
				ExecutePause();
			}
		}
		
		if (GUISettingss.vr == true && GUIAbout.appStore == AppStore.Steam)
		{
			// If this sets paused, Update's first frame sees VRPause rising while prevVRPause is
			// false, but its paused == false test stops a second ExecutePause.
			paused = VRPause.paused;
			if (paused == true)
			{
				yield return null;
				ExecutePause();
			}
		}
	}
	
	//briefly slows down time to reset the frame rate
	public IEnumerator FixFrameRate (bool mark)
	{
		// Outside the Game scene this does nothing.
		if (Application.loadedLevelName == "Game")
		{
			Time.timeScale = 0.5F;
			// For one frame it runs at 0.5/0.005 = 100 fixed steps per real second, then returns
			// to 6/0.05 = 120.
			Time.fixedDeltaTime = 0.005f;
			yield return null;
			Time.timeScale = 6;
			Time.fixedDeltaTime = 0.05f;
			
			if(mark == true)
				fratefixd = true;
		}
	}
	
	//just to count fixdeltatime frames
	public void FixedUpdate ()
	{
		// Counts how many fixed steps Unity ran between two rendered frames.
		fxupcount +=1;
	}
	
	//fps counter, frame rate fixing, VR pause and navigation
	public void Update ()
	{
		if (showFPS == true)
		{
			timeleft -= Time.deltaTime;
			// deltaTime is scaled, so timeScale/deltaTime is the real frame rate; at scale 6 a
			// deltaTime of 0.1 gives 60.
			accum += Time.timeScale/Time.deltaTime;
			frames +=1;

			if(timeleft <= 0)
			{
				// Average of the per-frame rates over about half a second of scaled time.
				fpsText = (accum/frames).ToString("f2");
				timeleft = updateInterval;
				accum = 0;
				frames = 0;
			}
		}
		
		//count frame rate excesses
		if (fxupcount > 50)
			excdcount +=1;
		else
			excdcount = 0;
		
		// At 120 fixed steps per real second, more than 50 in one frame means that frame took over
		// about 0.42 real seconds.
		fxupcount = 0;
		
		//frame rate fixing
		if (excdcount > 10)
		{
			// Eleven slow frames in a row trigger the fix; one normal frame zeroes the count.
			excdcount = 0;
			
			if(fratefixd == false)
				StartCoroutine(FixFrameRate(true));
		}
		
		
		if (GUISettingss.vr == true && GUIAbout.appStore == AppStore.Steam)
		{
			// A rising VRPause edge pauses only if nothing has paused already, so ExecutePause's
			// toggle isn't reversed.
			if(VRPause.paused == true && prevVRPause == false && paused == false)
    		{
				paused = true;
				ExecutePause();
			}
    		// A falling edge always resumes.
    		if(VRPause.paused == false && prevVRPause == true)
    		{
				paused = false;
				ExecutePause();
			}
		}
		// Updated every frame, even outside Steam VR, so a later switch starts from the true last
		// state.
		prevVRPause = VRPause.paused;
		
		if (GUISettingss.showNavBar == true)
			showBar = true;
		else
		{
			// Mouse y runs bottom-up, so this rect is the top tenth of the screen where the bar is
			// drawn; the lower rect hides it, and a pointer off screen keeps the last state.
			if(new Rect(0, Screen.height*0.9f, Screen.width, Screen.height*0.1f).Contains(Input.mousePosition))  
				showBar = true;
			if(new Rect(0, 0, Screen.width, Screen.height*0.9f).Contains(Input.mousePosition))  
				showBar = false; 
		}
		
		// Either Control key or either Command key counts as the modifier.
		bool controlPressed = Input.GetKey(KeyCode.LeftControl);
		if (!controlPressed)
		{
			controlPressed = Input.GetKey(KeyCode.RightControl);
		}
		if (!controlPressed)
		{
			controlPressed = Input.GetKey(KeyCode.LeftCommand);
		}
		if (!controlPressed)
		{
			controlPressed = Input.GetKey(KeyCode.RightCommand);
		}
	
		// Ctrl/Cmd+K switches between the mouse bar and pad navigation.
		if (Input.GetKeyDown("k"))
		{
			if(controlPressed == true)
				GUISettingss.ps3 = !GUISettingss.ps3;
		}
		
		//PS3 navigation
		if (GUISettingss.ps3 == true)
		{
			// In VR, the radio station or VRPause menu takes all pad input, including the pause
			// toggle below.
			if (GUISettingss.vr == true)
				if (RadioStation.paused == true || VRPause.paused == true)
					return;
			//pause
			if (paused == true)
			{
				//avoid accelerated "horizontal"
				if(!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
					bodyLeanZero = true;
				
				//"horizontal" -
				if ((bodyLeanZero == true && (InputManager.GetButton("DPL", 1) || InputManager.GetButton ("DPL", 2))) || Input.GetKeyDown("left"))
				{
					// Arrow keys use GetKeyDown and bypass the latch; both directions clamp at the
					// ends rather than wrap.
					bodyLeanZero = false;					
					navRef --;
					if (navRef < 0)
						navRef = 0;
				}
				
				//"horizontal" +
				if ((bodyLeanZero == true && (InputManager.GetButton("DPR", 1) || InputManager.GetButton ("DPR", 2))) || Input.GetKeyDown("right"))
				{
					bodyLeanZero = false;					
					navRef ++;
					if (navRef > 3)
						navRef = 3;
				}
				
				//Check for any of the default cross (PS3) buttons
				if (InputManager.GetButtonUp("A", 1) || InputManager.GetButtonUp("A", 2)|| Input.GetKeyDown("space"))
				{
					// Logged in during Game, the only action is Logout; otherwise navRef picks the
					// scene, and Game goes through LoadGame.
					if (Application.loadedLevelName == "Game" && GUIQuabetix.loggedin == true)
						StartCoroutine(StopGame());
					else
					{
						if (navRef == 0)
						{
							StartCoroutine(LoadGame());
						}
						if (navRef == 1)
						{
							Application.LoadLevel("Settings");
						}
						if (navRef == 2)
						{
							Application.LoadLevel("Editor");
						}
						if (navRef == 3)
						{
							Application.LoadLevel("About");
						}
					}
				}
				
			}
			
			//toggle pause
			if (!InputManager.GetButton("Y", 1) && !InputManager.GetButton("Y", 2))
				menuZero = true;
			// The p key toggles on each press, while the pad needs Y released in between.
			if (menuZero == true && (InputManager.GetButton("Y", 1) || InputManager.GetButton ("Y", 2) || Input.GetKeyDown("p")))
			{
				menuZero = false;
				paused = !paused;
				ExecutePause();
			}
		}
	}
	
	//VR Delegates, on VR focus gain/loss, execute pause - it will be executed only if appropriate
	public void VrFocusAcquired()
	{
		// Both focus handlers act only when the state changes, keeping ExecutePause's toggle in
		// step with paused.
		if (paused)
		{
			paused = false;
			ExecutePause();
		}
	}
	
	public void VrFocusLost()
	{
		if (!paused)
		{
			paused = true;
			ExecutePause();
		}
	}
	
	//Re-center head pose
	public void RecenteredPose()
	{
		// Resets the tracked head pose to the current one.
		UnityEngine.VR.InputTracking.Recenter();
	}
	
	//Unregistering the VR functions that Start registered, so a scene's handlers go with it
	public void OnDestroy()
	{
		// Same condition as the registration in Start, so only handlers that were added are
		// removed.
		if (GUISettingss.vr == true && GUIAbout.appStore == AppStore.Oculus)
		{
			OVRManager.VrFocusAcquired -= VrFocusAcquired;
			OVRManager.VrFocusLost -= VrFocusLost;
			OVRManager.display.RecenteredPose -= RecenteredPose;
		}
	}
	
	public void ExecutePause()
	{
		// Outside the Game scene nothing changes, even though callers still flip paused.
		if (Application.loadedLevelName == "Game")
		{
			// Scale 6 with 0.05 steps and scale 0.5 with 0.005 steps are the only two states this
			// toggles between.
			if (Time.timeScale == 6)
			{
				Time.timeScale = 0.5F;
				Time.fixedDeltaTime = 0.005f;
				
				AudioSource[] AS = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
				// Sources on the object named "Radio Station" keep playing while paused.
				foreach(AudioSource fx in AS)
					if (fx.transform.name != "Radio Station")
						fx.mute = true;
			}
			else
			{
				Time.timeScale = 6;
				Time.fixedDeltaTime = 0.05f;
				
				// On resume every source is unmuted.
				AudioSource[] AS = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
				foreach(AudioSource fx in AS)
						fx.mute = false;
			}
		}
	}

	//load the game scene
	public IEnumerator LoadGame()
	{
		// The flag is set before the scene changes; in pad mode one frame also passes first.
		loading = true;
		if (GUISettingss.ps3 == true)
			yield return null;
		Application.LoadLevel("Game");
	}
	
	public void Awake ()
	{
		// Clears any active render target so VR draws to the screen.
		if (GUISettingss.vr == true)
			RenderTexture.active = null;
	}
	
	/// <summary>
	/// OnGUItoTex runs from here only with VR off, so its VR branch is not reached through this
	/// path.
	/// </summary>
	public void OnGUI ()
	{
		//display game interface
		if (GUISettingss.vr == false)
			OnGUItoTex ();
	}

	public void OnGUItoTex ()
	{
		// Nothing is drawn while an image is being taken.
		if (GUISettingss.isTakingImage == true) 
			return;

		string txt = null;
		
		if (GUISettingss.vr == true)
		{
			// The VR menu is laid out in a fixed 1024 by 1024 area rather than the screen size.
			if (paused == true)
			{
				if (Application.loadedLevelName == "Game" && GUIQuabetix.loggedin == true)
				{
					GUI.skin = skinalonePS3;
					GUI.SelectionGrid(new Rect(Screen.width*0.5f-60, 0, 120, 60), 0, new string[] {LanguageManager.GetText("Logout")}, 1);
				}	
				else
				{
					// Greys out the menu until an online track is loaded.
					GUI.enabled = GUISettingss.isOnlineTrackLoaded;
					if (Application.loadedLevelName == "Game")
						txt = LanguageManager.GetText("New Game");
					else
						txt = LanguageManager.GetText("Game");
					
					maxwidth = 1024;
					maxheight = 1024;
					
					GUI.skin = skinleftPS3;
					// Each grid holds one item, highlighted only when its value is 0; with navRef
					// 2 the values are 2, 1, 0 and -1, so only Editor lights up.
					GUI.SelectionGrid(new Rect(maxwidth*0.5f-240, 0, 120, 60), navRef, new string[] {txt}, 1);
					GUI.skin = skincenterPS3;
					GUI.SelectionGrid(new Rect(maxwidth*0.5f-120, 0, 120, 60), navRef-1, new string[] {LanguageManager.GetText("Settings")}, 1);
					GUI.SelectionGrid(new Rect(maxwidth*0.5f, 0, 120, 60), navRef-2, new string[] {LanguageManager.GetText("Editor")}, 1);
					GUI.skin = skinrightPS3;
					GUI.SelectionGrid(new Rect(maxwidth*0.5f+120, 0, 120, 60), navRef-3, new string[] {LanguageManager.GetText("About")}, 1);
				}
			}
				
			if (showFPS == true)
			{
				GUI.skin = skinalonePS3;
				// maxwidth and maxheight are whatever the last draw path set.
				GUI.Label(new Rect(maxwidth*0.5f-200, maxheight*0.5f, 400, 40), fpsText);
			}

			//draw second camera when playing multiplayer
			if (Application.loadedLevelName == "Game" && GUISettingss.multiplayer == true)
			{
				RenderTexture.active = null;
				// Resets GUI scaling so the texture covers the real screen.
				GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1,1,1));
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), rendTexture, ScaleMode.StretchToFill, false, 0);
			}
		}
		else
		{
			//draw second camera when playing multiplayer
			if (Application.loadedLevelName == "Game" && GUISettingss.multiplayer == true && showSecondCamera == true)
			{
				//Horizontal
				if (GUISettingss.gameMode == 1)
				{
					// Mode 1 clips to the right half and shifts the full-size texture left by half
					// the width, so only its right half shows.
					GUI.BeginGroup(new Rect(Screen.width*0.5f, 0, Screen.width*0.5f, Screen.height));
					GUI.DrawTexture(new Rect(-Screen.width*0.5f, 0, Screen.width, Screen.height), rendTexture, ScaleMode.StretchToFill, false, 0);
					GUI.EndGroup();
				}

				//Vertical
				if (GUISettingss.gameMode == 2)
				{
					// Mode 2 does the same vertically and shows the bottom half.
					GUI.BeginGroup(new Rect(0, Screen.height*0.5f, Screen.width, Screen.height*0.5f));
					GUI.DrawTexture(new Rect(0, -Screen.height*0.5f, Screen.width, Screen.height), rendTexture, ScaleMode.StretchToFill, false, 0);
					GUI.EndGroup();
				}
			}
			
			if (GUISettingss.ps3 == true)
			{
				if (paused == true)
				{
					if (Application.loadedLevelName == "Game" && GUIQuabetix.loggedin == true)
					{
						GUI.skin = skinalonePS3;
						GUI.SelectionGrid(new Rect(Screen.width*0.5f-60, 0, 120, 60), 0, new string[] {LanguageManager.GetText("Logout")}, 1);
					}	
					else
					{
						GUI.enabled = GUISettingss.isOnlineTrackLoaded;
						if (Application.loadedLevelName == "Game")
							txt = LanguageManager.GetText("New Game");
						else
							txt = LanguageManager.GetText("Game");
						
						GUI.skin = skinleftPS3;
						// Clickable buttons are drawn first; the matching SelectionGrid is drawn
						// over navRef's button to highlight it.
						if (GUI.Button(new Rect(Screen.width*0.5f-240, 0, 120, 60), txt))
							Application.LoadLevel("Game");	

						GUI.skin = skincenterPS3;
						if (GUI.Button(new Rect(Screen.width*0.5f-120, 0, 120, 60), LanguageManager.GetText("Settings")))
							Application.LoadLevel("Settings");

						if (GUI.Button(new Rect(Screen.width*0.5f, 0, 120, 60), LanguageManager.GetText("Editor")))
							Application.LoadLevel("Editor");	
	
						GUI.skin = skinrightPS3;
						if (GUI.Button(new Rect(Screen.width*0.5f+120, 0, 120, 60), LanguageManager.GetText("About")))
							Application.LoadLevel("About");
						
						GUI.skin = skinleftPS3;
						if (navRef == 0)
							GUI.SelectionGrid(new Rect(Screen.width*0.5f-240, 0, 120, 60), 0, new string[] {txt}, 1);
						GUI.skin = skincenterPS3;
						if (navRef == 1)
							GUI.SelectionGrid(new Rect(Screen.width*0.5f-120, 0, 120, 60), 0, new string[] {LanguageManager.GetText("Settings")}, 1);
						if (navRef == 2)
							GUI.SelectionGrid(new Rect(Screen.width*0.5f, 0, 120, 60), 0, new string[] {LanguageManager.GetText("Editor")}, 1);
						GUI.skin = skinrightPS3;
						if (navRef == 3)
							GUI.SelectionGrid(new Rect(Screen.width*0.5f+120, 0, 120, 60), 0, new string[] {LanguageManager.GetText("About")}, 1);
					}
				}
			}
			else
			{
				// The GUI is scaled by Screen.width/widthLimit; a 600-pixel screen with a limit of
				// 800 gets 0.75, so 800 logical units fill the width.
				if (Screen.width < GUISettingss.widthLimit || isMobile == true)
				{
					//stretch the screen if it is too small - Note that you need to choose a good widthLimit so that buttons are not clipped off
					//it doesn't break mouse or touch input mapping as that is based on normalized coordinate [0,1]
					GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f*Screen.width/GUISettingss.widthLimit,1f*Screen.width/GUISettingss.widthLimit, 1));
					maxwidth = GUISettingss.widthLimit;
					maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
				}
				else
				{
					maxwidth = Screen.width;
					maxheight = Screen.height;
				}
	
				if (showBar == true)
				{
					// GUI.enabled isn't restored later in this method, so it covers every button
					// drawn after it.
					if (Application.loadedLevelName != "Game" && (GUIQuabetix.loggedin == true || GUISettingss.disabled == true || GUISettingss.isOnlineTrackLoaded == false))
						GUI.enabled = false;
					
					if (Application.loadedLevelName == "Game")
						txt = LanguageManager.GetText("New Game");
					else
						txt = LanguageManager.GetText("Game");
	
					// Logged in during Game, only Logout is drawn; while saving video in Game, no
					// bar is drawn.
					if (Application.loadedLevelName == "Game" && GUIQuabetix.loggedin == true)
					{
						GUI.skin = skinBGletters;
		   				GUI.Label(new Rect(maxwidth*0.5f-61, 1, 120, 60), LanguageManager.GetText("Logout"));
						GUI.skin = skinalone;
						if (GUI.Button(new Rect(maxwidth*0.5f-60, 0, 120, 60), LanguageManager.GetText("Logout")))
							StartCoroutine(StopGame());
					}	
					else if (Application.loadedLevelName == "Game" && VideoControl.saveVideo == true)
					{}
					else
					{
						if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
						{
							GUI.skin = skinBGletters;
			   				// Each label sits one pixel left of and below its button.
			   				GUI.Label(new Rect(maxwidth*0.5f-241, 1, 120, 60), txt);
						}
						
						GUI.skin = skinleft;
						if (GUI.Button(new Rect(maxwidth*0.5f-240, 0, 120, 60), txt))
						{
							// New Game is recognised by comparing localized text, which sets
							// startNewGame.
							if(txt == LanguageManager.GetText("New Game"))
								GUISettingss.startNewGame = true;
							Application.LoadLevel("Game");	
						}
	
						if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
						{
							GUI.skin = skinBGletters;
			   				GUI.Label(new Rect(maxwidth*0.5f-121, 1, 120, 60), LanguageManager.GetText("Settings"));
						}
						
						GUI.skin = skincenter;
						if (GUI.Button(new Rect(maxwidth*0.5f-120, 0, 120, 60), LanguageManager.GetText("Settings")))
							Application.LoadLevel("Settings");
	
						if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
						{
							GUI.skin = skinBGletters;
							GUI.Label(new Rect(maxwidth*0.5f-1, 1, 120, 60), LanguageManager.GetText("Editor"));
						}
						
						GUI.skin = skincenter;
						if (GUI.Button(new Rect(maxwidth*0.5f, 0, 120, 60), LanguageManager.GetText("Editor")))
							Application.LoadLevel("Editor");	
	
						if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
						{
							GUI.skin = skinBGletters;
			   				GUI.Label(new Rect(maxwidth*0.5f+119, 1, 120, 60), LanguageManager.GetText("About"));
						}
						
						GUI.skin = skinright;
						if (GUI.Button(new Rect(maxwidth*0.5f+120, 0, 120, 60), LanguageManager.GetText("About")))
							Application.LoadLevel("About");
		
						// Highlights the current scene's button; the Game scene has no highlight.
						GUI.skin = skincenter;
						if (Application.loadedLevelName == "Settings")
							GUI.SelectionGrid(new Rect(maxwidth*0.5f-120, 0, 120, 60), 0, new string[] {LanguageManager.GetText("Settings")}, 1);
						if (Application.loadedLevelName == "Editor")
							GUI.SelectionGrid(new Rect(maxwidth*0.5f, 0, 120, 60), 0, new string[] {LanguageManager.GetText("Editor")}, 1);
						GUI.skin = skinright;
						if (Application.loadedLevelName == "About")
							GUI.SelectionGrid(new Rect(maxwidth*0.5f+120, 0, 120, 60), 0, new string[] {LanguageManager.GetText("About")}, 1);
					}
				}
			}
		}
	}

	//save preferences to local storage
	public void SavePreferences()
	{
		// Booleans are stored as 0 or 1.
		PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
		PlayerPrefs.SetString("Track", GUISettingss.trackName);
		PlayerPrefs.SetInt("TrackType", GUISettingss.trackType);
		PlayerPrefs.SetInt("Terrain", GUISettingss.selectedTerrain);
		PlayerPrefs.SetInt("FastRender", GUISettingss.fastRender == false ? 0 : 1);
		PlayerPrefs.SetInt("ShowInstructions", GUISettingss.showInstructions == false ? 0 : 1);
		PlayerPrefs.SetInt("ShowControls", GUISettingss.showControls == false ? 0 : 1);
		PlayerPrefs.SetInt("InvertControls", GUISettingss.invertControls == false ? 0 : 1);
		PlayerPrefs.SetInt("HorizontalControls", GUISettingss.horizControls == false ? 0 : 1);
		PlayerPrefs.SetInt("AnalogControl", GUISettingss.analogControl == false ? 0 : 1);
		PlayerPrefs.SetInt("ClassicControl", GUISettingss.classicControl == false ? 0 : 1);
		PlayerPrefs.SetInt("NightMode", GUISettingss.nightMode == false ? 0 : 1);
		PlayerPrefs.SetInt("FasterRender", GUISettingss.fasterRender == false ? 0 : 1);
		PlayerPrefs.SetInt("NavigationBar", GUISettingss.showNavBar == false ? 0 : 1);

		PlayerPrefs.SetInt("GameMode", GUISettingss.gameMode);
		PlayerPrefs.SetInt("Language", GUISettingss.defaultLanguage);
		
		// Slots 0 and 1 hold the two players' choices, so each of these arrays needs at least two
		// entries.
		PlayerPrefs.SetInt("Pilot1", GUISettingss.pilot[0]);
		PlayerPrefs.SetInt("Pilot2", GUISettingss.pilot[1]);
		
		PlayerPrefs.SetInt("Bike1", GUISettingss.bike[0]);
		PlayerPrefs.SetInt("Bike2", GUISettingss.bike[1]);
		
		PlayerPrefs.SetInt("Helmet1", GUISettingss.helmet[0]);
		PlayerPrefs.SetInt("Helmet2", GUISettingss.helmet[1]);

		PlayerPrefs.SetInt("RiderStyle1", GUISettingss.riderStyle[0]);
		PlayerPrefs.SetInt("RiderStyle2", GUISettingss.riderStyle[1]);

		PlayerPrefs.SetInt("BikeStyle1", GUISettingss.bikeStyle[0]);
		PlayerPrefs.SetInt("BikeStyle2", GUISettingss.bikeStyle[1]);

		PlayerPrefs.SetInt("HelmetStyle1", GUISettingss.helmetStyle[0]);
		PlayerPrefs.SetInt("HelmetStyle2", GUISettingss.helmetStyle[1]);

		PlayerPrefs.SetString("Username", GUIQuabetix.username);
		// Any stored Password key is removed on each save.
		PlayerPrefs.DeleteKey("Password");
		
		// Entries are joined with "¬" and no trailing separator, e.g. three times become "a¬b¬c";
		// an empty list saves an empty string.
		string trackTimes = string.Empty;
		for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
		{
			trackTimes = trackTimes + GUISettingss.trackTimeList[i];
			if (i < GUISettingss.trackTimeList.length - 1)
				trackTimes = trackTimes + "¬";
		}
		PlayerPrefs.SetString("TrackTimes", trackTimes);
		
		// Same joining, with a newline as the separator.
		string ratedTracks = string.Empty;
		for (int i = 0; i < GUISettingss.ratedTracks.length; i++)
		{
			ratedTracks = ratedTracks + GUISettingss.ratedTracks[i];
			if (i < GUISettingss.ratedTracks.length - 1)
				ratedTracks = ratedTracks + "\n";
		}
		PlayerPrefs.SetString("RatedTracks", ratedTracks);
	}
	
	//save preferences upon quiting
	public void OnApplicationQuit()
	{
		// Saves once more on quit, along with each scene start.
		SavePreferences();
	}
	
	//close network connection
	public IEnumerator StopGame()
	{
		//send stop game message to server
		StartCoroutine(GUIQuabetix.instance.SendMsg("Stop Game from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent));

		//reset online list variables
		GUIQuabetix.hidesome = false;
		// Local session state is cleared right away; the stop message is started but not awaited.
		GUIQuabetix.invited = string.Empty;
		GUIQuabetix.invitedby = string.Empty;
		GUIQuabetix.opponent = string.Empty;

		GUISettingss.disabled = false;
		
		GUIQuabetix.loggedin = false;

		// Marks the game as finished in the static state other scripts read.
		GUINavegation.gamestate = "FINISHED";

		//tell server to log out
		WWW logoutRequest = new WWW (GUIQuabetix.servername + "logout.php?name=" + GUIQuabetix.userid);
		
		// Waits for the logout reply; an error is only logged, and the disconnect below still
		// runs.
		yield return logoutRequest;
		
		if (!string.IsNullOrEmpty(logoutRequest.error))
		{
			Debug.Log("Error: " + logoutRequest.error);
		}
		
		//close TCP/IP network connection
		Network.Disconnect();
		// Removes the object with this exact clone name.
		Destroy(GameObject.Find("Moto_TRS(Clone)2"));
	}
}
