/*
 * Moves the object back and forth along x between about ±6000 while it bobs vertically. Past
 * either bound, it eases its rotation toward facing the other way and its speed toward ±100.
 */
using System;
using UnityEngine;

[Serializable]
public class ZepAnimator : MonoBehaviour
{
	private float vel;
	
	private float initY;
	
	private Vector3 rotTarget;
	
	private float velTarget;

	public ZepAnimator()
	{
		vel = 100f;
		velTarget = 100f;
	}

	public virtual void Start()
	{
		initY = this.transform.position.y;
		rotTarget = new Vector3(0f, 0f, 0f);
	}

	public virtual void Update()
	{
		Vector3 position = this.transform.position;
		// The height is computed from initY rather than added each frame, so it stays within ±200;
		// the period is 2π/0.1 ≈ 62.8 seconds.
		position.y = initY + Mathf.Cos(Time.time * 0.1f) * 200f;
		this.transform.position = position;
		position = this.transform.position;
		position.x += Time.deltaTime * vel;
		this.transform.position = position;
		if (this.transform.position.x > 6000)
		{
			rotTarget = new Vector3(0f, 180f, 0f);
			velTarget = -100f;
		}
		if (this.transform.position.x < -6000)
		{
			rotTarget = new Vector3(0f, 0f, 0f);
			velTarget = 100f;
		}
		// With a factor of deltaTime × 0.02 the easing is slow, so the object overshoots past
		// ±6000 before its velocity changes sign.
		this.transform.eulerAngles = Vector3.Lerp(this.transform.rotation.eulerAngles, rotTarget, Time.deltaTime * 0.02f);
		vel = Mathf.Lerp(vel, velTarget, Time.deltaTime * 0.02f);
	}

	public virtual void Main()
	{
	}
}
