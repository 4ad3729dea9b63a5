using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the sounds of a moving obstacle or a fork (clip 0 or 1, pitch, volume, time) and plays
/// each once on the object's AudioSource at the same time in a replay with sound.
/// </summary>
[System.Serializable]
public class RecordedAnimatedObject : MonoBehaviour
{
	protected AudioClip[] clips;
	protected float volume = 1;
	protected AudioSource myAudio;
	private List<float> times = new List<float>();
	private List<int> clipIndexes = new List<int>();
	private List<float> pitches = new List<float>();
	private List<float> volumes = new List<float>();
	private int next;

	public virtual void InitScript (AudioClip clip0, AudioClip clip1)
	{
		InitScript(clip0, clip1, 1);
	}

	public virtual void InitScript (AudioClip clip0, AudioClip clip1, float vol)
	{
		clips = new AudioClip[] { clip0, clip1 };
		volume = vol;
		myAudio = GetComponent<AudioSource>();
	}

	// At the source's pitch and the volume given to InitScript.
	public virtual void RecordSoundData (float t, int clipIndex)
	{
		RecordSoundData(t, clipIndex, myAudio.pitch, volume);
	}

	public virtual void RecordSoundData (float t, int clipIndex, float pitch, float vol)
	{
		if (!Recorder.Instance.IsRecording)
			return;
		times.Add(t);
		clipIndexes.Add(clipIndex);
		pitches.Add(pitch);
		volumes.Add(vol);
	}

	public virtual void Update ()
	{
		Recorder rec = Recorder.Instance;
		if (rec.IsRestart) {
			times.Clear();
			clipIndexes.Clear();
			pitches.Clear();
			volumes.Clear();
			next = 0;
		}
		if (rec.IsStopping)
			next = 0;
		else if (rec.IsPlayback) {
			float t = Time.time - rec.StartTime;
			for (; next < times.Count && times[next] <= t; next++) {
				if (!rec.WillPlaySound)
					continue;
				myAudio.pitch = pitches[next];
				myAudio.PlayOneShot(clips[clipIndexes[next]], volumes[next]);
			}
		}
	}
}
