/*
 * Plays the rider's animation clips while it sits on its parent bike, and turns it into a ragdoll
 * once it crashes. A crash starts when isCrashed is set, either by the retire input or the static
 * eject flag here, or from outside. Update then runs a one-time detach: it unparents the rider,
 * captures the bike's ConfigurableJoints and starts DetachFromBike and ResetRagdoll.
 * DetachFromBike frees the hands, may spawn a replacement bike and sinks and later destroys the
 * original. ResetRagdoll tightens the body's joint limits over several frames, and FixedUpdate
 * caps part speeds for as long as the crash lasts.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class RiderAnimControl : MonoBehaviour 
{
	public float animationSpeed;
	/// <summary>
	/// Read by DetachFromBike: when true, the replacement bike plays no crash sound.
	/// </summary>
	public bool wasPilotTouched;
	/// <summary>
	/// Once true, Update runs the crash branch every frame. Nothing in this class sets it back to
	/// false.
	/// </summary>
	public bool isCrashed;
	public Transform leftHand;
	public Transform rightHand;
	/// <summary>
	/// Prefab spawned at the bike's pose to replace it after a crash, but only when the player is
	/// not logged in.
	/// </summary>
	public GameObject staticBike;
	/// <summary>
	/// Prefab spawned as a ghost copy of the bike after a crash, but only in game mode 2.
	/// </summary>
	public GameObject staticGhostBike;

	// 0 = no player, 1 = player1, 2 = player2
	public int playerNumber;

	/// <summary>
	/// Taken from the parent in Start or Setup and kept after the rider is unparented, so the crash
	/// code can still move and destroy the bike.
	/// </summary>
	private GameObject bike;
	/// <summary>
	/// Filled in Update just before DetachFromBike starts, because that coroutine reads these
	/// joints.
	/// </summary>
	private Component[] myJoints;
	/// <summary>
	/// Guards the one-time detach, so the coroutines are started on the first crashed frame only.
	/// </summary>
	private bool isCrashing;
	private Animation anim;
	private bool isInGame;
	private bool isInBadPosition;
	/// <summary>
	/// Set once a replacement bike exists. From then on, Update pushes the original bike down every
	/// frame.
	/// </summary>
	private bool staticCreated;
	private float offsetTime;
	/// <summary>
	/// Makes sure SendDeath is called at most once per rider.
	/// </summary>
	private bool deathSent;
	private SpringJoint spring1;
	private SpringJoint spring2;
	private SpringJoint spring3;

	/// <summary>
	/// Ragdoll joints that ResetRagdoll reconfigures. All ten must be assigned, or that coroutine
	/// fails.
	/// </summary>
	public CharacterJoint head;
	public CharacterJoint torso;
	public CharacterJoint leftArm;
	public CharacterJoint leftElbow;
	public CharacterJoint rightArm;
	public CharacterJoint rightElbow;
	public CharacterJoint leftHip;
	public CharacterJoint rightHip;
	public CharacterJoint leftKnee;
	public CharacterJoint rightKnee;

	/// <summary>
	/// Set together with isCrashed by the retire input. It adds the eject impulse and suppresses
	/// the crash sound.
	/// </summary>
	public bool isSuicide;
	/// <summary>
	/// Chosen before a crash, it widens the head anchors of the arm springs from 0.06 to 0.12
	/// sideways.
	/// </summary>
	public bool helmetOn;
	public string animString;
	private string prevAnim;

	/// <summary>
	/// Static, so every rider shares it. Start clears it, and an Update that takes an eject clears
	/// it as well.
	/// </summary>
	[NonSerialized]
	static public bool eject;

	public IEnumerator  Start ()
	{
		eject = false;
		deathSent = false;

		// Later gates the stopping of bike audio and the Recorder registration.
		isInGame = Application.loadedLevelName.Equals("Game");

		bike = transform.parent.gameObject;
		// This is a global physics setting, not one tied to this rider. The first crash turns both
		// pairs of layers back on.
		Physics.IgnoreLayerCollision(0,13);
		Physics.IgnoreLayerCollision(9,13);

		// Waits one frame before reading the parent's name. Until then playerNumber keeps its
		// serialized value.
		yield return null;

		// Any parent name that contains "2" makes this player 2, and every other name makes it
		// player 1.
		playerNumber = transform.parent.gameObject.name.Contains("2") ? 2 : 1;

		anim = GetComponent<Animation>();
		animString = "Riding";
		
		if (anim)
			anim.wrapMode = WrapMode.Once;
	}

	/// <summary>
	/// Makes this rider player id's rider (1 or 2) at once, as Start does after a frame from the
	/// bike's name: the bike it sits on, its animation, and riding.
	/// </summary>
	public void Setup (int id)
	{
		// Unlike Start, it does not reset eject, deathSent or the layer collision settings.
		playerNumber = id;
		bike = transform.parent.gameObject;
		isInGame = Application.loadedLevelName.Equals("Game");
		anim = GetComponent<Animation>();
		animString = "Riding";
		if (anim)
			anim.wrapMode = WrapMode.Once;
	}

	/// <summary>
	/// Sets the rider up for player id and either holds every part of it where it is (kinematic,
	/// at rest) or leaves the parts to physics.
	/// </summary>
	public void HoldRiderPositions (bool hold, int id)
	{
		Setup(id);
		foreach (Rigidbody part in GetComponentsInChildren<Rigidbody>())
		{
			// Velocities are only cleared when holding. On release the parts keep whatever
			// velocity they have.
			if (hold)
			{
				part.velocity = Vector3.zero;
				part.angularVelocity = Vector3.zero;
			}
			part.isKinematic = hold;
		}
	}

	/// <summary>
	/// Waits one frame, so the rider's StyleControlPilot has put on its starting style, then
	/// gives every part the chosen style.
	/// </summary>
	public IEnumerator ChangeStyleCorrutine (int newStyle)
	{
		yield return null;
		foreach (StyleControlPilot style in GetComponentsInChildren<StyleControlPilot>())
			style.ChangeStyle(newStyle);
	}

	public void ChangeHelmet (int newHelmet)
	{
		foreach (StyleControlHelmet helmet in GetComponentsInChildren<StyleControlHelmet>())
			helmet.ChangeHelmet(newHelmet);
	}

	public void ChangeHelmetStyle (int newStyle)
	{
		foreach (StyleControlHelmet helmet in GetComponentsInChildren<StyleControlHelmet>())
			helmet.ChangeHelmetStyle(newStyle);
	}

	public void Update ()
	{
		// A zero playerNumber skips all of Update, including crash handling.
		if (playerNumber == 0)
			return;

		// During a replay the rider is kept on Riding, and the method returns before any input or
		// crash handling.
		if (GUISettingss.isOnReplay)
		{
	 		if (animString != "Riding")
			{
				animString = "Riding";
 				anim.Play(animString);
	 		}
	 		return;
		}

        // Suicide
        if (playerNumber == 2)
        {
            // Input is ignored while paused, and a set eject flag then stays pending. In
            // multiplayer the flag is taken by player 2, and in single player by player 1.
            if (Input.GetButtonDown("Retire 2") || InputManager.GetButtonDown("X2", 2) || (eject && GUISettingss.multiplayer))
            if (!GUINavegation.paused)
            {
                isCrashed = true;
                isSuicide = true;
                eject = false;
            }
        }
        else
        {
            if (Input.GetButtonDown("Retire") || InputManager.GetButtonDown("X2", 1) || (eject && !GUISettingss.multiplayer))
            if (!GUINavegation.paused)
            {
                isCrashed = true;
                isSuicide = true;
                eject = false;
            }
        }
 		
 		// Reaching the end switches the clip to Happy. The clip is only replayed when the name
 		// changes and the rider has not crashed, which is what prevAnim tracks.
 		if (GUISettingss.isEndReached)
 			animString = "Happy";
        // Keep updating
 		if (anim && !isCrashed && animString != prevAnim)
 			anim.Play(animString);
 		
 		prevAnim = animString;
 		
 		if (isCrashed)
 		{
            if (playerNumber == 1)
                GUISettingss.isPilotCrashed = true;
            else
                GUISettingss.isPilot2Crashed = true;

 			// Only reported when logged in, and once per rider.
 			if (GUIQuabetix.loggedin && !deathSent)
			{
				deathSent = true;
				GUIQuabetix.instance.SendDeath();
			}
 		
			// Keeps the original bike far below the track each frame once its replacement exists.
			if (!GUISettingss.isOnReplay)
			if (staticCreated && bike != null)
			{
				Vector3 bikePosition = bike.transform.position;
				bikePosition.y = -10000;
				bike.transform.position = bikePosition;
			}
			
	 		// Runs on the first crashed frame only. The joints must be captured from the bike
	 		// before DetachFromBike starts, since it reads myJoints straight away.
	 		if (!isCrashing)
	 		{
	 			Physics.IgnoreLayerCollision(0,13,false);
				Physics.IgnoreLayerCollision(9,13,false);
				
				isCrashing = true;
				// Assigning this replaces all of the bike's constraints with a single Z-position
				// freeze.
				transform.parent.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
				
				transform.parent = null;
				
				myJoints = bike.GetComponents(typeof(ConfigurableJoint));
				
				StartCoroutine(DetachFromBike());
				StartCoroutine(ResetRagdoll());
				
				if (anim)
				{
					animString = "Pain";
	   				anim.Play(animString);
	   			}
	   			
	 		}
	 		
	 		// Keeps the rider's height between -1200 and 3000, and stops its root body whenever it
	 		// is clamped.
	 		if (transform.position.y > 3000)
	 		{
	 			Vector3 position = transform.position;
	 			position.y = 3000;
	 			transform.position = position;
	 			GetComponent<Rigidbody>().velocity = Vector3.zero;
	 		}
	 		else if (transform.position.y < -1200)
	 		{
	 			Vector3 position = transform.position;
	 			position.y = -1200;
	 			transform.position = position;
	 			GetComponent<Rigidbody>().velocity = Vector3.zero;
	 		}
			
		}

		if (isCrashed || isCrashing)
		{
			// If the body has sunk below the track, it is lifted to 0.5 above the track height.
			float trackHeight = TrackHeight(transform.position);
			if (trackHeight > transform.position.y)
			{
				Debug.Log("HIGHER");
				Vector3 position = transform.position;
				position.y = trackHeight + 0.5f;
				transform.position = position;
			}
		}
	}

	/// <summary>
	/// Searches linearly for the segment where x_i &lt; x &lt;= x_{i+1} and returns the left
	/// point's y, with no interpolation. For example, with trace (0,5),(10,8): x=4 gives 5, while
	/// x=0 or x=12 gives 0. Fewer than two points also gives 0.
	/// </summary>
	public float TrackHeight(Vector3 myPos)
	{
		for (int i = 0; i < TerrainControl.trace.Count - 1; i ++)
		{
			if (TerrainControl.trace[i].x < myPos.x && myPos.x <= TerrainControl.trace[i + 1].x)
				return TerrainControl.trace[i].y;
		}

		return 0;
	}


	public void FixedUpdate()
	{
		// Keeps the ragdoll parts at or below 100 units per second for as long as the crash lasts.
		if (isCrashed || isCrashing)
 			SetSpeedRecursively(gameObject, 100);
	}

	/// <summary>
	/// Only descendants are capped, not obj itself. The velocity is scaled so its direction is
	/// kept: a speed of 150 becomes velocity × 100/150, so its magnitude is 100.
	/// </summary>
	public void SetSpeedRecursively(GameObject obj, float newSpeed)
	{
		foreach (Transform child in obj.transform)
        {
            Rigidbody cRB = child.GetComponent<Rigidbody>();
            if (cRB)
            {
                float speed = cRB.velocity.magnitude;
                if (speed > newSpeed)
                    cRB.velocity = cRB.velocity * newSpeed / speed;
            }
            SetSpeedRecursively(child.gameObject, newSpeed);
        }
	}

	public IEnumerator DetachFromBike()
	{
		GameObject newBike = null;

		int j;
		for (j = 0; j < myJoints.Length; j ++)
		{
			// Zero break force and torque make the hand joints, those whose connected body name
			// contains "Right" or "Left", break on the next physics step.
			if (myJoints[j] != null)
			if ((myJoints[j] as ConfigurableJoint).connectedBody.name.IndexOf("Right") > -1 ||
			(myJoints[j] as ConfigurableJoint).connectedBody.name.IndexOf("Left") > -1)
			{
				(myJoints[j] as ConfigurableJoint).breakForce = 0.0f;
				(myJoints[j] as ConfigurableJoint).breakTorque = 0.0f;
			}
		}
		
		// Waits one frame so the hand joints can break before the eject impulse is applied.
		yield return null;

		if (isSuicide)
		{
			// The base force is 1250, plus 10 × speed only while the bike moves toward +x. For
			// example, a velocity of (20,0,0) gives 1250 + 200 = 1450, applied along the bike's up
			// minus right.
			float ejectForce = 1250 + (bike.GetComponent<Rigidbody>().velocity.x <= 0 ? 0 : 10 * bike.GetComponent<Rigidbody>().velocity.magnitude);
			torso.GetComponent<Rigidbody>().AddForce((bike.transform.up - bike.transform.right) * ejectForce, ForceMode.Impulse);
		}
		
		GameObject myTempBike;
		
		// When logged in, no replacement is made. newBike stays null, so the sinking and destroy
		// steps below are skipped.
		if (GUIQuabetix.loggedin)
		{
		}
		else
		{
			// Player 2's copy gets a "2" suffix, so the Find path resolves to its own TRIAL child.
			// That child is then given the player's bike style.
			newBike = Instantiate<GameObject>(staticBike, bike.transform.position, bike.transform.rotation);
			if (playerNumber == 2)
				newBike.name += "2";
			myTempBike = GameObject.Find(newBike.name + "/TRIAL");
			if (myTempBike)
				myTempBike.SendMessage("ChangeStyle", GUISettingss.bikeStyle[playerNumber - 1]);	
		}
		
		if (GUISettingss.gameMode == 2)
		{
			// Player 2's ghost goes on layer 9 and player 1's on layer 18, set on the whole
			// hierarchy.
			GameObject newGhostBike = Instantiate<GameObject>(staticGhostBike, bike.transform.position, bike.transform.rotation);
			if (playerNumber == 2)
			{
				newGhostBike.name += "2";
				SetLayerRecursively(newGhostBike, 9); // GhostBike Collision 2
			}
			else
				SetLayerRecursively(newGhostBike, 18); // GhostBike Collision 1

			myTempBike = GameObject.Find(newGhostBike.name + "/TRIAL");
			if (myTempBike)
				myTempBike.SendMessage("ChangeStyle", GUISettingss.bikeStyle[playerNumber - 1]);
		}

		// The else pairs with the player check, so in game exactly one of the two Register calls
		// runs.
		if (isInGame)
			if (playerNumber == 1)
				Recorder.Instance.RegisterBike(
					GUISettingss.bike[0],
					GUISettingss.bikeStyle[0],
					bike.transform.position, 
					bike.transform.rotation,
					GUISettingss.gameMode == 2);
			else
				Recorder.Instance.RegisterBike2(
					GUISettingss.bike[1],
					GUISettingss.bikeStyle[1],
					bike.transform.position, 
					bike.transform.rotation,
					GUISettingss.gameMode == 2);

		
		if (newBike)
		{
			// The replacement's layer depends on game mode and player: 14 or 19 in mode 1, 15 or
			// 20 in mode 2.
			MotoSound mSound = (MotoSound)newBike.GetComponent(typeof(MotoSound));
			
			// Normal Collision
			if (GUISettingss.gameMode == 1)
 				SetLayerRecursively(newBike, playerNumber == 2 ? 19 : 14);
			// Ghost Collision
 			if (GUISettingss.gameMode == 2)
 				SetLayerRecursively(newBike, playerNumber == 2 ? 20 : 15);
 			
 			if (!isSuicide && !wasPilotTouched)
 				mSound.PlayCrash();
	 		// A fade sound plays when the original rear wheel spins faster than 5 rad/s.
	 		if (bike.transform.Find("TRIAL/RearWheel").GetComponent<Rigidbody>().angularVelocity.magnitude > 5)
	 			mSound.PlayFade();
	 		
	 		// The original bike's motion and pose are copied, so the replacement carries on where
	 		// it was.
	 		newBike.GetComponent<Rigidbody>().velocity = bike.GetComponent<Rigidbody>().velocity;
	 		newBike.GetComponent<Rigidbody>().angularVelocity = bike.GetComponent<Rigidbody>().angularVelocity;
	 		newBike.GetComponent<Rigidbody>().position = bike.GetComponent<Rigidbody>().position;
	 		newBike.GetComponent<Rigidbody>().rotation = bike.GetComponent<Rigidbody>().rotation;
	
	 		// Static Bike Down
	 		Vector3 bikePosition = bike.transform.position;
	 		bikePosition.y = -10000;
	 		bike.transform.position = bikePosition;
	 		
	 		staticCreated = true;
			
			// When the end has been reached, the original bike is sunk but never destroyed by this
			// coroutine.
			if (!GUISettingss.isEndReached)
			{
			if (isInGame)
				bike.SendMessage("StopAudio");
	 		// The original bike stays sunk for 45 seconds before it is destroyed.
	 		yield return new WaitForSeconds(45);
	 		
	 		Destroy(bike);
			}
 		}
	}

	/// <summary>
	/// Unlike the other two recursive helpers, this one also changes obj itself.
	/// </summary>
	public void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	// Set the descendant rigidbodies' collision detection to continuous dynamic
	public void SetCDMRecursively(GameObject obj)
	{
		foreach (Transform child in obj.transform)
		{
			Rigidbody childrb = child.GetComponent<Rigidbody>();
            
			if (childrb)
				childrb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			SetCDMRecursively(child.gameObject);
		}
	}

	public IEnumerator ResetRagdoll()
	{
		// The rider moves to layer 11 in game modes below 2. In mode 2 it keeps its current
		// layers.
		if (GUISettingss.gameMode < 2)
 			SetLayerRecursively(gameObject, 11);
 			
 		SetCDMRecursively(gameObject);
 		
 		head.enableProjection = true;
		torso.enableProjection = true;
		leftArm.enableProjection = true;
		leftElbow.enableProjection = true;
		rightArm.enableProjection = true;
		rightElbow.enableProjection = true;
		leftHip.enableProjection = true;
		rightHip.enableProjection = true;
		leftKnee.enableProjection = true;
		rightKnee.enableProjection = true;
		
		head.enablePreprocessing = false;
		torso.enablePreprocessing = false;
		leftArm.enablePreprocessing = false;
		leftElbow.enablePreprocessing = false;
		rightArm.enablePreprocessing = false;
		rightElbow.enablePreprocessing = false;
		leftHip.enablePreprocessing = false;
		rightHip.enablePreprocessing = false;
		leftKnee.enablePreprocessing = false;
		rightKnee.enablePreprocessing = false;

		// Waits five frames after enabling projection before any joint limits change.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		SoftJointLimit limit;
		SoftJointLimitSpring limitSpring;

		// Fix joint limits
		limit = torso.lowTwistLimit; limit.limit = -20; torso.lowTwistLimit = limit;
		limit = torso.highTwistLimit; limit.limit = 20; torso.highTwistLimit = limit;
		limit = torso.swing1Limit; limit.limit = 10; torso.swing1Limit = limit;
		yield return null;
		
		limit = leftArm.lowTwistLimit; limit.limit = -20; leftArm.lowTwistLimit = limit;
		limit = leftArm.highTwistLimit; limit.limit = 20; leftArm.highTwistLimit = limit;
		limit = leftArm.swing1Limit; limit.limit = 10; leftArm.swing1Limit = limit;
		limit = leftArm.swing2Limit; limit.limit = 10; leftArm.swing2Limit = limit;
		yield return null;
		
		limit = rightArm.lowTwistLimit; limit.limit = -20; rightArm.lowTwistLimit = limit;
		limit = rightArm.highTwistLimit; limit.limit = 20; rightArm.highTwistLimit = limit;
		limit = rightArm.swing1Limit; limit.limit = 10; rightArm.swing1Limit = limit;
		limit = rightArm.swing2Limit; limit.limit = 10; rightArm.swing2Limit = limit;
		yield return null;
		
		limit = leftElbow.lowTwistLimit; limit.limit = -40; leftElbow.lowTwistLimit = limit;
		limit = leftElbow.highTwistLimit; limit.limit = 10; leftElbow.highTwistLimit = limit;
		limitSpring = leftElbow.twistLimitSpring; limitSpring.damper = 1000; leftElbow.twistLimitSpring = limitSpring;
		limit = leftElbow.swing1Limit; limit.limit = 0; leftElbow.swing1Limit = limit;
		limitSpring = leftElbow.swingLimitSpring; limitSpring.damper = 1000; leftElbow.swingLimitSpring = limitSpring;
		limit = leftElbow.swing2Limit; limit.limit = 0; leftElbow.swing2Limit = limit;
		yield return null;
		
		limit = rightElbow.lowTwistLimit; limit.limit = -10; rightElbow.lowTwistLimit = limit;
		limit = rightElbow.highTwistLimit; limit.limit = 40; rightElbow.highTwistLimit = limit;
		limitSpring = rightElbow.twistLimitSpring; limitSpring.damper = 1000; rightElbow.twistLimitSpring = limitSpring;
		limit = rightElbow.swing1Limit; limit.limit = 0; rightElbow.swing1Limit = limit;
		limitSpring = rightElbow.swingLimitSpring; limitSpring.damper = 1000; rightElbow.swingLimitSpring = limitSpring;
		limit = rightElbow.swing2Limit; limit.limit = 0; rightElbow.swing2Limit = limit;
		yield return null;
		
		limit = leftHip.lowTwistLimit; limit.limit = -40; leftHip.lowTwistLimit = limit;
		limit = leftHip.highTwistLimit; limit.limit = 40; leftHip.highTwistLimit = limit;
		limit = leftHip.swing1Limit; limit.limit = 30; leftHip.swing1Limit = limit;
		limit = leftHip.swing2Limit; limit.limit = 30; leftHip.swing2Limit = limit;
		yield return null;
		
		limit = rightHip.lowTwistLimit; limit.limit = -40; rightHip.lowTwistLimit = limit;
		limit = rightHip.highTwistLimit; limit.limit = 40; rightHip.highTwistLimit = limit;
		limit = rightHip.swing1Limit; limit.limit = 30; rightHip.swing1Limit = limit;
		limit = rightHip.swing2Limit; limit.limit = 30; rightHip.swing2Limit = limit;
		yield return null;
		
		limit = leftKnee.lowTwistLimit; limit.limit = -70; leftKnee.lowTwistLimit = limit;
		limit = leftKnee.highTwistLimit; limit.limit = 50; leftKnee.highTwistLimit = limit;
		limit = leftKnee.swing1Limit; limit.limit = 0; leftKnee.swing1Limit = limit;
		yield return null;
		
		limit = rightKnee.lowTwistLimit; limit.limit = -70; rightKnee.lowTwistLimit = limit;
		limit = rightKnee.highTwistLimit; limit.limit = 50; rightKnee.highTwistLimit = limit;
		limit = rightKnee.swing1Limit; limit.limit = 0; rightKnee.swing1Limit = limit;
		yield return null;
		
		// Arms Equilibrium
		spring1 = head.gameObject.AddComponent(typeof(SpringJoint)) as SpringJoint;
		spring1.autoConfigureConnectedAnchor = false;
		spring1.connectedBody = leftElbow.GetComponent<Rigidbody>();
		if (helmetOn)
			spring1.anchor = new Vector3(-0.12f, 0, -0.02f);
		else
			spring1.anchor = new Vector3(-0.06f, 0, -0.02f);
		spring1.connectedAnchor = leftHand.localPosition;
        spring1.spring = 1000;
        spring1.damper = 1000;

        spring2 = head.gameObject.AddComponent(typeof(SpringJoint)) as SpringJoint;
		spring2.autoConfigureConnectedAnchor = false;
		spring2.connectedBody = rightElbow.GetComponent<Rigidbody>();
		if (helmetOn)
			spring2.anchor = new Vector3(0.12f, 0, -0.02f);
		else
			spring2.anchor = new Vector3(0.06f, 0, -0.02f);
		spring2.connectedAnchor = rightHand.localPosition;
        spring2.spring = 1000;
        spring2.damper = 1000;
		
		// Hand Positions
		Vector3 handAngles = leftHand.localEulerAngles;
		handAngles.z = 70;
		leftHand.localEulerAngles = handAngles;
		handAngles = rightHand.localEulerAngles;
		handAngles.z = -70;
		rightHand.localEulerAngles = handAngles;
	}
}
