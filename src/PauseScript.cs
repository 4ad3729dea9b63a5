/*
 * Each frame, copies the Recorder's paused, ended or stopping state onto this object's particle
 * system and looped audio. It pauses both while any of those holds and plays them otherwise.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PauseScript : MonoBehaviour
{
	private ParticleSystem cloud;

	private AudioSource tloop;
	
	public virtual void Start()
	{
		cloud = (ParticleSystem)this.gameObject.GetComponent(typeof(ParticleSystem));
		tloop = (AudioSource)this.gameObject.GetComponent(typeof(AudioSource));
		// The Unity object truth test is false when no AudioSource is attached.
		if (tloop)
		{
			// The volume is read once here, so a later setting change does not reach this source.
			tloop.volume = GUISettingss.volumeFX;
		}
	}

	public virtual void Update()
	{
		if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
		{
			if (cloud)
			{
				cloud.Pause();
			}
			// The isPlaying checks keep the audio from being paused or restarted again on every
			// frame.
			if (tloop && tloop.isPlaying)
			{
				tloop.Pause();
			}
		}
		else
		{
			if (cloud)
			{
				cloud.Play();
			}
			if (tloop && !tloop.isPlaying)
			{
				tloop.Play();
			}
		}
	}

	public virtual void Main()
	{
	}
}
