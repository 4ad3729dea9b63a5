using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records its transform's pose every frame while the Recorder records, and during playback puts
/// it at the pose of the playback time, interpolated between the two frames around it. Disabled,
/// it neither records nor plays (ghost copies follow their own targets).
/// </summary>
[System.Serializable]
public class RecordedTransform : MonoBehaviour
{
	// Off: the object's AudioSource is muted while a replay drives it.
	public bool willPlaySound = true;
	public bool isLocal;
	public bool holdBody;

	private Transform myTransform;
	private Rigidbody myRigidbody;
	private AudioSource myAudio;
	private List<float> times = new List<float>();
	private List<Vector3> positions = new List<Vector3>();
	private List<Quaternion> rotations = new List<Quaternion>();
	private int frame;
	private bool isHeld;
	private bool wasKinematic;
	private bool wasMuted;

	public virtual void Awake ()
	{
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		myAudio = GetComponent<AudioSource>();
	}

	public virtual void Update ()
	{
		if (Recorder.Instance.IsRestart) {
			times.Clear();
			positions.Clear();
			rotations.Clear();
			frame = 0;
			Release();
		}
	}

	public virtual void LateUpdate ()
	{
		Recorder rec = Recorder.Instance;
		float t = Time.time - rec.StartTime;
		if (rec.IsRecording) {
			// One frame per point in time: nothing is added while the game time stands still.
			if (Recorder.replay && (times.Count == 0 || t > times[times.Count - 1])) {
				times.Add(t);
				positions.Add(isLocal ? myTransform.localPosition : myTransform.position);
				rotations.Add(isLocal ? myTransform.localRotation : myTransform.rotation);
			}
		}
		else if (rec.IsPlayback) {
			if (times.Count > 0)
				PlayFrame(t);
		}
		else if (rec.IsStopping)
			frame = 0;
	}

	private void PlayFrame (float t)
	{
		if (!isHeld)
			Hold();
		while (frame < times.Count - 1 && times[frame + 1] <= t)
			frame++;
		Vector3 pos = positions[frame];
		Quaternion rot = rotations[frame];
		if (frame < times.Count - 1 && t > times[frame]) {
			float k = (t - times[frame]) / (times[frame + 1] - times[frame]);
			pos = Vector3.Lerp(pos, positions[frame + 1], k);
			rot = Quaternion.Slerp(rot, rotations[frame + 1], k);
		}
		if (isLocal) {
			myTransform.localPosition = pos;
			myTransform.localRotation = rot;
		}
		else {
			myTransform.position = pos;
			myTransform.rotation = rot;
		}
	}

	// A respawned part goes on with the recording of the part it replaces.
	public virtual void Continue (RecordedTransform from)
	{
		if (times.Count > 0)
			return;
		times.AddRange(from.times);
		positions.AddRange(from.positions);
		rotations.AddRange(from.rotations);
	}

	// Physics and sound are handed back when the recording is dropped for a new run.
	private void Hold ()
	{
		isHeld = true;
		if (holdBody && myRigidbody) {
			wasKinematic = myRigidbody.isKinematic;
			myRigidbody.isKinematic = true;
		}
		if (!willPlaySound && myAudio) {
			wasMuted = myAudio.mute;
			myAudio.mute = true;
		}
	}

	private void Release ()
	{
		if (!isHeld)
			return;
		isHeld = false;
		if (holdBody && myRigidbody)
			myRigidbody.isKinematic = wasKinematic;
		if (!willPlaySound && myAudio)
			myAudio.mute = wasMuted;
	}
}
