/*
 * Runs the startup scene. It plays the attached audio, loads saved preferences into GUISettingss
 * and other static holders, and decides whether the game is unlocked according to the configured
 * AppStore. Awake settles the store and VR flags first. Start sets the platform flags and launches
 * InitializeGame as a coroutine, and every path of that coroutine ends by setting allchecks.
 * Update loads the next scene once the audio has stopped and allchecks, Splash.copyDone and
 * LanguageManager.allDone are all true, with a timed fallback. Meanwhile OnGUI draws the status
 * text that the coroutine leaves in messageString.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
[Serializable]
public class PlayIntroSound : MonoBehaviour
{
	/// <summary>
	/// Localized status text drawn by OnGUI; it stays empty, so nothing shows, unless one of the
	/// licence checks assigns it.
	/// </summary>
	string messageString=string.Empty;
	/// <summary>
	/// Holds the identifier field of the last server reply, or "Error" when the request failed; it
	/// stays null until a reply is read.
	/// </summary>
	string theresult;
	[NonSerialized]
	public static string theemail=string.Empty;
	[NonSerialized]
	public static string thecode=string.Empty;
	[NonSerialized]
	public static string gameversion="8.1.4.0";
	[NonSerialized]
	public static string publishedversion;
	[NonSerialized]
	public static string mayorversion;
	[NonSerialized]
	public static string publmayorversion;
	[NonSerialized]
	public static string gameNameKEY="Motorbike";
	[NonSerialized]
	public static string gameNameURL="Motorbike";
	[NonSerialized]
	public static string gameNameZIP="Motorbike";
	[NonSerialized]
	public static bool allchecks=false;
	public GUISkin skinrest;
	public AppStore appStore;
	[NonSerialized]
	public static bool mobile=false;
	public bool PadControl;
	public bool VR;
	public bool Interpolate;
	bool steamInit;
	public virtual void Awake ()
	{
		// Enum values 1 through 5 mark the in-app purchase mode; for example, values 0 or 6 leave
		// GUIAbout.unibill false.
		if (appStore>0 & (int)appStore<6)
		GUIAbout.unibill=true;
		else
		GUIAbout.unibill=false;
		GUIAbout.appStore=appStore;
		GUISettingss.vr=VR;
		GUISettingss.interpolation=Interpolate;
		Time.timeScale=1;
		if (appStore==AppStore.Steam)
		steamInit=SteamAPI.Init();
		// VR is only verified on the Windows player; on other platforms the inspector value
		// stands.
		if (VR & Application.platform==RuntimePlatform.WindowsPlayer)
		{
			if (appStore==AppStore.Oculus)
			InitOVR.Initialize();
			// The else binds to the inner steamInit check, so VR is only turned off for the Steam
			// store when initialization fails or Steam is not in VR.
			if (appStore==AppStore.Steam)
			if (steamInit)
			{
				Debug.Log("Steam API Initialized");
				if (!SteamUtils.IsSteamRunningInVR())
				{
					Debug.Log("Not runninging in VR");
					VR=false;
					GUISettingss.vr=VR;
				}
			}
			else
			{
				Debug.Log("Steam API not Initialized");
				VR=false;
				GUISettingss.vr=VR;
			}
		}
	}
	public virtual void Start ()
	{
		if (Application.platform==RuntimePlatform.Android | Application.platform==RuntimePlatform.IPhonePlayer)
		mobile=true;
		gameversion="8.1.4.0";
		mayorversion="47";
		allchecks=false;
		// StartCoroutine runs InitializeGame synchronously up to its first yield, so the
		// preferences are already loaded before GUISettingss.ps3 is set below.
		GUISettingss.gamePad=InputManager.SetPad();
		StartCoroutine(InputManager.IdentifyIDs());
		StartCoroutine(InitializeGame());
		GUISettingss.ps3=PadControl;
		// VR always forces the pad control flag on, whatever PadControl says.
		if (VR)
		GUISettingss.ps3=true;
		Time.timeScale=1;
	}
	public virtual IEnumerator InitializeGame ()
	{
		if (!GetComponent<AudioSource>().isPlaying)
		GetComponent<AudioSource>().Play();
		// Published versions start equal to the local ones, so the download button stays hidden
		// unless a remote fetch returns something different.
		PlayIntroSound.publishedversion=PlayIntroSound.gameversion;
		PlayIntroSound.publmayorversion=PlayIntroSound.mayorversion;
		GUIAbout.coincharged=false;
		PlayIntroSound.theemail=string.Empty;
		PlayIntroSound.thecode=string.Empty;
		GUISettingss.volumeFX=PlayerPrefs.GetFloat("VolumeFX",1F);
		GUISettingss.volumeBG=PlayerPrefs.GetFloat("VolumeBG",0.5F);
		GUISettingss.trackName=PlayerPrefs.GetString("Track","01 - Basics_Bumps");
		GUISettingss.trackType=PlayerPrefs.GetInt("TrackType",0);
		GUISettingss.selectedTerrain=PlayerPrefs.GetInt("Terrain",0);
		GUISettingss.showInstructions=PlayerPrefs.GetInt("ShowInstructions",1)==1;
		GUISettingss.showControls=PlayerPrefs.GetInt("ShowControls",1)==1;
		GUISettingss.invertControls=PlayerPrefs.GetInt("InvertControls",0)==1;
		GUISettingss.horizControls=PlayerPrefs.GetInt("HorizontalControls",1)==1;
		GUISettingss.analogControl=PlayerPrefs.GetInt("AnalogControl",0)==1;
		GUISettingss.accelControl=false;
		GUISettingss.fastRender=PlayerPrefs.GetInt("FastRender",0)==1;
		GUISettingss.nightMode=PlayerPrefs.GetInt("NightMode",0)==1;
		GUISettingss.fasterRender=PlayerPrefs.GetInt("FasterRender",0)==1;
		GUISettingss.classicControl=PlayerPrefs.GetInt("ClassicControl",0)==1;
		GUISettingss.showNavBar=PlayerPrefs.GetInt("NavigationBar",1)==1;
		GUISettingss.gameMode=PlayerPrefs.GetInt("GameMode",0);
		// On mobile the saved render flags are ignored, which also turns decoration and replay
		// recording off below.
		if (PlayIntroSound.mobile)
		GUISettingss.fastRender=true;
		if (PlayIntroSound.mobile)
		GUISettingss.fasterRender=true;
		GUISettingss.decorate=!GUISettingss.fasterRender;
		GUISettingss.replay=!GUISettingss.fasterRender;
		Recorder.replay=GUISettingss.replay;
		// Mode 3 is never restored from preferences, and mobile without any detected pad falls
		// back to mode 0; every nonzero mode counts as multiplayer.
		if (GUISettingss.gameMode==3)
		GUISettingss.gameMode=0;
		if (PlayIntroSound.mobile & InputManager.padsQty<1)
		GUISettingss.gameMode=0;
		if (GUISettingss.gameMode==0)
		GUISettingss.multiplayer=false;
		else
		GUISettingss.multiplayer=true;
		GUISettingss.pilot[0]=PlayerPrefs.GetInt("Pilot1",0);
		GUISettingss.pilot[1]=PlayerPrefs.GetInt("Pilot2",1);
		GUISettingss.bike[0]=PlayerPrefs.GetInt("Bike1",0);
		GUISettingss.bike[1]=PlayerPrefs.GetInt("Bike2",1);
		GUISettingss.helmet[0]=PlayerPrefs.GetInt("Helmet1",1);
		GUISettingss.helmet[1]=PlayerPrefs.GetInt("Helmet2",1);
		GUISettingss.riderStyle[0]=PlayerPrefs.GetInt("RiderStyle1",0);
		GUISettingss.riderStyle[1]=PlayerPrefs.GetInt("RiderStyle2",1);
		GUISettingss.bikeStyle[0]=PlayerPrefs.GetInt("BikeStyle1",0);
		GUISettingss.bikeStyle[1]=PlayerPrefs.GetInt("BikeStyle2",0);
		GUISettingss.helmetStyle[0]=PlayerPrefs.GetInt("HelmetStyle1",0);
		GUISettingss.helmetStyle[1]=PlayerPrefs.GetInt("HelmetStyle2",0);
		// An absent "TrackTimes" entry splits into a one-element array holding an empty string.
		GUISettingss.trackTimeList=new UnityScript.Lang.Array((IEnumerable)(PlayerPrefs.GetString("TrackTimes").Split('¬')));
		GUISettingss.ratedTracks=new UnityScript.Lang.Array((IEnumerable)(PlayerPrefs.GetString("RatedTracks",string.Empty).Split('\n')));
		GUIQuabetix.username=PlayerPrefs.GetString("Username","Username");
		GUIQuabetix.password=PlayerPrefs.GetString("Password","Password");
		// The run counter is incremented and written back on every launch; for example, a stored 4
		// becomes 5.
		Analytiks.runs=PlayerPrefs.GetInt("Runs",0);
		Analytiks.runs++;
		PlayerPrefs.SetInt("Runs",Analytiks.runs);
		Analytiks.totalsessions=PlayerPrefs.GetInt("TotalSessions",0);
		// The default language is 0, or 5 for TresDm, replaced by the index of langNames that
		// equals the system language name (the last match wins); a saved "Language" value
		// overrides both.
		var defLang=0;
		if (appStore==AppStore.TresDm)
		defLang=5;
		var systemLang=Application.systemLanguage.ToString();
		var langIndex=0;
		while (langIndex<LanguageManager.langNames.Length)
		{
			if (LanguageManager.langNames[langIndex]==systemLang)
			defLang=langIndex;
			langIndex++;
		}
		GUISettingss.defaultLanguage=PlayerPrefs.GetInt("Language",defLang);
		var thevers="Arabic,1\nChinese,1\nEnglish,1\nFrench,1\nGerman,1\nHindi,1\nItalian,1\nJapanese,1\nKorean,1\nPortuguese,1\nRussian,1\nSpanish,1";
		GUISettingss.langsVersions=PlayerPrefs.GetString("LangVersions",thevers);
		// A saved list shorter than 50 characters is replaced by the built-in default list.
		if (GUISettingss.langsVersions.Length<50)
		GUISettingss.langsVersions=thevers;
		if (GUISettingss.langsVersions==null)
		GUISettingss.langsVersions=thevers;
		// The Unlocked store skips every check, including the version fetch.
		if (appStore==AppStore.Unlocked){
			GUIAbout.unlocked=true;
			PlayIntroSound.allchecks=true;
			yield break;
		}
		if (appStore==AppStore.Steam)
		{
			// SteamAPI.Init is called again here, two frames are waited, and then the subscription
			// check decides GUIAbout.unlocked.
			steamInit=SteamAPI.Init();
			yield return null;
			yield return null;
			if (steamInit)
			{
				Debug.Log("Steam API Initialized");
				var numb=System.Convert.ToUInt32(0u);
				AppId_t appID=new AppId_t(numb);
				GUIAbout.unlocked=SteamApps.BIsSubscribedApp(appID);
			}
			else
			{
				Debug.Log("Steam API not Initialized");
				GUIAbout.unlocked=false;
			}
			PlayIntroSound.allchecks=true;
			yield break;
		}
		if (appStore==AppStore.Oculus)
		{
			// Polls once per frame until InitOVR reports ready, then takes its entitlement result.
			while (InitOVR.ready==false)
			yield return null;
			GUIAbout.unlocked=InitOVR.entitled;
			PlayIntroSound.allchecks=true;
			yield break;
		}
		PlayIntroSound.theemail=PlayerPrefs.GetString("Email",string.Empty);
		PlayIntroSound.thecode=PlayerPrefs.GetString("KeyCode",string.Empty);
		// A one-second wait while timeScale is still 1.
		yield return new WaitForSeconds(1*Time.timeScale);
		// Emails of six characters or fewer skip all validation and leave the game locked.
		if ((PlayIntroSound.theemail).Length>6)
		{
			// The stored code is tried against three generated codes in order: "Subscription",
			// "PayPerPlay", then gameNameKEY. Only the first match contacts its server.
			var themdcode=GUIAbout.generatePassword(PlayIntroSound.theemail,"Subscription");
			WWW request=null;
			string[] fields=null;
			string expirationDate=null;
			string status=null;
			string[] macs=null;
			if (PlayIntroSound.mobile)
			{
				macs=new string[1];
			}
			else
			{
				macs=(MacFinder.GetMacAddress());
			}
			if (themdcode==PlayIntroSound.thecode)
			{
				var form=new WWWForm();
				form.AddField("id","null");
				form.AddField("Key",PlayIntroSound.thecode);
				request=new WWW(GUIAbout.thesaddress,form);
				yield return request;
				if (!(string.IsNullOrEmpty(request.error)))
				this.theresult="Error";
				else
				{
					this.theresult=request.text;
					if (this.theresult!=null && this.theresult!=string.Empty)
					{
						this.theresult=this.theresult.Replace("<br",string.Empty);
						// The reply has "<br" removed and is split on '>'; for example,
						// "a<br>ID<br>D<br>VALID" becomes "a>ID>D>VALID", so fields 1, 2 and 3 are
						// the identifier, expiration and status.
						fields=this.theresult.Split('>');
						this.theresult=fields[1];
						expirationDate=fields[2];
						status=fields[3];
					}
				}
				// If no reply was parsed, the same form is posted once more, with a two-second
				// wait before waiting on it.
				if (this.theresult==null)
				{
					request=new WWW(GUIAbout.thesaddress,form);
					yield return new WaitForSeconds(2*Time.timeScale);
					yield return request;
					if (!(string.IsNullOrEmpty(request.error)))
					this.theresult="Error";
					else
					{
						this.theresult=request.text;
						if (this.theresult!=null && this.theresult!=string.Empty)
						{
							this.theresult=this.theresult.Replace("<br",string.Empty);
							fields=this.theresult.Split('>');
							this.theresult=fields[1];
							expirationDate=fields[2];
							status=fields[3];
						}
					}
				}
				// These checks run in sequence and later ones overwrite messageString. An
				// identifier that matches an upper-cased MAC or the device id unlocks on "VALID"
				// or reports "EXPIRED". Any other identifier except "Unassigned" shows the
				// IntroComputer text.
				if (this.theresult==string.Empty)
				messageString=(LanguageManager.GetText("IntroNotRegistered"));
				if (this.theresult=="Error")
				messageString=(LanguageManager.GetText("IntroValidate"));
				if(Containss(macs,(this.theresult).ToUpper()) || this.theresult==SystemInfo.deviceUniqueIdentifier)
				if (status=="EXPIRED")
				messageString=(LanguageManager.GetText("IntroExpired"));
				if(Containss(macs,(this.theresult).ToUpper()) || this.theresult==SystemInfo.deviceUniqueIdentifier)
				if (status=="VALID")
				{
					GUIAbout.unlocked=true;
					GUIAbout.expiration=expirationDate;
				}
				if (this.theresult!=null  && this.theresult!="Error")
				if (!(Containss(macs,(this.theresult).ToUpper())))
				if (this.theresult!=SystemInfo.deviceUniqueIdentifier)
				if (this.theresult!=string.Empty)
				if (this.theresult!="Unassigned")
				messageString=(LanguageManager.GetText("IntroComputer"));
				Debug.Log("Subscription Unlocked: "+GUIAbout.unlocked);
			}
			else
			{
				// Coins are zeroed first so that any non-matching outcome leaves none.
				GUIAbout.koins=0;
				var thempdcode=GUIAbout.generatePassword(PlayIntroSound.theemail,"PayPerPlay");
				var koyns=0;
				string[] parts=null;
				if (thempdcode==PlayIntroSound.thecode)
				{
					var form=new WWWForm();
					form.AddField("id","null");
					form.AddField("Key",PlayIntroSound.thecode);
					request=new WWW(GUIAbout.thepaddress,form);
					yield return request;
					if (!(string.IsNullOrEmpty(request.error)))
					this.theresult="Error";
					else
					{
						this.theresult=request.text;
						if (this.theresult!=null && this.theresult!=string.Empty)
						{
							this.theresult=this.theresult.Replace("<br",string.Empty);
							parts=this.theresult.Split('>');
							this.theresult=parts[1];
							// Field 2 of a pay-per-play reply is the coin count, parsed as an
							// integer.
							koyns=(int.Parse(parts[2]));
						}
					}
					if (this.theresult==null)
					{
						request=new WWW(GUIAbout.thepaddress,form);
						yield return new WaitForSeconds(2*Time.timeScale);
						yield return request;
						if (!(string.IsNullOrEmpty(request.error)))
						this.theresult="Error";
						else
						{
							this.theresult=request.text;
							if (this.theresult!=null && this.theresult!=string.Empty)
							{
								this.theresult=this.theresult.Replace("<br",string.Empty);
								parts=this.theresult.Split('>');
								this.theresult=parts[1];
								koyns=(int.Parse(parts[2]));
							}
						}
					}
					if (this.theresult==string.Empty)
					messageString=(LanguageManager.GetText("IntroNotRegistered"));
					if (this.theresult=="Error")
					messageString=(LanguageManager.GetText("IntroCoinsValidate"));
					// A matching identifier grants the parsed coins, but a count below 1 shows the
					// finished message and keeps coins at 0.
					if(Containss(macs,(this.theresult).ToUpper()) || this.theresult==SystemInfo.deviceUniqueIdentifier)
					{
						GUIAbout.koins=koyns;
						if (koyns<1)
						{
							messageString=(LanguageManager.GetText("IntroCoinsFinished"));
							GUIAbout.koins=0;
						}
					}
					if (this.theresult!=null  && this.theresult!="Error")
					if (!(Containss(macs,(this.theresult).ToUpper())))
					if (this.theresult!=SystemInfo.deviceUniqueIdentifier)
					if (this.theresult!=string.Empty)
					if (this.theresult!="Unassigned")
					messageString=(LanguageManager.GetText("IntroComputer"));
					Debug.Log("Koins Unlocked: "+GUIAbout.koins);
				}
				else
				{
					var thempcode=GUIAbout.generatePassword(PlayIntroSound.theemail,PlayIntroSound.gameNameKEY);
					// A code that matches none of the three kinds locks the game, and the message
					// is shown only outside in-app purchase mode.
					if (thempcode!=PlayIntroSound.thecode){
						GUIAbout.unlocked=false;
						if (!GUIAbout.unibill)
						messageString=(LanguageManager.GetText("IntroEmailKeyCode"));
					}
					else
					{
						// The OSX dashboard player unlocks on a matching code without any server
						// request.
						if (Application.platform==RuntimePlatform.OSXDashboardPlayer)
						{
							GUIAbout.unlocked=true;
						}
						else
						{
							var form=new WWWForm();
							form.AddField("id","null");
							form.AddField("Game",PlayIntroSound.gameNameKEY);
							form.AddField("Key",PlayIntroSound.thecode);
							// This request also sends the game name, and its whole reply text is
							// used as the identifier, without splitting.
							request=new WWW(GUIAbout.themaddress,form);
							yield return request;
							if (!(string.IsNullOrEmpty(request.error)))
							this.theresult="Error";
							else
							this.theresult=request.text;
							if (this.theresult==null)
							{
								request=new WWW(GUIAbout.themaddress,form);
								yield return new WaitForSeconds(2*Time.timeScale);
								yield return request;
								if (!(string.IsNullOrEmpty(request.error)))
								this.theresult="Error";
								else
								this.theresult=request.text;
							}
							// Later checks override earlier ones. An empty reply locks, a request
							// error unlocks, and a matching MAC or device id unlocks. Any other
							// identifier except "Unassigned" locks and shows the IntroComputer
							// text.
							if (this.theresult==string.Empty)
							{
								messageString=(LanguageManager.GetText("IntroNotRegistered"));
								GUIAbout.unlocked=false;
							}
							if (this.theresult=="Error")
							GUIAbout.unlocked=true;
							if(Containss(macs,(this.theresult).ToUpper()) || this.theresult==SystemInfo.deviceUniqueIdentifier)
							GUIAbout.unlocked=true;
							if (this.theresult!=null  && this.theresult!="Error")
							if (!(Containss(macs,(this.theresult).ToUpper())))
							if (this.theresult!=SystemInfo.deviceUniqueIdentifier)
							if (this.theresult!=string.Empty)
							if (this.theresult!="Unassigned")
							{
								messageString=(LanguageManager.GetText("IntroComputer"));
								GUIAbout.unlocked=false;
							}
						}
					}
				}
			}
		}
		else
		GUIAbout.unlocked=false;
		// Only the ClassicRider store fetches remote version files; a failed fetch keeps the local
		// value, so no button appears.
		if (appStore==AppStore.ClassicRider)
		{
			var versionRequest=new WWW("http://www.downloads.example/"+PlayIntroSound.gameNameURL+"/downloads/version.txt");
			yield return versionRequest;
			if (string.IsNullOrEmpty(versionRequest.error))
			PlayIntroSound.publishedversion=(versionRequest.text);
			versionRequest=new WWW("http://www.downloads.example/"+PlayIntroSound.gameNameURL+"/downloads/mayorversion.txt");
			yield return versionRequest;
			if (string.IsNullOrEmpty(versionRequest.error))
			PlayIntroSound.publmayorversion=(versionRequest.text);
		}
		PlayIntroSound.allchecks=true;
	}
	public virtual void OnGUI ()
	{
		// The GUI is laid out in a virtual width of widthLimit; for example, with widthLimit 800
		// on a 1600×900 screen, scale is 2 and height is 450, so the label sits at x 200, y 45.
		var scale=1f*Screen.width/GUISettingss.widthLimit;
		GUI.matrix=Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0,Vector3.up),new Vector3(scale,scale,1));
		var width=GUISettingss.widthLimit;
		var height=(GUISettingss.widthLimit*Screen.height)/Screen.width;
		GUI.skin=skinrest;
		GUI.skin.label.alignment=TextAnchor.UpperCenter;
		GUI.Label(new Rect(width/2-200,(height)*0.1f,400,50),messageString);
		// The button only appears when the fetched major version differs from the local one, and
		// it opens the zip for the running desktop platform; Linux goes through xdg-open.
		if (appStore==AppStore.ClassicRider)
		if (PlayIntroSound.publmayorversion!=PlayIntroSound.mayorversion)
		if (GUI.Button(new Rect(width/2-130,height-80,260,60),(LanguageManager.GetText("Download New Version"))))
		{
			if (Application.platform==RuntimePlatform.OSXPlayer)
			Application.OpenURL("http://www.downloads.example/"+PlayIntroSound.gameNameURL+"/downloads/MacOSX/"+PlayIntroSound.gameNameZIP+".zip");
			if (Application.platform==RuntimePlatform.WindowsPlayer)
			Application.OpenURL("http://www.downloads.example/"+PlayIntroSound.gameNameURL+"/downloads/Windows/"+PlayIntroSound.gameNameZIP+".zip");
			if (Application.platform==RuntimePlatform.LinuxPlayer)
			Boo.Lang.Builtins.shell("xdg-open","http://www.downloads.example/"+PlayIntroSound.gameNameURL+"/downloads/Linux/"+PlayIntroSound.gameNameZIP+".zip");
		}
		// The skin is shared, so the label alignment set above is put back to upper-left.
		GUI.skin.label.alignment=TextAnchor.UpperLeft;
	}
	public virtual void Update ()
	{
		// All four conditions are combined with non-short-circuit &, so every operand is evaluated
		// each frame. Time scale is raised to 6 before the next scene loads.
		if (!(GetComponent<AudioSource>().isPlaying) & PlayIntroSound.allchecks & Splash.copyDone & LanguageManager.allDone)
		{
			Time.timeScale=6;
			if (appStore==AppStore.TresDm && !GUIAbout.unlocked)
			Application.LoadLevel("About");
			else
			Application.LoadLevel("Game");
		}
		// Fallback after 15 seconds at time scale 1. Once the copy step is done it loads anyway,
		// first unlocking the game offline when the stored code matches the generated game key.
		if (Time.timeSinceLevelLoad>15*Time.timeScale && Splash.copyDone)
		{
			if (!GUIAbout.unlocked)
			if (((PlayIntroSound.theemail).Length)>6)
			{
				var thepcode=GUIAbout.generatePassword(PlayIntroSound.theemail,PlayIntroSound.gameNameKEY);
				if (thepcode==PlayIntroSound.thecode)
				GUIAbout.unlocked=true;
			}
			Time.timeScale=6;
			if (appStore==AppStore.TresDm && !GUIAbout.unlocked)
			Application.LoadLevel("About");
			else
			Application.LoadLevel("Game");
		}
	}
	/// <summary>
	/// Linear scan that returns true when any element equals palabra by ordinary string equality;
	/// callers upper-case the reply before calling.
	/// </summary>
	public virtual bool Containss (string[] arreglo, string palabra)
	{
		var comprobador=false;
		var index=0;
		while (index<(arreglo).Length)
		{
			if (arreglo[index]==palabra)
			comprobador=true;
			index++;
		}
		return comprobador;
	}
}
