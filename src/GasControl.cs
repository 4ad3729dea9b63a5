using UnityEngine;
using System.Collections;

/// <summary>
/// This class controlds gas emiters. 
/// We can have "killer" or "paralizing" gas (depends on 'isKiller' flag). 
/// If rider gets into the gas field he is either dies or paralized, 
/// depends on gas type. If paralized - he need to wait for 21 sec to get up.
/// </summary>
[System.Serializable]
public class GasControl : MonoBehaviour {
	
	public ParticleEmitter[] gasEmiters;
	public bool			isKillerGas = true;
	
	private AudioSource myAudio;
	
	private int i;
	
	private bool canEmit = true;
	
	public void Start () {
		
		myAudio = GetComponent<AudioSource>();
		myAudio.volume = GUISettingss.volumeFX;
		
	}
		
		public void Update () {
			
		myAudio.volume = GUISettingss.volumeFX;
			
			
			// Emitters and sound switch only when the play state changes, not on every frame.
			if(!GUISettingss.isPlayStarted){
				
				if( canEmit ) {
				
					canEmit = false;
					
					for( i = 0; i < gasEmiters.Length; i++ ) gasEmiters[i].emit = false;
					
					myAudio.Stop();
				
				}
				
				return;
				
			}else if( !canEmit ) {
				
				canEmit = true;
				
				for( i = 0; i < gasEmiters.Length; i++ ) gasEmiters[i].emit = true;
				
				myAudio.volume = GUISettingss.volumeFX;
				
				myAudio.Play();
			
			}
			
		}
		
		/// <summary>
		/// Make rider die or paralize
		/// </summary>
		/// <param name="other">
		/// a <see cref="Collider"/> - rider collider
		/// </param>
		
		public void OnTriggerEnter( Collider other ){
			
			// Only head colliders react, and each new entry starts another coroutine.
			if( other.gameObject.name.Contains( "Head" ) )
			if(isKillerGas) StartCoroutine( KillRider( other.gameObject ) );
			else StartCoroutine( ParalizeRider( other.gameObject ) );
			
		}
		
		/// <summary>
		/// Make rider die after 2 secs.
		/// </summary>
		/// <param name="go">
		/// a <see cref="GameObject"/> - rider's collider
		/// </param>
		
		public IEnumerator KillRider( GameObject go ){
			
			// Null checks allow for the rider being destroyed during the delay.
			if(go != null ) go.SendMessage("PlayCough");
			
			yield return new WaitForSeconds(2);
			
			if( go != null ) go.SendMessage("DieFromGas");
			
			
		}
		
		/// <summary>
		/// Paralize rider for 21 secs
		/// </summary>
		/// <param name="go">
		/// a <see cref="GameObject"/> - rider's collider
		/// </param>
		
		public IEnumerator ParalizeRider( GameObject go ){
			
			// Reads pilotHead before the null check on go, so go must be non-null here.
			PilotHead pilotHead = go.GetComponent(typeof( PilotHead )) as PilotHead;
			
			// Entering again while paralyzed does not stack; a new entry during the first 2-second
			// delay still can.
			if(!pilotHead.isParalized){
				
				if( go != null ) go.SendMessage("PlayCough2");
				
				yield return new WaitForSeconds(2);
				
				// Total lock time is 2 s of coughing plus 21 s paralyzed.
				pilotHead.isParalized = true;
				
				yield return new WaitForSeconds(21);

				if( go != null ) go.SendMessage("PlayCough2");
				
				pilotHead.isParalized = false;
				
				
			}
			
		}
		
		
		
}
