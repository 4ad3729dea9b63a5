using UnityEngine;

/// <summary>
/// Records the rider's cries, bone and cough sounds (an index into the clips given to InitScript,
/// with the source's pitch) and plays each once at the same time in a replay with sound, as
/// RecordedAnimatedObject does.
/// </summary>
[System.Serializable]
public class RecordedPilotSound : RecordedAnimatedObject
{
	public virtual void InitScript (AudioClip[] clipsToPlay, float vol)
	{
		clips = clipsToPlay;
		volume = vol;
		myAudio = GetComponent<AudioSource>();
	}

	public virtual void AddFrameData (int clipIndex)
	{
		RecordSoundData(Time.time - Recorder.Instance.StartTime, clipIndex);
	}
}
