using UnityEngine;
using System;

/// <summary>
/// On a part of a dummy rider (the static copy of a bike's rider): the part takes the pose that
/// the matching part of the pilot has, each frame after the pilot has moved.
/// </summary>
[Serializable]
public class PilotDummyHelper : MonoBehaviour
{
	public Transform pilot;

	public virtual void LateUpdate ()
	{
		if (!pilot)
			return;
		transform.localPosition = pilot.localPosition;
		transform.localRotation = pilot.localRotation;
	}
}
