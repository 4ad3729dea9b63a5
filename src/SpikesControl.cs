/*
 * Pops a motorbike tire when a wheel enters the spike trigger. It finds which player's bike the
 * wheel belongs to and marks that wheel popped in Moto2's static flags. It then shrinks the wheel
 * collider, raises its angular drag and plays the pop sound. In the Game level each pop is also
 * recorded through the RecordedAnimatedObject added in Start.
 */
using UnityEngine;

[System.Serializable]
public class SpikesControl : MonoBehaviour
{
	public AudioClip popSound;
	
	AudioSource myAudio;
	
	bool isInGame;
	
	RecordedAnimatedObject soundRec;
	public virtual void Start()
	{
		myAudio = GetComponent(typeof(AudioSource)) as AudioSource;
		isInGame = (Application.loadedLevelName.Equals("Game"));
		
		if(isInGame){
			Recorder.Instance.RegisterRecordedObject(transform, this.GetType().ToString(), false, false);
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject; 
			soundRec.InitScript(popSound, popSound, GUISettingss.volumeFX);
		}
	}
	
    public virtual void OnTriggerEnter(Collider other) 
	{
		if(!(other.gameObject.name.Contains("Wheel"))) return;
		
		Transform whichMoto = other.gameObject.transform;
		
		while(whichMoto && !whichMoto.name.Contains("Moto")) whichMoto = whichMoto.parent;
		
		int pNum = 0;
		if(whichMoto) pNum = whichMoto.name.Contains("2") ? 2 : 1;
		
		
		whichMoto = null;
		
		if(pNum == 1 && !GUISettingss.isPilotCrashed)
		{
			// The popped flags let each wheel pop only once. The front loses 15% of its radius and
			// gets drag 500, while the rear below loses 20% and gets drag 10.
			if(!GUISettingss.isPilotCrashed && !Moto2.frontPopped && other.gameObject.name.Contains("Front")){
				Moto2.frontPopped=true; 
				(other as SphereCollider).radius *= .85f;
				myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
				
				other.GetComponent<Rigidbody>().angularDrag = 500;
				
				if(isInGame) soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
				
			}
			
			if(!GUISettingss.isPilotCrashed && !Moto2.rearPopped && other.gameObject.name.Contains("Rear")){
				Moto2.rearPopped=true; 
				(other as SphereCollider).radius *= .8f;
				myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
				other.GetComponent<Rigidbody>().angularDrag = 10;
				
				if(isInGame) soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
			}
		}
		else if(pNum == 2 && !GUISettingss.isPilot2Crashed)
		{
			if(!GUISettingss.isPilot2Crashed && !Moto2.frontPopped2 && other.gameObject.name.Contains("Front")){
				Moto2.frontPopped2=true; 
				(other as SphereCollider).radius *= .85f;
				myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
				other.GetComponent<Rigidbody>().angularDrag = 500;
				
				if(isInGame) soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
			}
			
			if(!GUISettingss.isPilot2Crashed && !Moto2.rearPopped2 && other.gameObject.name.Contains("Rear")){
				Moto2.rearPopped2=true; 
				(other as SphereCollider).radius *= .8f;
				myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
				other.GetComponent<Rigidbody>().angularDrag = 10;
				
				if(isInGame) soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
			}
		}
    }
}
