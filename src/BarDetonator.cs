/*
 * Turns a track bar into an obstacle that explodes once both bike wheels touch it at the same
 * time, and otherwise plays impact sounds scaled by how hard it is hit. Start caches components
 * and records whether the extra renderers begin visible. Update restores the bar to intact
 * whenever play has not started or a replay runs, and during replay feeds elapsed time into
 * PlayFrameData. In the Game scene, impact sounds are stored in timesSoundedArray with time, pitch
 * and volume packed into bytes. On replay they are copied into timesSounded and played in order,
 * with latestFrame as the cursor.
 */
using UnityEngine;
using System.Collections;

//specificka explosio++ MUST BE ASSINGED AS SOLO BAR, ON SOLO BAR SCENE
[System.Serializable]
public class BarDetonator : MonoBehaviour {
	public AudioClip sndExplosion;
	public AudioClip obstacleSound;
	
	public Renderer[] otherRenderers;
	
	private bool hasDetonated = false;
	private Collider[] nearColliders;
	private Collider iterCollider;
	
	//for change colliders only
	private int colLayer;
  	private DetonatorForce detForce;
	
	private AudioSource myAudio;
	
	private bool touchedFrontWheel;
	private bool touchedRearWheel;
	
	private Rigidbody myRigidbody;
	private QuickSoundData[] timesSounded;
	private UnityScript.Lang.Array timesSoundedArray; 
	private QuickSoundData tempSoundData;
	private bool isIngame;
	
	private float impactvel;
	private float theVolume;
	private int latestFrame = 0;
	private int i;
	private int j;
	
	private Transform colliderRoot;

	private bool wereEnabled;
	private TrackElementControl parentControl;

	public void Start() {
		myRigidbody = GetComponent<Rigidbody>();
	
		colliderRoot = transform.Find("Collider");
		
		parentControl = transform.parent.gameObject.GetComponent(typeof(TrackElementControl)) as TrackElementControl;
		
		detForce = GetComponent(typeof(DetonatorForce)) as DetonatorForce;
		myAudio = GetComponent<AudioSource>();
		
		isIngame = Application.loadedLevelName.Equals("Game");
		
		timesSoundedArray = new UnityScript.Lang.Array();
		// The first entry is a placeholder at time zero. PlayFrameData always looks one past
		// latestFrame, which starts at 0, so playback begins with the real entry at index 1.
		timesSoundedArray.Add(new QuickSoundData(0.0f, 0, 0));
		timesSounded = null;
		
		wereEnabled = false;
		// wereEnabled is true if any non-null extra renderer starts enabled. Update writes this
		// value back to all of them on every reset.
		for(j = 0; j<otherRenderers.Length; j++) if (otherRenderers[j]!=null && otherRenderers[j].enabled) {
			wereEnabled = true;
			break;
		}
	}
	
	public void Update() {

		// In multiplayer this reset block never runs.
		if(!GUISettingss.multiplayer)
		if(!GUISettingss.isPlayStarted || GUISettingss.isOnReplay) {
			StopCoroutine("DetonateMe");
			hasDetonated = false;
			SetLayer(11);
			gameObject.GetComponent<Renderer>().enabled = true;
			
			// Outside the Game scene with a non-dynamic parent, wereEnabled follows the rigidbody:
			// kinematic shows the extra renderers and non-kinematic hides them. A dynamic parent
			// always hides them.
			if(!isIngame && !parentControl.isDynamic) {
				if(myRigidbody.isKinematic && !wereEnabled) wereEnabled = true;
				else if(!myRigidbody.isKinematic && wereEnabled) wereEnabled = false;
			} else if (parentControl.isDynamic && wereEnabled)wereEnabled = false;
				
			for(j = 0; j<otherRenderers.Length; j++) if(otherRenderers[j]!=null) otherRenderers[j].enabled = wereEnabled;
		}
		
		// A restart drops all recorded sounds and re-adds the placeholder. Setting timesSounded to
		// null makes the next replay rebuild it.
		if(isIngame && Recorder.Instance.IsRestart) {
			timesSoundedArray.Clear();
			timesSoundedArray.Add(new QuickSoundData(0.0f, 0, 0));
			timesSounded = null;
			latestFrame = 0;
		}
		
		if(GUISettingss.isOnReplay) {
			// The list is copied into an array only once per replay, so PlayFrameData can index it
			// directly.
			if(timesSounded==null) timesSounded = (QuickSoundData[])timesSoundedArray.ToBuiltin(typeof(QuickSoundData));
			if(Recorder.Instance.IsPause) return;
			
			// Stopping rewinds the cursor, so the next playback starts from the first recorded
			// sound.
			if(Recorder.Instance.IsStopping) latestFrame =0;
			else if (Recorder.Instance.IsPlayback) PlayFrameData(Time.time-Recorder.Instance.StartTime); 
		}
	}
	
	public void OnCollisionEnter(Collision collision) { //DO NOT ALLOW SOUNDS IF ON REPLAY
		if(GUISettingss.isOnReplay) return;
		
		// Wheels are matched by object name. Both flags must be set before the bar detonates, and
		// OnCollisionExit clears each one again.
		if(!touchedFrontWheel && collision.gameObject.name == "FrontWheel") touchedFrontWheel = true;
		else if(!touchedRearWheel && collision.gameObject.name == "RearWheel") touchedRearWheel = true;
		
		if(!hasDetonated && touchedFrontWheel && touchedRearWheel && !GUISettingss.isOnReplay) {
			// Only the first collider named "Hips" found within 200 units is affected, because the
			// loop breaks after it. Its parent's RiderAnimControl is marked crashed.
			nearColliders = Physics.OverlapSphere(transform.position, 200);
			
			foreach(Collider iterCollider in nearColliders) if (iterCollider.name=="Hips") {
				if(!(iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed) 
					(iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed = true;
				break;
			}
			
			hasDetonated = true;
			StartCoroutine("DetonateMe");
		} else if( collision.contacts.Length > 0) {//atskaanas thapa
			// impactvel is the relative velocity projected onto the first contact normal, and a
			// sound plays only above 10. For example, impactvel 35 with volumeFX 1 gives volume
			// (35 - 10) * 0.02 = 0.5.
			impactvel = Vector3.Dot(collision.relativeVelocity, collision.contacts[0].normal.normalized);

			if(impactvel>10) {
				myAudio.pitch = Random.Range(0.7f,1.4f);
				theVolume = GUISettingss.volumeFX * ((impactvel - 10) * 0.02f);
				myAudio.PlayOneShot(obstacleSound, theVolume);
				
				if(isIngame) {
					// The time is stored relative to Recorder's StartTime, matching the timefr
					// that Update passes to PlayFrameData.
					tempSoundData = new QuickSoundData(Time.time-Recorder.Instance.StartTime, FloatToByte(myAudio.pitch), FloatToByte(theVolume));
					timesSoundedArray.Add(tempSoundData);
				}
			}
		}
	}
	
	public void OnCollisionExit(Collision collision) {
		if(touchedFrontWheel && collision.gameObject.name == "FrontWheel") touchedFrontWheel = false;
		else if(touchedRearWheel && collision.gameObject.name == "RearWheel") touchedRearWheel = false;
	}

	public IEnumerator DetonateMe() {	
		(GetComponent(typeof(Detonator)) as Detonator).Explode();
		myAudio.PlayOneShot(sndExplosion, GUISettingss.volumeFX);
		
		gameObject.GetComponent<Renderer>().enabled = false;
		for(j = 0; j<otherRenderers.Length; j++) if(otherRenderers[j]!=null) otherRenderers[j].enabled = false;
		
		// The bar stays on its current layer for six times the explosion clip's length before
		// moving to layer 8. Update puts it back on layer 11 when play stops or a replay starts.
		yield return new WaitForSeconds(6*sndExplosion.length);
		SetLayer(8);
	}
	
	//nedala recorderi speelet skaˇus
	public void PlayFrameData(float timefr) {
		if(!Recorder.Instance.WillPlaySound) return;
		// At most one recorded sound plays per call. If several timestamps have passed, later
		// frames catch up one entry at a time.
		if(timesSounded.Length>latestFrame+1) 	if(timefr>=timesSounded[latestFrame+1].timefr)	{
			latestFrame ++;
			myAudio.pitch = ByteToFloat(timesSounded[latestFrame].sPitch);
			myAudio.PlayOneShot(obstacleSound, ByteToFloat(timesSounded[latestFrame].sVolume));
		}
	}
	
	/// <summary>
	/// Values above 2.55, the most a byte of hundredths holds, are clamped before being scaled by 100.
	/// For example, 0.75 becomes 75 and 1.4 becomes 140.
	/// </summary>
	public byte FloatToByte(float thePitch) { 
		float temp = (thePitch <= 2.55f ? thePitch : 2.55f);
		return (byte)(temp*100);
	}
	public float ByteToFloat(byte thePitch) {
		// Reverses FloatToByte: 140 becomes 1.4.
		return thePitch*0.01f;
	}
	public void SetLayer (int newLayer) {
		gameObject.layer = newLayer;
		// Expects children named Part1 through PartN, where N is colliderRoot's child count.
		for (i = 1; i<=colliderRoot.childCount; i++)
			colliderRoot.Find("Part" + i).gameObject.layer = newLayer;
	}
}
