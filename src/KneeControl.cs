/*
 * Twists each knee rigidbody about the world z axis in proportion to the player's clamped balance
 * input, on physics steps that pass the early exits. Start finds the PilotHead below the nearest
 * "CADERA" or "Hips" ancestor and the RiderAnimControl on "Rider". It also registers the transform
 * with the Recorder in the "Game" scene.
 */
using UnityEngine;

[System.Serializable]
public class KneeControl : MonoBehaviour {
	private Rigidbody myRigidbody;	
	private PilotHead pilotHead;
	private bool isInGame;
	private Transform myTransform;
	private RiderAnimControl riderAnim;
	public float kneeTorque;
	private float rightLeft;
	private bool isLeft;
	private CharacterJoint myJoint;
	private float lowTwist;
	private float highTwist;

	// Use this for initialization
	public virtual void Start () {
		myTransform=transform;
		
		var trans=transform;
		
		// Walks up to either "CADERA" or "Hips"; the head is found below whichever it meets.
		while(trans.gameObject.name!="CADERA" && trans.gameObject.name!="Hips"){
			trans=trans.parent;
		}
		if (trans!=null){
			pilotHead=trans.GetComponentInChildren(typeof(PilotHead)) as PilotHead;
			riderAnim=transform.root.Find("Rider").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		}
		trans=null;

		myRigidbody=GetComponent<Rigidbody>();
		
		isInGame=Application.loadedLevelName.Equals("Game");
		if(isInGame) Recorder.Instance.RegisterRecordedObject(myTransform,GetType().ToString(),true,true);
		
		myJoint=(CharacterJoint)gameObject.GetComponent(typeof(CharacterJoint));
		lowTwist=myJoint.lowTwistLimit.limit;
		highTwist=myJoint.highTwistLimit.limit;

		isLeft=gameObject.name.Contains("IZQ") || gameObject.name.Contains("Left");
	}
	
	// Fixed Update
	public virtual void FixedUpdate (){
		// The same exits as the hip: kinematic, paralyzed head, this player crashed, level end,
		// play not allowed or replay.
		if ( myRigidbody.isKinematic == true || pilotHead.isParalized==true) return; 
		if( riderAnim.playerNumber==1 && GUISettingss.isPilotCrashed==true || riderAnim.playerNumber==2 && GUISettingss.isPilot2Crashed==true) return;
 		if(GUISettingss.isEndReached==true || GUISettingss.canPlay==false || GUISettingss.isOnReplay==true) return;
		
		// While paused, rightLeft keeps the value read on the last unpaused step.
		if(GUINavegation.paused==false){
			if(riderAnim.playerNumber==1) rightLeft = Moto2.balance1;
			if(riderAnim.playerNumber==2) rightLeft = Moto2.balance2;		
			rightLeft=Mathf.Clamp(rightLeft,-1f,1f);
		}
		// The sign is inverted: a balance of 0.5 with kneeTorque 40 gives a torque of -20 about z.
		myRigidbody.AddTorque(Vector3.forward*rightLeft*-kneeTorque);
	}
}
