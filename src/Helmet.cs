/*
 * Sets up the rider's helmet at start from GUISettingss.helmet for player 1 or 2. A worn helmet
 * enlarges the head's sphere collider; otherwise the helmet object is deactivated. While the rider
 * is upside down with both wheels airborne, Update lifts the helmet in steps over the first three
 * such frames. After more than three such frames spanning over a second, it detaches the helmet
 * onto the separate colliders object, which inherits the head's velocities. The helmetOn flag is
 * mirrored into PilotCollision and RiderAnimControl so both see the helmet's removal.
 */
using UnityEngine;

[System.Serializable]
public class Helmet : MonoBehaviour {
	private bool helmetOn;
	private bool releaseHelmet;
	private int invertCount;
	private float invertTime;
	private Transform motoRoot;
	public GameObject colliders;
	private bool crashed;
	private Rigidbody headrb;
	private SphereCollider headsc;
	private PilotCollision headpc;
	private Moto2 motom2;
	private RiderAnimControl riderAnim;
	private int playerNumber;
	private float orgHeadSize;
	private GameObject ponytail;
	private float offHelm;

	// Use this for initialization
	public virtual void Start () {
		helmetOn=false;
		releaseHelmet=false;
		invertCount=0;
		motoRoot=transform.root;
		crashed=false;
		headrb=transform.parent.GetComponent(typeof(Rigidbody)) as Rigidbody;
		headsc=transform.parent.GetComponent(typeof(SphereCollider)) as SphereCollider;
		orgHeadSize=headsc.radius;
		headpc=transform.parent.GetComponent(typeof(PilotCollision)) as PilotCollision;
		offHelm=0;
        
        // Find returns null when there is no "Ponytail" child, so reading gameObject throws and
        // the catch leaves ponytail null.
        try{
		ponytail=transform.parent.Find("Ponytail").gameObject;
        }
        catch (System.Exception) {
        }

        // With a ponytail every helmet height below is raised by 0.02.
        if (ponytail) offHelm = 0.02f;

		riderAnim=headpc.root.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		// A root name containing "2" anywhere selects player 2; every other name selects player 1.
		playerNumber=transform.root.gameObject.name.Contains("2")?2:1;
		if(playerNumber==1 && GUISettingss.helmet[0]>0) helmetOn=true;
		if(playerNumber==2 && GUISettingss.helmet[1]>0) helmetOn=true;

		if(helmetOn){
			headpc.helmetOn=true;
			headsc.radius=0.14f;
		}
		else{
			headpc.helmetOn=false;
			gameObject.SetActive(false);
		}
		motom2=motoRoot.GetComponent(typeof(Moto2)) as Moto2;
		riderAnim.helmetOn=helmetOn;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Latches once the helmet's root no longer matches the bike root, so all later helmet
		// logic stops for good.
		if(!crashed && motoRoot && transform.root!=motoRoot && helmetOn) crashed=true;

		bool _isBalanceOnAir=false;
		if( playerNumber==1 && Moto2.isFrontOnAir && Moto2.isRearOnAir) _isBalanceOnAir=true;
		if( playerNumber==2 && Moto2.isFrontOnAir2 && Moto2.isRearOnAir2) _isBalanceOnAir=true;

		if(helmetOn && crashed==false){
			// A z angle between 175 and 185 degrees means roughly upside down; this only applies
			// in gameMode 0 or 1.
			if(transform.rotation.eulerAngles.z>175 && transform.rotation.eulerAngles.z<185 && _isBalanceOnAir && GUISettingss.gameMode<2){
				invertCount+=1;
				if(invertCount==1){
					invertTime=Time.time;
					transform.localPosition=new Vector3(transform.localPosition.x,0.05f+offHelm,transform.localPosition.z);
				}
				if(invertCount==2){
					transform.localPosition=new Vector3(transform.localPosition.x,0.1f+offHelm,transform.localPosition.z);
				}
				if(invertCount==3){
					transform.localPosition=new Vector3(transform.localPosition.x,0.15f+offHelm,transform.localPosition.z);
				}
				// Example: the first inverted frame at Time.time 10.0 stores invertTime, so
				// release needs a fourth inverted frame after 11.0.
				if(invertCount>3 && Time.time-invertTime>1) releaseHelmet=true;
			}
			else{
				invertCount=0;
				if(!releaseHelmet) transform.localPosition=new Vector3(transform.localPosition.x,0+offHelm,transform.localPosition.z);
				// Any upright frame restarts both the count and the timer, so the inversion must
				// be continuous.
				invertTime=Time.time;
			}
		}
		if(helmetOn && crashed==false && releaseHelmet){
			if(ponytail) ponytail.SetActive(true);
			helmetOn=false;
			riderAnim.helmetOn=helmetOn;
			headpc.helmetOn=false;
			transform.localPosition=new Vector3(transform.localPosition.x,transform.localPosition.y+0.2f,transform.localPosition.z);
			transform.parent=null;
			colliders.SetActive(true);
			var helmetBody=colliders.GetComponent(typeof(Rigidbody)) as Rigidbody;
			helmetBody.velocity=headrb.velocity;
			helmetBody.angularVelocity=headrb.angularVelocity;
			headsc.radius=orgHeadSize;
			colliders.transform.parent=null;
			transform.parent=colliders.transform;
			colliders.layer=11;        
		}
		// Once the bike root is destroyed, the helmet's colliders object is destroyed with it.
		if(!motoRoot) Destroy(colliders);
	}
}
