/*
 * Raises a platform on a ConfigurableJoint for a while after a body lands on it, then lets it drop
 * back. OnCollisionEnter starts a cycle. FixedUpdate pushes up with pushForce from delayTime until
 * delayTime plus waitTime, and pushes down at all other times. It plays the up sound once per
 * cycle and the down sound when the cycle ends, and in the Game scene records them as indices 0
 * and 1. Update keeps the body kinematic before play and rescales force and joint limit as the
 * grandparent's x scale crosses 90.
 */
using UnityEngine;

[System.Serializable]
public class Lift : MonoBehaviour
{
	public float pushForce;
	public float delayTime;
	public float waitTime;

	public AudioClip upListSound;
	public AudioClip downLiftSound;

	private bool isWaiting;
	private float timer;
	private float offsetTime;
	private float innerTime;
	
	private ConfigurableJoint myJoint;
	private Rigidbody myRigidbody;
	private bool isBig;
	private bool isSounding;
	private bool isInGame;

	private Transform myTransform;

	
	private RecordedAnimatedObject soundRec;
	private AudioSource myAudio; 

	public void Start() {
		myAudio = GetComponent<AudioSource>();
		
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();

		myJoint = (ConfigurableJoint) GetComponent(typeof(ConfigurableJoint));
		
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame) {
			Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, false);	
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			soundRec.InitScript(upListSound, downLiftSound, GUISettingss.volumeFX);
		}
	}
	
	public void Update () {
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
	
		if(GUISettingss.isPlayStarted) return;
			
		if (transform.parent.parent.localScale.x < 90 && isBig) {
			myJoint.anchor = new Vector3(0.0f, 1.025001f, 0.0f);
			// Halving here and doubling on grow cancel out across crossings. The joint limit is 10
			// when small and 11.45 when big.
			pushForce *= 0.5f;
		
			SoftJointLimit jointLimit = myJoint.linearLimit;
			jointLimit.limit = 10;
			myJoint.linearLimit = jointLimit;
				
			isBig = false;
		} else if (transform.parent.parent.localScale.x > 90 && isBig == false){
			myJoint.anchor = new Vector3(0.0f, 1.025001f, 0.0f);
			SoftJointLimit jointLimit = myJoint.linearLimit;
			jointLimit.limit = 11.45f;
			myJoint.linearLimit = jointLimit;
			pushForce *= 2;

			isBig = true;
		}
	}
	
	public void FixedUpdate() {
		if(!GUISettingss.isPlayStarted) return;
	
		if (isWaiting) { // UZ AUGSU
			timer = Time.time-offsetTime;
			
			// Elapsed time wraps every 60 seconds. With delayTime 0.5 and waitTime 2, the upward
			// push lasts from 0.5 s to 2.5 s.
			if(timer%60f > delayTime) {
				myRigidbody.AddForce(Vector3.up * pushForce);
				
				if(!isSounding) {
					myAudio.PlayOneShot(upListSound, GUISettingss.volumeFX);
					if (isInGame && GUISettingss.isCameraReady) 
								soundRec.RecordSoundData(Time.time-Recorder.Instance.StartTime, 0);
					isSounding = true;
				}
			}
			
			// This runs once per cycle, because isWaiting clears in the same step.
			if(timer%60f > delayTime + waitTime) {
				isWaiting = false;
				
				myAudio.PlayOneShot(downLiftSound, GUISettingss.volumeFX);
				if (isInGame && GUISettingss.isCameraReady) 
							soundRec.RecordSoundData(Time.time-Recorder.Instance.StartTime, 1);
			}
		} else myRigidbody.AddForce(Vector3.up * (-pushForce)); 
	}
	
	public void OnCollisionEnter(Collision collision) {
		if(GUISettingss.isOnReplay) return;
		
		// Bodies on layers 8, 10 and 12 never trigger the lift, and a new cycle cannot start until
		// the current one ends.
		if (!isWaiting && collision.gameObject.layer!=8 && collision.gameObject.layer!=10 
						&& collision.gameObject.layer!=12) {
			
			// Only bodies above the lift's local height (both taken in its parent) trigger it.
			if (!(transform.parent.InverseTransformPoint(collision.gameObject.transform.position).y <= transform.localPosition.y)) {
				isWaiting = true;
				isSounding = false;
				offsetTime = Time.time;
			}
		}
	}
}
