/*
 * Plays an impact sound on hard collisions, records each impact for replay and plays the recorded
 * ones back at their times. In the Game level, OnCollisionEnter appends time, pitch and volume to
 * timesSoundedArray. Update clears that list on a Recorder restart, copies it into timesSounded
 * once replay begins and passes the elapsed replay time to PlayFrameData. Objects whose parent
 * name contains Tire also push bodies on layers 11 or 13 away after a long fast spin.
 */
using UnityEngine;

[System.Serializable]
public class SoundController : MonoBehaviour
{
    public AudioClip obstacleSound;
    bool imTire;
	
	//RECORD VARIABLES
	QuickSoundData[] timesSounded;
	UnityScript.Lang.Array timesSoundedArray;
	QuickSoundData tempSoundData;
	
	float theVolume;
	int latestFrame;
    bool isIngame;
	
	//REPLAY VARIABLES
	float tempPitch;
	
	AudioSource myAudio;
	
	public virtual void Start()
	{
		myRigidbody = GetComponent("Rigidbody") as Rigidbody;
        // Unless the parent name matches one of these words or names, the inspector clip is
        // replaced with the one TerrainControl returns.
        if (!transform.parent.gameObject.name.Contains("Tire") && !transform.parent.gameObject.name.Contains("Rock")
            && !transform.parent.gameObject.name.Contains("Car") && !transform.parent.gameObject.name.Contains("Bus") 
            && !transform.parent.gameObject.name.Contains("Checkpoint")
            && transform.parent.gameObject.name != "StartGoal" && transform.parent.gameObject.name != "EndGoal")
                    obstacleSound = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetObstacleSound();
        imTire = transform.parent.gameObject.name.Contains("Tire");
		
		timesSoundedArray = new UnityScript.Lang.Array();
		// The first entry is a placeholder at time zero. PlayFrameData always reads the entry
		// after latestFrame, so the placeholder is never played.
		timesSoundedArray.Add(new QuickSoundData(0f, 0, 0));
	 	timesSounded = null;
		
		isIngame = Application.loadedLevelName.Equals("Game");
		
		myAudio = GetComponent(typeof(AudioSource)) as AudioSource;
		
	}
	
	
	public virtual void Update()
	{  
		//RESTART RECORDING
		if(isIngame && Recorder.Instance.IsRestart)
		{
			timesSoundedArray.Clear();
			timesSoundedArray.Add(new QuickSoundData(0f, 0, 0));
		 	timesSounded = null;
			
			latestFrame = 0;
		}
		
		//PLAYBACK MODE
		if(GUISettingss.isOnReplay)
		{
			// Built once per replay and reset to null on restart, so a new recording is picked up
			// the next time replay begins.
			if(timesSounded==null) timesSounded = timesSoundedArray.ToBuiltin(typeof(QuickSoundData)) as QuickSoundData[];
			
			if(Recorder.Instance.IsPause) return;
			
			if(Recorder.Instance.IsStopping){
				latestFrame = 0;   
			}
			else if(Recorder.Instance.IsPlayback){
				PlayFrameData(Time.time - Recorder.Instance.StartTime);
			}
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		//WE DONT REPLAY ANYTHING IN REPLAY MODE
		if(GUISettingss.isOnReplay) return;
		
		if (collision.contacts.Length > 0){ 
			ContactPoint contact = collision.contacts[0];
			// Impact speed along the contact normal. Only values above 10 play a sound, at volume
			// 0.02 × (f − 10) × volumeFX, so f = 35 at full volume gives 0.5.
			float f = Vector3.Dot(collision.relativeVelocity, contact.normal.normalized) ;
			if ( f > 10 ){
				myAudio.pitch = Random.Range(.75f,1.4f) ;
				
				theVolume = .02f * (f-10) * GUISettingss.volumeFX;
				myAudio.PlayOneShot(obstacleSound ,theVolume);
				
				if(isIngame){
					tempSoundData = new QuickSoundData(Time.time - Recorder.Instance.StartTime, FloatToByte(myAudio.pitch), FloatToByte(theVolume));
					timesSoundedArray.Add(tempSoundData);
				}
			}
		}
	}
	
	int state;
	float timer;
	float offsetTime;
	
	Rigidbody myRigidbody;
	
	public virtual void OnCollisionStay(Collision collision)
	{ 
		if(!imTire) return;
		
		
		if(collision.gameObject.layer == 11 || collision.gameObject.layer == 13){ 
			if(myRigidbody.angularVelocity.magnitude > (myRigidbody.maxAngularVelocity * .5f))
			{
				if(state == 0){
					state = 1;
					offsetTime = Time.time;
				}
				
				// The clock starts when the spin first exceeds half the maximum. The impulse fires
				// once timer modulo 60 passes 24, that is 24 s in, then state resets so the next
				// contact restarts the clock.
				timer = Time.time - offsetTime;
				if((timer%60) > 24) {
					Vector3 dir = Vector3.Normalize(collision.transform.position - transform.position); 
					if(collision.rigidbody) 
						collision.rigidbody.AddForce(dir *5000*1000, ForceMode.Impulse) ;
					else myRigidbody.AddForce(-dir * 5000*1000, ForceMode.Impulse);
					state = 0;
				}
			}
		} 
	}
	
	//REPLAY FUNCTIONS
	public virtual void PlayFrameData(float timefr)
	{ 
		if(!Recorder.Instance.WillPlaySound)return;
		
		// Advances at most one entry per call. With entries at 0, 1.2 and 3.0 s and timefr 1.5,
		// latestFrame goes from 0 to 1 and the 1.2 s sound plays.
		if(timesSounded.Length > latestFrame+1){
			if(timefr >= timesSounded[latestFrame+1].timefr){
				latestFrame++;
				myAudio.pitch = ByteToFloat(timesSounded[latestFrame].sPitch);
				myAudio.PlayOneShot(obstacleSound, ByteToFloat(timesSounded[latestFrame].sVolume));
			}
		}
	}
	
	public virtual byte FloatToByte(float thePitch)
	{
		// Values above 2.55, the most a byte of hundredths holds, are clamped before packing; 0.75
		// becomes 75 and reads back as 0.75.
		tempPitch = thePitch <= 2.55f ? thePitch : 2.55f;
		return (byte)(tempPitch*100);
	}
	
	public virtual float ByteToFloat(byte thePitch)
	{
		tempPitch = thePitch;
		return tempPitch*.01f;
	}
}
