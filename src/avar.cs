using UnityEngine;
using System;

/// <summary>
/// Audio variation of a ghost bike's engine (Spawner puts it on "ENGINE"): once begun, the
/// engine sound's pitch follows how fast the object moves, 1 at rest up to 2 at 100 units a
/// second. The ghost is moved, not pushed, so the speed is taken from its change of position.
/// </summary>
[Serializable]
public class avar : MonoBehaviour
{
	private AudioSource myAudio;
	private Vector3 prevPosition;
	private bool isStarted;

	public virtual void Begin ()
	{
		myAudio = GetComponent<AudioSource>();
		prevPosition = transform.position;
		isStarted = true;
	}

	public virtual void Update ()
	{
		if (!isStarted || Time.deltaTime <= 0)
			return;
		float speed = (transform.position - prevPosition).magnitude / Time.deltaTime;
		prevPosition = transform.position;
		myAudio.pitch = 1 + Mathf.Clamp01(speed / 100);
	}
}
