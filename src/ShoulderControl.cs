/*
 * Each physics step, twists a shoulder bone with torque driven by the player's lean input. Once
 * that player has crashed, it instead narrows the joint's twist limits to -10..10. Start finds the
 * PilotHead and the RiderAnimControl on the root's "Rider" child; FixedUpdate needs these for the
 * paralysis check and the player number. Start also stores the joint's starting twist limits and,
 * in the Game scene, registers the transform with the Recorder.
 */
using UnityEngine;

[System.Serializable]
public class ShoulderControl : MonoBehaviour {
	
	private Rigidbody myRigidbody;
	private Transform myTransform;
	
	public float shoulderTorque = 0;
	private float rightLeft;
	
	private CharacterJoint myJoint;
	
	private float lowTwist;
	private float highTwist;
	
	private bool isInGame;
	private PilotHead pilotHead;
	
	
	private RiderAnimControl riderAnim;
	
	
	public void Start () {
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		isInGame = Application.loadedLevelName.Equals("Game");
		
		Transform parent = transform;
		
		// Walks up from this bone until it meets the shoulder or chest node; parent ends as null
		// if neither is an ancestor, leaving pilotHead and riderAnim unset.
		while(parent != null && parent.gameObject.name != "HOMBROS" && parent.gameObject.name != "Chest"){
			parent = parent.parent;
		}
		
		if(parent != null){
			pilotHead = parent.GetComponentInChildren<PilotHead>();
			
			riderAnim = transform.root.Find("Rider").GetComponent<RiderAnimControl>();
		}
		parent = null;
		
		if(isInGame)
			Recorder.Instance.RegisterRecordedObject(myTransform, GetType().ToString(), true, true);
		
		
		myJoint = gameObject.GetComponent<CharacterJoint>();
		lowTwist = myJoint.lowTwistLimit.limit;
		highTwist = myJoint.highTwistLimit.limit;
	}
	
	public void FixedUpdate () {
		// Stops pushing once physics is kinematic or the head reports paralysis.
		if(myRigidbody.isKinematic || pilotHead.isParalized)
			return;
		
		if( (riderAnim.playerNumber==1 && GUISettingss.isPilotCrashed) ||
		 (riderAnim.playerNumber==2 && GUISettingss.isPilot2Crashed) ){
		 	
		 	// SoftJointLimit is a struct, so it is copied, edited and assigned back; setting
		 	// myJoint.lowTwistLimit.limit directly would not compile.
		 	SoftJointLimit lowTwistLimit = myJoint.lowTwistLimit;
		 	lowTwistLimit.limit = -10;
		 	myJoint.lowTwistLimit = lowTwistLimit;
		 	SoftJointLimit highTwistLimit = myJoint.highTwistLimit;
		 	highTwistLimit.limit = 10;
		 	myJoint.highTwistLimit = highTwistLimit;
		 }
		else{
			if(GUISettingss.isEndReached 
			|| !GUISettingss.canPlay
			|| GUISettingss.isOnReplay)
				return;
				
			// While paused, rightLeft keeps its last value, so the torque below keeps acting on
			// the previous input.
			if(!GUINavegation.paused){
				if(riderAnim.playerNumber == 1)
					rightLeft = Moto2.balance1;
				if(riderAnim.playerNumber == 2)
					rightLeft = Moto2.balance2;
					
				// A player number other than 1 or 2 leaves rightLeft unchanged.
				rightLeft = Mathf.Clamp(rightLeft, -1f, 1f);
			}
			
			// A lean near centre (|x| < 0.5) adds a small 0.1×shoulderTorque push; a lean above
			// 0.5 pushes the other way at 1000×. For example, shoulderTorque 2 and rightLeft 0.8
			// give a torque of -2000 about z, while a lean below -0.5 adds none.
			if(Mathf.Abs(rightLeft) < 0.5f){
				myRigidbody.AddTorque(Vector3.forward*shoulderTorque*0.1f);
			}
			if(rightLeft > 0.5f){
				myRigidbody.AddTorque(Vector3.forward*-shoulderTorque*1000f);
			}
			
		}
	}
}
