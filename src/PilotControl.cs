using UnityEngine;
using System;

/// <summary>
/// Setup script on a new rider's "Chest" (Spawner): ties the rider to its bike. jointCollArr are
/// the rider's parts that the bike holds (the hands), moto the bike, whose joints take hold of them
/// in that order (RiderAnimControl lets them go in a crash); myMoto is the bike part the rider
/// holds on to. Spawner removes the script once the rider is set up.
/// </summary>
[Serializable]
public class PilotControl : MonoBehaviour
{
	public Collider[] jointCollArr;
	public Transform myMoto;
	public GameObject moto;

	public virtual void SetupRigidbodies ()
	{
		ConfigurableJoint[] joints = moto.GetComponents<ConfigurableJoint>();
		for (int i = 0; i < joints.Length && i < jointCollArr.Length; i++)
			joints[i].connectedBody = jointCollArr[i].attachedRigidbody;
	}
}
