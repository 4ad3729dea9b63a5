/*
 * Drives one player's physics motorbike. FixedUpdate rebuilds motorInput, brake and the static
 * lean value from buttons, axes and mobile touch values, then drives the rear wheel or stops both
 * wheels. Update chooses the engine clip from the same inputs and the rear wheel's spin. In the
 * "Game" scene it logs each clip change to RecordMotoSound and counts airborne full turns, which
 * spawn fireworks. playerNumber, taken from whether the object name contains "2", picks which
 * static flags and camera/crash settings apply. Start must run first, because Update and
 * FixedUpdate use the references it caches.
 */
using UnityEngine;
using System;


[System.Serializable]
public class Moto2 : MonoBehaviour {
	

	public Rigidbody rearWheel;
	public Rigidbody frontWheel;
	public Rigidbody rider;
	public float counterTorque;
	public Transform riderCenterOfMass;
	public Transform centerOfMass;
	/// <summary>
	/// Written to both wheels' maxAngularVelocity in Start, so it caps wheel spin in radians per
	/// second.
	/// </summary>
	public float maxAngularSpeed = 9f;
	public ParticleEmitter smokeEmmiter;
	/// <summary>
	/// Completed airborne turns. It drops back to 0 as soon as either wheel is no longer in the
	/// air, and in Begin.
	/// </summary>
	public int flipCounter;
	/// <summary>
	/// Overwritten in Start from the object's name, so an inspector value does not survive.
	/// </summary>
	public int playerNumber;
	public AudioClip sndStartBike;
	public AudioClip sndRunningBike;
	public AudioClip sndFadeBike;
	public float expFactor;
	//Firework stuff
	public Transform[] fireworks;
	
	private Vector3 forceVect;
	private Vector3 rotAxis;
	/// <summary>
	/// Rebuilt from zero every physics step and clamped to -1..1. Update compares its sign with the
	/// rear wheel's spin to pick a sound.
	/// </summary>
	public float motorInput;
	private float brake;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	
	/// <summary>
	/// Engine sound state: 0 fresh (also after Begin), 1 silent, 2 start clip playing, 3 running
	/// clip, -1 fade clip playing.
	/// </summary>
	private int engineState;
	private float startingTime;
	private float sndStartTime;
	private float timerLimit;
	private float offsetTime;
	private bool isInGame;
	private RecordMotoSound soundRec;
	
	/// <summary>
	/// These statics are shared by every instance. Awake clears the popped and engine flags of both
	/// players, so any bike's Awake also resets the other player's.
	/// </summary>
	static public bool isFrontOnAir = false;
	static public bool isRearOnAir = false;
	static public bool frontPopped = false;
	static public bool rearPopped = false;
	/// <summary>
	/// When false for this bike's player, Update silences the engine and FixedUpdate adds no drive
	/// torque, though braking still works.
	/// </summary>
	static public bool engineOn = true;
	static public Quaternion frontRot;
	static public Quaternion rearRot;
	/// <summary>
	/// Player 1's lean (balance2 is player 2's). It is a sum of ±1 button and stick contributions
	/// plus axis values and is not clamped here, so DPR and SRT together give 2.
	/// </summary>
	static public float balance1;
	
	static public float balance2;
	
	static public bool isFrontOnAir2 = false;
	static public bool isRearOnAir2 = false;
	static public bool frontPopped2 = false;
	static public bool rearPopped2 = false;
	static public bool engineOn2 = true;
	static public Quaternion frontRot2;
	static public Quaternion rearRot2;
	
	private AudioSource myAudio;
	
	//Flip Stuff
	private float myAngle;
	/// <summary>
	/// Euler z from the previous frame. Comparing it with the current value tells the spin
	/// direction.
	/// </summary>
	private float prevAngle;
	/// <summary>
	/// Flip progress from 0 to 2. flipType records which direction the turn started in (1 = rising
	/// z, 2 = falling z), so a turn can't finish in the opposite direction.
	/// </summary>
	private int state = 0;
	private int flipType = 0;
	
	private int i;
	private Transform tempFW;
	private int fireworkIndex = 0;
	/// <summary>
	/// Number of fireworks spawned for each completed turn.
	/// </summary>
	private int fireworksLimit = 10;
	private Vector3 fireworkPos = Vector3.zero;
	private Vector2 newPosition = Vector2.zero;
	private int tempRnd = 0;
	private RiderAnimControl riderAnim;
	/// <summary>
	/// Height on the previous frame. It picks "Crazy" while rising and "Surprise" otherwise.
	/// </summary>
	private float prevY;
	/// <summary>
	/// Set through SetMove. When false, FixedUpdate returns before reading input or applying
	/// torque.
	/// </summary>
	private bool canMove = true;
	
	private bool isMobile;
	
	void Awake(){
		frontPopped = false;
		rearPopped = false;
		engineOn = true;
		
		
		frontPopped2 = false;
		rearPopped2 = false;
		engineOn2 = true;
		
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			isMobile = true;
	}
	
	void Start () {
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		// A world-space copy taken once, so drive torque keeps using the bike's starting axis
		// however the bike turns later.
		rotAxis = -myTransform.forward;


		// localPosition is relative to each marker's parent, so this holds only when each marker
		// is a direct child of the body whose centre of mass it sets.
		rider.centerOfMass = riderCenterOfMass.localPosition;
		myRigidbody.centerOfMass = centerOfMass.localPosition;
		rearWheel.maxAngularVelocity = maxAngularSpeed;
		frontWheel.maxAngularVelocity = maxAngularSpeed;

		myAudio = GetComponent<AudioSource>();
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		
		// Recording, RecordMotoSound logging and flip tracking happen only in the "Game" scene.
		// Elsewhere soundRec stays null.
		isInGame = (Application.loadedLevelName.Equals("Game"));
		if(isInGame) {
			Recorder.Instance.RegisterRecordedObject(myTransform,this.GetType().ToString(), false, true);
			soundRec = (RecordMotoSound)gameObject.AddComponent(typeof(RecordMotoSound));
			// The clips are passed as start, running, fade. That order matches the clip codes 0,
			// 1, 2 used in AddFrameData below.
			soundRec.InitScript(sndStartBike, sndRunningBike, sndFadeBike, GUISettingss.volumeFX);
		}
		
		// The test is for any "2" in the name: "Moto 2" gives 2, "Moto" gives 1, and "Bike12"
		// would also give 2.
		playerNumber = (this.gameObject.name.Contains("2")) ? 2 : 1;
		
		riderAnim = rider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;

		// Applies the interpolation setting to this rigidbody and every rigidbody below it.
		SetInterpolationRecursively(transform, GUISettingss.interpolation);
	}
	
	void Update () {
		// Set every frame so a volume change in the settings applies at once.
		myAudio.volume = GUISettingss.volumeFX;
		//Replay Fix
		if((playerNumber == 1 && !GUISettingss.isCameraReady) || (playerNumber == 2 && !GUISettingss.isCameraReady2) || GUISettingss.isEndReached) {
			if(GUISettingss.isEndReached && myAudio.isPlaying)
				smokeEmmiter.emit = false;
			myAudio.Stop();
			smokeEmmiter.emit = false;
		}
		else if (!GUISettingss.isOnReplay && !rearWheel.isKinematic)
		{
			if((playerNumber == 1 && !engineOn) || (playerNumber == 2 && !engineOn2))
			{
				myAudio.Stop();
				if(isInGame)
					soundRec.AddFrameData(false, 0, 0);
				// Marking the engine silent means that once it is back on, a throttle of opposite
				// sign to the rear wheel's spin starts the start clip again.
				engineState = 1;
			}
			else if(Mathf.Sign(motorInput) == Mathf.Sign(rearWheel.angularVelocity.z) || motorInput == 0 || brake != 0) 
			{
				if(engineState == 1)
				{
					
				}
				else if(engineState > 1)
				{
					
					
					// Faster spin starts the fade later in the clip's life. For example, a spin of
					// 2 gives 0.75 - 0.2 = 0.55 of the clip length, and any spin above 7.5 goes
					// negative and is set to 0.
					sndStartTime = sndFadeBike.length*(0.75f-(Mathf.Abs(rearWheel.angularVelocity.z)*0.1f));
					
					if(sndStartTime < 0)
						sndStartTime = 0;
					if(sndStartTime > sndFadeBike.length)
						sndStartTime = 0;
					
					
					// The fade runs until it is 90% through. Then the branch below moves the
					// engine to silent (1).
					engineState = -1;
					myAudio.clip = sndFadeBike;
					
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.time = sndStartTime;
					myAudio.Play();
					
					if(isInGame)
						soundRec.AddFrameData(true, 2, sndStartTime);
				}
				else if(engineState == 0 || (engineState < 0 && myAudio.time >= (sndFadeBike.length*0.9f)))
				{
					engineState = 1;
					offsetTime = Time.time;
					timerLimit = UnityEngine.Random.Range(2.5f, 6.0f);
					myAudio.Stop();
					if(isInGame)
						soundRec.AddFrameData(false, 0, 0);
				}
			}
			else if(brake == 0)
			{	
				// Starts the start clip from silent, fresh, or mid-fade. The offset grows with
				// spin: a spin of 5 starts 40% in, and the default cap of 9 keeps it at or below
				// 72%.
				if(engineState < 2)
				{
					if(sndStartTime < 0)
						sndStartTime = 0;
					if(sndStartTime > sndStartBike.length)
						sndStartTime = 0;
					
					myAudio.clip = sndStartBike;
					engineState = 2;
					myAudio.volume = GUISettingss.volumeFX;
					startingTime = Time.time;
					sndStartTime = (sndStartBike.length)*Mathf.Abs(rearWheel.angularVelocity.z)*0.08f;
					myAudio.time = sndStartTime;
					myAudio.Play();
					if(isInGame)
						soundRec.AddFrameData(true, 0, sndStartTime);
				}
				else if(engineState == 2 && myAudio.time >= (sndStartBike.length*0.9f))
				{
					myAudio.clip = sndRunningBike;
					engineState = 3;
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
					if(isInGame)
						soundRec.AddFrameData(true, 1, 0);
				}
			}
			// Exhaust smoke shows only below a speed of 20.
			smokeEmmiter.emit = myRigidbody.velocity.magnitude < 20f;
			
			
			//Flip Check
			if(isInGame) {
				// The air flags are only read here. Tracking a turn needs both wheels off the
				// ground.
				if(isFrontOnAir && isRearOnAir) {
					if(myTransform.position.y > prevY)
						riderAnim.animString = "Crazy";
					else
						riderAnim.animString = "Surprise";
					
					// Euler z is tracked through quadrants in the direction of spin. For rising z:
					// 95° sets state 1, 185° sets state 2, and 275° completes a turn. A frame that
					// wraps from 359° to 0° fails the prevAngle test, so it advances nothing.
					if(prevAngle < myTransform.rotation.eulerAngles.z && myRigidbody.angularVelocity.z > 0) {
						if(myTransform.rotation.eulerAngles.z >= 90 && myTransform.rotation.eulerAngles.z < 180 && state == 0)
							{state = 1; flipType = 1;}
						if(myTransform.rotation.eulerAngles.z >= 180 && myTransform.rotation.eulerAngles.z < 270 && state == 1 && flipType == 1)
							state = 2;
						if(myTransform.rotation.eulerAngles.z >= 270 && state == 2 && flipType == 1) {
							state = 0;
							flipCounter++;
							// Each firework uses a random prefab, which must carry
							// FireworkControl. It is placed about five seconds ahead along the
							// current velocity, offset within a circle of radius 100 to 199 in x
							// and y and 150 in z, and gets an integer timeLimit from 1 to 6.
							for(i=0; i<fireworksLimit; i++) {
								fireworkIndex = UnityEngine.Random.Range(0, fireworks.Length);
								tempRnd = UnityEngine.Random.Range(1, 7);
								newPosition = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(100,200);
								fireworkPos = myRigidbody.position + (myRigidbody.velocity*5) + new Vector3(newPosition.x, newPosition.y, 150);
								tempFW = Instantiate(fireworks[fireworkIndex], fireworkPos, Quaternion.identity) as Transform;
								(tempFW.GetComponent(typeof(FireworkControl)) as FireworkControl).timeLimit = tempRnd;
							}
						}
					}
					else if(prevAngle > myTransform.rotation.eulerAngles.z && myRigidbody.angularVelocity.z < 0) {
						// The mirror image for falling z: 265° sets state 1, 175° sets state 2,
						// and 85° or less completes a turn.
						if(myTransform.rotation.eulerAngles.z <= 270 && myTransform.rotation.eulerAngles.z > 180 && state == 0)
							{state = 1; flipType = 2;}
						if(myTransform.rotation.eulerAngles.z <= 180 && myTransform.rotation.eulerAngles.z > 90 && state == 1 && flipType == 2)
							state = 2;
						if(myTransform.rotation.eulerAngles.z <= 90 && state == 2 && flipType == 2) {
							state = 0;
							flipCounter++;
							for(i=0; i<fireworksLimit; i++) {
								fireworkIndex = UnityEngine.Random.Range(0, fireworks.Length);
								tempRnd = UnityEngine.Random.Range(1, 7);
								newPosition = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(100,200);
								fireworkPos = myRigidbody.position + (myRigidbody.velocity*5) + new Vector3(newPosition.x, newPosition.y, 150);
								tempFW = Instantiate(fireworks[fireworkIndex], fireworkPos, Quaternion.identity) as Transform;
								(tempFW.GetComponent(typeof(FireworkControl)) as FireworkControl).timeLimit = tempRnd;
							}
						}
					}
				}
				else {
					// Touching down drops any half-finished turn and the turn count, so neither
					// carries over to the next jump.
					if(riderAnim.animString != "Look Back")
						riderAnim.animString = "Riding";
					state = 0;
					flipCounter = 0;
					flipType = 0;
					fireworkPos = Vector3.zero;
				}
				
				// These are updated only while tracking runs, so the first airborne frame after a
				// pause compares against older values.
				prevY = myTransform.position.y;
				prevAngle = myTransform.rotation.eulerAngles.z;
			}
		}
	}

	/// <summary>
	/// Needs soundRec, which Start creates only in the "Game" scene. Zeroing and freezing the rear
	/// wheel also switches off Update's engine sound logic.
	/// </summary>
	public void StopAudio()
	{
		rearWheel. angularVelocity = Vector3.zero;
		rearWheel.isKinematic = true;
		myAudio.Stop();
		soundRec.AddFrameData(false, 0, 0);
	}
	
	void FixedUpdate(){
		// Keeps the direction of the body's angular velocity but limits its size to 0.8. For
		// example, (0, 0, 2) becomes (0, 0, 0.8).
		if(myRigidbody.angularVelocity.magnitude > 0.8f)
			myRigidbody.angularVelocity = myRigidbody.angularVelocity.normalized * 0.8f;
		
		
		// A crashed rider's bike gets a distant centre of mass and no longer reads input or
		// drives.
		if((playerNumber == 1 && GUISettingss.isPilotCrashed) || (playerNumber == 2 && GUISettingss.isPilot2Crashed))
			myRigidbody.centerOfMass = new Vector3(-10,40,0);
		else {
			// This also fires when GUIQuabetix.loggedin is set and player 2's camera isn't ready,
			// whatever this bike's player. Outside replay the body is frozen until the camera is
			// ready.
			if((playerNumber == 1 && !GUISettingss.isCameraReady) || (playerNumber == 2 && !GUISettingss.isCameraReady2) || (GUIQuabetix.loggedin && !GUISettingss.isCameraReady2))
				if(!GUISettingss.isOnReplay) {
					myRigidbody.isKinematic = true;
					return;
				}
			
			// These cases return without touching isKinematic, so the body keeps whatever state it
			// had.
			if(GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay || !canMove)
				return;
			
			if(myRigidbody.isKinematic)
				myRigidbody.isKinematic = false;
			
			// Pausing zeroes throttle and brake, so the drive below adds zero torque. Lean keeps
			// its last value.
			if(GUINavegation.paused) {
				motorInput = 0;
				brake = 0;
			}
			else {
				brake = 0;
				motorInput = 0;
				// Each bike clears only its own player's lean, so two players' leans both hold.
				if(playerNumber == 1)
					balance1 = 0;
				else
					balance2 = 0;
				
				if(playerNumber == 1) {
					
					// Classic layout: B and SLB brake and A accelerates. Otherwise A brakes, B
					// accelerates and SLB reverses.
					if(GUISettingss.classicControl) {
						if(InputManager.GetButton("B", 1))
							brake = 1;
						if(InputManager.GetButton("A", 1))
							motorInput+=1;
						if(InputManager.GetButton("SLB", 1))
							brake=1;
					}
					else {
						if(InputManager.GetButton("A", 1))
							brake = 1;
						if(InputManager.GetButton("B", 1))
							motorInput+= 1;
						if(InputManager.GetButton("SLB", 1))
							motorInput-=1;
					}			
					// These buttons add up and cancel each other, so RT and LT together give 0.
					if(InputManager.GetButton("X", 1))
						motorInput-=1;
					if(InputManager.GetButton("RT", 1))
						motorInput+=1;
					if(InputManager.GetButton("LT", 1))
						motorInput-=1;
					if(InputManager.GetButton("SRB", 1))
						motorInput+=1;
					
					// A stick deflection past ±0.5 counts as a full ±1 on each axis, on top of the
					// buttons.
					if(InputManager.GetButton("DPL", 1))
						balance1-=1;
					if(InputManager.GetButton("DPR", 1))
						balance1+=1;
					if(InputManager.GetButton("DPU", 1))
						balance1+=1;
					if(InputManager.GetButton("DPD", 1))
						balance1-=1;
					if(InputManager.GetButton("SLT", 1))
						balance1-=1;
					if(InputManager.GetButton("SRT", 1))
						balance1+=1;
					if(InputManager.GetAxis("LX", 1) > 0.5f)
						balance1+=1;
					if(InputManager.GetAxis("LY", 1) > 0.5f)
						balance1+=1;
					if(InputManager.GetAxis("LX", 1) < -0.5f)
						balance1-=1;
					if(InputManager.GetAxis("LY", 1) < -0.5f)
						balance1-=1;

					balance1 = balance1 + Input.GetAxis("Body Lean");
					motorInput = motorInput + Input.GetAxis("Acceleration") ;
					
					
					brake +=Input.GetAxis("Brake");
	
					
					// On mobile, player 1 takes the touch controls only in single player, and
					// player 2 only in multiplayer.
					if(isMobile && !GUISettingss.multiplayer) {
						brake+=GUIGameMobile.brake;
						motorInput+=GUIGameMobile.motorInput;
						balance1+=GUIGameMobile.balance;
					}
					
				}else{
					
					if(GUISettingss.classicControl) {
						if(InputManager.GetButton("B", 2))
							brake = 1;
						if(InputManager.GetButton("A", 2))
							motorInput+=1;
						if(InputManager.GetButton("SLB", 2))
							brake=1;
					}
					else {
						if(InputManager.GetButton("A", 2))
							brake = 1;
						if(InputManager.GetButton("B", 2))
							motorInput+= 1;
						if(InputManager.GetButton("SLB", 2))
							motorInput-=1;
					}
					
					if(InputManager.GetButton("X", 2))
						motorInput-=1;
					if(InputManager.GetButton("RT", 2))
						motorInput+=1;
					if(InputManager.GetButton("LT", 2))
						motorInput-=1;
					if(InputManager.GetButton("SRB", 2))
						motorInput+=1;
					
					if(InputManager.GetButton("DPL", 2))
						balance2-=1;
					if(InputManager.GetButton("DPR", 2))
						balance2+=1;
					if(InputManager.GetButton("DPU", 2))
						balance2+=1;
					if(InputManager.GetButton("DPD", 2))
						balance2-=1;
					if(InputManager.GetButton("SLT", 2))
						balance2-=1;
					if(InputManager.GetButton("SRT", 2))
						balance2+=1;
					if(InputManager.GetAxis("LX", 2) > 0.5f)
						balance2+=1;
					if(InputManager.GetAxis("LY", 2) > 0.5f)
						balance2+=1;
					if(InputManager.GetAxis("LX", 2) < -0.5f)
						balance2-=1;
					if(InputManager.GetAxis("LY", 2) < -0.5f)
						balance2-=1;

					
					balance2 = balance2 + Input.GetAxis("Body Lean 2");
					motorInput = motorInput + Input.GetAxis("Acceleration 2") ;
					
					
					brake +=Input.GetAxis("Brake 2");
					
					if(isMobile && GUISettingss.multiplayer) {
						brake+=GUIGameMobile.brake;
						motorInput+=GUIGameMobile.motorInput;
						balance2+=GUIGameMobile.balance;
					}
				}
				
			}
			// For example, B, RT and an Acceleration axis of 0.6 sum to 2.6, which clamps to 1.
			motorInput = Mathf.Clamp(motorInput, -1, +1);
			brake = Mathf.Clamp(brake, -1, +1);
			// Any non-zero brake, even a negative axis value, replaces drive with braking.
			if(brake==0) {
				if((playerNumber == 1 && engineOn) || (playerNumber == 2 && engineOn2))
					rearWheel.AddTorque(rotAxis.normalized * motorInput * 80000);
			}
			else {
				//Brake
				rearWheel.AddTorque(-rearWheel.angularVelocity, ForceMode.VelocityChange);
				// A VelocityChange torque of minus the current angular velocity cancels each
				// wheel's spin in one step, however strong the brake input is.
				frontWheel.AddTorque(-frontWheel.angularVelocity, ForceMode.VelocityChange);
			}
			
			forceVect = myTransform.right;
			forceVect.z = 0;
		}
	}
	
	void OnJointBreak(float breakForce) {
		if(GUISettingss.isOnReplay)
			return;
		
		// Only the first joint break throws the rider, with an impulse of 2000 along up plus
		// right. Later breaks find isCrashed already set.
		if(!riderAnim.isCrashed) {
			riderAnim.isCrashed = true;
			rider.AddForce((myTransform.up+myTransform.right) * 2000, ForceMode.Impulse);
		}
	}
	
	public void SetMove(bool can) {
		canMove = can;
	}
	
	/// <summary>
	/// Re-arms a bike that was disabled for a respawn (Spawner calls it, then sets playerNumber
	/// and enables it): its player's tyre and engine flags are cleared as in Awake, the rear
	/// wheel is freed (StopAudio locks it), and the engine sound, inputs and flip tracking start
	/// from rest. Whether it may move stays as SetMove left it.
	/// </summary>
	public void Begin() {
		// Tests the name as Start does, so it works before the spawner sets playerNumber.
		if(gameObject.name.Contains("2")) {
			frontPopped2 = false;
			rearPopped2 = false;
			engineOn2 = true;
		}
		else {
			frontPopped = false;
			rearPopped = false;
			engineOn = true;
		}
		rearWheel.isKinematic = false;
		engineState = 0;
		motorInput = 0;
		brake = 0;
		state = 0;
		flipType = 0;
		flipCounter = 0;
	}
	
	/// <summary>
	/// Walks the hierarchy depth first. Objects without a rigidbody are skipped, but their children
	/// are still visited.
	/// </summary>
	public void SetInterpolationRecursively(Transform root, bool interpolate) {
		Rigidbody body = (Rigidbody)root.GetComponent(typeof(Rigidbody));
		if(body)
			if(interpolate)
				body.interpolation = RigidbodyInterpolation.Interpolate;
			else
				body.interpolation = RigidbodyInterpolation.None;
		
		foreach (Transform trans in root) {
			SetInterpolationRecursively(trans, interpolate);
		}
	}
}
