/*
 * Moves a blade down and back up on a ConfigurableJoint in a repeating cycle. State 1 pushes down
 * with innerFallForce until local y reaches -3.1, plays the hit sound and waits three times
 * waitTime. State 2 pushes up with innerUpForce until y reaches -0.2, snaps to 0 and waits
 * waitTime. The rising sound plays when a wait ends in state 2. A collision while falling ends the
 * fall early and starts the long wait. In the Game scene, the rising sound is recorded as index 0
 * and the hit as index 1.
 */
using UnityEngine;

[System.Serializable]
public class Guillotine : MonoBehaviour {
		
	public float fallForce;
	public float upForce;
	public float waitTime;
	public AudioClip risingSound;
	public AudioClip fallHitSound;
	
	private int state; // 1 - falling, 2 - rising
	private bool isWating;
	private float timer;
	private float offsetTime;
	private float bounceSpeed;
	private float innerWaitTime;
	
	private ConfigurableJoint myJoint;
	
	private Vector3 myAnchor;
	private bool isBig;
	private Vector3 origPos;
	
	private Rigidbody myRigidbody;
	private Transform myTransform;
	
	private float innerUpForce;
	private float innerFallForce;
	private bool isInGame;
	
	private RecordedAnimatedObject soundRec;
	private AudioSource myAudio; 
	
	public void Start () {
		myAudio = GetComponent<AudioSource>();
		
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		
		offsetTime = Time.time;
		myJoint = (ConfigurableJoint) GetComponent(typeof(ConfigurableJoint));
		
		state = 2;
		
		myAnchor = myJoint.anchor;
		
		origPos = transform.localPosition;
		
		// Replaces the inspector's hit clip with the terrain's obstacle sound, before the clip is
		// handed to the recorder below.
		fallHitSound = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetObstacleSound(); 
		
		// The inner forces start unscaled. Update triples them while the grandparent's x scale is
		// above 90, and restores them when it falls below.
		innerFallForce = fallForce;
		innerUpForce = upForce;
		
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame) {
			Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, false);	
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			soundRec.InitScript(risingSound, fallHitSound, GUISettingss.volumeFX);
		}
	}

	public void Update () {
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
	
		if( ((!isInGame || GUISettingss.multiplayer == false) && GUISettingss.isPlayStarted) || 
			(GUISettingss.multiplayer == true && GUISettingss.isPlayStarted == true && GUISettingss.isPlayStarted2 == true) ) 
			return;
	
		if (transform.parent.parent.localScale.x < 90 && isBig) {
			myJoint.anchor = myAnchor;
			SoftJointLimit jointLimit = myJoint.linearLimit;
			// The small size gets joint limit 80 and the big size 150, applied once per crossing
			// thanks to isBig.
			jointLimit.limit = 80;
			myJoint.linearLimit = jointLimit;
		
			innerFallForce = fallForce;
			innerUpForce = upForce;
		
			isBig = false;
		} else if (transform.parent.parent.localScale.x > 90 && isBig == false){
			myJoint.anchor = myAnchor;
			SoftJointLimit jointLimit = myJoint.linearLimit;
			jointLimit.limit = 150;
			myJoint.linearLimit = jointLimit;

			innerFallForce = fallForce*3;
			innerUpForce = upForce*3;
		
			isBig = true;
		}
	}
	
	public void FixedUpdate()
    {
		if(!isInGame || GUISettingss.multiplayer == false) if(GUISettingss.isPlayStarted == false) {
				myTransform.localPosition = origPos;
				state = 2;
				
				return;
		}
	
		if (isWating) {
			timer = Time.time-offsetTime;
			
			// Elapsed time wraps every 60 seconds. With waitTime 1, the blade rests 3 s after a
			// hit and 1 s at the top.
			if(timer%60 > innerWaitTime) {
				isWating = false;

				// Only the end of the post-hit wait, when state is already 2, plays and records
				// the rising sound. The end of the top wait is silent.
				if(state == 2){	
					myAudio.PlayOneShot(risingSound, GUISettingss.volumeFX);
					if (isInGame && GUISettingss.isCameraReady) 
								soundRec.RecordSoundData(Time.time-Recorder.Instance.StartTime, 0);
				}
			}
		} else {
			if(state == 1)  { // lidojoties lejup
				myRigidbody.AddForce(-Vector3.up * innerFallForce);
			
				if (myTransform.localPosition.y <= -3.1f) {
					Vector3 pos = myTransform.localPosition;
					pos.y = -3.1f;
					myTransform.localPosition = pos;
					
					state = 2;
					
					myAudio.PlayOneShot(fallHitSound, GUISettingss.volumeFX);
					if (isInGame && GUISettingss.isCameraReady) 
								soundRec.RecordSoundData(Time.time-Recorder.Instance.StartTime, 1);
					
					innerWaitTime = waitTime*3;
					offsetTime = Time.time;
					isWating = true;
				}
					
			} else if(state == 2) { // atgriea sakuma pozicij‰
				myRigidbody.AddForce(Vector3.up * innerUpForce);
				
				if (myTransform.localPosition.y >= -0.2f) {
					Vector3 pos = myTransform.localPosition;
					pos.y = 0;
					myTransform.localPosition = pos;
					
					isWating = true;
					
					myAudio.Stop();
					
					innerWaitTime = waitTime;
					state = 1;
					offsetTime = Time.time;
				}
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision) {
		if(GUISettingss.isOnReplay) return;
		
		// Because state is either 1 or 2, this branch fires only while the blade is falling and
		// not waiting. The blade switches to rising without snapping to -3.1.
		if (state != 2 && !isWating) {
			state = 2;
			isWating = true;
			
			myAudio.PlayOneShot(fallHitSound, GUISettingss.volumeFX);
			if (isInGame && GUISettingss.isCameraReady) 
						soundRec.RecordSoundData(Time.time-Recorder.Instance.StartTime, 1);
						
			innerWaitTime = waitTime*3;
			offsetTime = Time.time;
		}
	}
}
