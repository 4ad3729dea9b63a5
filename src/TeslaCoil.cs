/*
 * Draws a lightning arc of particles from the coil to a motorbike and toggles that bike's engine
 * flag in Moto2 with each shot. Each coil runs a timed state machine: state 0 charges for
 * chargeTime, and state 1 fires for shotTime once the bike comes within maxDistance. State 3 waits
 * another shotTime before charging again unless once is set. Update resets the machine before play
 * and at replay stops, then dispatches to PerformSinglePlayer, PerformCoop or PerformDouble by
 * game mode. The static nextMotoState fields are shared by every coil.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TeslaCoil : MonoBehaviour
{
	/// <summary>
	/// The engine value the next shot will apply. It is flipped after each shot, so successive
	/// shots alternate between turning the engine off and back on.
	/// </summary>
	public static bool nextMotoState = false;
	public static bool nextMotoState2 = false;
	
    public int zigs = 100;
    public float speed = 1f;
    public float scale = 1.5f;
    public float chargeTime;
    public float maxDistance;
    public float shotTime;
    public Light endLight;
    public bool once = true;

    public AudioClip zapSound;
    private Transform moto;
    private Transform moto2;
    private AudioSource myAudio;
    private Transform myTransform;
    /// <summary>
    /// The step between particles along the arc; with zigs at 100, each particle sits 0.01 of the
    /// way further than the one before.
    /// </summary>
    private float invZigs;
    private Perlin noise;
    private Particle[] particles;
    private ParticleEmitter myEmiter;
    private float offsetTime;
    private int myID;
    private int state;
	
	private float timex;
	private float timey;
	private float timez;
	
	private bool wasDone;
	private bool wasDone2;
	
	private bool hasStarted;
	private bool hasStarted2;
	
	private bool replayStarted;
	private bool isInGame;
	
	/// <summary>
	/// Runs as a coroutine so the clone check waits one frame. The clone is named Spark2 before its
	/// own Start runs, so it skips cloning and takes myID 2, while the original takes 1.
	/// </summary>
	public virtual IEnumerator Start()
	{
		myTransform = transform;
		myAudio = GetComponent("AudioSource") as AudioSource;
		myEmiter = GetComponent("ParticleEmitter") as ParticleEmitter;
		
		invZigs = 1f/zigs;
		
		myEmiter.emit = false;
		
		isInGame = Application.loadedLevelName == "Game";
		
		//EMIT ALL
		myEmiter.Emit(zigs);
		//GET EMITTER PARTICLES
		particles = myEmiter.particles;
		//INIT PERLIN
		noise = new Perlin();
		
		state = 0; 
       
		offsetTime = Time.time;
        nextMotoState = false;
        nextMotoState2 = false;
		
		yield return null;
		if(GUISettingss.gameMode == 2 && gameObject.name != "Spark2"){
			GameObject go = Instantiate(gameObject, myTransform.position, myTransform.rotation) as GameObject;
			go.name = "Spark2";
			go.transform.parent = myTransform.parent;
			go = null;
		}
		myID = gameObject.name == "Spark2" ? 2 : 1;
	}
	
	
	
	public virtual void Update() 
	{ 
		myAudio.volume = GUISettingss.volumeFX;
		
		// In modes 0 and 2, until the player starts, the coil stays reset in state 0 with the
		// light on, the hum playing and the particles hidden. In mode 2 each coil waits on its own
		// player's start flag.
		if(GUISettingss.gameMode == 0)
		{
			if(!GUISettingss.isPlayStarted)
			{
				state = 0;      
				wasDone = false;
				
				nextMotoState = false;
				nextMotoState2 = false; 
				
				replayStarted = false;
				
				offsetTime = Time.time;
				
				endLight.GetComponent<Light>().enabled = true;
				if(!myAudio.isPlaying) myAudio.Play();
				ZeroParticles();
				return;
			}
		}
		else if(GUISettingss.gameMode == 2)
		{
			if(myID == 1 && !GUISettingss.isPlayStarted){
				
				state = 0;      
				wasDone = false;
				
				nextMotoState = false;

				offsetTime = Time.time;
				
				endLight.GetComponent<Light>().enabled = true;
				if(!myAudio.isPlaying) myAudio.Play();
				ZeroParticles();
				return;
			}
			else if(myID == 2 && !GUISettingss.isPlayStarted2){
				
				state = 0;      
				wasDone = false;
				
				nextMotoState2 = false;
				
				offsetTime = Time.time;
				
				endLight.GetComponent<Light>().enabled = true;
				if(!myAudio.isPlaying) myAudio.Play();
				ZeroParticles();
				return;
			}
		}
		
		if(!GUISettingss.isCameraReady) return;
		
		// Outside the Game level the single-player path runs whatever the mode.
		if(!isInGame) PerformSinglePlayer();
		else{
			if(GUISettingss.gameMode == 0) PerformSinglePlayer();
			else if(GUISettingss.gameMode == 1) PerformCoop();
			else PerformDouble();
		}
		
		// On the first replay frame and whenever replay stops, the machine restarts and the engine
		// is forced on, so the first replayed shot turns it off.
		if(GUISettingss.isOnReplay) if(Recorder.Instance.IsStopping || !replayStarted) {
			replayStarted = true;
			state = 0;   
			wasDone = false;  
			
			nextMotoState = false;
			Moto2.engineOn = true;
			nextMotoState2 = false; 
				
			offsetTime = Time.time;
			
			endLight.GetComponent<Light>().enabled = true;
			if(!myAudio.isPlaying) myAudio.Play();
			ZeroParticles();
		}
	}

	public virtual void PerformSinglePlayer()
	{

		// The state machine does nothing until the bike is found at this path.
		if (moto == null){
			GameObject g = GameObject.Find("Moto(Clone)/COM");
			if (g != null) moto = g.transform;
			g = null;
		}
		else if (state == 0){
			if((Time.time - offsetTime) > chargeTime){
				state = 1;
				offsetTime = Time.time;
			}
		}
		else if (state==1 && !wasDone){
			Vector3 p = Vector3.zero;
			Vector3 vNoise = Vector3.zero;
			
			int i = 0;
			
			// Once hasStarted locks the arc on, it keeps firing even if the bike leaves
			// maxDistance, until shotTime passes.
			if (hasStarted || (Vector3.Distance(myTransform.position, moto.position) <= maxDistance)){ 
				hasStarted = true;
				
				// Applying a new engine value resets offsetTime, so shotTime counts from the
				// moment the zap lands.
				if(nextMotoState != Moto2.engineOn){
					Moto2.engineOn = nextMotoState;
					offsetTime = Time.time;
					myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
				}
				
				
				// Each axis samples the noise at a different time rate, so the three offsets do
				// not move together.
				timex = Time.time * speed * 10.136515f;
				timey = Time.time * speed * 11.21688f;
				timez = Time.time * speed * 12.5564f;
				
				//FOR EVERY VERTEX
				for (i = 0; i < particles.Length; i++) {
					// Points run from the coil toward the bike. The noise offset grows with i, so
					// particle 0 sits on the coil and particle 50 of 100 gets half the scaled
					// noise.
					p = Vector3.Lerp(transform.position, moto.position, invZigs * i);
			
					vNoise = new Vector3(
							   noise.Noise(timex+p.x, timex+p.y, timex+p.z),
							   noise.Noise(timey+p.x, timey+p.y, timey+p.z),
							   noise.Noise(timez+p.x, timez+p.y, timez+p.z));

					p += vNoise * scale * (i * invZigs); // extra funkieness
					particles[i].position = p;
					particles[i].color = Color.white;                       
					particles[i].energy = 1f;                               
				}
				
				myEmiter.particles = particles;
		
				
				// The end light follows the last particle, near the bike.
				if(myEmiter.particleCount > 1 && endLight) endLight.transform.position = particles[particles.Length -1].position;
			
			
				// After shotTime the arc is hidden, the next engine value is flipped and the coil
				// enters state 3. With once set, wasDone blocks any further firing.
				if((Time.time - offsetTime) > shotTime) {
					state = 3;
					offsetTime = Time.time;
					hasStarted = false;
					if(once) wasDone = true;
					ZeroParticles();
					nextMotoState = !nextMotoState;
					endLight.GetComponent<Light>().enabled = false;
					myAudio.Stop();
				}
			}
		}
		else if (state==3 && !once){
			// With once set, the coil stays in state 3 for good. Otherwise it waits another
			// shotTime, turns the light and hum back on and charges again.
			if((Time.time - offsetTime) > shotTime) {
				state = 0;
				offsetTime = Time.time;
				endLight.GetComponent<Light>().enabled = true;
				myAudio.Play();
			}
		}
	}
	
	public virtual void PerformCoop()
	{
		// Both bikes are looked up, one per frame, and nothing fires until each is found.
		if (moto == null){
			GameObject g = GameObject.Find("Moto(Clone)/COM");
			if (g != null) moto = g.transform;
			g = null;
		}
		else if (moto2 == null){
			GameObject g = GameObject.Find("Moto2/COM");
			if (g != null) moto2 = g.transform;
			g = null;
		}
		else if (state == 0){
			if((Time.time - offsetTime) > chargeTime){
				state = 1;
				offsetTime = Time.time;
			}
		}
		else if (state==1 && !wasDone){
			Vector3 p = Vector3.zero;
			Vector3 vNoise = Vector3.zero;
			
			
			int i = 0;
			
			// The arc goes to player one unless it is already locked on player two, and to player
			// two once locked on it or when that bike is closer and within range.
			if (!hasStarted2 && (hasStarted || (Vector3.Distance(myTransform.position, moto.position) <= maxDistance))){ 
				hasStarted = true;
				
				if(nextMotoState != Moto2.engineOn){
					Moto2.engineOn = nextMotoState;
					offsetTime = Time.time;
					myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
				}
				
				
				timex = Time.time * speed * 10.136515f;
				timey = Time.time * speed * 11.21688f;
				timez = Time.time * speed * 12.5564f;
				
				//FOR EVERY VERTEX
				for (i = 0; i < particles.Length; i++) {
					p = Vector3.Lerp(transform.position, moto.position, invZigs * i);
			
					vNoise = new Vector3(
							   noise.Noise(timex+p.x, timex+p.y, timex+p.z),
							   noise.Noise(timey+p.x, timey+p.y, timey+p.z),
							   noise.Noise(timez+p.x, timez+p.y, timez+p.z));

					p += vNoise * scale * (i * invZigs); // extra funkieness
					particles[i].position = p;
					particles[i].color = Color.white;                       
					particles[i].energy = 1f;    
				}
				
				myEmiter.particles = particles;
		
				
				if(myEmiter.particleCount > 1 && endLight) endLight.transform.position = particles[particles.Length -1].position;
			
			
				if((Time.time - offsetTime) > shotTime) {
					state = 3;
					offsetTime = Time.time;
					hasStarted = false;
					if(once) wasDone = true;
					ZeroParticles();
					nextMotoState = !nextMotoState;
					endLight.GetComponent<Light>().enabled = false;
					myAudio.Stop();
				}
			}
			else if(!hasStarted && (hasStarted2 || Vector3.Distance(myTransform.position, moto.position) > Vector3.Distance(myTransform.position, moto2.position)))
			if (hasStarted2 || (Vector3.Distance(myTransform.position, moto2.position) <= maxDistance)){ 
				hasStarted2 = true;
				
				// Player two's arc switches engineOn2 using its own nextMotoState2, so the two
				// engines toggle separately while both arcs share this coil's state and timer.
				if(nextMotoState2 != Moto2.engineOn2){
					Moto2.engineOn2 = nextMotoState2;
					offsetTime = Time.time;
					myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
				}
				
				
				timex = Time.time * speed * 10.136515f;
				timey = Time.time * speed * 11.21688f;
				timez = Time.time * speed * 12.5564f;
				//FOR EVERY VERTEX
				for (i = 0; i < particles.Length; i++) {
					p = Vector3.Lerp(transform.position, moto2.position, invZigs * i);
			
					vNoise = new Vector3(
							   noise.Noise(timex+p.x, timex+p.y, timex+p.z),
							   noise.Noise(timey+p.x, timey+p.y, timey+p.z),
							   noise.Noise(timez+p.x, timez+p.y, timez+p.z));

					p += vNoise * scale * (i * invZigs); // extra funkieness
					particles[i].position = p;
					particles[i].color = Color.white;                       
					particles[i].energy = 1f;    
				}
				
				myEmiter.particles = particles;
		
				
				if(myEmiter.particleCount > 1 && endLight) endLight.transform.position = particles[particles.Length -1].position;
			
			
				if((Time.time - offsetTime) > shotTime) {
					state = 3;
					offsetTime = Time.time;
					hasStarted2 = false;
					if(once) wasDone = true;
					ZeroParticles();
					nextMotoState2 = !nextMotoState2;
					endLight.GetComponent<Light>().enabled = false;
					myAudio.Stop();
				}
			}
		}
		else if (state==3 && !once){
			if((Time.time - offsetTime) > shotTime) {
				state = 0;
				offsetTime = Time.time;
				endLight.GetComponent<Light>().enabled = true;
				myAudio.Play();
			}
		}
	}
	
	public virtual void PerformDouble()
	{ 
		if (moto == null){
			// Each coil binds moto to its own player's bike, so the clone made in Start serves
			// player two.
			GameObject g = GameObject.Find(myID == 1 ? "Moto(Clone)/COM" : "Moto2/COM");
			if (g != null) moto = g.transform;
			g = null;
		}
		else if (state == 0){
			if((Time.time - offsetTime) > chargeTime){
				state = 1;
				offsetTime = Time.time;
			}
		}
		else if (state==1 && !wasDone){
			Vector3 p = Vector3.zero;
			Vector3 vNoise = Vector3.zero;
			
			int i = 0;
			
			// Each coil ID keeps its own lock flag, and the distance test uses that coil's own
			// bike.
			if ((myID == 1 && hasStarted) || (myID == 2 && hasStarted2) || (Vector3.Distance(myTransform.position, moto.position) <= maxDistance)){ 
				if(myID == 1)
				{
					hasStarted = true;
					if(nextMotoState != Moto2.engineOn){ 
						Moto2.engineOn = nextMotoState;
						offsetTime = Time.time;
						myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
					}
				}
				else
				{
					hasStarted2 = true;
					if(nextMotoState2 != Moto2.engineOn2){
						Moto2.engineOn2 = nextMotoState2;
						offsetTime = Time.time;
						myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
					}
				}
				
				timex = Time.time * speed * 10.136515f;
				timey = Time.time * speed * 11.21688f;
				timez = Time.time * speed * 12.5564f;
				
				//FOR EVERY VERTEX
				for (i = 0; i < particles.Length; i++) {
					p = Vector3.Lerp(transform.position, moto.position, invZigs * i);
			
					vNoise = new Vector3(
							   noise.Noise(timex+p.x, timex+p.y, timex+p.z),
							   noise.Noise(timey+p.x, timey+p.y, timey+p.z),
							   noise.Noise(timez+p.x, timez+p.y, timez+p.z));

					p += vNoise * scale * (i * invZigs); // extra funkieness
					particles[i].position = p;
					particles[i].color = Color.white;                       
					particles[i].energy = 1f;    
				}
				
				myEmiter.particles = particles;
		
				
				if(myEmiter.particleCount > 1 && endLight) endLight.transform.position = particles[particles.Length -1].position;
			
			
				// At the end of a shot, only this coil's player lock and next engine value change.
				if((Time.time - offsetTime) > shotTime) {
					state = 3;
					offsetTime = Time.time;
					if(myID == 1) { 
						hasStarted = false; 
						nextMotoState = !nextMotoState;
					}
					else { 
						hasStarted2 = false;
						nextMotoState2 = !nextMotoState2;
					}
					if(once) wasDone = true; 
					ZeroParticles(); 
					endLight.GetComponent<Light>().enabled = false; 
					myAudio.Stop();
				}
			}
		}
		else if (state==3 && !once){
			if((Time.time - offsetTime) > shotTime) {
				state = 0;
				offsetTime = Time.time;
				endLight.GetComponent<Light>().enabled = true;
				myAudio.Play();
			}
		}
	}
	
	
	/// <summary>
	/// Hides the arc by putting every particle at the coil with energy 0, and returns the end light
	/// to the coil's local origin.
	/// </summary>
	public virtual void ZeroParticles()
	{
		if(myEmiter.particleCount > 1 && endLight) endLight.transform.localPosition = Vector3.zero;
		
		for (int i = 0; i < particles.Length; i++) {
			particles[i].position = myTransform.position;
			particles[i].color = Color.white;                       
			particles[i].energy = 0f;                               
		}
		
		myEmiter.particles = particles;
	}
}
