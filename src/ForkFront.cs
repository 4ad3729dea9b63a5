/*
 * Moves a front fork to follow the front wheel's height and plays suspension sounds as the fork
 * crosses a height threshold. Each Update copies the wheel's local Y onto the fork, or resets the
 * fork to its start position once this fork's rider has crashed. It then snaps the visual and flat
 * wheels to the fork. The speed of the fork's height change between frames sets each sound's
 * volume and pitch, and in the "Game" scene every sound is logged to a RecordedAnimatedObject.
 * During replay only Doppler is turned off.
 */
using UnityEngine;

[System.Serializable]
public class ForkFront : MonoBehaviour {
	public Transform frontWheel;
	private Vector3 initpos;
	public Transform visualwheel;
	public Transform flatwheel;
	public AudioClip compSound;
	public AudioClip decompSound;
	
	private Transform myTransform;
	private Moto2 moto2;
	private AudioSource myAudio;
	private bool isSuspension = false;
	private bool isInGame;

	private float prevpos;
	private float newPitch;
	private float newVolume;
	private RecordedAnimatedObject recorder;

	public void Start(){
		myAudio = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		myAudio.maxDistance = 2000.0f;
		myAudio.rolloffMode = AudioRolloffMode.Linear;	
		
		myTransform = transform;
		initpos = myTransform.localPosition;
		// Expects the Moto2 component three parents above this transform.
		moto2 = this.transform.parent.parent.parent.gameObject.GetComponent(typeof(Moto2)) as Moto2;
		
		prevpos = myTransform.localPosition.y;
		isInGame = Application.loadedLevelName.Equals("Game");
		if(isInGame)
		{
			recorder = this.gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			recorder.InitScript(compSound, decompSound);
		}
	}

	public void Update(){
		if(GUISettingss.isOnReplay)
			myAudio.dopplerLevel = 0f;
		else
		{
			if(!(moto2.playerNumber == 1 && GUISettingss.isPilotCrashed)
			&& !(moto2.playerNumber == 2 && GUISettingss.isPilot2Crashed))
			{
				Vector3 tempvect = myTransform.localPosition;
				tempvect.y = frontWheel.localPosition.y;
				myTransform.localPosition = tempvect;		
			}
			else {
				myTransform.localPosition = initpos;
			}
			visualwheel.position = myTransform.position;
			flatwheel.position = myTransform.position;
			
			// Local Y units per second since the last frame. For example, a rise from -0.6 to -0.5
			// in 0.02 s gives 5.
			float velocity = (myTransform.localPosition.y - prevpos) / Time.deltaTime;
			
			if(!isSuspension)
				if(myTransform.localPosition.y > (-0.55f))
				{
					isSuspension = true;
					
					// Volume and pitch grow with upward speed. With volumeFX 1 and velocity 0.5,
					// volume is 0.4 and pitch is 1.0.
					newVolume = GUISettingss.volumeFX * velocity * 0.8f;
					myAudio.volume = newVolume;
					newPitch = 0.5f + (velocity);
					myAudio.pitch = newPitch;
					myAudio.PlayOneShot(compSound, newVolume);
					if(isInGame)
						recorder.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0, newPitch, newVolume);				
				}
			if(isSuspension)
				if(myTransform.localPosition.y <= (-0.55f))
					if(velocity < 0)
					{
						isSuspension = false;
						newVolume = GUISettingss.volumeFX * (-velocity) * 1.2f;
						myAudio.volume = newVolume;
						newPitch = 0.6f - (velocity);
						myAudio.pitch = newPitch;
						myAudio.PlayOneShot(decompSound, newVolume);		
						if(isInGame)
							recorder.RecordSoundData(Time.time - Recorder.Instance.StartTime, 1, newPitch, newVolume);					
					}
			
			// Stored every frame so the next velocity measures a single frame's motion.
			prevpos = myTransform.localPosition.y;
		}
	}
}
