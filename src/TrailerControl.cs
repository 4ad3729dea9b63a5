/*
 * Handles a hinged physics part. Before play it is held kinematic at its cached local pose, and it
 * is released once play starts. Masses are rescaled when the grandparent's x scale crosses 90.
 * Main loops, replaying the audio clip at a rate tied to spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrailerControl : MonoBehaviour
{
private HingeJoint myJoint;

private Rigidbody myRigidbody;

private Rigidbody myParentRB;

private Transform myTransform;

private Transform myParent;

private AudioSource myAudio;

private Vector3 myPos;

private bool isInGame;

/// <summary>
/// Set once masses are scaled up for a large grandparent, so each scale crossing rescales only
/// once.
/// </summary>
private bool isBig;

public virtual void Awake()
{
	GetComponent<Renderer>().material = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetMaterial();
	myTransform = transform;
	myPos = myTransform.localPosition;
	myAudio = GetComponent<AudioSource>();
	myParent = myTransform.parent.parent;
	myParentRB = myTransform.parent.GetComponent<Rigidbody>();
	myRigidbody = GetComponent<Rigidbody>();
	myJoint = gameObject.GetComponent(typeof(HingeJoint)) as HingeJoint;
	isInGame = (Application.loadedLevelName == "Game");
}

public virtual void Update()
{
	if (!GUISettingss.isPlayStarted)
	{
		myRigidbody.isKinematic = true;
		if (isInGame)
		{
			myJoint.anchor = Vector3.zero;
		}
		// Growing multiplies this body's mass by 4 and the parent's by 2, and shrinking undoes it.
		// A scale of exactly 90 changes nothing.
		if ((myParent.localScale.x < 90) && isBig)
		{
			myJoint.anchor = Vector3.zero;
			myRigidbody.mass = myRigidbody.mass * 0.25f;
			myParentRB.mass = myParentRB.mass * 0.5f;
			isBig = false;
		}
		else if ((myParent.localScale.x > 90) && !(isBig))
		{
			myJoint.anchor = Vector3.zero;
			myRigidbody.mass = myRigidbody.mass * 4;
			myParentRB.mass = myParentRB.mass * 2;
			isBig = true;
		}
		// Snaps the part back to the local position cached in Awake.
		myTransform.localPosition = myPos;
	}
	else if (myRigidbody.isKinematic)
	{
		myRigidbody.isKinematic = false;
	}
}

public virtual IEnumerator Main()
{
	while (true)
	{
		var vel = myRigidbody.angularVelocity.magnitude;
		if (vel > 0.1f)
		{
			// Faster spin shortens the wait: at 2 rad/s it is 2/2 + 0.2 = 1.2 s, and at 20 rad/s
			// it is 0.3 s.
			yield return new WaitForSeconds((2 / vel) + 0.2f);
			myAudio.volume = GUISettingss.volumeFX;
			myAudio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
			myAudio.PlayOneShot(GetComponent<AudioSource>().clip);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
	}
}
}
