using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the host does, in a fresh data folder, and runs it.
static class Play
{
	public static void Fresh ()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA", dir);
		Environment.SetEnvironmentVariable("GAME_SERVERS", null);
		Engine.Reset();
		// Each test starts on the default built-in track, one player and no best times, whatever an earlier one chose.
		GUISettingss.trackType = 0;
		GUISettingss.trackName = "01 - Basics_Bumps";
		GUISettingss.gameMode = 0;
		GUISettingss.multiplayer = false;
		GUISettingss.trackTimeList = new UnityScript.Lang.Array();
		// A new program has no track downloader yet: the first one made fetches the online list.
		foreach (string name in new[] { "loadedOnce", "instance" })
			typeof(TrackDownloader).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	public static void Start (string scene) { Program.Start(scene); }

	// A built-in track as the game reads it from its file.
	public static Track Builtin (string file)
	{
		Track track = new Track(file, ((TextAsset)Resources.Load("Tracks/" + file)).bytes);
		track.trackType = 0;
		Assert.True(track.LoadOnlineTrack());
		return track;
	}

	// The player's bike put at the finish: the end sensor stands on the end goal, 100 beyond the line's end, and counts the
	// rider 20 before it. True once the finish is reached.
	public static bool Finish ()
	{
		GameObject.Find("Moto(Clone)").transform.position = GameObject.Find("EndPoint").transform.position + new Vector3(90, 0, 0);
		return Until(() => GUISettingss.isEndReached, 5);
	}

	// Runs frames until the condition holds; false when it never did.
	public static bool Until (Func<bool> done, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	public static bool Shown (string text)
	{
		foreach (GUI.Control c in GUI.lastPass) if (c.text == text) return true;
		return false;
	}
}
