// Stands in for the explosion package's DetonatorForce: the push a Detonator gives the bodies around it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DetonatorForce : MonoBehaviour
{
	public float power = 1500f;
	public float radius = 200f;

	// Pushes each rigidbody with a collider within radius away from this object, harder the nearer it is.
	public virtual void Explode ()
	{
		List<Rigidbody> pushed = new List<Rigidbody>();
		foreach (Collider c in Physics.OverlapSphere(transform.position, radius)) {
			Rigidbody body = c.attachedRigidbody;
			if (body == null || pushed.Contains(body))
				continue;
			pushed.Add(body);
			body.AddExplosionForce(power, transform.position, radius);
		}
	}
}
