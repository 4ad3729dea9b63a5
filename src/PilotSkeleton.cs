using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The whole-skeleton way of what PilotDummyHelper does part by part (Spawner switches on one
/// of the two): every bone under this object takes the pose of the bone of the same name in the
/// rider of player head + 1 (head 0: the rider tagged "Player", 1: "Player2"). On that rider
/// itself it does nothing.
/// </summary>
[Serializable]
public class PilotSkeleton : MonoBehaviour
{
	public int head;

	private Transform[] bones;
	private Transform[] targets;
	private GameObject pilot;

	public virtual void InitScript ()
	{
		bones = GetComponentsInChildren<Transform>();
		targets = null;
		pilot = null;
	}

	public virtual void LateUpdate ()
	{
		if (bones == null)
			return;
		GameObject found = null;
		foreach (GameObject rider in GameObject.FindGameObjectsWithTag(head == 0 ? "Player" : "Player2"))
			if (!transform.IsChildOf(rider.transform))
			{
				found = rider;
				break;
			}
		if (found != pilot)
		{
			pilot = found;
			targets = pilot ? MatchBones(pilot.transform) : null;
		}
		if (targets == null)
			return;
		for (int i = 0; i < bones.Length; i++)
			if (targets[i])
			{
				bones[i].localPosition = targets[i].localPosition;
				bones[i].localRotation = targets[i].localRotation;
			}
	}

	// Bone names are matched with their spaces left out.
	Transform[] MatchBones (Transform other)
	{
		Dictionary<string, Transform> byName = new Dictionary<string, Transform>();
		foreach (Transform t in other.GetComponentsInChildren<Transform>())
			byName[t.name.Replace(" ", "")] = t;
		Transform[] result = new Transform[bones.Length];
		for (int i = 0; i < bones.Length; i++)
			byName.TryGetValue(bones[i].name.Replace(" ", ""), out result[i]);
		return result;
	}
}
