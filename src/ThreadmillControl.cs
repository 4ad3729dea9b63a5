/*
 * Drives a roller that works in one of two modes. With a Rigidbody it is spun by torque on its
 * hinge each physics step. Without one it is turned each frame by its transform and registered
 * with the Recorder. Before play starts, the physical roller is held kinematic and put back at its
 * stored local position and anchor. Hard hits play a knock at a random pitch, and the driven
 * roller logs each knock so PlayFrameData can replay it in time order.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThreadmillControl : MonoBehaviour {

	public Vector3 axisVect = new Vector3(0,0,1);
	public AudioClip mySound;
	private QuickSoundData[] timesSounded;
	private QuickSoundData tempSoundData;
	private int latestFrame;
	private bool isInGame;
	private float tempPitch;
	private ArrayList timesSoundedArray;
    private Rigidbody myRigidbody;
	private Transform myTransform;
	private Transform bigParent;
	private Vector3 myAnchor;
	private Vector3 myPos;
	private HingeJoint myJoint;
	private float torqueForce = 90000f;
	private float rotSpeed = 350.0f;
	private bool isBig;
	private AudioSource myAudio;
	private float theVolume;

	public virtual void Start () {
		myRigidbody = GetComponent<Rigidbody>();
		myTransform = transform;
		isInGame = Application.loadedLevelName.Equals("Game");
		myAudio = myTransform.parent.parent.gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
		
		myAnchor = new Vector3(0.0f,0.0f,0.0f);
		if (myRigidbody)
		{
			myJoint = gameObject.GetComponent(typeof(HingeJoint)) as HingeJoint;
			timesSoundedArray = new ArrayList();
			// Seed entry at time zero; playback only reads from index latestFrame+1, so this entry
			// is never sounded.
			timesSoundedArray.Add(new QuickSoundData(0f, 0, 0));
			timesSounded = null;
			myPos = myTransform.localPosition;
			// Caps the spin rate, which FixedUpdate's large torque would otherwise keep raising.
			myRigidbody.maxAngularVelocity = 6.1f;
		}
		else
		{
			GetComponent<Renderer>().material = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetMaterial();
			if (isInGame) Recorder.Instance.RegisterRecordedObject(transform, this.GetType().ToString(), false, false);
		}

		// The x scale of this great-grandparent decides isBig, which in turn sets the drag given
		// to touching "Rear" bodies.
		bigParent = myTransform.parent.parent.parent;
	}

	public virtual void Update () {
		if (!myRigidbody && GUISettingss.isPlayStarted)
		{
			myTransform.Rotate(axisVect*Time.deltaTime*rotSpeed);
		}
		else if (myRigidbody)
		{
			if (!GUISettingss.isPlayStarted)
			{
				myRigidbody.isKinematic = true;
				if (isInGame)
				{
					myJoint.anchor = myAnchor;
				}
				// isBig changes only when the scale crosses 90; a scale of exactly 90 leaves it as
				// it was.
				if ((bigParent.localScale.x < 90) && isBig)
				{
		   			myJoint.anchor = myAnchor;
					isBig = false;
				}
				else if ((bigParent.localScale.x > 90) && !isBig)
				{
					myJoint.anchor = myAnchor;
					isBig = true;
				}
				myTransform.localPosition = myPos;
			}
			else
			{
				if (myRigidbody.isKinematic) myRigidbody.isKinematic = false;
				if (isInGame && Recorder.Instance.IsRestart)
				{
					// A restart empties the log and re-seeds it, and nulling the array makes the
					// next replay rebuild it.
					timesSoundedArray.Clear();
					timesSoundedArray.Add(new QuickSoundData(0f, 0, 0));
					timesSounded = null;
					latestFrame = 0;
				}
				if (GUISettingss.isOnReplay)
				{
					// The array is built once per replay, so knocks added to the list afterwards
					// are not heard until it is nulled again.
					if (timesSounded == null) timesSounded = timesSoundedArray.ToArray(typeof(QuickSoundData)) as QuickSoundData[];
					if (Recorder.Instance.IsPause) return;
					else if (Recorder.Instance.IsStopping) latestFrame = 0;
					else if (Recorder.Instance.IsPlayback) PlayFrameData(Time.time - Recorder.Instance.StartTime);
				}
			}
		}
	}

	public virtual void FixedUpdate () {
		if (myRigidbody && !myRigidbody.isKinematic && GUISettingss.isPlayStarted)
		{
			// VelocityChange ignores mass, so the roller speeds up to its angular velocity cap
			// almost at once.
			myRigidbody.AddTorque(axisVect*torqueForce, ForceMode.VelocityChange);
		}
	}
	
	public virtual void OnCollisionEnter (Collision other) {
		if (!GUISettingss.isPilotCrashed && other.gameObject.name.Contains("Rear"))
		{
			// A big roller gives zero drag and a small one gives 1; OnCollisionExit sets the drag
			// back to 0.
			other.rigidbody.angularDrag = isBig?0f:1f;
		}
		if (GUISettingss.isOnReplay) return;
		if (other.contacts.Length > 0)
		{
			ContactPoint contact = other.contacts[0];
			float checkVel = Vector3.Dot(other.relativeVelocity, contact.normal.normalized);
			if (checkVel > 10)
			{
				myAudio.pitch = Random.Range(0.7f, 1.4f);
				// Loudness grows with the impact speed past 10; for example, 35 gives 25 × 0.02 =
				// 0.5 times volumeFX.
				theVolume = GUISettingss.volumeFX*((checkVel-10)*0.02f);
				myAudio.PlayOneShot(mySound, theVolume);
				// Only the driven roller keeps its knocks for the replay; the fixed one has no list.
				if (isInGame && myRigidbody)
				{
					tempSoundData = new QuickSoundData(Time.time - Recorder.Instance.StartTime, FloatToByte(myAudio.pitch), FloatToByte(theVolume));
					timesSoundedArray.Add(tempSoundData);
				}
			}
		}
	}

	public virtual void OnCollisionStay (Collision other) {
		if (!GUISettingss.isPilotCrashed && other.gameObject.name.Contains("Rear"))
		{
			other.rigidbody.angularDrag = isBig?0f:1f;
		}
	}

	public virtual void OnCollisionExit (Collision other) {
		if (!GUISettingss.isPilotCrashed && other.gameObject.name.Contains("Rear"))
		{
			other.rigidbody.angularDrag = 0f;
		}
	}

	public virtual void PlayFrameData(float timefr)
	{
		if (!Recorder.Instance.WillPlaySound) return;
		// Advances at most one entry per call, so several knocks inside one frame play over the
		// following frames.
		if (timesSounded.Length > latestFrame+1 && timefr >= timesSounded[latestFrame+1].timefr)
		{
			latestFrame++;
			myAudio.pitch = ByteToFloat(timesSounded[latestFrame].sPitch);
			myAudio.PlayOneShot(mySound, ByteToFloat(timesSounded[latestFrame].sVolume));
		}
	}

	public virtual byte FloatToByte(float thePitch)
	{
		// Values above 2.55, the most a byte of hundredths holds, are stored as 2.55 before scaling.
		// For example, 0.85 becomes 85 and reads back as 0.85, and a pitch of 1.3 is stored as 130.
		tempPitch = thePitch <= 2.55f ? thePitch : 2.55f;
		return (byte)((tempPitch)*100);
	}

	public virtual float ByteToFloat(byte thePitch)
	{
		tempPitch = thePitch;
		// Inverse of FloatToByte; for example, 130 reads back as 1.3.
		return tempPitch*0.01f;
	}

}
