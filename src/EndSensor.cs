/*
 * Watches for the bikes, found by name, to reach this object's x position. Once a bike is within
 * 20 units of it or past it, it starts EndTrack. EndTrack marks the end as reached in
 * GUISettingss, plays the end sound and stops the Recorder one second later. GUIQuabetix.loggedin
 * and GUISettingss.gameMode decide which bikes are checked and whether winner becomes 1 or 2.
 * isEnded keeps the sensor from firing again until a restart re-arms it.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// End sensor.
/// </summary>
[Serializable]
public class EndSensor : MonoBehaviour
{
	public AudioClip endSound;
	private bool isEnded;
	private Transform myTransform;
	private GameObject moto;
	private GameObject moto2;
	private bool isInGame;
    /// <summary>
    /// Static, so every sensor shares one value that other code can read. Start resets it to 0, and
    /// branches that don't set it leave it unchanged.
    /// </summary>
    [NonSerialized] public static int winner;

	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual void Start ()
	{
		myTransform = transform;
		isInGame = Application.loadedLevelName.Equals("Game");
		winner = 0;
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public virtual void Update ()
	{
		if (!isInGame)
			return;
        
		if (isInGame && GUIQuabetix.loggedin && moto2 != null && !isEnded && !GUISettingss.isPilot2Crashed) {
			// With the sensor at x 1000, a bike at 985 gives -15 and ends the track, while one at
			// 975 gives -25 and does not.
			if (moto2.transform.position.x - myTransform.position.x > -20) {
				winner = 2;
				// StartCoroutine runs EndTrack up to its first yield at once, so isEnded is
				// already true when later checks run and a second bike in the same frame can't
				// start it again.
				StartCoroutine(EndTrack());
			}
		}
        
		if (GUISettingss.gameMode == 0) {
			if (!GUISettingss.isCameraReady || GUISettingss.isPilotCrashed) {
				return;
			}
		}
		if (GUISettingss.gameMode == 1) {
			if (!GUISettingss.isCameraReady || (!GUISettingss.isCameraReady2) || GUISettingss.isPilotCrashed || GUISettingss.isPilot2Crashed) {
				return;
			}
		}
        
		// After a restart clears isEndReached and the finished bike is gone, isEnded is cleared too, re-arming the sensor.
		if (!GUISettingss.isEndReached && isEnded && GUISettingss.isCameraReady && moto == null) {
			isEnded = false;
		}
        
		if (moto == null) {
			moto = GameObject.Find("Moto(Clone)");
		}
		if (GUISettingss.multiplayer && moto2 == null) {
			moto2 = GameObject.Find("Moto2");
		}
		if (GUIQuabetix.loggedin && moto2 == null) {
			moto2 = GameObject.Find("Moto_TRS(Clone)2");
		}
		if (isInGame) {
			if (GUIQuabetix.loggedin) {
				if (moto != null && !isEnded && !GUISettingss.isPilotCrashed) {
					if (moto.transform.position.x - myTransform.position.x > -20) {
						winner = 1;
						StartCoroutine(EndTrack());
					}
				}
				return;
			}
			if (GUISettingss.gameMode == 1) {
				if (moto != null && !isEnded) {
					if (moto.transform.position.x - myTransform.position.x > -20 && (moto2 != null)) {
						if ((moto2.transform.position.x - myTransform.position.x > -20)) {
							// In this mode both bikes must be at the line before the track ends,
							// and winner is not set.
							StartCoroutine(EndTrack());
						}
					}
				}
				return;
			}
			if (GUISettingss.gameMode == 2) {
				if (moto != null && !isEnded && !GUISettingss.isPilotCrashed) {
					if (moto.transform.position.x - myTransform.position.x > -20) {
						winner = 1;
						StartCoroutine(EndTrack());
					}
				}
				if (moto2 != null && !isEnded && !GUISettingss.isPilot2Crashed) {
					if (moto2.transform.position.x - myTransform.position.x > -20) {
						winner = 2;
						StartCoroutine(EndTrack());
					}
				}
			} else {
				if (moto != null && !isEnded) {
					if (moto.transform.position.x - myTransform.position.x > -20) {
						StartCoroutine(EndTrack());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ends the track.
	/// </summary>
	/// <returns>
	/// The track.
	/// </returns>
	public virtual IEnumerator EndTrack ()
	{
		GUISettingss.isEndReached = true;
		isEnded = true;
		GetComponent<AudioSource>().PlayOneShot(endSound, GUISettingss.volumeFX);
		yield return new WaitForSeconds(1);
		Recorder.Instance.StopRecording();
	}
	
	public virtual void Main ()
	{
	}
}
