/*
 * Drives a platform up and down on a ConfigurableJoint between local heights 0 and 6, pausing at
 * each end. FixedUpdate runs a two-state cycle. State 2 pushes up until y reaches 5.9, snaps to 6
 * and waits twice waitTime. State 1 pushes down until y reaches 0.1, snaps to 0 and waits
 * waitTime. The motor sound restarts when each wait ends, and its pitch fades near both ends.
 * Before play starts, outside multiplayer, FixedUpdate holds the platform at its start position,
 * while Update sizes the joint limit to the grandparent's scale.
 */
using UnityEngine;

[System.Serializable]
public class Elevator : MonoBehaviour {
	
	public float force;
	public float waitTime;
	
	private int state; // 1 - going down, 2 - going up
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
	private Vector3 dirVect;
	private bool isInGame;
	
	private RecordedAnimatedObject soundRec;
	private AudioSource myAudio;
	
	public void Start () {
		myAudio = GetComponent<AudioSource>();
		myAudio.volume = GUISettingss.volumeFX;
		
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		
		offsetTime = Time.time;
		myJoint = GetComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
		
		// Starts in the upward state, and FixedUpdate returns to it whenever it resets the
		// position.
		state = 2;
		
		myAudio.pitch = 1.0f;
		
		dirVect = Vector3.up;
		
		myAnchor = myJoint.anchor;
		
		origPos = transform.localPosition;
		
		isInGame = Application.loadedLevelName.Equals("Game"); 
	}

	public void Update () {
		myAudio.volume = GUISettingss.volumeFX;
		
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
		
		// Returns once play has started. In multiplayer inside the Game scene, both isPlayStarted
		// and isPlayStarted2 must be set before it returns.
		if( ((!isInGame || GUISettingss.multiplayer == false) && GUISettingss.isPlayStarted) || 
			(GUISettingss.multiplayer == true && GUISettingss.isPlayStarted == true && GUISettingss.isPlayStarted2 == true) ) 
			return;
	
		// The grandparent's x scale is compared with 90, and isBig keeps each branch from
		// reapplying every frame. A scale of exactly 90 changes nothing. The small size gets limit
		// 150 and the big size gets 300.
		if (transform.parent.parent.localScale.x < 90 && isBig) {
			myJoint.anchor = myAnchor;
			SoftJointLimit jointLimit = myJoint.linearLimit;
			jointLimit.limit = 150;
			myJoint.linearLimit = jointLimit;
		
			isBig = false;
		} else if (transform.parent.parent.localScale.x > 90 && isBig == false){
			myJoint.anchor = myAnchor;
			SoftJointLimit jointLimit = myJoint.linearLimit;
			jointLimit.limit = 300;
			myJoint.linearLimit = jointLimit;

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
	
		// ForceMode.VelocityChange ignores mass, and during a wait the push is 100 times stronger
		// in the last travel direction.
		myRigidbody.AddForce(dirVect * force * (isWating==false?1:100),ForceMode.VelocityChange);
		
		if (isWating) {
			timer = Time.time-offsetTime;
			
			if(timer > innerWaitTime) {
				isWating = false;
				
				myAudio.Play();
			}
		} else {	
			if(state == 1)  {
				dirVect = -Vector3.up;
					
				// Lerp clamps its factor to 0..1. Going down at y 0.5 gives Lerp(0.2, 1, 0.5) =
				// 0.6, and at y 5.5 gives Lerp(1, 0.2, 0.5) = 0.6. Between 1 and 5 the pitch is
				// left as it was.
				if (myTransform.localPosition.y <= 1) myAudio.pitch = Mathf.Lerp(0.2f,1.0f, 1-myTransform.localPosition.y);
				else if (myTransform.localPosition.y >= 5) myAudio.pitch = Mathf.Lerp(1.0f,0.2f, myTransform.localPosition.y - 5);
				
				if (myTransform.localPosition.y <= 0.1f) {
					Vector3 pos = myTransform.localPosition;
					pos.y = 0;
					myTransform.localPosition = pos;
				
					if(myAudio.isPlaying) myAudio.Stop();
					
					state = 2;
					innerWaitTime = waitTime;
					offsetTime = Time.time;
					isWating = true;
				}
			} else if(state == 2) {
				dirVect = Vector3.up;
				
				if (myTransform.localPosition.y <= 1) myAudio.pitch = Mathf.Lerp(1.0f,0.2f, 1-myTransform.localPosition.y);
				else if (myTransform.localPosition.y >= 5) myAudio.pitch = Mathf.Lerp(0.2f,1.0f, myTransform.localPosition.y - 5);
				
				if (myTransform.localPosition.y >= 5.9f) {
					Vector3 pos = myTransform.localPosition;
					pos.y = 6;
					myTransform.localPosition = pos;
					
					isWating = true;
					
					if(myAudio.isPlaying) myAudio.Stop();
					
					myAudio.Stop();
					
					// The wait at the top is twice as long as the wait at the bottom.
					innerWaitTime = waitTime*2;
					state = 1;
					offsetTime = Time.time;
				}
			}
		}
	}
}
