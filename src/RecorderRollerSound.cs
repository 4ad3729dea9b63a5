using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the rolling sound its owner (RollerSound, HingeSound) plays on the object's AudioSource:
/// whether it plays and at what pitch, at each change. In a replay with sound the source plays it
/// again as it was at the playback time.
/// </summary>
[System.Serializable]
public class RecorderRollerSound : MonoBehaviour
{
	private float volume;
	private AudioSource myAudio;
	private List<float> times = new List<float>();
	private List<bool> plays = new List<bool>();
	private List<float> pitches = new List<float>();
	private int next;

	public virtual void InitScript (float vol)
	{
		volume = vol;
		myAudio = GetComponent<AudioSource>();
	}

	public virtual void Update ()
	{
		if (Recorder.Instance.IsRestart) {
			times.Clear();
			plays.Clear();
			pitches.Clear();
			next = 0;
		}
	}

	// After the owner's Update: recording takes what it played, playback overrides it.
	public virtual void LateUpdate ()
	{
		Recorder rec = Recorder.Instance;
		float t = Time.time - rec.StartTime;
		if (rec.IsRecording) {
			int last = plays.Count - 1;
			if (last < 0 || plays[last] != myAudio.isPlaying || (myAudio.isPlaying && pitches[last] != myAudio.pitch)) {
				times.Add(t);
				plays.Add(myAudio.isPlaying);
				pitches.Add(myAudio.pitch);
			}
		}
		else if (rec.IsStopping) {
			next = 0;
			myAudio.Stop();
		}
		else if (rec.IsPlayback) {
			while (next < times.Count && times[next] <= t)
				next++;
			if (rec.WillPlaySound && next > 0 && plays[next - 1]) {
				myAudio.pitch = pitches[next - 1];
				if (!myAudio.isPlaying) {
					myAudio.volume = volume;
					myAudio.Play();
				}
			}
			else
				myAudio.Stop();
		}
	}
}
