/*
 * Records a bare box through the shared Recorder in the Game scene and plays it back.
 * RecordMovingBox leaves the recording stopped and the box at -500, so any later position comes
 * from playback. PlaybackTime measures time from the recorder's start time.
 */
using UnityEngine;
using Xunit;

public class ReplayTests
{
	static Recorder rec;

	// The Game scene with one recorded box moving along x at 100 units a second while recording.
	static Transform RecordMovingBox (int frames)
	{
		Play.Fresh();
		Play.Start("Game");
		// The box alone: the level (which records the ride itself) and the bar (which speeds time up) are kept from starting.
		GameObject.Find("Manager").GetComponent<LevelControl>().enabled = false;
		GameObject.Find("GUI").GetComponent<GUINavegation>().enabled = false;
		rec = Recorder.Instance;
		Transform box = new GameObject("Box").transform;
		rec.RegisterRecordedObject(box, "Box", false, false);
		rec.StartRecording();
		for (int i = 0; i < frames; i++)
		{
			// Time.time plus one frame step is the time the coming frame is recorded at, so each
			// stored position fits a steady 100 units a second: half a second after the start the
			// box is at 50.
			box.position = new Vector3(100f * (Time.time + Engine.frameStep - rec.StartTime), 0f, 0f);
			Engine.Frame();
		}
		rec.StopRecording();
		box.position = new Vector3(-500f, 0f, 0f);
		return box;
	}

	static float PlaybackTime () { return Time.time - rec.StartTime; }

	[Fact]
	public void ARecordedMoveComesBackAtTheSameTimesUntilTheEnd ()
	{
		Transform box = RecordMovingBox(120);
		rec.StartPlayback(false);
		for (int i = 0; i < 100; i++)
		{
			Engine.Frame();
			Assert.Equal(100f * PlaybackTime(), box.position.x, 2);
		}
		Assert.True(Play.Until(() => rec.IsPlaybackEnded, 60));
		Assert.False(rec.IsPlayback);
	}

	[Fact]
	public void PauseHoldsThePlaybackTimeAndStopStartsAgainFromZero ()
	{
		Transform box = RecordMovingBox(120);
		rec.StartPlayback(false);
		for (int i = 0; i < 30; i++) Engine.Frame();
		rec.PausePlayBack();
		float held = box.position.x;
		for (int i = 0; i < 30; i++) Engine.Frame();
		Assert.Equal(held, box.position.x);

		rec.StartPlayback(false);
		Engine.Frame();
		// Resuming goes on from the held point, and 5 units is 0.05 s of movement.
		Assert.InRange(box.position.x, held, held + 5f);

		rec.StopPlayBack();
		Engine.Frame();
		rec.StartPlayback(false);
		Engine.Frame();
		// After a stop, playback begins again at the start.
		Assert.InRange(box.position.x, 0f, 5f);
	}

	[Fact]
	public void SetRestartEmptiesTheRecording ()
	{
		Transform box = RecordMovingBox(60);
		rec.SetRestart();
		Engine.Frame();
		rec.StartPlayback(false);
		for (int i = 0; i < 30; i++) Engine.Frame();
		// With the recording emptied, playback never moves the box from -500.
		Assert.Equal(-500f, box.position.x);
	}

	[Fact]
	public void ARecordedSoundPlaysOnceAtItsTimeOnlyInAReplayWithSound ()
	{
		Transform box = RecordMovingBox(0);
		AudioSource source = box.gameObject.AddComponent<AudioSource>();
		RecordedAnimatedObject sounds = box.gameObject.AddComponent<RecordedAnimatedObject>();
		sounds.InitScript(new AudioClip(), new AudioClip());
		rec.StartRecording();
		for (int i = 0; i < 120; i++)
		{
			if (i == 60) sounds.RecordSoundData(PlaybackTime(), 0);
			Engine.Frame();
		}
		rec.StopRecording();
		// PlaybackTime is now the length of the recording, and frame 60 of 120 lies halfway: if
		// 120 frames took 2 s, at is 1 s.
		float at = 60f / 120f * PlaybackTime();

		rec.StartPlayback(true);
		Assert.True(Play.Until(() => PlaybackTime() >= at - 0.05f, 200));
		Assert.Equal(0, source.oneShots);
		Assert.True(Play.Until(() => rec.IsPlaybackEnded, 200));
		Assert.Equal(1, source.oneShots);

		rec.StopPlayBack();
		rec.StartPlayback(false);
		Assert.True(Play.Until(() => rec.IsPlaybackEnded, 200));
		// A replay started with false plays no recorded sound, so the count stays at 1.
		Assert.Equal(1, source.oneShots);
	}
}
