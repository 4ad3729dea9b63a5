using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the rider's cries, bone and cough sounds (an index into the clips given to InitScript,
/// with the source's pitch) and plays each once at the same time in a replay with sound.
/// </summary>
[System.Serializable]
public class RecordedPilotSound : MonoBehaviour
{
	private AudioClip[] clips;
	private float volume;
	private AudioSource myAudio;
	private List<float> times = new List<float>();
	private List<int> clipIndexes = new List<int>();
	private List<float> pitches = new List<float>();
	private int next;

	public virtual void InitScript (AudioClip[] clipsToPlay, float vol)
	{
		clips = clipsToPlay;
		volume = vol;
		myAudio = GetComponent<AudioSource>();
	}

	public virtual void AddFrameData (int clipIndex)
	{
		if (!Recorder.Instance.IsRecording)
			return;
		times.Add(Time.time - Recorder.Instance.StartTime);
		clipIndexes.Add(clipIndex);
		pitches.Add(myAudio.pitch);
	}

	public virtual void Update ()
	{
		Recorder rec = Recorder.Instance;
		if (rec.IsRestart) {
			times.Clear();
			clipIndexes.Clear();
			pitches.Clear();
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
				myAudio.PlayOneShot(clips[clipIndexes[next]], volume);
			}
		}
	}
}
