/*
 * Moves the object left at 20 units per second and wraps it from x below -25000 back to +25000. A
 * full 50000-unit pass therefore takes 2500 seconds.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CloudAnimator : MonoBehaviour
{
	private float vel;
	
	public CloudAnimator()
		=> vel = -20f;

	public virtual void Update()
	{
		Vector3 position = this.transform.position;
		position.x += Time.deltaTime * vel;
		this.transform.position = position;
		if (this.transform.position.x < -25000)
		{
			Vector3 wrapped = this.transform.position;
			wrapped.x = 25000;
			this.transform.position = wrapped;
		}
	}

	public virtual void Main()
	{
	}
}
