/*
 * Plays this object's audio with its pitch following the angular speed of the parent's Rigidbody,
 * and in the Game scene also attaches a RecorderRollerSound set to the effects volume.
 */
using System;
using UnityEngine;

/// <summary>
/// Hinge sound.
/// </summary>
[Serializable]
public class HingeSound : MonoBehaviour
{
	private Rigidbody myRigidbody;
	private bool isInGame;
	private RecorderRollerSound soundRecorder;
	private AudioSource myAudio;

	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual void Start ()
	{
		myAudio = GetComponent<AudioSource>();
		myRigidbody = transform.parent.GetComponent<Rigidbody>();
		myAudio.volume = GUISettingss.volumeFX;
		
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame) {
			soundRecorder = gameObject.AddComponent(typeof(RecorderRollerSound)) as RecorderRollerSound;
			soundRecorder.InitScript(GUISettingss.volumeFX);
		}
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public virtual void Update ()
	{
		// Below 0.5 rad/s the sound stops; above it the pitch equals the speed, so a wheel turning
		// at 1.2 rad/s plays at pitch 1.2.
		if (myRigidbody.angularVelocity.magnitude < 0.5f) {
			myAudio.Stop();
		} else {
			if (!myAudio.isPlaying) {
				myAudio.volume = GUISettingss.volumeFX;
				myAudio.Play();
			}
			myAudio.pitch = myRigidbody.angularVelocity.magnitude;
		}
	}
	
	public virtual void Main ()
	{
	}
}
