using UnityEngine;
using Xunit;

// The traps of the built-in "04 - Trap_Alley" track, each piece placed from the track file: the rider (the bike moved onto
// a piece) sets them off, and the moving ones run their cycle.
public class ObstacleTests
{
	// The Game scene on the trap track, in a game mode (one player by default), run until the bike is out and the clock runs.
	static void Ride (int mode = 0)
	{
		Play.Fresh();
		GUISettingss.trackName = "04 - Trap_Alley";
		GUISettingss.listIndex = 3;
		GUISettingss.gameMode = mode;
		GUISettingss.multiplayer = mode != 0;
		Play.Start("Game");
		Assert.True(Play.Until(() => GUISettingss.isCameraReady && GUISettingss.isPlayStarted && GameObject.Find("Moto(Clone)/Rider") != null, 300));
	}

	static Transform Bike () { return GameObject.Find("Moto(Clone)").transform; }

	static Transform Piece (string name) { return GameObject.Find(name).transform; }

	// The bike put on a piece, and its wheels (the stand-in holds no body up, so they hang below) on the piece's body.
	static void Onto (string name, float up)
	{
		Bike().position = Piece(name).position + new Vector3(0, up, 0);
		foreach (string wheel in new[] { "Manubrio/FrontWheel", "RearWheel" })
			GameObject.Find("Moto(Clone)/TRIAL/" + wheel).transform.position = Piece(name).position;
	}

	[Fact]
	public void SpikesPopTheTyresTheyTouchAndAMineThatTheRiderHitsBlowsUpAndPushesHim ()
	{
		Ride();
		SphereCollider front = GameObject.Find("Moto(Clone)/TRIAL/Manubrio/FrontWheel").GetComponent<SphereCollider>();
		float radius = front.radius;
		Onto("Spikes-7-3", 5);
		Assert.True(Play.Until(() => Moto2.frontPopped && Moto2.rearPopped, 3));
		Assert.Equal(radius * 0.85f, front.radius, 3);
		Assert.Equal(500f, front.GetComponent<Rigidbody>().angularDrag);

		// The blast throws the rider's hips away from the mine, much harder than a step of gravity would.
		Transform mine = Piece("Mine-6-2").Find("Obstacle");
		RiderAnimControl rider = GameObject.Find("Moto(Clone)/Rider").GetComponent<RiderAnimControl>();
		Rigidbody hips = rider.transform.Find("Hips").GetComponent<Rigidbody>();
		Onto("Mine-6-2", 5);
		Vector3 before = hips.velocity;
		Assert.True(Play.Until(() => !mine.GetComponent<Renderer>().enabled, 3));
		Assert.True(rider.isCrashed);
		Assert.Equal(8, mine.gameObject.layer);
		Vector3 push = hips.velocity - before;
		Assert.True(push.magnitude > 20f && Vector3.Dot(push, hips.position - mine.position) > 0f);
	}

	[Fact]
	public void AHardKnockOnTheExplosiveBarSoundsItAndASoftOneDoesNot ()
	{
		Ride();
		AudioSource bar = Piece("Explosive-5-1").Find("Obstacle").GetComponent<AudioSource>();
		int sounded = bar.oneShots;
		foreach (float speed in new[] { 5f, 40f })
		{
			Rigidbody rock = new GameObject("Rock", typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>();
			rock.transform.position = bar.transform.position + new Vector3(0, 5, 0);
			rock.velocity = new Vector3(0, -speed, 0);
			Play.Until(() => bar.oneShots > sounded, 30);
			Assert.Equal(speed > 10f, bar.oneShots > sounded);
		}
	}

	[Fact]
	public void GasKillsARiderWhoStaysInIt ()
	{
		Ride();
		RiderAnimControl rider = GameObject.Find("Moto(Clone)/Rider").GetComponent<RiderAnimControl>();
		Transform head = rider.head.transform;
		Transform gas = Piece("Gas-8-4");
		Onto("Gas-8-4", 0);
		head.position = gas.position;
		Play.Until(() => false, 10);
		Assert.False(rider.isCrashed);
		Assert.True(Play.Until(() => { head.position = gas.position; return rider.isCrashed && rider.isSuicide; }, 30));
	}

	// A lift goes up when something lands on it from above, and not when something comes at it from below.
	[Fact]
	public void TheLiftGoesUpForWhatLandsOnItAndNotForWhatComesFromBelow ()
	{
		Ride();
		Transform lift = Piece("Lift-11-7").Find("Obstacle/Platform");
		AudioSource sound = lift.GetComponent<AudioSource>();
		foreach (float side in new[] { -1f, 1f })
		{
			int sounded = sound.oneShots;
			Rigidbody rock = new GameObject("Rock", typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>();
			rock.transform.position = lift.position + new Vector3(0, side * 3, 0);
			rock.velocity = lift.GetComponent<Rigidbody>().velocity;
			Play.Until(() => sound.oneShots > sounded, 30);
			Assert.Equal(side > 0, sound.oneShots > sounded);
		}
	}

	// Together, the coil shoots the nearer bike in range: a shot at player two ends in its time even when player one has come
	// nearer since.
	[Fact]
	public void InCoopTheCoilsShotAtPlayerTwoEndsWhenPlayerOneComesNearer ()
	{
		Ride(1);
		Transform coil = Piece("Tesla-14-10").Find("Obstacle/Spark");
		Light end = coil.GetComponent<TeslaCoil>().endLight;
		Transform one = Bike(), two = GameObject.Find("Moto2").transform;
		Vector3 near = coil.position + new Vector3(0, 50, 0);
		Assert.True(Play.Until(() => { two.position = near; one.position = coil.position + new Vector3(300, 0, 0); return !Moto2.engineOn2; }, 120));
		Assert.True(Play.Until(() => { two.position = near; one.position = coil.position + new Vector3(0, 20, 0); return !end.enabled; }, 120));
		Assert.True(Moto2.engineOn);
	}

	[Fact]
	public void TheGuillotineFallsRisesAndKillsTheFlipperSwingsAndTheMillTurnsInItsNamedMode ()
	{
		Ride();
		Transform blade = Piece("Guillotine-9-5").Find("Obstacle/Blade");
		Assert.True(Play.Until(() => blade.localPosition.y < -3f, 100));
		Assert.True(Play.Until(() => blade.localPosition.y > -0.2f, 100));
		RiderAnimControl rider = GameObject.Find("Moto(Clone)/Rider").GetComponent<RiderAnimControl>();
		Assert.True(Play.Until(() => { rider.head.transform.position = blade.position; return rider.isCrashed; }, 5));

		Transform mill = Piece("Mill-13-9*1").Find("Obstacle/Blades");
		Assert.True(mill.GetComponent<Rigidbody>().angularVelocity.z > 0f && !mill.GetComponent<Rigidbody>().useGravity);

		Transform paddle = Piece("Flipper-10-6").Find("Obstacle/Paddle");
		Quaternion rest = paddle.rotation;
		Onto("Flipper-10-6", 20);
		Assert.True(Play.Until(() => paddle.GetComponent<Rigidbody>().angularVelocity.z < 0f && paddle.rotation != rest, 60));
	}
}
