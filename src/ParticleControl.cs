/*
 * Drives one wheel's dirt and dust emitters and its audio from the wheel rigidbody's spin, the
 * bike's motor input and the kind of ground it touches. Start tints the particle materials by
 * terrain index and night mode, finds the owning Moto2 by name, and in the "Game" scene registers
 * with the Recorder. The collision callbacks set isOnTrack, isOnSolid and the per-player
 * rear-on-air flags on Moto2, and Update reads those flags each frame to pick emission, clip,
 * volume and pitch. Once Moto2 reports this player's rear tire popped, a flat-wheel clip takes
 * over for good.
 */
using UnityEngine;

[System.Serializable]
public class ParticleControl : MonoBehaviour{

    public ParticleEmitter bikeParticleEmitter;
    public ParticleEmitter dustEmitter;
    public ParticleEmitter smokeEmitter;
    public GameObject frontLight;
    public AudioClip wheelSound;
    public AudioClip flatWheelSound;
    public AudioClip dirtskidSound;
    public AudioClip roadskidSound;
    public int tempContacts;
    float maxParticleSpeed = 20f;
    bool isWoodTrack;
    bool isOnTrack;
    bool isOnSolid;
    ParticleRenderer patRenderer;
    ParticleRenderer dustRenderer;
    ParticleRenderer smokeRenderer;
    Rigidbody myRigidbody;
    bool isInGame;
    Transform myTransform;
    RecordedParticle recorder;
    RecordedParticle recorder2;
    AudioSource myAudio;
    /// <summary>
    /// Latched true when the flat-wheel clip starts; after that Update keeps that clip, skips the
    /// skid branches and only scales its volume with spin.
    /// </summary>
    bool soundChanged;
    /// <summary>
    /// Time the wheel last left track ground; Update silences emitters and audio once both contact
    /// flags are clear and more than a second has passed since this stamp.
    /// </summary>
    float offsetTime;
    Moto2 moto2;

    public virtual void Start(){
        // el emisor comienza desactivado
        bikeParticleEmitter.emit = false;
        dustEmitter.emit = false;
        // Both animators pull particles down with a force of 6, dust particles also grow over
        // their life, and dust size is capped at 2.
        dustEmitter.GetComponent<ParticleRenderer>().maxParticleSize = 2;
        ((ParticleAnimator)bikeParticleEmitter.transform.GetComponent(typeof(ParticleAnimator))).force = new Vector3(0, -6, 0);
        ((ParticleAnimator)dustEmitter.transform.GetComponent(typeof(ParticleAnimator))).force = new Vector3(0, -6, 0);
        ((ParticleAnimator)dustEmitter.transform.GetComponent(typeof(ParticleAnimator))).sizeGrow = 0.5f;
        myTransform = transform;
        myAudio = GetComponent<AudioSource>();
        myAudio.volume = GUISettingss.volumeFX;
        myAudio.clip = wheelSound;
        Transform closest = transform;
        // Climbs until an ancestor's name contains "Moto"; that object's Moto2 supplies the motor
        // input and player number used in every later step.
        while(!closest.name.Contains("Moto"))
            closest = closest.parent;
        moto2 = closest.gameObject.GetComponent(typeof(Moto2)) as Moto2;
        closest = null;
        int terrainIndex = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetTerrainIndex();
        // Terrain index 3 sets isWoodTrack: there, layer-10 contacts count as solid ground rather
        // than track, and in the game scene the emitter's RecordedParticle is told not to play
        // sound.
        isWoodTrack = (terrainIndex.Equals(3));
        patRenderer = bikeParticleEmitter.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
        dustRenderer = dustEmitter.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
        smokeRenderer = smokeEmitter.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
        // Night mode in the "Game" scene turns on the front light and uses darker tints; only
        // terrain indices 0 to 2 get a dust and dirt tint, any other index keeps the material's
        // own colour.
        if (Application.loadedLevelName == "Game" && GUISettingss.nightMode)
        {
            frontLight.SetActiveRecursively(true);
            smokeRenderer.material.SetColor("_TintColor", new Color(0.1f, 0.1f, 0.1f));
            if (terrainIndex == 0) dustRenderer.material.SetColor("_TintColor", new Color(0.231f, 0.129f, 0.051f, 0.188f));
            if (terrainIndex == 1) dustRenderer.material.SetColor("_TintColor", new Color(0.29f, 0.278f, 0.235f, 0.188f));
            if (terrainIndex == 2) dustRenderer.material.SetColor("_TintColor", new Color(0.337f, 0.239f, 0.133f, 0.118f));

            if (terrainIndex == 0) patRenderer.material.SetColor("_TintColor", new Color(0.106f, 0.056f, 0.023f, 0.5f));
            if (terrainIndex == 1) patRenderer.material.SetColor("_TintColor", new Color(0.157f, 0.157f, 0.157f, 0.5f));
            if (terrainIndex == 2) patRenderer.material.SetColor("_TintColor", new Color(0.239f, 0.184f, 0.113f, 0.5f));
        }
        else
        {
            frontLight.SetActiveRecursively(false);
            if (terrainIndex == 0) dustRenderer.material.SetColor("_TintColor", new Color(0.545f, 0.345f, 0.192f, 0.188f));
            if (terrainIndex == 1) dustRenderer.material.SetColor("_TintColor", new Color(0.827f, 0.796f, 0.686f, 0.188f));
            if (terrainIndex == 2) dustRenderer.material.SetColor("_TintColor", new Color(1f, 0.761f, 0.486f, 0.118f));

            if (terrainIndex == 0) patRenderer.material.SetColor("_TintColor", new Color(0.172f, 0.098f, 0.043f, 0.5f));
            if (terrainIndex == 1) patRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
            if (terrainIndex == 2) patRenderer.material.SetColor("_TintColor", new Color(0.627f, 0.478f, 0.286f, 0.5f));
        }

        myRigidbody = GetComponent<Rigidbody>();
        isInGame = Application.loadedLevelName.Equals("Game");
        if (isInGame)
        {
            Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), false, true);
            recorder = bikeParticleEmitter.GetComponent(typeof(RecordedParticle)) as RecordedParticle;
            recorder2 = dustEmitter.GetComponent(typeof(RecordedParticle)) as RecordedParticle;
            recorder.willPlaySound = !isWoodTrack;
        }
    }

    public virtual void Update(){
        
        if (GUISettingss.isOnReplay)
            return;

        if (Application.loadedLevelName == "PRUEBAS")
            return;

        if (isOnTrack && !isWoodTrack)
        {
            // Emission needs spin over 4 and motor input beyond ±0.6, and the dust emitter copies
            // the result.
            bikeParticleEmitter.emit = (myRigidbody.angularVelocity.magnitude > 4) && Mathf.Abs(moto2.motorInput) > 0.6f && !GUISettingss.isEndReached;
            dustEmitter.emit = bikeParticleEmitter.emit;
            // Sideways particle speed is the z spin times 5, clamped to ±20: a spin of 2 gives 10,
            // a spin of -6 gives -20.
            float newX = Mathf.Clamp(myRigidbody.angularVelocity.z * 5, -maxParticleSpeed, maxParticleSpeed);
            Vector3 bikeVelocity = bikeParticleEmitter.localVelocity;
            bikeVelocity.x = newX;
            bikeParticleEmitter.localVelocity = bikeVelocity;
            float newX2 = Mathf.Clamp(myRigidbody.angularVelocity.z * 5, -maxParticleSpeed, maxParticleSpeed);
            Vector3 dustVelocity = dustEmitter.localVelocity;
            dustVelocity.x = newX2;
            dustEmitter.localVelocity = dustVelocity;
            // Minimum and maximum are equal, so dust emission is fixed at 10 plus 5 per unit of z
            // spin, e.g. 30 at a spin of 4.
            dustEmitter.minEmission = 10 + Mathf.Abs(myRigidbody.angularVelocity.z) * 5;
            dustEmitter.maxEmission = 10 + Mathf.Abs(myRigidbody.angularVelocity.z) * 5;
            if (GUISettingss.isEndReached)
            {
                dustEmitter.emit = false;
                bikeParticleEmitter.emit = false;
                myAudio.Stop();
            }

            else if (myRigidbody.angularVelocity.magnitude > 0.5f && !GUISettingss.isEndReached)
            {
                // Before the tire pops the 0.6 factor below replaces this 0.1 one; with volumeFX 1
                // and spin 5 that is 3.0 before the pop and 0.5 after.
                myAudio.volume = myRigidbody.angularVelocity.magnitude * 0.1f * GUISettingss.volumeFX;
                if (!soundChanged)
                {
                    myAudio.volume = myRigidbody.angularVelocity.magnitude * 0.6f * GUISettingss.volumeFX;
                    if (myRigidbody.angularVelocity.magnitude > 4 && Mathf.Abs(moto2.motorInput) > 0.6f) myAudio.clip = dirtskidSound;
                    else myAudio.clip = wheelSound;
                }
                if (!myAudio.isPlaying) myAudio.Play();
            }

            else
            {
                myAudio.Stop();
                myAudio.volume = GUISettingss.volumeFX;
            }
        }

        // On solid ground before the pop, the same spin and input thresholds switch to the road
        // skid clip; when they are not met this branch stops the sound and resets volume and
        // pitch.
        if (isOnSolid && !soundChanged)
            if ((myRigidbody.angularVelocity.magnitude > 4) && Mathf.Abs(moto2.motorInput) > 0.6f  && !GUISettingss.isEndReached)
            {
                if (myAudio.clip != roadskidSound) myAudio.clip = roadskidSound;
                myAudio.volume = myRigidbody.angularVelocity.magnitude * 0.7f * GUISettingss.volumeFX;
                // Pitch is spin divided by 8, so a spin of 8 plays at normal pitch and 12 at 1.5;
                // it is set only while the source is already playing.
                if(myAudio.isPlaying)
                    myAudio.pitch = myRigidbody.angularVelocity.magnitude * 0.125f;
                if (!myAudio.isPlaying) myAudio.Play();
            }

            else
            {
                myAudio.Stop();
                myAudio.volume = GUISettingss.volumeFX;
                myAudio.pitch = 1;
            }

        // Each player has its own popped flag on Moto2; the switch happens once, restarting the
        // source with the flat-wheel clip at base volume and pitch.
        if (!soundChanged)
            if ((moto2.playerNumber == 1 && Moto2.rearPopped) || (moto2.playerNumber == 2 && Moto2.rearPopped2))
            {
                soundChanged = true;
                myAudio.Stop();
                myAudio.pitch = 1;
                myAudio.volume = GUISettingss.volumeFX;
                myAudio.clip = flatWheelSound;
                myAudio.Play();
            }

        // Uses offsetTime from the last exit from track ground, so losing only solid contact can
        // silence at once if that stamp is already more than a second old.
        if (!isOnTrack && !isOnSolid && Time.time - offsetTime > 1)
        {
            bikeParticleEmitter.emit = false;
            dustEmitter.emit = false;
            myAudio.Stop();
            myAudio.pitch = 1;
        }

    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (GUISettingss.isOnReplay || moto2 == null)
            return;
        // isOnTrack is only set here and cleared in OnCollisionExit; isOnSolid is recomputed on
        // every entry, so touching any other layer clears it.
        if (!isWoodTrack && collision.gameObject.layer == 10) isOnTrack = true;
        if ((isWoodTrack && collision.gameObject.layer == 10) || collision.gameObject.layer == 11) isOnSolid = true;
        else isOnSolid = false;
        // Any player number other than 1 is treated as player 2 here and in OnCollisionExit.
        if (moto2.playerNumber == 1) Moto2.isRearOnAir = false;
        else Moto2.isRearOnAir2 = false;
    }

    public virtual void OnCollisionStay(Collision collision)
    {
        if (moto2 == null)
            return;
        if (moto2.playerNumber == 1 && Moto2.isRearOnAir) Moto2.isRearOnAir = false;
        if (moto2.playerNumber == 2 && Moto2.isRearOnAir2) Moto2.isRearOnAir2 = false;
        if ((moto2.playerNumber == 1 && !Moto2.rearPopped) || (moto2.playerNumber == 2 && !Moto2.rearPopped2))
            return;
        // Past the popped check, the first contact's normal becomes Moto2's rear rotation for this
        // player, as the rotation taking world up onto that normal; an empty contact list leaves
        // it unchanged.
        if (collision.contacts.Length == 0) return;
        tempContacts = collision.contacts.Length;
        if (moto2.playerNumber == 1) Moto2.rearRot = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
        else Moto2.rearRot2 = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
    }

    public virtual void OnCollisionExit(Collision collision)
    {
        if (moto2 == null)
            return;
        if (GUISettingss.isOnReplay)
            return;
        if (!isWoodTrack && collision.gameObject.layer == 10)
        {
            isOnTrack = false;
            offsetTime = Time.time;
        }
        if ((isWoodTrack && collision.gameObject.layer == 10) || collision.gameObject.layer == 11) isOnSolid = false;
        // Leaving any collider, of any layer, marks this player's rear wheel as airborne.
        if (moto2.playerNumber == 1) Moto2.isRearOnAir = true;
        else Moto2.isRearOnAir2 = true;
    }

}
