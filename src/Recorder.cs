using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The run's recorder and replay clock, one in the Game scene. Times are seconds from StartTime:
/// while recording StartTime is when the recording began, during playback it is moved so that
/// Time.time - StartTime is the playback time. The recorded parts (RecordedTransform and the
/// sound, show and particle recorders) keep their own data and follow this state each frame.
/// </summary>
[System.Serializable]
public class Recorder : MonoBehaviour
{
	[System.NonSerialized]
	public static Recorder Instance;
	// Replays on (settings); off, no poses are recorded.
	[System.NonSerialized]
	public static bool replay = true;
	// Names of the ghost riders (Spawner).
	[System.NonSerialized]
	public static string ghostName;
	[System.NonSerialized]
	public static string ghost2Name;
	// Crashed bikes registered in this recording.
	[System.NonSerialized]
	public static int bikeCount;

	// The riderless bike left by a crash, by bike model (as RiderAnimControl.staticBike).
	public GameObject[] staticBikes;
	// Time of the recording or of the playback, in seconds.
	public float currentTime;
	// Stopped playback: a later StartPlayback starts from the beginning.
	public bool isStopping;

	private bool isRecording;
	private bool isPlayback;
	private bool isPause;
	private bool isPlaybackEnded;
	private bool isRestart;
	private bool willPlaySound;
	private float startTime;
	private float pauseTime;
	private float length;
	private int restartFrame;

	private List<CrashedBike> bikes = new List<CrashedBike>();
	private List<GameObject> shownBikes = new List<GameObject>();
	private int nextBike;

	private class CrashedBike
	{
		public float time;
		public int player, bike, style;
		public Vector3 position;
		public Quaternion rotation;
		public bool isGhost;
	}

	public bool IsRecording { get { return isRecording; } }
	public bool IsPlayback { get { return isPlayback; } }
	public bool IsPause { get { return isPause; } }
	public bool IsPlaybackEnded { get { return isPlaybackEnded; } }
	public bool IsRestart { get { return isRestart; } }
	public bool IsStopping { get { return isStopping; } }
	public bool WillPlaySound { get { return willPlaySound; } }
	public float StartTime { get { return startTime; } }

	public virtual void Awake ()
	{
		Instance = this;
	}

	public virtual void LateUpdate ()
	{
		// IsRestart lasts until every script has had an Update to clear its own recording.
		if (isRestart && Time.frameCount > restartFrame)
			isRestart = false;

		if (isRecording) {
			currentTime = Time.time - startTime;
			length = currentTime;
		}
		else if (isPlayback) {
			currentTime = Time.time - startTime;
			while (nextBike < bikes.Count && bikes[nextBike].time <= currentTime) {
				ShowBike(bikes[nextBike]);
				nextBike++;
			}
			// At the end the replay stands stopped, so Play starts it again from the beginning.
			if (currentTime >= length) {
				isPlayback = false;
				isPlaybackEnded = true;
				isStopping = true;
			}
		}
	}

	public virtual void StartRecording ()
	{
		startTime = Time.time;
		isRecording = true;
	}

	public virtual void StopRecording ()
	{
		isRecording = false;
	}

	/// <summary>
	/// Resumes a paused playback, otherwise plays the recording from the beginning.
	/// </summary>
	public virtual void StartPlayback (bool withSound)
	{
		willPlaySound = withSound;
		isRecording = false;
		if (isPause)
			startTime = Time.time - pauseTime;
		else {
			startTime = Time.time;
			RemoveShownBikes();
		}
		isPause = false;
		isStopping = false;
		isPlaybackEnded = false;
		isPlayback = true;
	}

	public virtual void PausePlayBack ()
	{
		pauseTime = Time.time - startTime;
		isPause = true;
		isPlayback = false;
	}

	public virtual void StopPlayBack ()
	{
		isPlayback = false;
		isPause = false;
		isPlaybackEnded = false;
		isStopping = true;
		RemoveShownBikes();
	}

	/// <summary>
	/// Drops the recording: for one frame IsRestart tells every recorded part to clear its own.
	/// </summary>
	public virtual void SetRestart ()
	{
		isRestart = true;
		restartFrame = Time.frameCount;
		isRecording = false;
		isPlayback = false;
		isPause = false;
		isPlaybackEnded = false;
		isStopping = false;
		length = 0;
		currentTime = 0;
		bikes.Clear();
		bikeCount = 0;
		RemoveShownBikes();
	}

	/// <summary>
	/// Adds a RecordedTransform to obj (or takes the one it has). isLocal: the pose is kept relative
	/// to the parent (limbs, forks, moving obstacle parts); holdBody: its rigidbody is kinematic
	/// while a replay drives it (the bike's and the rider's parts).
	/// </summary>
	public virtual void RegisterRecordedObject (Transform obj, string typeName, bool isLocal, bool holdBody)
	{
		RecordedTransform rt = obj.GetComponent<RecordedTransform>();
		if (rt == null)
			rt = obj.gameObject.AddComponent<RecordedTransform>();
		rt.isLocal = isLocal;
		rt.holdBody = holdBody;
	}

	/// <summary>
	/// A respawn: each recorded part of the new bike or rider goes on with the recording of the part at
	/// the same path in the one it replaces, so the replay shows the whole run.
	/// </summary>
	public virtual void KeepRecording (GameObject from, GameObject to)
	{
		foreach (RecordedTransform old in from.GetComponentsInChildren<RecordedTransform>()) {
			string path = string.Empty;
			for (Transform t = old.transform; t != from.transform; t = t.parent)
				path = t.name + (path == string.Empty ? path : "/" + path);
			Transform part = path == string.Empty ? to.transform : to.transform.Find(path);
			if (part == null)
				continue;
			RegisterRecordedObject(part, old.GetType().ToString(), old.isLocal, old.holdBody);
			part.GetComponent<RecordedTransform>().Continue(old);
		}
	}

	/// <summary>
	/// A crash of player 1: the riderless bike (model, style) left at position and rotation, which
	/// the replay shows again at the same time; isGhost puts it on the ghost collision layers.
	/// </summary>
	public virtual void RegisterBike (int bike, int style, Vector3 position, Quaternion rotation, bool isGhost)
	{
		AddBike(1, bike, style, position, rotation, isGhost);
	}

	public virtual void RegisterBike2 (int bike, int style, Vector3 position, Quaternion rotation, bool isGhost)
	{
		AddBike(2, bike, style, position, rotation, isGhost);
	}

	private void AddBike (int player, int bike, int style, Vector3 position, Quaternion rotation, bool isGhost)
	{
		if (!isRecording)
			return;
		CrashedBike b = new CrashedBike();
		b.time = Time.time - startTime;
		b.player = player;
		b.bike = bike;
		b.style = style;
		b.position = position;
		b.rotation = rotation;
		b.isGhost = isGhost;
		bikes.Add(b);
		bikeCount++;
	}

	// Made like RiderAnimControl.DetachFromBike makes it.
	private void ShowBike (CrashedBike b)
	{
		GameObject go = Instantiate(staticBikes[b.bike], b.position, b.rotation) as GameObject;
		if (b.player == 2)
			go.name += "2";
		if (b.isGhost)
			SetLayerRecursively(go, b.player == 2 ? 20 : 15);
		Transform trial = go.transform.Find("TRIAL");
		if (trial)
			trial.SendMessage("ChangeStyle", b.style);
		shownBikes.Add(go);
	}

	private void RemoveShownBikes ()
	{
		foreach (GameObject go in shownBikes)
			if (go)
				Destroy(go);
		shownBikes.Clear();
		nextBike = 0;
	}

	private void SetLayerRecursively (GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively(child.gameObject, newLayer);
	}
}
