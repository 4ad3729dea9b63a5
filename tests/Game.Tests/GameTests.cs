/*
 * Drives the Game scene frame by frame through the Play helpers and checks three things: the
 * shared static state in GUISettingss, the objects the scene places by name, and the texts of the
 * last GUI pass. Open comes first in each test, since Play.Fresh resets the data folder and the
 * chosen track before the scene starts. Ride adds the wait for the camera, and Finish moves the
 * bike onto the end sensor. Best times are "track name|seconds" strings in
 * GUISettingss.trackTimeList.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The Game scene: the chosen track loads, the clock runs to the finish and keeps the best time, the replay, checkpoints,
// the bar; and the rules of a track file.
public class GameTests
{
	// The Game scene on the default built-in track, one player, no best times yet, run until its scripts have started.
	static void Open ()
	{
		Play.Fresh();
		Play.Start("Game");
		// One frame lets the scene's scripts start before a test looks at what they placed.
		Engine.Frame();
	}

	// Then until the camera has flown in to the bike: the clock starts there.
	static void Ride ()
	{
		Open();
		Assert.True(Play.Until(() => GUISettingss.isCameraReady, 200));
	}

	/// <summary>
	/// The bike is looked up anew on each call, because a restart destroys it and spawns another
	/// with the same name.
	/// </summary>
	static Transform Bike () { return GameObject.Find("Moto(Clone)").transform; }

	// Rides a while, then to the finish.
	static void Finish (int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Frame();
		Assert.True(Play.Finish());
		// One more frame lets the finish's best time and texts reach the GUI pass that Shown
		// reads.
		Engine.Frame();
	}

	[Fact]
	public void TheChosenTrackLoadsItsLineAndPiecesAndTheBikeStartsBeforeTheLine ()
	{
		Open();
		// Loads the same track straight from its resource, whose file name has underscores where
		// the scene's track name has spaces.
		Track track = Play.Builtin("01_-_Basics_Bumps");
		Vector3[] line = track.trackLine;
		Assert.Equal(line, GUISettingss.currentTrackPoints);
		Assert.Equal(line[0], GameObject.Find("StartPoint").transform.position);
		Assert.Equal(line[line.Length - 1], GameObject.Find("EndPoint").transform.position);
		Assert.Equal(3, track.GetObstaclesArray().Length);
		foreach (TrackObstacle o in track.GetObstaclesArray())
		{
			Transform piece = GameObject.Find(o.name).transform;
			Assert.Equal(o.position.x, piece.position.x);
			Assert.Equal(o.position.y, piece.position.y);
			// Depth may differ from the file by up to half a unit, while x and y must match
			// exactly.
			Assert.InRange(piece.position.z, o.position.z - 0.5f, o.position.z + 0.5f);
			// The file's single scale number is the piece's local x scale.
			Assert.Equal(o.scale, piece.localScale.x);
		}
		Assert.True(GUISettingss.isTerrainLoaded);
		Assert.True(Play.Until(() => GUISettingss.isPlayStarted && GameObject.Find("Moto(Clone)/Rider") != null, 10));
		// The bike stands 100 units before the line's first point: a first point at x = -2000
		// would put it at -2100.
		Assert.Equal(line[0].x - 100, Bike().position.x);
	}

	[Fact]
	public void TheClockRunsFromTheFlyInAndAFinishKeepsTheBestTimeButNotASlowerOne ()
	{
		Open();
		Assert.True(Play.Shown("01 - Basics Bumps") && Play.Shown("Instructions") && Play.Shown("Time: 00:00:00"));
		Assert.True(Play.Until(() => GUISettingss.isCameraReady, 200));
		Assert.True(Play.Until(() => Play.Shown("GO"), 2));

		Finish(30);
		Assert.Equal(1, GUISettingss.trackTimeList.length);
		string[] best = ((string)GUISettingss.trackTimeList[0]).Split('|');
		// The key is the trackName that Play.Fresh set, not the track's file name.
		Assert.Equal("01 - Basics_Bumps", best[0]);
		float time = float.Parse(best[1], System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(time, 0.45f, 0.6f);
		// The text takes hundredths of the time: 0.52 s gives 52 and "00:00:52".
		string shown = string.Format("00:00:{0:00}", (int)(time * 100));
		Assert.True(Play.Shown("Best Time " + shown) && Play.Shown("Best: " + shown));
		Assert.Equal("Game", Application.loadedLevelName);

		GUI.Click("Restart");
		Assert.True(Play.Until(() => !GUISettingss.isEndReached && Bike().position.x < 0, 10));
		Finish(60);
		Assert.Equal(1, GUISettingss.trackTimeList.length);
		// The second run rides 60 frames, so it is slower than the first, and the stored text must
		// still be the first time.
		Assert.Equal(time.ToString(System.Globalization.CultureInfo.InvariantCulture), ((string)GUISettingss.trackTimeList[0]).Split('|')[1]);
		Assert.True(Play.Shown(LanguageManager.GetText("Track Completed")));
		Assert.True(Play.Shown("Best: " + shown));
	}

	[Fact]
	public void ReplayAfterTheFinishPlaysTheRunBackAndStopsAtItsEnd ()
	{
		Ride();
		Finish(20);
		GUI.Click("Replay");
		Assert.True(Play.Until(() => Recorder.Instance.IsPlayback && Play.Shown("Pause"), 20));
		Assert.True(GUISettingss.isOnReplay);
		// Playback first brings the bike back before x 0, then runs it forward to where the run
		// ended, past x 2000.
		Assert.True(Play.Until(() => Bike().position.x < 0, 5));
		Assert.True(Play.Until(() => Recorder.Instance.IsPlaybackEnded && Play.Shown("Play"), 100));
		Assert.True(Bike().position.x > 2000);
		GUI.Click("Play");
		Assert.True(Play.Until(() => Recorder.Instance.IsPlayback && Play.Shown("Pause"), 3));
	}

	[Fact]
	public void ACheckpointThatTheRiderPassesIsWhereARestartBringsTheBike ()
	{
		Ride();
		Transform check = GameObject.Find("Checkpoint-4-3").transform;
		// Dropped 5 units above it, the bike falls through the checkpoint within a few frames.
		Bike().position = check.position + new Vector3(0, 5, 0);
		Assert.True(Play.Until(() => GUISettingss.checkpoint == check.position, 3));
		Assert.True(check.Find("On").gameObject.activeSelf);
		Transform old = Bike();
		Input.SetHeld("button:Restart", true);
		Engine.Frame();
		Input.SetHeld("button:Restart", false);
		// A destroyed Unity object compares false, so !old holds once the restart has removed the
		// bike that passed the checkpoint.
		Assert.True(Play.Until(() => !old && GameObject.Find("Moto(Clone)/Rider") != null, 10));
		Assert.Equal(check.position.x, Bike().position.x);
	}

	// The bike born again at a checkpoint goes on with the recording of the one before, and the camera has its own: the
	// replay shows the whole run from the start, seen as it was.
	[Fact]
	public void AReplayAfterARestartAtACheckpointShowsTheWholeRunAndTheCamera ()
	{
		Ride();
		for (int i = 0; i < 30; i++) Engine.Frame();
		Transform check = GameObject.Find("Checkpoint-4-3").transform;
		Bike().position = check.position + new Vector3(0, 5, 0);
		Assert.True(Play.Until(() => GUISettingss.checkpoint == check.position, 3));
		Transform old = Bike();
		Input.SetHeld("button:Restart", true);
		Engine.Frame();
		Input.SetHeld("button:Restart", false);
		Assert.True(Play.Until(() => !old && GameObject.Find("Moto(Clone)/Rider") != null, 10));
		Finish(20);
		float cameraAtEnd = Camera.main.transform.position.x;
		GUI.Click("Replay");
		Assert.True(Play.Until(() => Recorder.Instance.IsPlayback, 20));
		Engine.Frame();
		// One frame into playback the bike is over 100 units before the checkpoint, which shows
		// the run before the restart was kept. The message prints both positions.
		Assert.True(Bike().position.x < check.position.x - 100, Bike().position + " " + check.position);
		Assert.True(Camera.main.transform.position.x < cameraAtEnd - 100, Camera.main.transform.position + " " + cameraAtEnd);
	}

	// An ordinary piece sounds when something hits it hard.
	[Fact]
	public void AHardKnockOnABlockSoundsIt ()
	{
		Ride();
		AudioSource block = GameObject.Find("Block-1-2").transform.Find("Obstacle").GetComponent<AudioSource>();
		Rigidbody rock = new GameObject("Rock", typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>();
		// Starting 30 units above the block and moving 40 units a second downward gives a knock
		// hard enough to sound.
		rock.transform.position = block.transform.position + new Vector3(0, 30, 0);
		rock.velocity = new Vector3(0, -40, 0);
		Assert.True(Play.Until(() => block.oneShots > 0, 30));
	}

	[Fact]
	public void TheBarsSettingsButtonLoadsTheSettings ()
	{
		Open();
		GUI.Click("Settings");
		Assert.True(Play.Until(() => Application.loadedLevelName == "Settings", 2));
	}

	[Fact]
	public void ATrackFileGivesBackItsLineAndPiecesAndABrokenOneSendsTheLevelToSettings ()
	{
		Play.Fresh();
		Track saved = new Track("My Track", 2);
		// The half and quarter values catch a round trip that rounds the numbers.
		saved.trackLine = new Vector3[] { new Vector3(-2000, 0, 0), new Vector3(-1960, 12.5f, 0), new Vector3(2000, -3.25f, 0) };
		saved.terrainIndex = 3;
		saved.AddObstacle(new TrackObstacle("Mill-5-7*1", new Vector3(10.5f, -2, 0.25f), new Vector3(0, 0, 22.5f), 100, true));
		saved.AddObstacle(new TrackObstacle("Ramp-0-8", new Vector3(-800, 4, 0), new Vector3(0, 0, -26.85f), 50, false));
		saved.SaveCustomTrack();
		string folder = saved.GetCustomDirectoryPath();
		// The file name is the track name with its space turned into an underscore.
		Assert.True(File.Exists(folder + "/My_Track.trk"));
		Track loaded = new Track("My Track", 2);
		Assert.True(loaded.LoadTrackInt());
		Assert.Equal(saved.trackLine, loaded.trackLine);
		Assert.Equal(3, loaded.terrainIndex);
		TrackObstacle[] a = saved.GetObstaclesArray(), b = loaded.GetObstaclesArray();
		Assert.Equal(a.Length, b.Length);
		for (int i = 0; i < a.Length; i++)
		{
			Assert.Equal(a[i].name, b[i].name);
			Assert.Equal(a[i].position, b[i].position);
			Assert.Equal(a[i].rotation, b[i].rotation);
			Assert.Equal(a[i].scale, b[i].scale);
			Assert.Equal(a[i].isDynamic, b[i].isDynamic);
		}

		// "oops" stands where a point should be, and LoadCustomTrack must reject it.
		File.WriteAllText(folder + "/Broken.trk", "1|0|6000\n-2000,0,0;oops\n");
		Assert.False(new Track("Broken", 2).LoadCustomTrack());
		GUISettingss.trackType = 2;
		GUISettingss.trackName = "Broken";
		Play.Start("Game");
		// Unable to load the track, the Game scene sends the level to Settings within three
		// frames.
		Assert.True(Play.Until(() => Application.loadedLevelName == "Settings", 3));
	}
}
