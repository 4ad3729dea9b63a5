using UnityEngine;

/// <summary>
/// This class is for obstacle elements animation detonation. 
/// E.g. when rider hits gate, this is script that detonate or animate it explosion directed in outwards of track.
/// </summary>
[System.Serializable]
public class ElementDetonator : MonoBehaviour {
	
	public AudioClip	sndExplosion;		// explosions sound
	public Renderer[] otherRenderers;
	
	private bool hasDetonated;			// is explosion haapened - we do it only once
	
	private Collider[] nearColliders;	// colliders near rider last position
	private Collider 	iterCollider;
	
	private int	colLayer;	//collider layer
	
	private DetonatorForce detForce;	// explosion script - creates random explosion force for each obstacle element
	private AudioSource		myAudio;
	private Rigidbody		myRigidbody;
	
	private bool imInReplay;
	
	private bool wereEnabled;
	private bool isIngame;
	
	private TrackElementControl parentControl;
	
	private int j;
	
	public void Start () {
		
		myRigidbody = gameObject.GetComponent<Rigidbody>();
		detForce = gameObject.GetComponent(typeof(DetonatorForce)) as DetonatorForce;
		parentControl = transform.parent.gameObject.GetComponent(typeof(TrackElementControl)) as TrackElementControl;
		myAudio = gameObject.GetComponent<AudioSource>();
		
		wereEnabled = false;
		isIngame = (Application.loadedLevelName.Equals("Game"));
		
		for( j = 0; j < otherRenderers.Length; j++ ) if( otherRenderers[j] != null && otherRenderers[j].enabled ) {
			
				wereEnabled = true;
				break;
			
			}
		
	}
	public void Update() {
		
		// Between runs, and when a replay restarts, the element is put back: visible, on layer 11,
		// ready to detonate again.
		if( !GUISettingss.multiplayer ) if(!GUISettingss.isPlayStarted || (GUISettingss.isOnReplay && !imInReplay) ){
			
			hasDetonated = false;
			
			gameObject.layer = 11;
			
			gameObject.GetComponent<Renderer>().enabled = true;
			
			// In the editor, extra renderers follow the kinematic flag; dynamic elements always
			// hide them.
			if( !isIngame && !parentControl.isDynamic ) {
				
				if( myRigidbody.isKinematic && !wereEnabled ) wereEnabled = true;
				else if( !myRigidbody.isKinematic && wereEnabled ) wereEnabled = false;
				
			}else if( parentControl.isDynamic  && wereEnabled ) wereEnabled = false;
			
			for( j = 0; j < otherRenderers.Length; j++ ) if( otherRenderers[j] != null ) otherRenderers[j].enabled = wereEnabled;
			
			// During replay the collider is a trigger, so the recorded rider passes through and
			// the trigger path detonates it.
			GetComponent<Collider>().isTrigger = (GUISettingss.isOnReplay);
			
			return;
		}
		
		if( GUISettingss.isOnReplay && Recorder.Instance.IsStopping )  imInReplay = false;
		
		// Static elements are triggers during play; dynamic ones collide physically.
		GetComponent<Collider>().isTrigger = !(transform.parent.gameObject.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isDynamic;
		
	}
	
	/// <summary>
	/// If collider is riders - call detonation and animation function.
	/// </summary>
	/// <param name="collision">
	/// a <see cref="Collision"/> about collision
	/// </param>
	public void OnCollisionEnter ( Collision collision ) {
		
		if( !GUISettingss.isPlayStarted ) return;
		
		// Layer 10 never sets off a detonation.
		if(!hasDetonated && collision.gameObject.layer != 10 ) {
			
			// Layer 9 hits get a small push, and everything else gets 1500.
			if( collision.gameObject.layer == 9 ) detForce.power = 5; else detForce.power = 1500;
			
			// Any rider hips within 200 units are marked crashed, but only the first one found.
			nearColliders = Physics.OverlapSphere( transform.position, 200.0f );
			
			foreach ( Collider e in nearColliders )
				if( e.name == "Hips") {
					
				if( !( e.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl ).isCrashed ) ( e.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl ).isCrashed = true;
				break;
				}
			
			DetonateMe( );
			
		}
		
	}
	
	/// <summary>
	/// If collider is riders - call detonation and animation function.
	/// </summary>
	/// <param name="collider">
	/// a <see cref="Collider"/> about collider
	/// </param>
	public void OnTriggerEnter ( Collider collider ) {
		
		if( !GUISettingss.isPlayStarted && !GUISettingss.isOnReplay ) return;
		
		if( !hasDetonated && GUISettingss.isOnReplay  && collider.gameObject.layer != 10){
			
			hasDetonated = true;
			imInReplay = true;
			
			DetonateMeReplay();
			
			
		}else if(!hasDetonated  && collider.gameObject.layer != 10 ) {
			
			// The trigger path gives layer 9 a force of 200 where the collision path gives 5.
			if( collider.gameObject.layer == 9 ) detForce.power = 200; else detForce.power = 1500;
			
			nearColliders = Physics.OverlapSphere( transform.position, 200.0f );
			
			foreach ( Collider e in nearColliders )
				
				if( e.name == "Hips") {
					
					if( !( e.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl ).isCrashed ) ( e.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl ).isCrashed = true;
					break;
					
				}
			
			DetonateMe( );
			
		}
		
	}
	
	/// <summary>
	/// Plays explosions and sound and animates element - making it kinematic and invisible.
	/// Later we dont want this obstacle to be visible or collide rider or its debris
	/// </summary>
	
	public void DetonateMe( ){
		
		( gameObject.GetComponent(typeof(Detonator)) as Detonator ).Explode();
		// In replay the sound plays at zero volume unless the recorder allows sound.
		myAudio.PlayOneShot( sndExplosion, (GUISettingss.isOnReplay && !Recorder.Instance.WillPlaySound) ? 0 : GUISettingss.volumeFX );
		gameObject.GetComponent<Renderer>().enabled = false;
		
		for( j = 0; j < otherRenderers.Length; j++ ) if( otherRenderers[j] != null ) otherRenderers[j].enabled = false;
		
		// Layer 8 and a kinematic body stop the debris from hitting the rider again; the element
		// only resets between runs.
		SetLayerRecursively( gameObject, 8 );
		myRigidbody.isKinematic = true;
		hasDetonated = true;		
		
	}
	
	public void DetonateMeReplay( ){
		
		( gameObject.GetComponent(typeof(Detonator)) as Detonator ).Explode();
		if( Recorder.Instance.WillPlaySound ) myAudio.PlayOneShot( sndExplosion, (GUISettingss.isOnReplay && !Recorder.Instance.WillPlaySound) ? 0 : GUISettingss.volumeFX );
		// Unlike DetonateMe, the extra renderers are left as they are here.
		gameObject.GetComponent<Renderer>().enabled = false;
		
		SetLayerRecursively( gameObject, 8 );
		myRigidbody.isKinematic = true;
		hasDetonated = true;		
		
	}
	
	/// <summary>
	/// Sets all children and self layer
	/// </summary>
	/// <param name="obj">
	/// a <see cref="GameObject"/> - recursive object
	/// </param>
	/// <param name="newLayer">
	/// a <see cref="System.Int32"/> - new layer
	/// </param>
	
	public void SetLayerRecursively( GameObject obj,  int  newLayer ) {
		
		obj.layer = newLayer;
		
		foreach ( Transform child in obj.transform )
			SetLayerRecursively( child.gameObject, newLayer );
		
	}
	
}
