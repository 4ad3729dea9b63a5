// Stands in for the explosion package's Detonator: the blast itself has no visual here (art is a placeholder); it sets off the force.
using System;
using UnityEngine;

[Serializable]
public class Detonator : MonoBehaviour
{
	// Sets off the explosion here: a DetonatorForce on the same object pushes what is near.
	public virtual void Explode ()
	{
		DetonatorForce force = GetComponent<DetonatorForce>();
		if (force != null)
			force.Explode();
	}
}
