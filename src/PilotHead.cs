/*
 * Drives the rider's head and its parent joint. While isParalized is set, the head's twist limits
 * widen to 30 and 40, and they reset once to -10 and 0 after it clears. Otherwise, when the front
 * wheel spins faster than 1.125 rad/s about z and the bike's speed exceeds 5, it opens both swing2
 * limits and twists both bodies around the head's up axis into "Look Back". In every other case it
 * shrinks the limits toward zero and plays "Riding". A crashed player, an unready camera, missing
 * references or a replay stop it.
 */
using UnityEngine;

[System.Serializable]
public class PilotHead : MonoBehaviour {
	public bool isParalized;
	public float rotSpeed=2500;
	 
	private CharacterJoint myJoint;
	private CharacterJoint myParentJoint;

	private float motorInput;
 
	private Rigidbody bike;
	private Rigidbody bikeWheel;
	private Rigidbody myRigidbody;
	private Rigidbody myParentRigidbody;
	private bool wasParalyzed;
	private RiderAnimControl riderAnim;
	
	// Use this for initialization
	public virtual void Start () {
		isParalized=false;
		myRigidbody= GetComponent<Rigidbody>();
		myParentRigidbody=transform.parent.GetComponent<Rigidbody>();
		myJoint=(CharacterJoint)GetComponent(typeof(CharacterJoint));
		myParentJoint=(CharacterJoint)transform.parent.GetComponent(typeof(CharacterJoint));
		bike=transform.root.GetComponent<Rigidbody>();
		riderAnim=bike.transform.Find("Rider").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		bikeWheel=bike.transform.Find("TRIAL/Manubrio/FrontWheel").GetComponent<Rigidbody>();
	}
		
	// Update is called once per frame
	public virtual void Update () {
		if(isParalized==true){
			wasParalyzed=true;
			myJoint.lowTwistLimit=WithLimit(myJoint.lowTwistLimit,30);
			myJoint.highTwistLimit=WithLimit(myJoint.highTwistLimit,40);
		}
		else{
			// The reset happens only on the first frame after paralysis ends.
			if(wasParalyzed){
				wasParalyzed=false;
				myJoint.lowTwistLimit=WithLimit(myJoint.lowTwistLimit,-10);
				myJoint.highTwistLimit=WithLimit(myJoint.highTwistLimit,0);
			}
		
			if( riderAnim.playerNumber==1 && GUISettingss.isPilotCrashed==true || 
				riderAnim.playerNumber==2 && GUISettingss.isPilot2Crashed==true ||
				myJoint==null ||
				riderAnim.playerNumber==1 && GUISettingss.isCameraReady==false || 
				riderAnim.playerNumber==2 && GUISettingss.isCameraReady2==false ||
				bike==null ||
				bikeWheel==null ||
				GUISettingss.isOnReplay==true
			) return;

			if(bikeWheel.angularVelocity.z> 1.125f && bike.velocity.magnitude > 5 ){
				myJoint.swing2Limit=WithLimit(myJoint.swing2Limit,20);
				myParentJoint.swing2Limit=WithLimit(myParentJoint.swing2Limit,60);
				// The torque is scaled by deltaTime, so with rotSpeed 2500 and a 0.02 s frame it
				// is 50 per frame.
				myRigidbody.AddTorque(transform.up*Time.deltaTime*rotSpeed);
				myParentRigidbody.AddTorque(transform.up*Time.deltaTime*rotSpeed);
				riderAnim.animString="Look Back";
			}else{
				// Example: a head limit of 20 at deltaTime 0.02 drops by 1 each frame; when it
				// would reach 0, both limits snap to 0, even if the parent's limit started from 60
				// and is still at 40.
				if(myJoint.swing2Limit.limit- Time.deltaTime*50 >0){
					myJoint.swing2Limit=WithLimit(myJoint.swing2Limit,myJoint.swing2Limit.limit-Time.deltaTime*50);
					myParentJoint.swing2Limit=WithLimit(myParentJoint.swing2Limit,myParentJoint.swing2Limit.limit-Time.deltaTime*50);
				}
				else{
					myJoint.swing2Limit=WithLimit(myJoint.swing2Limit,0);
					myParentJoint.swing2Limit=WithLimit(myParentJoint.swing2Limit,0);				
				}
				riderAnim.animString="Riding";	
			}
		}
	}

	/// <summary>
	/// SoftJointLimit is a struct, so the limit is changed on a copy that the caller assigns back
	/// to the joint property.
	/// </summary>
	private static SoftJointLimit WithLimit(SoftJointLimit jointLimit, float value){
		jointLimit.limit=value;
		return jointLimit;
	}
}
