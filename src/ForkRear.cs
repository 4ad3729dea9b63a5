/*
 * Swings a rear fork to point at the rear wheel and plays suspension sounds driven by the fork's X
 * angle. Update aims the fork with LookAt and clears its roll. It then compares the angle with 352
 * degrees to switch between the compressed and released states. In the "Game" scene each sound is
 * logged with a RecordedAnimatedObject. During replay it only disables Doppler.
 */
using UnityEngine;

[System.Serializable]
public class ForkRear : MonoBehaviour {
	public Transform backWheel;
	public AudioClip compSound;
	public AudioClip decompSound;

	private bool isInGame;
	private Transform myTransform;
	private AudioSource myAudio;
	private bool isSuspension = false;
	private float myAngle;
	private float prevangle;
	private float newPitch;
	private float newVolume;
	private RecordedAnimatedObject recorder;

	public void Start(){
		myAudio = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		myAudio.maxDistance = 2000.0f;
		myAudio.rolloffMode = AudioRolloffMode.Linear;

		myTransform = transform;
		isInGame = Application.loadedLevelName.Equals("Game");
		if(isInGame)
		{
			Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
			recorder = this.gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			recorder.InitScript(compSound, decompSound);		
		}		 
	}
	
	public void Update(){
		if(GUISettingss.isOnReplay)
			myAudio.dopplerLevel = 0f;
		else
		{
			myTransform.LookAt(backWheel);
			Vector3 tempvect = myTransform.localRotation.eulerAngles;
			// Zeroing Z removes the roll that LookAt can leave, so only pitch and yaw remain.
			tempvect.z = 0;
			myTransform.localRotation = Quaternion.Euler(tempvect);	
			myAngle = myTransform.localRotation.eulerAngles.x;
			
			if(myAngle < 0)
				myAngle += 360;
			// Angles from 0 up to 180 end the frame early without updating prevangle.
			if(myAngle < 180)
				return;
			
			// Negated and divided by 40, so a falling angle counts as positive. For example, 355
			// to 350 in 0.025 s gives 5.
			float velocity = -(myAngle - prevangle) / (Time.deltaTime * 40);
			
			// Compression fires once when the angle drops under 352. Release below needs 352 or
			// more with the angle rising, which makes velocity negative.
			if(!isSuspension && myAngle < 352) // isSuspended
			{
				isSuspension = true;
				newPitch = 0.5f + (velocity);
				myAudio.pitch = newPitch;
				newVolume = GUISettingss.volumeFX * velocity * 0.8f;
				myAudio.PlayOneShot(compSound, newVolume);	
				if(isInGame)
					recorder.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0, newPitch, newVolume);					
			}
			else if (isSuspension && myAngle >= 352 && velocity < 0)
			{
				isSuspension = false;
				newPitch = 0.6f - (velocity);
				myAudio.pitch = newPitch;
				newVolume = GUISettingss.volumeFX * (-velocity) * 1.2f;
				myAudio.PlayOneShot(decompSound, newVolume);	
				if(isInGame)
					recorder.RecordSoundData(Time.time - Recorder.Instance.StartTime, 1, newPitch, newVolume);				
			}
			prevangle = myAngle;
		}
	}
}
