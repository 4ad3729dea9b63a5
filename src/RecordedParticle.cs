using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records when the emitter on its object starts and stops emitting, and in a replay emits as it
/// did at the playback time. With willPlaySound, an AudioSource on the object sounds while it
/// emits in a replay with sound. recordID and hasDust are set by Spawner for player 2's and the
/// ghost's bikes.
/// </summary>
[System.Serializable]
public class RecordedParticle : MonoBehaviour
{
	public int recordID;
	public bool willPlaySound;
	public bool hasDust;

	private ParticleEmitter emitter;
	private AudioSource myAudio;
	private List<float> times = new List<float>();
	private List<bool> emits = new List<bool>();
	private int next;

	public virtual void Awake ()
	{
		emitter = GetComponent<ParticleEmitter>();
		myAudio = GetComponent<AudioSource>();
	}

	public virtual void Update ()
	{
		if (Recorder.Instance.IsRestart) {
			times.Clear();
			emits.Clear();
			next = 0;
		}
	}

	public virtual void LateUpdate ()
	{
		Recorder rec = Recorder.Instance;
		float t = Time.time - rec.StartTime;
		if (rec.IsRecording) {
			if (emits.Count == 0 || emits[emits.Count - 1] != emitter.emit) {
				times.Add(t);
				emits.Add(emitter.emit);
			}
		}
		else if (rec.IsStopping) {
			next = 0;
			SetEmit(false, false);
		}
		else if (rec.IsPlayback) {
			while (next < times.Count && times[next] <= t)
				next++;
			SetEmit(next > 0 && emits[next - 1], rec.WillPlaySound);
		}
	}

	private void SetEmit (bool emit, bool withSound)
	{
		emitter.emit = emit;
		if (!willPlaySound || !myAudio)
			return;
		if (emit && withSound) {
			if (!myAudio.isPlaying)
				myAudio.Play();
		}
		else
			myAudio.Stop();
	}
}
