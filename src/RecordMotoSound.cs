using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records Moto2's engine clips (0 start, 1 running, 2 fade, with the offset it starts at, or a
/// stop) and plays them again at the same times in a replay with sound. It plays on an AudioSource
/// of its own, since Moto2 keeps the bike's source stopped once the end is reached.
/// </summary>
[System.Serializable]
public class RecordMotoSound : MonoBehaviour
{
	private AudioClip[] clips;
	private float volume;
	private AudioSource myAudio;
	private List<float> times = new List<float>();
	private List<bool> plays = new List<bool>();
	private List<int> clipIndexes = new List<int>();
	private List<float> offsets = new List<float>();
	private int next;

	public virtual void InitScript (AudioClip startClip, AudioClip runClip, AudioClip fadeClip, float vol)
	{
		clips = new AudioClip[] { startClip, runClip, fadeClip };
		volume = vol;
		myAudio = gameObject.AddComponent<AudioSource>();
		myAudio.playOnAwake = false;
	}

	public virtual void AddFrameData (bool play, int clipIndex, float offset)
	{
		if (!Recorder.Instance.IsRecording)
			return;
		times.Add(Time.time - Recorder.Instance.StartTime);
		plays.Add(play);
		clipIndexes.Add(clipIndex);
		offsets.Add(offset);
	}

	public virtual void Update ()
	{
		Recorder rec = Recorder.Instance;
		if (rec.IsRestart) {
			times.Clear();
			plays.Clear();
			clipIndexes.Clear();
			offsets.Clear();
			next = 0;
		}
		if (rec.IsStopping) {
			next = 0;
			myAudio.Stop();
		}
		else if (rec.IsPlayback) {
			float t = Time.time - rec.StartTime;
			for (; next < times.Count && times[next] <= t; next++) {
				if (!rec.WillPlaySound)
					continue;
				if (plays[next]) {
					myAudio.clip = clips[clipIndexes[next]];
					myAudio.volume = volume;
					myAudio.Play();
					myAudio.time = offsets[next];
				}
				else
					myAudio.Stop();
			}
		}
	}
}
