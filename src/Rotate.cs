/*
 * Spins the object by rotationspeed degrees per second on each axis; y = 90 gives a quarter turn
 * per second.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotate : MonoBehaviour
{
	public Vector3 rotationspeed;

	public virtual void Update()
		=> this.transform.Rotate(Time.deltaTime * rotationspeed.x, Time.deltaTime * rotationspeed.y, Time.deltaTime * rotationspeed.z);

	public virtual void Main()
	{
	}
}
