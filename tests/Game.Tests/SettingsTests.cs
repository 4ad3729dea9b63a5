using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// A folder the web servers' stand-in serves: one online track and one answered with a page.
	static string ServeOnlineTracks ()
	{
		string folder = Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA"), "served");
		Directory.CreateDirectory(Path.Combine(folder, "tracks"));
		File.WriteAllBytes(Path.Combine(folder, "tracks", "Big_Hill.trk"), ((TextAsset)Resources.Load("Tracks/02_-_Rolling_Hills")).bytes);
		File.WriteAllText(Path.Combine(folder, "tracks", "Broken.trk"), "<html><head></head><body>Not Found</body></html>");
		System.Environment.SetEnvironmentVariable("GAME_SERVERS", Servers.GameServers.Start(folder, 0));
		return folder;
	}

	[Fact]
	public void APickedTrackIsTheOneTheGamePlays ()
	{
		Play.Fresh();
		Play.Start("Settings");
		Engine.Frame();
		GUI.Click("Original");
		Engine.Frame();
		GUI.Click("02 - Rolling_Hills");
		Engine.Frame();
		GUI.Click("Game");
		Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 60));
		// The level builds the track as it starts.
		Engine.Frame();
		Assert.Equal(Play.Builtin("02_-_Rolling_Hills").trackLine, GUISettingss.currentTrackPoints);
	}

	// So does the lobby's user name; its password is not kept on the device.
	[Fact]
	public void AnOptionAndTheLobbyNameChangedThereSurviveARestartButNotThePassword ()
	{
		Play.Fresh();
		Play.Start("Settings");
		Engine.Frame();
		Assert.False(GUISettingss.nightMode);
		GUI.Click("Night Mode");
		GUI.Type("rider");
		GUI.Type("secret");
		Engine.Frame();
		Engine.Quit();
		GUISettingss.nightMode = false;
		GUIQuabetix.username = GUIQuabetix.password = string.Empty;
		Play.Start("Intro");
		Engine.Frame();
		Assert.True(GUISettingss.nightMode);
		Assert.Equal("rider", GUIQuabetix.username);
		Assert.Equal("Password", GUIQuabetix.password);
		Assert.Null(PlayerPrefs.GetString("Password", null));
	}

	static string Look (string path) { return GameObject.Find(path).GetComponent<Renderer>().material.name; }

	// Each choice clicked on the screen, a frame apiece, and one more frame for the preview to take the last.
	static void Choose (params string[] choices)
	{
		foreach (string choice in choices)
		{
			GUI.Click(choice);
			Engine.Frame();
		}
		Engine.Frame();
	}

	// The preview turned to a rider, in a suit, with one helmet on in a style and another off.
	static void Preview (float angle, string suit, string helmet, string style, string off)
	{
		Assert.Equal(angle, GameObject.Find("Pilots").transform.localEulerAngles.y, 1);
		Assert.Equal(suit, Look("Pilots/Pilot1"));
		Assert.Equal(style, Look("Pilots/Pilot1/" + helmet));
		Assert.False(GameObject.Find("Pilots/Pilot1").transform.Find(off).gameObject.activeSelf);
	}

	// The looks chosen on the screen: the preview turns to the chosen rider and wears them, and so do the bike and the rider
	// in the game.
	[Fact]
	public void TheChosenLooksShowInThePreviewAndInTheGame ()
	{
		Play.Fresh();
		Play.Start("Settings");
		Engine.Frame();
		Choose("Rider 3", "Helmet 3", "Rider Style 3", "Bike Style 3", "Helmet Style 2");
		Preview(180, "Suit2", "Helmet3", "HelmetC1", "Helmet1");
		// The preview shows the player whose tab is open.
		Choose("Player 2", "Rider 4", "Rider Style 2", "Helmet 2");
		Preview(270, "Suit1", "Helmet2", "HelmetB0", "Helmet3");
		Choose("Player 1");
		Preview(180, "Suit2", "Helmet3", "HelmetC1", "Helmet1");

		GUI.Click("Game");
		Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 60));
		Assert.True(Play.Until(() => GameObject.Find("Moto(Clone)/Rider") != null, 120));
		for (int i = 0; i < 10; i++) Engine.Frame();
		Assert.Equal("Bike2", Look("Moto(Clone)/TRIAL/Chassis/Heroic Labs/HIGH_POLY_ST"));
		Assert.Equal("Suit2", Look("Moto(Clone)/Rider/Chest/Looks"));
		Assert.Equal("HelmetC1", Look("Moto(Clone)/Rider/Chest/Looks/Helmet3"));
		Assert.False(GameObject.Find("Moto(Clone)/Rider/Chest/Looks").transform.Find("Helmet1").gameObject.activeSelf);
	}

	// The language chosen on the screen shows at once and in the game.
	[Fact]
	public void TheChosenLanguageShowsInTheGame ()
	{
		Play.Fresh();
		int language = GUISettingss.defaultLanguage;
		try
		{
			Play.Start("Settings");
			Engine.Frame();
			GUI.Click("French");
			Engine.Frame();
			Engine.Frame();
			Assert.True(Play.Shown("Langue"));
			GUI.Click("Jouer");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 60));
			Assert.True(Play.Until(() => Play.Shown("Temps : 00:00:00"), 30));
		}
		finally { GUISettingss.defaultLanguage = language; }
	}

	[Fact]
	public void AnOnlineTrackDownloadsThenLoadsWithTheServerGoneAndAPageCountsAsNoTrack ()
	{
		Play.Fresh();
		ServeOnlineTracks();
		try
		{
			Play.Start("Settings");
			Assert.True(Play.Until(() => TrackDownloader.GetInstance().isListLoaded, 200));
			Assert.Equal(new[] { "Big Hill", "Broken" }, GUISettingss.onlineTrackList);
			GUI.Click("Online");
			Engine.Frame();
			GUI.Click("Broken");
			Engine.Frame();
			Assert.True(Play.Until(() => GUISettingss.isOnlineTrackLoaded, 60));
			Assert.NotEqual("Broken", GUISettingss.track.trackName);
			Assert.NotEqual("Broken", GUISettingss.trackName);
			GUI.Click("Big Hill");
			Assert.True(Play.Until(() => GUISettingss.isOnlineTrackLoaded && GUISettingss.track.trackName == "Big Hill", 60));
		}
		finally { Servers.GameServers.Stop(); }

		System.Environment.SetEnvironmentVariable("GAME_SERVERS", null);
		Play.Start("Game");
		Engine.Frame();
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(Play.Builtin("02_-_Rolling_Hills").trackLine, GUISettingss.currentTrackPoints);
	}

	[Fact]
	public void ARatingPostedMovesTheAverageAndMarksTheTrackRated ()
	{
		Play.Fresh();
		ServeOnlineTracks();
		try
		{
			// Started straight on an online track not kept yet: it downloads once the online list is in.
			GUISettingss.trackType = 1;
			GUISettingss.trackName = "Big Hill";
			Play.Start("Game");
			Engine.Frame();
			GameGUI gui = (GameGUI)Object.FindObjectOfType(typeof(GameGUI));
			FieldInfo rating = typeof(GameGUI).GetField("rating", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(Play.Until(() => GUISettingss.isTerrainLoaded, 200));
			Assert.Equal(Play.Builtin("02_-_Rolling_Hills").trackLine, GUISettingss.currentTrackPoints);
			gui.StartCoroutine(gui.SetRating(4));
			Engine.Frame();
			Assert.Equal(4f, rating.GetValue(gui));
			Assert.Equal(new[] { "FullStar", "FullStar", "FullStar", "FullStar", "EmptyStar" }, System.Array.ConvertAll(gui.stars, star => star.name));
			Assert.Equal("Big Hill", GUISettingss.ratedTracks[GUISettingss.ratedTracks.length - 1]);
			gui.StartCoroutine(gui.SetRating(2));
			Engine.Frame();
			Assert.Equal(3f, rating.GetValue(gui));
		}
		finally { Servers.GameServers.Stop(); }
	}
}
