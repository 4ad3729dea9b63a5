/*
 * Pushes the hip rigidbody sideways with the player's balance input while the bike is fully
 * airborne, so the rider leans in the air. Start finds the PilotHead under the "Hips" ancestor and
 * the RiderAnimControl on "Rider". It also registers the transform with the Recorder in the "Game"
 * scene.
 */
using UnityEngine;

[System.Serializable]
public class HipControl : MonoBehaviour {
	public float hipTorque;
	
	private float rightLeft;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	private PilotHead pilotHead;
	private bool isInGame;
	private RiderAnimControl riderAnim;
	private Moto2 motom2;
	private int playerNumber;
	private CharacterJoint myJoint;
	private float lowTwist;
	private float highTwist;

	// Use this for initialization
	public virtual void Start () {
		myRigidbody=GetComponent<Rigidbody>();
		myTransform=transform;
		isInGame=Application.loadedLevelName.Equals("Game");
		
		var trans=transform;
		
		// Starts at this transform itself, so the loop ends at once if this object is named
		// "Hips".
		while(trans.gameObject.name!="Hips"){
			trans=trans.parent;
		}
 
		if (trans!=null){
			if(trans.gameObject.name=="Hips") pilotHead=trans.Find("Spine/Chest/Neck/Head").gameObject.GetComponent(typeof(PilotHead)) as PilotHead;
			riderAnim=transform.root.Find("Rider").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		}
		 
		trans=null;

		if(isInGame) Recorder.Instance.RegisterRecordedObject(myTransform,GetType().ToString(),true,true);
		 
		playerNumber=transform.root.gameObject.name.Contains("2")?2:1;
		motom2=transform.root.GetComponent(typeof(Moto2)) as Moto2;

		myJoint=(CharacterJoint)gameObject.GetComponent(typeof(CharacterJoint));
		lowTwist=myJoint.lowTwistLimit.limit;
		highTwist=myJoint.highTwistLimit.limit;

	}
	
	// Fixed Update
	public virtual void FixedUpdate (){
		// The force is skipped while kinematic or while the head is paralyzed, after this player
		// crashed, at the level end, before play is allowed and during replay.
		if ( myRigidbody.isKinematic == true || pilotHead.isParalized==true) return; 
		if( riderAnim.playerNumber==1 && GUISettingss.isPilotCrashed==true || riderAnim.playerNumber==2 && GUISettingss.isPilot2Crashed==true) return;
 		if(GUISettingss.isEndReached==true || GUISettingss.canPlay==false || GUISettingss.isOnReplay==true) return;

		if(GUINavegation.paused==false){
			if(riderAnim.playerNumber==1) rightLeft = Moto2.balance1;
			if(riderAnim.playerNumber==2) rightLeft = Moto2.balance2;		
			// Example: a balance1 of 1.7 clamps to 1, so with hipTorque 300 the force is 3 along
			// +x.
			rightLeft=Mathf.Clamp(rightLeft,-1f,1f);
			
			bool _isBalanceOnAir=false;
			if( playerNumber==1 && Moto2.isFrontOnAir && Moto2.isRearOnAir) _isBalanceOnAir=true;
			if( playerNumber==2 && Moto2.isFrontOnAir2 && Moto2.isRearOnAir2) _isBalanceOnAir=true;
			// Both wheels of this player's bike must be off the ground for any force.
			if(_isBalanceOnAir) myRigidbody.AddForce(Vector3.right*rightLeft*hipTorque*0.01f);
		}
	
	}
}
