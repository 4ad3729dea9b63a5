using UnityEngine;
using System;

/// <summary>
/// A firework put up by Moto2 after a flip: timeLimit seconds after it appears it bursts (its
/// emitters throw one batch and its sound plays), and it is removed a few seconds later.
/// </summary>
[Serializable]
public class FireworkControl : MonoBehaviour
{
	public float timeLimit;

	private float startTime;
	private bool hasBurst;

	public virtual void Start ()
	{
		startTime = Time.time;
	}

	public virtual void Update ()
	{
		if (hasBurst || Time.time - startTime < timeLimit)
			return;
		hasBurst = true;
		foreach (ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>())
			e.Emit((int)e.maxEmission);
		AudioSource myAudio = GetComponent<AudioSource>();
		if (myAudio)
		{
			myAudio.volume = GUISettingss.volumeFX;
			myAudio.Play();
		}
		Destroy(gameObject, 5);
	}
}
