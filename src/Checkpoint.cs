/*
 * Lights a checkpoint when a bike passes through it, records it for respawn, and replays or resets
 * that light. state tracks the first rider, and state2 tracks the second rider in gameMode 2.
 * OnTriggerEnter sets these flags and writes the GUISettingss checkpoint fields. Update clears
 * them before play starts and, during replay, relights the checkpoint at the time stored in frame.
 */
using UnityEngine;

[System.Serializable]
public class Checkpoint : MonoBehaviour {
	
	public GameObject onMesh;
	public Renderer obstacleRenderer;
	
	public AudioClip checkSound;
	
	private Transform myTransform;
	private AudioSource myAudio;
	
	/// <summary>
	/// Seconds from the recording start at which this checkpoint was hit; while negative, it is
	/// reached as soon as playback time is non-negative.
	/// </summary>
	private float frame = -10;
	
	private bool isInGame;
	private bool wasActivated;
	
	private int state;
	private int state2;
	private int i;
	
	public void Start () {
		
		isInGame = (Application.loadedLevelName == "Game");
		myTransform = transform;
		myAudio = GetComponent<AudioSource>();
		
		state = 0;
		state2 = 0;
		
	}
	
	public void Update () {
		
		if(GUISettingss.isOnReplay){
			
			// A playback time earlier than the recorded hit means the replay went back, so the
			// light goes off again.
			if( state != 0 ) if( Time.time - Recorder.Instance.StartTime < frame  ){
				
				state = 0;
				onMesh.SetActive(false);
				
			}
			
			if( Recorder.Instance.IsRestart ) {
				
				state = 0;
				onMesh.SetActive(false);
				frame = -1;
			}
			
			if( Recorder.Instance.IsPause ) return;
			
			// Relights once playback time reaches frame; a paused replay returns above and never
			// gets here.
			if( state == 0 ) if( Recorder.Instance.IsPlayback ) if ( Time.time - Recorder.Instance.StartTime >= frame ){
				
				state = 1;
				onMesh.SetActive(true);
				myAudio.PlayOneShot( checkSound, GUISettingss.volumeFX );
			}
			
		}else if( !GUISettingss.isPlayStarted && GUISettingss.canPlay ){
			
			if(!isInGame) {
				
				if( state != 0 ) {
					
					state = 0;
					// Outside the Game level the mesh stays on while the second rider still holds
					// this checkpoint.
					if( state2 == 0 ) onMesh.SetActive(false);
				}
				
			}else{
			
				wasActivated = false;
				
				// The checkpoint stays lit only if its object name is in GUISettingss.checkpoints;
				// otherwise it resets and clears frame.
				for( i = 0; i < GUISettingss.checkpoints.length; i++ )
					if( ( GUISettingss.checkpoints[i] as string ).Equals( myTransform.name) ){
						
						wasActivated = true;
						break;
						
					}
				
				if( !wasActivated && state != 0) {
					
					state = 0;
					onMesh.SetActive(false);
					frame = -1;
				}
				
			}
			
		}else if( GUISettingss.gameMode == 2 ) if( !GUISettingss.isPlayStarted2 && GUISettingss.canPlay ) if( state2 != 0 ){
			
			state2 = 0;
			
			if( state == 0 )  onMesh.SetActive(false);
			
		}
		
	}
	
	public void OnTriggerEnter ( Collider other  )  {
		
		if( GUISettingss.gameMode == 2 ){
			
			Transform root = other.transform.root;
			
			// Riders are told apart by root name, and the Moto2 check comes first.
			if( root.name.Contains("Moto2") && state2 == 0 && !GUISettingss.isPilot2Crashed && !GUISettingss.isEndReached )  {
				
				state2 = 1;
				onMesh.SetActive(true);
				myAudio.PlayOneShot( checkSound, GUISettingss.volumeFX );
				
				if( isInGame ){
					
					GUISettingss.checkpoint2 = myTransform.position;
					GUISettingss.checkpointR2 = myTransform.rotation;
					GUISettingss.checkpoints2.Add( myTransform.name );
					
				}
				
				Debug.Log("Moto 2");
				
			} else if( root.name.Contains("Moto(Clone)") && state == 0 && !GUISettingss.isPilotCrashed && !GUISettingss.isEndReached )  {
				
				state = 1;
				
				onMesh.SetActive(true);
				myAudio.PlayOneShot( checkSound, GUISettingss.volumeFX );
				
				if( isInGame ){
				
					GUISettingss.checkpoint = myTransform.position;
					GUISettingss.checkpointR = myTransform.rotation;
					GUISettingss.checkpoints.Add( myTransform.name );
				
				}
				
				Debug.Log("Moto 1");
				
			}
			
		} else if (other.gameObject.name.Contains("Moto") && state == 0 && !GUISettingss.isPilotCrashed && !GUISettingss.isEndReached) {
			
			state = 1;
			
			onMesh.SetActive(true);
			myAudio.PlayOneShot( checkSound, GUISettingss.volumeFX );
			
			if( isInGame ){
				
				GUISettingss.checkpoint = myTransform.position;
				GUISettingss.checkpointR = myTransform.rotation;
				GUISettingss.checkpoints.Add( myTransform.name );
				// Only this path stores frame, which the replay branch of Update compares against.
				frame = Time.time - Recorder.Instance.StartTime;
			}
			
		}
		
	}
}
