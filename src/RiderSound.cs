/*
 * Plays the rider's bone-break, pain and cough sounds on this object's AudioSource and, in the
 * "Game" scene, logs the index of each played clip to a RecordedPilotSound component that Start
 * adds. Start builds the recorder's clip list in a fixed order: pain clips first, then the bone
 * clip, then the cough. The indices passed to AddFrameData (painIndex, painSounds.Length and
 * painSounds.Length+1) point into that list. boneTime and painTime are static, so every instance
 * shares them.
 */
using UnityEngine;

[System.Serializable]
public class RiderSound : MonoBehaviour {
	
public AudioClip[] painSounds;
public AudioClip boneSoundClip;
public AudioClip coughSound;
private RecordedPilotSound recorder;
[System.NonSerialized]
public static float boneTime;
[System.NonSerialized]
public static float painTime;
private int bonesCounter;
private int maxBreakBones = 10;
private AudioSource myAudio;
private bool hasCoughed;
private int coughState;
private bool isInGame;
private int painIndex;

	public void Start () {
		
		isInGame = Application.loadedLevelName.Equals("Game");
		
		if(isInGame){
			// With three pain clips this array has five slots: 0–2 for pain, 3 for the bone clip
			// and 4 for the cough.
			AudioClip[] clipsToPlay = new AudioClip[painSounds.Length+2];
			
			int i=0;
			for(i=0; i<painSounds.Length; i++)
				clipsToPlay[i] = painSounds[i];
			// After the loop i equals painSounds.Length, so the bone clip sits right after the
			// last pain clip.
			clipsToPlay[i] = boneSoundClip;
			clipsToPlay[i+1] = coughSound;
			
			recorder = gameObject.AddComponent<RecordedPilotSound>();
			recorder.InitScript(clipsToPlay, GUISettingss.volumeFX);
		}
		myAudio = GetComponent<AudioSource>();
		myAudio.dopplerLevel = 0;
		
		bonesCounter = 0;
		boneTime = Time.time;
		painTime = Time.time;
	}
	
	public void PlayPainSound () {
		// Each instance plays at most maxBreakBones (10) bone sounds, because bonesCounter is only
		// reset in Start.
		if(bonesCounter < maxBreakBones){
			boneTime = Time.time;
			
			myAudio.pitch = Random.Range (0.9f,1.0f);
			myAudio.PlayOneShot(boneSoundClip, GUISettingss.volumeFX);
			
			if(isInGame)
				recorder.AddFrameData(painSounds.Length);
			
			bonesCounter++;
			
			// On top of the bone sound, a pain cry plays at most once every six seconds, timed
			// against the shared static painTime.
			if(Time.time > painTime + 6 ){
				painTime = Time.time;
				
				if(GUISettingss.pilot[0] < 2)
					myAudio.pitch = Random.Range (0.98f,1.0f);
				else
					myAudio.pitch = Random.Range (0.98f,1.0f);
				
				painIndex = Random.Range(0, painSounds.Length);
				myAudio.PlayOneShot(painSounds[painIndex], GUISettingss.volumeFX);
				
				if(isInGame)
					recorder.AddFrameData(painIndex);
			}
		}
	}
	
	public void PlayCough () {
		
		// Only the first call plays, because hasCoughed is never cleared; PlayCough2 has no such
		// guard and reads pilot[1].
		if(!hasCoughed){
			hasCoughed = true;
		
			// A pilot value below 2 gives a pitch of 0.9–1.0, any other value gives 1.0–1.1.
			if(GUISettingss.pilot[0] < 2)
				myAudio.pitch = Random.Range (0.9f,1.0f);
			else
				myAudio.pitch = Random.Range (1.0f,1.1f);
			
			myAudio.PlayOneShot(coughSound, GUISettingss.volumeFX);
			
			if(isInGame)
				recorder.AddFrameData(painSounds.Length+1);
		}
	}
	
	public void PlayCough2 () {
		
		if(GUISettingss.pilot[1] < 2)
			myAudio.pitch = Random.Range (0.9f,1.0f);
		else
			myAudio.pitch = Random.Range (1.0f,1.1f);
		
		myAudio.PlayOneShot(coughSound, GUISettingss.volumeFX);
		
		if(isInGame)
			recorder.AddFrameData(painSounds.Length+1);
	}
}
