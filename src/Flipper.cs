/*
 * Swings a hinged paddle for a timed cycle after a body touches it. OnCollisionEnter starts the
 * cycle. FixedUpdate applies torque about the z axis once delayTime has passed, and ends the cycle
 * after delayTime plus waitTime. The lift sound plays once per cycle. In the Game scene with the
 * camera ready, that sound is also recorded through the RecordedAnimatedObject that Start adds.
 */
using UnityEngine;

[System.Serializable]
public class Flipper : MonoBehaviour
{
	public float pushTorque;
	public float delayTime;
	public float waitTime;
	
	private bool isWaiting;
	private float timer;
	private float offsetTime;
	private float innerTime;
	
	private HingeJoint myJoint;
	private bool isBig;
	
	private Rigidbody myRigidbody;
	private bool isLifting;

	private Vector3 myAnchor;
	private Vector3 myPos;
	private bool isInGame;
	
	private Transform myTransform;
	
	private RecordedAnimatedObject soundRec;
	private AudioClip myClip;
	private AudioSource myAudio;
	
	public void Start() {
		myAudio = GetComponent<AudioSource>();
		
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();

		myPos = transform.localPosition;
		myJoint = (HingeJoint) GetComponent(typeof(HingeJoint));
		myAnchor = myJoint.anchor;
		myClip = myAudio.clip;
		
		myAudio.volume = GUISettingss.volumeFX;
		
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame) {
			Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, false);	
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			soundRec.InitScript(myClip, null, GUISettingss.volumeFX);
		}
	}

	public void Update () {
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
		
		if(GUISettingss.isPlayStarted) return;
		
		if (transform.parent.parent.localScale.x < 90 && isBig) {
			transform.localPosition = myPos;
			myJoint.anchor = myAnchor;
			// Halving on shrink and doubling on grow cancel out across crossings. isBig starts
			// false, so the first scale above 90 doubles pushTorque.
			pushTorque *= 0.5f;
		
			isBig = false;
		} else if (transform.parent.parent.localScale.x > 90 && isBig == false){
			transform.localPosition = myPos;
			myJoint.anchor = myAnchor;
			pushTorque *= 2;

			isBig = true;
		}
	}
	
	public void FixedUpdate() {
		if(!GUISettingss.isPlayStarted) return;
	
		if (isWaiting) {
			timer = Time.time-offsetTime;
			
			// Elapsed time wraps every 60 seconds. With delayTime 0.5 and waitTime 1, torque is
			// applied every physics step from 0.5 s to 1.5 s, and then isWaiting clears.
			if(timer%60 > delayTime) {
				myRigidbody.AddTorque(Vector3.forward * -pushTorque);
				
				if(!isLifting) {
					myAudio.PlayOneShot(myClip, GUISettingss.volumeFX);
					if (isInGame && GUISettingss.isCameraReady) 
								soundRec.RecordSoundData(Time.time-Recorder.Instance.StartTime, 0);
					
					isLifting = true;
				}
			} 
			
			if(timer%60 > delayTime + waitTime) isWaiting = false;
		}
	}
	
	public void OnCollisionEnter(Collision collision) {
		if(GUISettingss.isOnReplay) return;
		
		// Bodies on layers 8, 10 and 12 never trigger the paddle, and layer 8 is where
		// BarDetonator moves exploded bars. A new cycle can start only after the previous one
		// ends.
		if (!isWaiting && collision.gameObject.layer!=8 && collision.gameObject.layer!=10 
						&& collision.gameObject.layer!=12) {
			// Triggers only when the other body's position, in the paddle's local space, has a y
			// below the paddle's own local y.
			if (!(transform.InverseTransformPoint(collision.gameObject.transform.position).y >= transform.localPosition.y)) {
				isWaiting = true;
				isLifting = false;
				offsetTime = Time.time;
			}
		}
	}
}
