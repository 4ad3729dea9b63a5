/*
 * Starts the Intro scene from a fresh data folder and checks what it leads to and what it leaves:
 * the move on to the Game scene, the locked state, preferences read back from a save, and lines
 * added to the day's log.
 */
using System.IO;
using UnityEngine;
using UnityScript.Lang;
using Xunit;

public class IntroTests
{
	[Fact]
	public void StartsLockedAndReachesTheGameScene ()
	{
		Play.Fresh();
		Play.Start("Intro");
		// The intro runs on its own to the Game scene, given up to 1200 frames.
		Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 1200));
		Assert.False(GUIAbout.unlocked);
		Assert.True(PlayIntroSound.allchecks);
	}

	[Fact]
	public void AWrongKeyShowsTheEmailKeyMessageAndStaysLocked ()
	{
		Play.Fresh();
		PlayerPrefs.SetString("Email", "rider@example.com");
		PlayerPrefs.SetString("KeyCode", "0000-0000-0000-0000-0000");
		Play.Start("Intro");
		string message = LanguageManager.GetText("IntroEmailKeyCode");
		// The key must resolve to a text of its own, or the wait below would look for the key's
		// name.
		Assert.NotEqual("IntroEmailKeyCode", message);
		Assert.True(Play.Until(() => Play.Shown(message), 600));
		Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 1200));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void SavedPreferencesComeBackAtTheNextStart ()
	{
		Play.Fresh();
		GUISettingss.volumeFX = 0.25f;
		GUISettingss.trackName = "Custom Hills";
		GUISettingss.trackType = 2;
		GUISettingss.invertControls = true;
		GUISettingss.pilot[1] = 3;
		GUISettingss.trackTimeList = new Array("01 - Basics_Bumps|41.5", "Custom Hills|12.25");
		new GameObject("Saver").AddComponent<GUINavegation>().SavePreferences();

		// Each value is changed after saving, so the checks below pass only if Intro reads the
		// saved values back.
		GUISettingss.volumeFX = 1f;
		GUISettingss.trackName = string.Empty;
		GUISettingss.trackType = 0;
		GUISettingss.invertControls = false;
		GUISettingss.pilot[1] = 0;
		GUISettingss.trackTimeList = new Array();
		Play.Start("Intro");
		Engine.Frame();

		Assert.Equal(0.25f, GUISettingss.volumeFX);
		Assert.Equal("Custom Hills", GUISettingss.trackName);
		Assert.Equal(2, GUISettingss.trackType);
		Assert.True(GUISettingss.invertControls);
		Assert.Equal(3, GUISettingss.pilot[1]);
		Assert.Equal(2, GUISettingss.trackTimeList.length);
		Assert.Equal("Custom Hills|12.25", GUISettingss.trackTimeList[1]);
	}

	[Fact]
	public void EachStartLogsItsEventsInTheLogsFolder ()
	{
		Play.Fresh();
		Play.Start("Intro");
		Engine.Frame();
		string log = Analytiks.logspath + Analytiks.separator + Analytiks.logDate + ".log";
		string[] lines = File.ReadAllLines(log);
		Play.Start("Intro");
		Engine.Frame();
		string[] more = File.ReadAllLines(log);
		// Each start adds two lines to the same day's log: "Start Game", then one naming the
		// device.
		Assert.Equal(lines.Length + 2, more.Length);
		Assert.EndsWith("Start Game", more[more.Length - 2]);
		Assert.Contains("Device", more[more.Length - 1]);
	}
}
