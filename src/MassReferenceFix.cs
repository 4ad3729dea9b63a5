using UnityEngine;
using System;

/// <summary>
/// Puts the bike body's centre of mass back on its marker, "Chassis/mass0A", after a respawn
/// copy (a centre of mass set at run time is not carried by Instantiate).
/// </summary>
[Serializable]
public class MassReferenceFix : MonoBehaviour
{
	public virtual void Begin ()
	{
		Transform massReference = transform.Find("Chassis/mass0A");
		GetComponent<Rigidbody>().centerOfMass = transform.InverseTransformPoint(massReference.position);
	}
}
