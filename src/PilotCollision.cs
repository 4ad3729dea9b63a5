/*
 * Turns contacts on a rider body part into a crash by setting wasPilotTouched and isCrashed on the
 * rider's RiderAnimControl. Contacts with layers 10 or 12, or with colliders under "Start2" or
 * "End2" parents, crash at once. Other impacts are scored as the larger mass times the relative
 * speed and compared with a threshold that is doubled at start. That threshold is raised for a
 * helmeted head and lowered for planks, ladders and obstacles. Update clamps the part inside a
 * fixed box and moves it to layer 11 once this player crashed; DieFromGas crashes the rider with
 * the suicide flag set.
 */
using UnityEngine;

[System.Serializable]
public class PilotCollision : MonoBehaviour {
	public GameObject root;
	public float maxMommentum;
	private GameObject head;
	private RiderAnimControl animcontrol;
	private RiderSound headsound;
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;
	private bool imTorso;
	private RiderAnimControl riderAnim;
	public bool helmetOn;

	// Use this for initialization
	public virtual void Start () {
		imTorso=(name.Contains("Spine"));
		myTransform=transform;
		head=root.transform.Find("Hips/Spine/Chest/Neck/Head").gameObject;
		riderAnim=root.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		animcontrol = (RiderAnimControl)root.GetComponent(typeof(RiderAnimControl));
		headsound =  (RiderSound)head.GetComponent(typeof(RiderSound));
		// Doubled on every Start, so the inspector value is half the effective threshold.
		maxMommentum*=2;

		myRigidbody=GetComponent<Rigidbody>();

		isInGame=Application.loadedLevelName.Equals("Game");
		if(isInGame) Recorder.Instance.RegisterRecordedObject(myTransform,GetType().ToString(),true,true);
	}


	// Update is called once per frame
	public virtual void Update () {
		// Only while already crashed: a torso pitched beyond 70 degrees also marks the pilot as
		// touched.
		if(animcontrol.isCrashed && imTorso && myTransform.localRotation.eulerAngles.x>70){
			animcontrol.wasPilotTouched=true;
			animcontrol.isCrashed=true;
		}

		if(riderAnim.playerNumber==1 && GUISettingss.isPilotCrashed==true || riderAnim.playerNumber==2 && GUISettingss.isPilot2Crashed==true)
			if(gameObject.layer!=11 && GUISettingss.gameMode<2) gameObject.layer=11;

		// The bounds keep y within -1500..3000 and x within -2550..2550, and each wall hit zeroes
		// the velocity so the body stops at the edge.
		if(myTransform.position.y>3000){
			myTransform.GetComponent<Rigidbody>().velocity=Vector3.zero;            
			myTransform.position=new Vector3(myTransform.position.x,3000,myTransform.position.z);
		}
		if(myTransform.position.y<-1500){
			myTransform.GetComponent<Rigidbody>().velocity=Vector3.zero;            
			myTransform.position=new Vector3(myTransform.position.x,-1500,myTransform.position.z);
		}
        if (myTransform.position.x < -2550) {
            myTransform.GetComponent<Rigidbody>().velocity=Vector3.zero;
            myTransform.position=new Vector3(-2550,myTransform.position.y,myTransform.position.z);
        }
        if (myTransform.position.x > 2550) {
            myTransform.GetComponent<Rigidbody>().velocity=Vector3.zero;
            myTransform.position=new Vector3(2550,myTransform.position.y,myTransform.position.z);
        }
	}

	public virtual void OnCollisionEnter (Collision collision) {
		// During replay no contact is scored and no pain sound plays.
		if(GUISettingss.isOnReplay) return;
		if(collision.gameObject.name.Contains("Collider")){
			if(collision.transform.parent.name.Contains("Start2")||collision.transform.parent.name.Contains("End2")){
				if(animcontrol.isCrashed==false){
					animcontrol.wasPilotTouched=true;
					animcontrol.isCrashed=true;
				}
			}
		}

		// Layer 10 or 12 contacts crash regardless of force; contacts on this part's own layer are
		// never scored.
		if(collision.gameObject.layer==10||collision.gameObject.layer==12){
			if(animcontrol.isCrashed==false){
				animcontrol.wasPilotTouched=true;
				animcontrol.isCrashed=true;
			}
		}
		else if(collision.gameObject.layer!=gameObject.layer){
            // Layer-11 objects whose parent name contains "Mina" return early, so they also skip
            // the pain sound.
            if (collision.gameObject.layer == 11 && collision.gameObject.transform.parent != null && collision.gameObject.transform.parent.name.IndexOf("Mina") != -1) return;
			var myMass=GetComponent<Rigidbody>().mass;
			float otherMass;
			// Contacts without a rigidbody count as mass 0, leaving this part's mass as the larger
			// one; ladders and obstacles are forced to 50.
			if(collision.rigidbody!=null)otherMass=collision.rigidbody.mass;
			else otherMass=0;
			if(collision.gameObject.name.Contains("Ladder")||collision.gameObject.name.Contains("Obstacle"))otherMass=50;
			var force=Mathf.Max(myMass,otherMass)*collision.relativeVelocity.magnitude;
			var mMom=maxMommentum;
			
			if(name=="Head" && helmetOn==true) mMom=maxMommentum * 6;
			if(collision.gameObject.name.Contains("Plank")||collision.gameObject.name.Contains("Ladder")||collision.gameObject.name.Contains("Obstacle"))mMom*=0.4f;
			// Example: a head of mass 5 with maxMommentum 20 (40 after Start) and a helmet gives
			// 240, and a plank cuts that to 96; hitting the plank at 30 gives a force of 150,
			// which crashes.
			if(animcontrol.isCrashed==false&&force>mMom){
				animcontrol.wasPilotTouched=true;
				animcontrol.isCrashed=true;
			}
		}
		// Once crashed, every contact with another layer plays a pain sound, not only the crashing
		// one.
		if(animcontrol!=null && animcontrol.isCrashed && collision.gameObject.layer!=gameObject.layer)
			headsound.PlayPainSound();
	}


	/// <summary>
	/// Only the first crash sets isSuicide; an earlier crash leaves it untouched.
	/// </summary>
	public virtual void DieFromGas(){
		if(animcontrol.isCrashed==false){
			animcontrol.wasPilotTouched= true;
			animcontrol.isCrashed=true;
			animcontrol.isSuicide=true;
		}
	}
}
