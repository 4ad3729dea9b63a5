using UnityEngine;
using System;

/// <summary>
/// Setup script on a new rider's "Chest" (Spawner): ties the rider's jointed parts to the bike.
/// jointCollArr are the parts whose joints hold the rider on the bike (hands, feet; Spawner also
/// aims a respawn from the first two), myMoto the bike part they hold on to, moto the bike.
/// Spawner removes the script once the rider is set up.
/// </summary>
[Serializable]
public class PilotControl : MonoBehaviour
{
	public Collider[] jointCollArr;
	public Transform myMoto;
	public GameObject moto;

	/// <summary>
	/// Each jointed part becomes a free body again and its joint holds on to myMoto's body.
	/// </summary>
	public virtual void SetupRigidbodies ()
	{
		Rigidbody motoBody = myMoto.GetComponent<Rigidbody>();
		for (int i = 0; i < jointCollArr.Length; i++)
		{
			jointCollArr[i].GetComponent<Rigidbody>().isKinematic = false;
			foreach (Joint joint in jointCollArr[i].GetComponents<Joint>())
				joint.connectedBody = motoBody;
		}
	}
}
