using UnityEngine;
using Xunit;

// Forward is clockwise as the camera sees it (the bike rides towards +x): a negative turn about z.
public class BikeTests
{
	// The Game scene in a game mode, run until the bikes are there and their scripts have started.
	static void Spawn (int mode)
	{
		Play.Fresh();
		GUISettingss.gameMode = mode;
		GUISettingss.multiplayer = mode != 0;
		Play.Start("Game");
		Assert.True(Play.Until(() => GameObject.Find(mode == 0 ? "Moto(Clone)/Rider" : "Moto2/Rider") != null, 120));
		for (int i = 0; i < 10; i++) Engine.Frame();
	}

	// Then until each player's camera has flown in, so that the bikes may be ridden.
	static void Ride (int mode)
	{
		Spawn(mode);
		Assert.True(Play.Until(() => GUISettingss.isCameraReady && (mode == 0 || GUISettingss.isCameraReady2), 900));
	}

	static Rigidbody Part (string path) { return GameObject.Find(path).GetComponent<Rigidbody>(); }

	static void Hold (string axis, float value, int frames)
	{
		Input.SetAxis(axis, value);
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	[Fact]
	public void AccelerationSpinsTheRearWheelForwardAndBrakeStopsIt ()
	{
		Ride(0);
		Rigidbody wheel = Part("Moto(Clone)/TRIAL/RearWheel");
		Hold("Acceleration", 1, 10);
		Assert.True(wheel.angularVelocity.z < -1);
		Hold("Acceleration", 0, 0);
		Hold("Brake", 1, 3);
		Assert.Equal(0f, wheel.angularVelocity.magnitude);
	}

	// The stand-in's joints pass no force on, so the limbs turn and the bike they hold does not.
	[Fact]
	public void BodyLeanTurnsTheRidersLimbsForwardOrBack ()
	{
		Ride(0);
		Rigidbody left = Part("Moto(Clone)/Rider/Hips/Left Hip/Left Knee"), right = Part("Moto(Clone)/Rider/Hips/Right Hip/Right Knee");
		Hold("Body Lean", 1, 10);
		Assert.True(left.angularVelocity.z < 0 && right.angularVelocity.z < 0);
		Hold("Body Lean", -1, 20);
		Assert.True(left.angularVelocity.z > 0 && right.angularVelocity.z > 0);
	}

	[Fact]
	public void AHardHitCrashesTheRiderAndTheSpawnerBringsANewBikeAtTheCheckpoint ()
	{
		Spawn(0);
		GameObject bike = GameObject.Find("Moto(Clone)");
		RiderAnimControl rider = bike.transform.Find("Rider").GetComponent<RiderAnimControl>();
		GameObject barrel = new GameObject("Barrel", typeof(BoxCollider), typeof(Rigidbody));
		barrel.layer = 8;
		barrel.transform.position = bike.transform.Find("Rider/Hips/Spine").position;
		barrel.transform.localScale = Vector3.one * 5;
		barrel.GetComponent<Rigidbody>().mass = 50;
		barrel.GetComponent<Rigidbody>().velocity = new Vector3(-40, 0, 0);
		Assert.True(Play.Until(() => rider.isCrashed && GUISettingss.isPilotCrashed, 5));
		Assert.Null(rider.transform.parent);
		Assert.True(Play.Until(() => bike.GetComponents<ConfigurableJoint>().Length == 0, 5));

		Assert.True(Play.Until(() => GameObject.Find("Moto(Clone)/Rider") != null, 60));
		Transform next = GameObject.Find("Moto(Clone)/Rider").transform.parent;
		Assert.NotEqual(bike, next.gameObject);
		Assert.True((next.position - GUISettingss.checkpoint).magnitude < 1);
		Assert.True(Play.Until(() => !GUISettingss.isPilotCrashed && !rider && !bike, 60));

		// The crashed bike stays where it fell; a finish and the end screen's Restart start the run again without a fault.
		int errors = Debug.errorCount;
		Assert.True(Play.Until(() => GUISettingss.isCameraReady, 300));
		Assert.True(Play.Finish());
		Assert.True(Play.Until(() => Play.Shown("Restart"), 30));
		GUI.Click("Restart");
		Assert.True(Play.Until(() => !GUISettingss.isEndReached, 10));
		for (int i = 0; i < 5; i++) Engine.Frame();
		Assert.Equal(errors, Debug.errorCount);
	}

	// This Linux player sets no pad layout of its own; the desktop one maps pad B to throttle and A to brake.
	[Fact]
	public void APadButtonThroughInputManagerDrivesAsItsKeyDoes ()
	{
		InputManager.SetXBoxPad();
		Ride(0);
		Rigidbody wheel = Part("Moto(Clone)/TRIAL/RearWheel");
		Input.SetHeld("button:joystick button 1 - 1", true);
		Hold("Acceleration", 0, 10);
		Assert.True(wheel.angularVelocity.z < -1);
		Input.SetHeld("button:joystick button 1 - 1", false);
		Input.SetHeld("button:joystick button 0 - 1", true);
		Hold("Brake", 0, 3);
		Assert.Equal(0f, wheel.angularVelocity.magnitude);
	}

	// A trigger reads its own axis; a digital bottom shoulder button reports its press and its release once each.
	[Fact]
	public void PadTriggersReadTheirAxisAndBottomShouldersTheirPressAndRelease ()
	{
		Play.Fresh();
		InputManager.SetXBoxPad();
		Input.SetAxis("3rd axis - 1", 1);
		Assert.Equal(1f, InputManager.GetAxis("LT"));
		InputManager.SetPS3Pad();
		Input.SetHeld("button:joystick button 8 - 1", true);
		Assert.True(InputManager.GetButtonDown("SLB"));
		Engine.Frame();
		Assert.False(InputManager.GetButtonDown("SLB") || InputManager.GetButtonUp("SLB", 1));
		Input.SetHeld("button:joystick button 8 - 1", false);
		Assert.True(InputManager.GetButtonUp("SLB", 1));
	}

	// With two pads reported, the first one pressed (joystick 3) is player 1 and the next (joystick 1) player 2.
	[Fact]
	public void TheFirstTwoPadsPressedBecomePlayerOneAndTwo ()
	{
		Play.Fresh();
		InputManager.SetXBoxPad();
		InputManager.padsQty = 2;
		System.Collections.IEnumerator ids = InputManager.IdentifyIDs();
		try
		{
			Input.SetHeld("button:joystick button 0 - 3", true);
			ids.MoveNext();
			ids.MoveNext();
			Input.SetHeld("button:joystick button 0 - 1", true);
			while (ids.MoveNext()) {}
			Assert.Equal(3, InputManager.ctrlID1);
			Assert.Equal(1, InputManager.ctrlID2);
		}
		finally
		{
			InputManager.padsQty = InputManager.ctrlID1 = InputManager.ctrlID2 = 0;
			InputManager.iDSet = false;
		}
	}

	// The second player's camera draws into the texture that the screen shows on its half.
	[Fact]
	public void InGameMode2EachBikeReadsItsOwnPlayersAxesAndTheSecondViewShows ()
	{
		Ride(2);
		Assert.Contains(GUI.lastPass, c => c.kind == "Texture" && c.text == "SecondView");
		Assert.Equal("SecondView", GameObject.Find("Main Camera2").GetComponent<Camera>().targetTexture.name);
		Rigidbody one = Part("Moto(Clone)/TRIAL/RearWheel"), two = Part("Moto2/TRIAL/RearWheel");
		Hold("Acceleration 2", 1, 10);
		Assert.True(two.angularVelocity.z < -1);
		Assert.Equal(0f, one.angularVelocity.magnitude);
		Hold("Acceleration 2", 0, 0);
		Hold("Acceleration", 1, 10);
		Assert.True(one.angularVelocity.z < -1);

		// Each player's zoom pulls back the view of their own bike, the first view player 1's and the second player 2's.
		Transform first = GameObject.Find("Main Camera").transform, second = GameObject.Find("Main Camera2").transform;
		Hold("Zoom", 1, 170);
		Assert.True(first.position.z < -990 && second.position.z > -700);
		Hold("Zoom", 0, 0);
		Hold("Zoom 2", 1, 170);
		Assert.True(second.position.z < -990 && first.position.z > -700);
	}

	// Each player's rider wears its own player's suit, and a new bike and the copy beside it keep one kart each, the copy's
	// switched off.
	[Fact]
	public void InGameMode1EachRiderWearsItsPlayersStyleAndEachBikeKeepsOneKart ()
	{
		GUISettingss.riderStyle = new int[] { 0, 1 };
		Spawn(1);
		Assert.Equal("Suit0", GameObject.Find("Moto(Clone)/Rider/Chest/Looks").GetComponent<Renderer>().material.name);
		Assert.Equal("Suit1", GameObject.Find("Moto2/Rider/Chest/Looks").GetComponent<Renderer>().material.name);
		Assert.Single(GameObject.Find("Moto2/TRIAL").GetComponents<SimpleKart>());
		Assert.False(GameObject.Find("Moto_Static(Clone)2/TRIAL").GetComponent<SimpleKart>().enabled);
	}
}
