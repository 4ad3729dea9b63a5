/*
 * Switches a legacy particle emitter on and off, with each on or off phase lasting a random 12 to
 * 24 seconds. During an on phase, the emitter's enabled flag follows the Recorder's pause state.
 */
using System;
using UnityEngine;

[Serializable]
public class IntermitentEmiter : MonoBehaviour
{
	private float timeOn;

	private float timeOff;

	private bool emitting;

	private float timeChange;

	public virtual void Start()
	{
		emitting = false;
		timeChange = Time.time;
		// The float overload includes both ends, so a phase lasts anywhere from 12 to 24 seconds.
		timeOn = UnityEngine.Random.Range(12f, 24f);
		timeOff = UnityEngine.Random.Range(12f, 24f);
	}

	public virtual void Update()
	{
		if (emitting)
		{
			if (Time.time - timeChange > timeOn)
			{
				this.GetComponent<ParticleEmitter>().emit = false;
				emitting = false;
				timeChange = Time.time;
				timeOff = UnityEngine.Random.Range(12f, 24f);
			}
			// This is checked only during on phases, so during an off phase enabled keeps its last
			// value.
			if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
			{
				this.GetComponent<ParticleEmitter>().enabled = false;
			}
			else
			{
				this.GetComponent<ParticleEmitter>().enabled = true;
			}
		}
		else if (Time.time - timeChange > timeOff)
		{
			this.GetComponent<ParticleEmitter>().emit = true;
			emitting = true;
			timeChange = Time.time;
			timeOn = UnityEngine.Random.Range(12f, 24f);
		}
	}

	public virtual void Main()
	{
	}
}
