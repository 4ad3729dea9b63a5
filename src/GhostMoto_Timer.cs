using UnityEngine;
using System;

/// <summary>
/// The wheel effects and sound of a ghost bike (Spawner adds it to a static bike's "TRIAL" in
/// game mode 1). The bike's own ParticleControl (wheelScript) is switched off by the caller and
/// this script drives its emitters instead: the wheel's particle emitters (wheel) and its dust
/// emitter (the "smoke" setters), each with the emission set through SetCounter/SetSmokeCounter,
/// switched by SetEmit/SetSmokeEmit. While Timer is on, emission lasts only while the round's
/// clock runs. willPlaySound lets the ghost's engine sound be heard.
/// </summary>
[Serializable]
public class GhostMoto_Timer : MonoBehaviour
{
	[Serializable]
	public class Wheel
	{
		public UnityScript.Lang.Array emitParticlesPresent;
	}

	public Wheel wheel = new Wheel();
	public ParticleControl wheelScript;
	public bool Timer;
	public bool willPlaySound;

	private bool emit;
	private bool smokeEmit;
	private AudioSource myAudio;

	public virtual void Awake ()
	{
		wheelScript = GetComponentInChildren<ParticleControl>();
		myAudio = GetComponent<AudioSource>();
		wheel.emitParticlesPresent = new UnityScript.Lang.Array();
		wheel.emitParticlesPresent.Add(wheelScript.bikeParticleEmitter);
	}

	public virtual void Update ()
	{
		myAudio.mute = !willPlaySound;
		if (!Timer)
			return;
		bool running = GUISettingss.canPlay && !GUISettingss.isEndReached;
		for (int i = 0; i < wheel.emitParticlesPresent.length; i++)
			(wheel.emitParticlesPresent[i] as ParticleEmitter).emit = emit && running;
		wheelScript.dustEmitter.emit = smokeEmit && running;
	}

	public virtual void SetCounter (int count)
	{
		for (int i = 0; i < wheel.emitParticlesPresent.length; i++)
		{
			ParticleEmitter e = wheel.emitParticlesPresent[i] as ParticleEmitter;
			e.minEmission = count;
			e.maxEmission = count;
		}
	}

	public virtual void SetEmit (bool on)
	{
		emit = on;
		for (int i = 0; i < wheel.emitParticlesPresent.length; i++)
			(wheel.emitParticlesPresent[i] as ParticleEmitter).emit = on;
	}

	public virtual void SetSmokeCounter (int count)
	{
		wheelScript.dustEmitter.minEmission = count;
		wheelScript.dustEmitter.maxEmission = count;
	}

	public virtual void SetSmokeEmit (bool on)
	{
		smokeEmit = on;
		wheelScript.dustEmitter.emit = on;
	}
}
