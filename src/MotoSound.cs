/*
 * Plays a bike's idle engine sound, kick-start and random idle pops. In the "Game" scene it logs
 * each sound event, timed from Recorder.StartTime, into a list that starts with a placeholder
 * entry. On replay the list becomes an array once, and PlayFrameData steps through it by time. A
 * crashed-bike copy plays at once, logs nothing and sounds a crash on hard hits. The player number
 * comes from an ancestor named with "Moto" and is found half a second after Start.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class MotoSound : MonoBehaviour {
	
	public AudioClip sndIdleExplodBike;
	public AudioClip crashedSound, fadeSound, kickSound;
	public bool isCrashedBike = false;
	
	private float timerLimit;
	private float offsetTime;
	private Rigidbody bikeRB;
	
	
	private bool isStarted;
	private bool isStarting;
	
	private float timer2;
	private float offsetTime2;
	
	private bool isInGame;
	private AudioSource myAudio;
	/// <summary>
	/// The replay copy of the event list. null means it must be rebuilt from timesSoundedArray.
	/// </summary>
	private QuickMotoSoundData[] timesSounded;
	private Array timesSoundedArray;
	private QuickMotoSoundData tempSoundData;
	/// <summary>
	/// Index of the last replayed event. Entry 0 is the placeholder, so playback first checks entry
	/// 1.
	/// </summary>
	private int latestFrame;
	
	private bool canUse = false;
	
	private ParticleEmitter smokeEmmiter;
	
	/// <summary>
	/// Cleared while the engine is off, so the kick sound plays once when it comes back on.
	/// </summary>
	private bool playedOnce = true;
	
	/// <summary>
	/// Stays 0 until Start's coroutine resumes. Until then Update's normal sound logic is skipped.
	/// </summary>
	private int playerNumber;
	
	private bool hasEnded = false;
	
	public IEnumerator Start () {
		if(isCrashedBike)
			smokeEmmiter = transform.Find("TRIAL/Smoke").GetComponent<ParticleEmitter>();
		else
			smokeEmmiter = transform.Find("Smoke").GetComponent<ParticleEmitter>();

		isInGame = (Application.loadedLevelName.Equals("Game"));
		myAudio = GetComponent<AudioSource>();
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		
		offsetTime = Time.time;
		timerLimit = UnityEngine.Random.Range(0.5f, 2.0f);
		// A parented sound object takes the parent's rigidbody for the speed test. Otherwise it
		// uses its own.
		bikeRB = (transform.parent != null) ? transform.parent.GetComponent<Rigidbody>() : GetComponent<Rigidbody>();
		
		if(isCrashedBike) {
			myAudio.Play();
			isStarted = true;
			isStarting = true;
		}
		else if(isInGame) {
			timesSoundedArray = new Array();
			timesSoundedArray.Add(new QuickMotoSoundData(0,0,0));
						
			timesSounded = null;
			
			latestFrame = 0;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		var trs = transform;
		// Needs this object or an ancestor whose name contains "Moto". Without one, the loop runs
		// past the root.
		while(!trs.name.Contains("Moto")) {
			trs = trs.parent;
		}
		
		playerNumber = (trs.name.Contains("2")) ? 2 : 1;
	}

	
	public void Update () {
		myAudio.volume = GUISettingss.volumeFX;
		
		//Recorder Fix: a crashed bike records nothing (Start makes no list for it)
		if(isInGame && !isCrashedBike && Recorder.Instance.IsRestart) {
			// A restart drops every logged event and starts again from the placeholder.
			timesSoundedArray.Clear();
			timesSoundedArray.Add(new QuickMotoSoundData(0,0,0));
						
			timesSounded = null;
								
			latestFrame = 0;
		}
		
		if(!isCrashedBike && GUISettingss.isOnReplay) {
			if(timesSounded == null) {
				// Built on the first replay frame after recording, or after a restart set it to
				// null.
				timesSounded = (QuickMotoSoundData[])timesSoundedArray.ToBuiltin(typeof(QuickMotoSoundData));
				latestFrame = 0;
			}
			
			if(Recorder.Instance.IsPause) {
				//Do nothing
				return;
			}
			else if(Recorder.Instance.IsStopping) {
				// Stopping rewinds to the placeholder, so the next playback starts from the
				// beginning.
				latestFrame = 0;
				return;
			}
			else if(Recorder.Instance.IsPlayback) {
				PlayFrameData(Time.time - Recorder.Instance.StartTime);
				return;
			}
		}
		else {
			// Logs one closing event when the end is reached, guarded by hasEnded.
			if(GUISettingss.isEndReached && !hasEnded) {
				if(!isCrashedBike) {
					if(GUISettingss.isCameraReady) {
						tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime,0,0);
						timesSoundedArray.Add(tempSoundData);
					}
					
					hasEnded = true;
				}
			}
			
			if(playerNumber > 0) {
			
				//Normal Game
				if((playerNumber == 1 && !Moto2.engineOn) || (playerNumber == 2 && !Moto2.engineOn2))
				{
					myAudio.Stop();
					smokeEmmiter.emit = false;
					playedOnce = false;
					
					if(isInGame && !isCrashedBike) {
						if(GUISettingss.isCameraReady) {
							tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, false);
							timesSoundedArray.Add(tempSoundData);
						}
					}
					return;
				}
				
				if(!playedOnce && !GUISettingss.isOnReplay && !myAudio.isPlaying && !hasEnded) {
					playedOnce = true;
					myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
	
					if(isInGame && !isCrashedBike) {
						if(GUISettingss.isCameraReady) {
							tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, 0,1);
							timesSoundedArray.Add(tempSoundData);
						}
					}
					
					smokeEmmiter.emit = true;
				}
				
				// The first pop check comes 0.5 to 2 seconds after Start, and later ones every 2
				// to 4 seconds. Each check starts the engine if it is silent and, below a speed of
				// 20, adds a pop at 25 to 100% of the effects volume.
				if(isStarted && (((Time.time - offsetTime) % 60) > timerLimit) && !hasEnded) {
					offsetTime = Time.time;
					timerLimit = UnityEngine.Random.Range(2.0f, 4.0f);
					if(!myAudio.isPlaying) {
						myAudio.Play();
						if(isInGame && !isCrashedBike) {
							if(GUISettingss.isCameraReady) {
								tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, 1,0);
								timesSoundedArray.Add(tempSoundData);
							}
						}
					}
					
					if(bikeRB.velocity.magnitude < 20) {
						myAudio.PlayOneShot(sndIdleExplodBike, UnityEngine.Random.Range(GUISettingss.volumeFX*0.25f,GUISettingss.volumeFX));
						if(isInGame && !isCrashedBike) {
							if(GUISettingss.isCameraReady) {
								tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, true);
								timesSoundedArray.Add(tempSoundData);
							}
						}
					}
					else if(isInGame && !isCrashedBike) {
						// At speed the engine just runs on, and so does the replay.
						if(GUISettingss.isCameraReady) {
							tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, 1,0);
							timesSoundedArray.Add(tempSoundData);
						}
					}
				}
			
				// On the first frame after play starts, timer2 is 0. So the engine starts at once
				// unless kickSound has no length or timeScale is 0.
				if(!isCrashedBike && !isStarted && GUISettingss.isPlayStarted) {
					if(!isStarting) {
						StartCoroutine(PlayKickDelayed());
						isStarting = true;
						offsetTime2 = Time.time;
					}
					
					timer2 = Time.time - offsetTime2;
					if(timer2 % 60 <= kickSound.length*Time.timeScale*0.5f) {
						myAudio.Play();
						isStarted = true;
					}
				}
			}
		}
	}
	
	public IEnumerator PlayKickDelayed() {
		// Scaled time, so a lower timeScale delays the kick longer.
		yield return new WaitForSeconds(6);
		myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
	}
	
	public void PlayCrash() {
		AudioSource audio = GetComponent<AudioSource>();
		audio.PlayOneShot(crashedSound, GUISettingss.volumeFX);
	}
	
	public void PlayFade() {
		AudioSource audio = GetComponent<AudioSource>();
		audio.PlayOneShot(fadeSound, GUISettingss.volumeFX);
	}
	
	public void OnCollisionEnter(Collision collision) {
		if(isCrashedBike) {
			if (collision.contacts.Length > 0) {
				ContactPoint contact0 = collision.contacts[0];
				// The relative velocity along the contact normal can be negative. Only more than
				// 15 counts as a crash.
				float forwardSpeed = Vector3.Dot(collision.relativeVelocity, contact0.normal.normalized);
				if(forwardSpeed > 15)
					PlayCrash();
			}
		}
	}
	
	/// <summary>
	/// Advances at most one event per call, so events due in the same frame play over several
	/// frames. In order it checks for a smoke pop, then sPitch for the engine, then sVolume for the
	/// kick, and otherwise stops the sound.
	/// </summary>
	public void PlayFrameData(float timefr) {
		if(!Recorder.Instance.WillPlaySound)
			return;

		if(timesSounded.Length > (latestFrame+1) && (timefr >= timesSounded[latestFrame+1].timefr)) {
			latestFrame++;
			
			if(timesSounded[latestFrame].withSmoke) {
				myAudio.PlayOneShot(sndIdleExplodBike, UnityEngine.Random.Range(GUISettingss.volumeFX*0.25f,GUISettingss.volumeFX));
				smokeEmmiter.emit = true;
			}
			else if(timesSounded[latestFrame].sPitch > 0.5f) {
				if(!myAudio.isPlaying)
					myAudio.Play();
			}
			else if(timesSounded[latestFrame].sVolume > 0.5f)
				myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
			else {
				myAudio.Stop();
				smokeEmmiter.emit = false;
			}
		}
	}
}
