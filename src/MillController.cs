/*
 * Drives a hinged part that stays kinematic at its stored local position and a fixed rotation
 * until GUISettingss reports that play has started. It then swings under gravity in mode 0 or
 * spins at a capped rate in mode 1 or -1. Impacts play the terrain's obstacle sound and, in the
 * Game scene, are logged with their time, pitch and volume. On replay, Update turns the log into
 * an array that PlayFrameData steps through.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

/// <summary>
/// Mill controller.
/// </summary>
[Serializable]
public class MillController : MonoBehaviour
{
    private QuickSoundData tempSoundData;
    private UnityScript.Lang.Array timesSoundedArray;
    private QuickSoundData[] timesSounded;
    private float theVolume;
    private int latestFrame;
    private AudioClip obstacleSound;
    private bool isIngame;
    private float tempPitch;
    private AudioSource myAudio;
    
	private float timer;
	private float offsetTime;
	private int state;
	private Rigidbody myRigidbody;
	private int mode;
	private float rotSpeed;
	public bool isReady;

	private Transform myParent;
	private Transform myTransform;
	private HingeJoint myJoint;

    private Vector3 myPos;
	private bool isBig;

	/// <summary>
	/// Initializes a new object.
	/// </summary>
	public MillController()
	{
		rotSpeed = 10;
	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual void Start()
	{
		myRigidbody = (GetComponent<Rigidbody>());
        myTransform = transform;
        myPos = myTransform.localPosition;
		myParent = myTransform.parent.parent;
		myJoint = (gameObject.GetComponent(typeof(HingeJoint)) as HingeJoint);

		obstacleSound = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetObstacleSound();
		
		timesSoundedArray = new UnityScript.Lang.Array();
		// Index 0 is a placeholder at time 0. PlayFrameData always reads the entry after
		// latestFrame, so the placeholder is never played and the first real impact sits at index
		// 1.
		timesSoundedArray.Add(new QuickSoundData(0, 0, 0));
		timesSounded = null;
		
		isIngame = Application.loadedLevelName.Equals("Game");
		myAudio = GetComponent<AudioSource>();
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public virtual void Update ()
	{
		// Single play, or any play outside the Game scene, needs isPlayStarted; other modes need
		// both players started. In the Game scene with gameMode above 0, isReady keeps its
		// previous value until both have started.
		if ((!isIngame || GUISettingss.gameMode == 0) && GUISettingss.isPlayStarted || GUISettingss.gameMode > 0 && GUISettingss.isPlayStarted && GUISettingss.isPlayStarted2) {
			isReady = true;
		} else if (!isIngame || GUISettingss.gameMode == 0) {
			if (!GUISettingss.isPlayStarted) {
				isReady = false;
			}
		}
        if (!isReady) {
			
            myRigidbody.isKinematic = true;
			if (isIngame)
				myJoint.anchor = Vector3.zero;
			
            // isBig records which side of a parent x scale of 90 the mass was set for, so it
            // changes once per crossing: a mass of 2 becomes 8 above 90 and returns to 2 below.
            if (myParent.localScale.x < 90 && isBig) {
				myJoint.anchor = Vector3.zero;
				myRigidbody.mass = myRigidbody.mass * 0.25f;
				isBig = false;
			} else if (myParent.localScale.x > 90 && !isBig) {
				myJoint.anchor = Vector3.zero;
				myRigidbody.mass = myRigidbody.mass * 4;
				isBig = true;
			}
			myTransform.localPosition = myPos;
			myTransform.localRotation = Quaternion.Euler(0, 90, 0);
		} else {
			if (myRigidbody.isKinematic) {
				myRigidbody.isKinematic = false;
			}
			
			if (isIngame && Recorder.Instance.IsRestart)
            {
                timesSoundedArray.Clear();
                timesSoundedArray.Add(new QuickSoundData(0, 0, 0));
                timesSounded = null;
                latestFrame = 0;
            }
            if (GUISettingss.isOnReplay)
            {
                // Built once per replay; impacts logged later are not in it until a restart clears
                // it.
                if (timesSounded == null)
                    timesSounded = (QuickSoundData[])timesSoundedArray.ToBuiltin(typeof(QuickSoundData));

                if (Recorder.Instance.IsPause)
                    return;

                if (Recorder.Instance.IsStopping)
                    latestFrame = 0;
                else if (Recorder.Instance.IsPlayback)
                    PlayFrameData(Time.time - Recorder.Instance.StartTime);
                return;
            }
		}
	}
    
	/// <summary>
	/// Raises the fixed update event.
	/// </summary>
	public virtual void FixedUpdate ()
	{
		// Mode 0 lets gravity swing the part with a 7 rad/s cap. Modes 1 and -1 turn gravity off
		// and add rotSpeed times mode about z every physics step, while the 0.3 cap holds the spin
		// rate and the sign sets the direction.
		if (mode == 0) {
			if (!myRigidbody.useGravity) {
				myRigidbody.useGravity = true;
				myRigidbody.maxAngularVelocity = 7;
			}
		} else {
			if (myRigidbody.useGravity) {
				myRigidbody.useGravity = false;
				myRigidbody.maxAngularVelocity = 0.3f;
			}
			myRigidbody.AddTorque(Vector3.forward * rotSpeed * mode, ForceMode.VelocityChange);
		}
	}
	
	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name='collision'>
	/// The collision.
	/// </param>
	public virtual void OnCollisionEnter (Collision collision)
	{
		if (GUISettingss.isOnReplay)
			return;
				
		if (collision.contacts.Length > 0) {
			ContactPoint c = collision.contacts[0];
			// Only speed along the contact normal counts. Above 10, volume rises 0.02 per unit: an
			// impact of 30 plays at 0.4 of volumeFX, and one of 60 at full volumeFX.
			float impactVel = Vector3.Dot(collision.relativeVelocity, c.normal.normalized);
			if (impactVel > 10)
            {
                myAudio.pitch = UnityEngine.Random.Range(0.7f, 1.4f);
                theVolume = GUISettingss.volumeFX * ((impactVel - 10) * 0.02F);
                myAudio.PlayOneShot(obstacleSound, theVolume);
                if (isIngame) {
                    tempSoundData = new QuickSoundData(Time.time - Recorder.Instance.StartTime, FloatToByte(myAudio.pitch), FloatToByte(theVolume));
                    timesSoundedArray.Add(tempSoundData);
                }
			}
		}
	}
	
	/// <summary>
	/// Changes the mode.
	/// </summary>
	public virtual void ChangeMode ()
	{
		// Cycles 0, 1, -1, then back to 0.
		mode++;
		if (mode > 1) {
			mode = -1;
		}
	}
	
	/// <summary>
	/// Sets the mode.
	/// </summary>
	/// <param name='newMode'>
	/// New mode.
	/// </param>
	public virtual void SetMode (int newMode)
	{
		mode = newMode;
	}

    public virtual void PlayFrameData(float timefr)
    {
        if (!Recorder.Instance.WillPlaySound)
            return;

        // At most one entry plays per call, so several impacts due at once come out on successive
        // frames.
        if (timesSounded.Length > latestFrame + 1 && timefr >= timesSounded[latestFrame + 1].timefr)
        {
            latestFrame++;
            myAudio.pitch = ByteToFloat(timesSounded[latestFrame].sPitch);
            myAudio.PlayOneShot(obstacleSound, ByteToFloat(timesSounded[latestFrame].sVolume));
        }
    }

    public virtual byte FloatToByte(float thePitch)
    {
        // Values above 2.55, the most a byte of hundredths holds, are clamped before scaling by 100.
        // Pitch 1.4 is stored as 140, and 0.73 becomes 73 and replays as 0.73.
        tempPitch = thePitch <= 2.55f ? thePitch : 2.55f;
        // The cast drops the fraction, so a pitch of 1.237 is stored as 123.
        return (byte)(tempPitch * 100);
    }

    public virtual float ByteToFloat(byte thePitch)
    {
        tempPitch = thePitch;
        return tempPitch * 0.01F;
    }
	
	public virtual void Main ()
	{
	}
}
