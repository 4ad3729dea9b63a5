/*
 * Plays a rolling sound for a hinged roller, with pitch set by how fast it spins, and holds the
 * roller kinematic until play starts. Update toggles isBig when the grandparent's x scale crosses
 * 90 and resets the hinge anchor each time. Once play starts, FixJoint runs once per start. It
 * waits 0.25 s, then restores the local position and anchor and releases the body. In the Game
 * level, Start registers the object with Recorder and adds a RecorderRollerSound.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RollerSound : MonoBehaviour
{
	RecorderRollerSound soundRecorder;
	HingeJoint myJoint;
	Rigidbody myRigidbody;
	Transform myTransform;
	AudioSource myAudio;
	
	Vector3 myAnchor;
	Vector3 lPos;
	
	bool isBig;
	bool isFixed;
	bool isInGame;
	
	public virtual void Start()
	{
		myAudio = GetComponent(typeof(AudioSource)) as AudioSource;
		myTransform = transform;
		lPos = Vector3.up * .6f;
		myRigidbody = GetComponent(typeof(Rigidbody)) as Rigidbody;
		myJoint = GetComponent(typeof(HingeJoint)) as HingeJoint;
		myAnchor = myJoint.anchor;
		myAudio.volume = GUISettingss.volumeFX;
		
		isInGame = Application.loadedLevelName.Equals("Game");
		if(isInGame)
		{
			Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, false);
			soundRecorder = gameObject.AddComponent(typeof(RecorderRollerSound)) as RecorderRollerSound;
			soundRecorder.InitScript(GUISettingss.volumeFX);
		}
	}
	
	public virtual void Update()
	{
		if (myTransform.parent.parent.localScale.x < 90f && isBig){
			myJoint.anchor = myAnchor;
			isBig = false;
		}
		else if(myTransform.parent.parent.localScale.x > 90f && !isBig){
			myJoint.anchor = myAnchor;
			isBig = true;
		} 
		
		
		if (GUISettingss.isPlayStarted){
			if(!isFixed)
			{
				isFixed = true;
				StartCoroutine(FixJoint());
			}
				
			
			// Below 1 rad/s the sound stops. Above it, pitch is 0.1 × angular speed + 0.5, so a
			// roller spinning at 10 rad/s plays at pitch 1.5.
			if (myRigidbody.angularVelocity.magnitude < 1)
				myAudio.Stop();
			else{
				if (!myAudio.isPlaying){
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
				}
				
				myAudio.pitch = (myRigidbody.angularVelocity.magnitude * .1f)+.5f;
			}
			
		}
		else
		{
			if (!myRigidbody.isKinematic) myRigidbody.isKinematic = true;
			isFixed = false;
		}
	}
	
	public virtual IEnumerator FixJoint()
	{
		yield return (new WaitForSeconds(0.25f));
		transform.localPosition = lPos;
		myJoint.anchor = myAnchor;
		myRigidbody.isKinematic = false;
	}
}
