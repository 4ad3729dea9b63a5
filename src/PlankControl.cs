/*
 * Holds a plank at its starting local pose, kinematic, until GUISettingss.isPlayStarted is set. It
 * then releases the plank once with a small downward impulse and resets it whenever play stops.
 * Start waits a frame, takes the terrain's material, stores the pose and, in the Game scene,
 * registers the transform with the Recorder.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plank control.
/// </summary>
[Serializable]
public class PlankControl : MonoBehaviour
{
	private Transform myTransform;
	private Rigidbody myRigidbody;
	private Vector3 origPos;
	private Quaternion origRot;
	private bool canStart;
	private bool isInGame;
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual IEnumerator Start ()
	{
		isInGame = Application.loadedLevelName.Equals("Game");
		yield return null;
		GetComponent<Renderer>().material = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetMaterial();
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		origPos = myTransform.localPosition;
		origRot = myTransform.localRotation;
		
		canStart = true;
        if (isInGame)
            Recorder.Instance.RegisterRecordedObject(myTransform, GetType().ToString(), false, false);
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public virtual void Update ()
	{
		// Update can run on frames before Start resumes after its yield, when the Rigidbody and
		// pose are not yet set.
		if (!canStart) {
			return;
		}
		if (!GUISettingss.isPlayStarted) {
			myRigidbody.isKinematic = true;
			myTransform.localPosition = origPos;
			myTransform.localRotation = origRot;
		} else if (myRigidbody.isKinematic) {
			myRigidbody.isKinematic = false;
			myRigidbody.AddForce(-Vector3.up, ForceMode.Impulse);
		}
	}
	
	public virtual void Main ()
	{
	}
}
