// The Game scene's builder: the objects that the Game scene's scripts look up or are handed.
using System;
using UnityEngine;

public static class GameScene
{
	public static void Build ()
	{
		// The listener and its ambient sound: it rides with the camera of one player; the views of two place it between them.
		GameObject listener = Part("Listener", null, typeof(AudioListener), typeof(AudioSource), typeof(ListenerController));
		Loop(listener, "Ambience");
		GameObject camera = View("Main Camera", "MainCamera", listener);
		if (GUISettingss.gameMode == 0) listener.transform.parent = camera.transform;
		// The second player's view is drawn into a texture that the bar shows on its half of the screen.
		RenderTexture secondView = new RenderTexture(Screen.width, Screen.height, 24);
		secondView.name = "SecondView";
		if (GUISettingss.gameMode != 0)
		{
			GameObject camera2 = View("Main Camera2", null, listener);
			camera2.GetComponent<Camera>().targetTexture = camera2.GetComponent<GameCamera>().rendTexture = secondView;
		}
		// The terrains before the level: it builds the chosen track on them as it starts.
		Terrains();
		GameObject manager = new GameObject("Manager");
		Recorder recorder = manager.AddComponent<Recorder>();
		manager.AddComponent<RideLog>();
		LevelControl level = manager.AddComponent<LevelControl>();
		level.mainCamera = camera;
		level.startingPoint = GameObject.Find("StartPoint").transform;
		level.endPoint = GameObject.Find("EndPoint").transform;
		level.spawners = Spawners(recorder);
		level.staticObjCollector = Part("StaticObjects", null).transform;
		level.staticPosts = Part("StaticPosts", null).transform;
		level.dynamicObjCollector = Part("DynamicObjects", null).transform;
		level.mainLight = Part("Main Light", null, typeof(Light));
		level.secondaryLight = Part("Secondary Light", null, typeof(Light));
		// The built-in tracks, in the list's order.
		level.trialTracks = new TextAsset[GUISettingss.trackList.Length];
		for (int i = 0; i < level.trialTracks.Length; i++)
			level.trialTracks[i] = (TextAsset)Resources.Load("Tracks/" + GUISettingss.trackList[i].Replace(' ', '_'));

		// The screen: the HUD and end screen, the bar, the trial check, the video capture and the pad cursor.
		GameObject gui = Part("GUI", null, typeof(GameGUI), typeof(GUINavegation), typeof(LockControl), typeof(VideoControl), typeof(GUIMouse));
		GameGUI hud = gui.GetComponent<GameGUI>();
		hud.stars = new Texture2D[5];
		hud.emptystar = Texture("EmptyStar");
		hud.halfstar = Texture("HalfStar");
		hud.fullstar = Texture("FullStar");
		hud.guiNav = gui.GetComponent<GUINavegation>();
		hud.guiNav.rendTexture = secondView;
		gui.GetComponent<GUIMouse>().cursor = new Texture2D(32, 32);
		gui.GetComponent<GUIMouse>().cursor3D = Part("Cursor3D", null);
		Part("TrackDownloader", null, typeof(TrackDownloader));

		// The ad billboard: its second material shows the ad.
		GameObject billboard = Part("Billboard", null, typeof(MeshRenderer), typeof(BoxCollider), typeof(AdLoader));
		billboard.GetComponent<Renderer>().materials = Materials("Billboard", 2);
		// The VR rig (it switches itself off unless GUISettingss.vr): the slide camera and what follows it.
		GameObject rig = Part("VR Camera", null, typeof(Camera), typeof(VRCameraSlide));
		rig.GetComponent<VRCameraSlide>().centerCamera = rig.GetComponent<Camera>();
		Part("VR Follower", null, typeof(MeshRenderer), typeof(FollowVRCamera)).GetComponent<FollowVRCamera>().OVRCamera = rig.transform;
		Part("VR Vertical", null, typeof(FollowVRVertical)).GetComponent<FollowVRVertical>().OVRCamera = rig.transform;
	}

	// A player's camera; both tell the one listener where to be.
	static GameObject View (string name, string tag, GameObject listener)
	{
		GameObject go = Part(name, tag, typeof(Camera), typeof(AudioSource), typeof(GameCamera), typeof(Recorderator));
		go.GetComponent<AudioSource>().clip = Clip("CameraSound");
		go.GetComponent<GameCamera>().audioListen = listener;
		return go;
	}

	// The spawners in the level's order (player 1, then player 2 when two play), with the prefabs they and the riders
	// make: the static copy at bikes[0] and the bike for each bike choice after it, the riders by their Resources names,
	// the riderless bike a crash leaves (which the replay shows again too).
	internal static Spawner[] Spawners (Recorder recorder)
	{
		GameObject crashed = CrashedBike();
		recorder.staticBikes = new GameObject[] { crashed, crashed };
		GameObject bike = Bike();
		GameObject rider = Rider(bike.transform.Find("TRIAL"), crashed);
		GameObject copy = StaticBike();
		Resources.Register("Rider", rider);
		Resources.Register("Rider2", rider);
		Resources.Register("Moto_Static", copy);
		// Player 1's bike's copy in an online game, made over the network: its view sends where it is, the opponent's
		// copy is smoothed, and its body takes the bike body's pose.
		GameObject networkBike = Part("Moto_TRS", null, typeof(NetworkView), typeof(ClientSmoother));
		networkBike.GetComponent<NetworkView>().observed = networkBike.transform;
		Child(networkBike, "TRIAL", typeof(Replicator));
		Resources.Register("Moto_TRS", networkBike);
		GameObject[] bikes = { copy, bike, bike };
		Spawner[] spawners = new Spawner[GUISettingss.gameMode != 0 ? 2 : 1];
		for (int i = 0; i < spawners.Length; i++)
		{
			spawners[i] = Part(i == 0 ? "Spawner" : "Spawner2", null, typeof(Spawner)).GetComponent<Spawner>();
			spawners[i].myID = i + 1;
			spawners[i].bikes = spawners[i].ghostBikes = bikes;
			spawners[i].timeBeforeRestart = 0.1f;
			spawners[i].networkBike = networkBike;
		}
		return spawners;
	}

	// The bike ("Moto"): the body, whose box a checkpoint knows it by and whose two joints take hold of the rider's hands,
	// the chassis ("TRIAL") with its wheels and effects, the camera's collider box and the centre-of-mass markers; its bike
	// parts are on layer 9.
	static GameObject Bike ()
	{
		GameObject go = Part("Moto", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Moto2), typeof(AudioSource), typeof(ConfigurableJoint), typeof(ConfigurableJoint));
		foreach (ConfigurableJoint joint in go.GetComponents<ConfigurableJoint>()) joint.breakForce = 20000;
		Transform box = Child(go, "Colliders", typeof(BoxCollider));
		box.gameObject.layer = 9;
		Transform trial = Child(go, "TRIAL", typeof(Rigidbody), typeof(SimpleKart), typeof(MassReferenceFix), typeof(AudioSource), typeof(ParticleControl), typeof(StyleControlBike));
		trial.GetComponent<StyleControlBike>().styles = Materials("Bike", 3);
		Transform rear = Child(trial.gameObject, "RearWheel", typeof(Rigidbody), typeof(SphereCollider), typeof(BackWheel));
		Transform bars = Child(trial.gameObject, "Manubrio");
		Transform front = Child(bars.gameObject, "FrontWheel", typeof(Rigidbody), typeof(SphereCollider), typeof(FrontWheel));
		rear.gameObject.layer = front.gameObject.layer = 9;
		rear.localPosition = new Vector3(-1.5f, 0.5f, 0);
		front.localPosition = new Vector3(1.5f, 0.5f, 0);
		Chassis(trial);
		// The suspension and the flat tyres ("Trase" is the rear one).
		ForkFront fork = Child(bars.gameObject, "ForkFront", typeof(ForkFront)).GetComponent<ForkFront>();
		fork.frontWheel = front;
		fork.visualwheel = Child(bars.gameObject, "VisualWheel");
		fork.flatwheel = Child(bars.gameObject, "Pinchazo Delantero", typeof(MeshRenderer), typeof(FlatTireControl));
		fork.compSound = Clip("Compress");
		fork.decompSound = Clip("Decompress");
		ForkRear swing = Child(trial.gameObject, "ForkRear", typeof(ForkRear)).GetComponent<ForkRear>();
		swing.backWheel = rear;
		swing.compSound = Clip("Compress");
		swing.decompSound = Clip("Decompress");
		Child(trial.gameObject, "Pinchazo Trasero", typeof(MeshRenderer), typeof(FlatTireControl));
		foreach (FlatTireControl tyre in trial.GetComponentsInChildren<FlatTireControl>()) tyre.GetComponent<Renderer>().enabled = false;
		Moto2 moto = go.GetComponent<Moto2>();
		moto.rearWheel = rear.GetComponent<Rigidbody>();
		moto.frontWheel = front.GetComponent<Rigidbody>();
		moto.centerOfMass = Child(go, "COM");
		moto.riderCenterOfMass = Child(go, "RiderCenterOfMass");
		moto.smokeEmmiter = Effects(trial).smokeEmitter;
		moto.sndStartBike = Clip("StartBike");
		moto.sndRunningBike = Clip("RunningBike");
		moto.sndFadeBike = Clip("FadeBike");
		// The engine's source loops: Moto2 starts the running sound once and keeps it while the throttle is held.
		go.GetComponent<AudioSource>().loop = true;
		moto.fireworks = new Transform[] { Prefab(Part("Firework", null, typeof(FireworkControl), typeof(ParticleEmitter), typeof(AudioSource))).transform };
		return Prefab(go);
	}

	// The copy that Spawner puts beside each bike (bikes[0], and Resources "Moto_Static"): a chassis with its dummy rider.
	static GameObject StaticBike ()
	{
		GameObject go = Part("Moto_Static", null, typeof(Rigidbody), typeof(RecordedTransform));
		Transform trial = Child(go, "TRIAL", typeof(Rigidbody), typeof(SimpleKart), typeof(AudioSource), typeof(ParticleControl), typeof(StyleControl));
		trial.GetComponent<AudioSource>().clip = Clip("eng_bike_large");
		trial.GetComponent<ParticleControl>().enabled = false;
		Child(trial.gameObject, "RearWheel", typeof(Rigidbody));
		Chassis(trial);
		Effects(trial);
		Child(go, "ENGINE", typeof(avar), typeof(AudioSource)).GetComponent<AudioSource>().clip = Clip("Engine");
		Transform dummy = Child(go, "ChestGH", typeof(PilotDummyHelper), typeof(PilotSkeleton));
		Child(dummy.gameObject, "Rider", typeof(PilotSkeleton), typeof(PilotDummyHelper));
		return go;
	}

	// The riderless bike a crash leaves behind.
	static GameObject CrashedBike ()
	{
		GameObject go = Part("Moto_Static", null, typeof(Rigidbody), typeof(MotoSound), typeof(AudioSource));
		go.GetComponent<AudioSource>().clip = Clip("IdleBike");
		MotoSound sound = go.GetComponent<MotoSound>();
		sound.isCrashedBike = true;
		sound.sndIdleExplodBike = Clip("IdleExplodBike");
		sound.crashedSound = Clip("Crashed");
		sound.fadeSound = Clip("Fade");
		sound.kickSound = Clip("Kick");
		Transform trial = Child(go, "TRIAL", typeof(StyleControl));
		Child(trial.gameObject, "Smoke", typeof(ParticleEmitter));
		return Prefab(go);
	}

	static void Chassis (Transform trial)
	{
		Transform chassis = Child(trial.gameObject, "Chassis");
		Child(chassis.gameObject, "mass0A");
		Child(Child(chassis.gameObject, "Heroic Labs").gameObject, "HIGH_POLY_ST", typeof(MeshRenderer), typeof(StyleControl));
	}

	// The chassis's wheel dust, debris, exhaust smoke and front light, and their sounds.
	static ParticleControl Effects (Transform trial)
	{
		ParticleControl effects = trial.GetComponent<ParticleControl>();
		trial.GetComponent<AudioSource>().clip = trial.GetComponent<AudioSource>().clip ?? Clip("Wheel");
		effects.smokeEmitter = Child(trial.gameObject, "Smoke", typeof(ParticleEmitter), typeof(ParticleRenderer)).GetComponent<ParticleEmitter>();
		effects.bikeParticleEmitter = Child(trial.gameObject, "Dirt", typeof(ParticleEmitter), typeof(ParticleAnimator), typeof(ParticleRenderer), typeof(RecordedParticle)).GetComponent<ParticleEmitter>();
		effects.dustEmitter = Child(trial.gameObject, "DirtDust", typeof(ParticleEmitter), typeof(ParticleAnimator), typeof(ParticleRenderer), typeof(RecordedParticle)).GetComponent<ParticleEmitter>();
		effects.frontLight = Child(trial.gameObject, "LightBeam", typeof(Light)).gameObject;
		effects.wheelSound = Clip("Wheel");
		effects.flatWheelSound = Clip("FlatWheel");
		effects.dirtskidSound = Clip("DirtSkid");
		effects.roadskidSound = Clip("RoadSkid");
		return effects;
	}

	// The rider ("Rider", "Rider2"): a ragdoll of jointed bones under "Hips", with the scripts that lean, feel hits and
	// sound, and the setup node "Chest" that Spawner uses; all on layer 13 (kept from layers 0 and 9 until a crash).
	static GameObject Rider (Transform trial, GameObject crashed)
	{
		GameObject go = Part("Rider", null, typeof(Rigidbody), typeof(RiderAnimControl), typeof(Animation));
		go.GetComponent<Rigidbody>().useGravity = false;
		PilotControl setup = Child(go, "Chest", typeof(PilotControl), typeof(PilotSkeleton), typeof(PilotDummyHelper)).GetComponent<PilotControl>();
		// Its looks, under the node whose RiderAnimControl the Spawner restyles.
		Looks("Looks").transform.parent = setup.transform;
		GameObject helmetBody = Child(go, "HelmetBody", typeof(Rigidbody), typeof(SphereCollider)).gameObject;
		helmetBody.SetActive(false);
		Rigidbody hips = Bone(go.transform, "Hips", null, typeof(SphereCollider), typeof(PilotCollision));
		Rigidbody spine = Bone(hips.transform, "Spine", hips, typeof(BoxCollider), typeof(PilotCollision));
		Transform chest = Child(spine.gameObject, "Chest");
		Rigidbody neck = Bone(chest, "Neck", spine);
		Rigidbody head = Bone(neck.transform, "Head", neck, typeof(SphereCollider), typeof(PilotCollision), typeof(PilotHead), typeof(RiderSound), typeof(AudioSource));
		Child(head.gameObject, "Helmet", typeof(MeshRenderer), typeof(Helmet)).GetComponent<Helmet>().colliders = helmetBody;
		Child(head.gameObject, "Ponytail", typeof(PonytailFix)).GetComponent<PonytailFix>().toFollow = head.transform;
		RiderSound sound = head.GetComponent<RiderSound>();
		sound.painSounds = new AudioClip[] { Clip("Pain") };
		sound.boneSoundClip = Clip("Bone");
		sound.coughSound = Clip("Cough");

		RiderAnimControl anim = go.GetComponent<RiderAnimControl>();
		anim.staticBike = anim.staticGhostBike = crashed;
		anim.head = head.GetComponent<CharacterJoint>();
		anim.torso = spine.GetComponent<CharacterJoint>();
		Rigidbody[] hands = new Rigidbody[2];
		for (int i = 0; i < 2; i++)
		{
			string side = i == 0 ? "Left" : "Right";
			Rigidbody arm = Bone(chest, side + " Arm", spine, typeof(ShoulderControl));
			Rigidbody elbow = Bone(arm.transform, side + " Elbow", arm, typeof(ElbowControl));
			hands[i] = Bone(elbow.transform, side + " Hand", elbow, typeof(BoxCollider));
			Rigidbody hip = Bone(hips.transform, side + " Hip", hips, typeof(HipControl));
			Rigidbody knee = Bone(hip.transform, side + " Knee", hip, typeof(KneeControl));
			arm.GetComponent<ShoulderControl>().shoulderTorque = 1;
			elbow.GetComponent<ElbowControl>().elbowTorque = 5;
			hip.GetComponent<HipControl>().hipTorque = 100;
			knee.GetComponent<KneeControl>().kneeTorque = 50;
			if (i == 0) { anim.leftArm = Joint(arm); anim.leftElbow = Joint(elbow); anim.leftHip = Joint(hip); anim.leftKnee = Joint(knee); anim.leftHand = hands[i].transform; }
			else { anim.rightArm = Joint(arm); anim.rightElbow = Joint(elbow); anim.rightHip = Joint(hip); anim.rightKnee = Joint(knee); anim.rightHand = hands[i].transform; }
		}
		setup.jointCollArr = new Collider[] { hands[0].GetComponent<Collider>(), hands[1].GetComponent<Collider>() };
		setup.myMoto = trial;
		foreach (PilotCollision part in go.GetComponentsInChildren<PilotCollision>())
		{
			part.root = go;
			part.maxMommentum = 500;
		}
		foreach (Transform part in go.GetComponentsInChildren<Transform>(true)) part.gameObject.layer = 13;
		return go;
	}

	// A rider's looks, with as many choices as the Settings screen offers: the suit's three styles, and the four helmets (the
	// hair shows without one), each in three styles.
	internal static GameObject Looks (string name)
	{
		GameObject go = Part(name, null, typeof(MeshRenderer), typeof(StyleControlPilot), typeof(StyleControlHelmet));
		go.GetComponent<Renderer>().material = new Material();
		StyleControlPilot suit = go.GetComponent<StyleControlPilot>();
		suit.styles1 = Materials("Suit", 3);
		suit.styles2 = Materials("Gloves", 3);
		StyleControlHelmet helmets = go.GetComponent<StyleControlHelmet>();
		helmets.ponytail = Child(go, "Hair", typeof(MeshRenderer)).gameObject;
		helmets.helmets = new GameObject[4];
		for (int i = 0; i < 4; i++) helmets.helmets[i] = Child(go, "Helmet" + (i + 1), typeof(MeshRenderer)).gameObject;
		helmets.styles1 = Materials("HelmetA", 3);
		helmets.styles2 = Materials("HelmetB", 3);
		helmets.styles3 = Materials("HelmetC", 3);
		helmets.styles4 = Materials("HelmetD", 3);
		return go;
	}

	// A bone: a body, jointed to the bone it hangs from (if any).
	static Rigidbody Bone (Transform parent, string name, Rigidbody from, params Type[] types)
	{
		Transform bone = Child(parent.gameObject, name, types);
		Rigidbody body = bone.gameObject.AddComponent<Rigidbody>();
		if (from != null) bone.gameObject.AddComponent<CharacterJoint>().connectedBody = from;
		return body;
	}

	static CharacterJoint Joint (Rigidbody bone) { return bone.GetComponent<CharacterJoint>(); }

	static AudioClip Clip (string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

	// A looping sound: the source's blank clip.
	static void Loop (GameObject go, string name)
	{
		go.GetComponent<AudioSource>().clip = Clip(name);
		go.GetComponent<AudioSource>().loop = true;
	}

	// "Terrains": TerrainControl with its sky, grounds, winds, birds, posts, goals and obstacle palette, and the four terrains under it.
	internal static TerrainControl Terrains ()
	{
		GameObject go = new GameObject("Terrains");
		SkyGroundControl sky = go.AddComponent<SkyGroundControl>();
		sky.skyCone = Part("SkyCone", null, typeof(MeshRenderer));
		sky.skyboxes = Materials("Skybox", 8);
		sky.clouds = Materials("Clouds", 8);
		sky.grounds = Parts("Ground", 4);

		TerrainControl control = go.AddComponent<TerrainControl>();
		control.skyGroundCtrl = sky;
		control.winds = Parts("Wind", 4);
		control.birds = new GameObject[4];
		for (int i = 0; i < 4; i++) control.birds[i] = Prefab(Part("Bird" + i, "Bird", typeof(AudioSource)));
		control.starterPoint = Prefab(Part("StartGoal", "StartEnd"));
		// The finish: its sensor ends the track as the rider comes near it.
		GameObject goal = Part("EndGoal", "StartEnd", typeof(AudioSource), typeof(EndSensor));
		goal.GetComponent<EndSensor>().endSound = Clip("End");
		control.enderPoint = Prefab(goal);
		Child(Part("StartPoint", null), "StartFlag", typeof(MeshRenderer));
		Child(Part("EndPoint", null), "EndFlag", typeof(MeshRenderer));
		GameObject post = Part("LightPost", "Tree");
		Transform farol = Child(post, "Farol", typeof(MeshRenderer));
		Child(farol.gameObject, "Spotlight", typeof(Light));
		Child(post, "Column", typeof(MeshRenderer));
		control.lightPost = Prefab(post).transform;
		control.numOfPosts = 4;
		control.postMaterials = Materials("Post", 4);
		control.obstaclesMaterials = Materials("Obstacle", 4);
		control.obstacleSounds = new AudioClip[4];
		for (int i = 0; i < 4; i++) control.obstacleSounds[i] = AudioClip.Create("ObstacleSound" + i, 44100, 1, 44100, false);
		// The palette holds the pieces the built-in tracks name, by their index: Ramp-0, Block-1, Plank-2, Barrel-3, Checkpoint-4,
		// then the traps: Explosive-5 (a bar), Mine-6 (a gate), Spikes-7, Gas-8, Guillotine-9, Flipper-10, Lift-11, Elevator-12,
		// Mill-13, Tesla-14, Trailer-15, Treadmill-16, Spotlight-17, and the Bridge-18.
		string[] pieces = { "Ramp", "Block", "Plank", "Barrel", "Checkpoint", "Explosive", "Mine", "Spikes", "Gas", "Guillotine", "Flipper",
			"Lift", "Elevator", "Mill", "Tesla", "Trailer", "Treadmill", "Spotlight", "Bridge" };
		control.obstaclesTerrain = new GameObject[pieces.Length];
		control.imagesTerrain = new Texture2D[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			control.obstaclesTerrain[i] = Piece(pieces[i]);
			control.imagesTerrain[i] = new Texture2D(64, 64);
		}

		// A ground box: 25 high, as the terrains lower it by half that, and deep enough to hold the riding plane (z 0).
		GameObject cubeCol = Part("CubeCol", null, typeof(BoxCollider), typeof(AudioSource), typeof(TerrainSound));
		cubeCol.transform.localScale = new Vector3(1f, 25f, 200f);
		cubeCol.GetComponent<TerrainSound>().terrainSound = AudioClip.Create("TerrainSound", 22050, 1, 44100, false);
		Prefab(cubeCol);
		PhysicMaterial ground = new PhysicMaterial();
		control.terrains = new GameObject[] { Mountain(go, cubeCol, ground), Desert(go, cubeCol, ground), Path(go, cubeCol, ground), Wood(go, cubeCol, ground) };
		return control;
	}

	// A track piece of the palette, with the scripts and parts its name calls for.
	static GameObject Piece (string name)
	{
		GameObject go = End(name);
		GameObject body = go.transform.Find("Obstacle").gameObject;
		if (name == "Checkpoint")
		{
			// Its box is the trigger that the rider passes through; it lights up and sounds.
			go.GetComponent<BoxCollider>().isTrigger = true;
			Checkpoint check = go.AddComponent<Checkpoint>();
			check.onMesh = Child(go, "On", typeof(MeshRenderer)).gameObject;
			check.checkSound = Clip("Check");
			go.AddComponent<AudioSource>();
		}
		// An ordinary piece's body sounds when hit hard (its box inside the piece's, which the editor's mouse picks); the
		// plank's body is let go as play starts.
		if (Array.IndexOf(new[] { "Ramp", "Block", "Plank", "Barrel" }, name) >= 0)
		{
			Add(body, typeof(BoxCollider), typeof(AudioSource), typeof(SoundController));
			body.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
		}
		if (name == "Plank") Add(body, typeof(Rigidbody), typeof(PlankControl));
		if (name == "Bridge") Bridge(go);
		Trap(go, body);
		return Prefab(go);
	}

	// A piece (or a bridge's other end), tagged for the level's reset and on layer 8 with its box: the body ("Obstacle"), the
	// selection box, and the post ("Anchor/Column1/Column") that holds a static piece.
	static GameObject End (string name)
	{
		GameObject go = Part(name, "TrackObject", typeof(BoxCollider), typeof(TrackElementControl));
		go.layer = 8;
		// A plank's body falls in play: it has no mesh filter, so the level's merged static mesh leaves its renderer to it.
		Child(go, "Obstacle", name == "Plank" ? new[] { typeof(MeshRenderer) } : new[] { typeof(MeshFilter), typeof(MeshRenderer) });
		Child(go, "CubeSelect", typeof(MeshRenderer));
		Transform column = Child(Child(go, "Anchor").gameObject, "Column1", typeof(MeshFilter), typeof(MeshRenderer));
		Child(column.gameObject, "Column", typeof(MeshFilter), typeof(MeshRenderer));
		return go;
	}

	// A bridge: this end and its other end ("Ex-Bridge_Out", under it until placed), each a connecting piece with its base,
	// the two casters that look for ground along the span and a body that turns to face the other end; the builder hangs
	// jointed planks from point A, on this end's body, to point B, on the other's.
	static void Bridge (GameObject go)
	{
		GameObject other = End("Ex-Bridge_Out");
		other.transform.parent = go.transform;
		// The builder waits for the editor's first placing (or the level's, which builds once).
		BridgeBuilder builder = go.AddComponent<BridgeBuilder>();
		builder.enabled = false;
		Transform[] points = new Transform[2];
		GameObject[] ends = { go, other };
		for (int i = 0; i < 2; i++)
		{
			Child(ends[i], "Base", typeof(MeshRenderer));
			TrackElementControl end = ends[i].GetComponent<TrackElementControl>();
			end.isConnecting = true;
			end.canRotatePiece = false;
			end.circleDistanceMin = 104;
			end.circleDistanceMax = 520;
			end.builder = builder;
			end.casters = new Transform[] { Child(ends[i], "Caster1"), Child(ends[i], "Caster2") };
			Transform hold = Child(ends[i], "Hold", typeof(Rigidbody));
			Still(hold.gameObject);
			// The builder lays the planks along the point's x: the hold's z, which the builder turns along the span.
			points[i] = Child(hold.gameObject, "Point");
			points[i].localRotation = Quaternion.Euler(0, -90, 0);
		}
		builder.pointA = points[0];
		builder.pointB = points[1];
		builder.anchorA = Child(go, "AnchorA");
		builder.anchorB = Child(other, "AnchorB");
		builder.refPlank = Prefab(Part("BridgePlank", null, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer)));
		// Their joints hold the planks.
		Still(builder.refPlank);
	}

	// A trap's moving parts and scripts, on the body ("Obstacle") or on a part under it, where each script looks for its
	// piece's scale (two levels up). The stand-in solves no joints: the parts that a joint would hold get no gravity and some drag.
	static void Trap (GameObject piece, GameObject body)
	{
		switch (piece.name)
		{
		case "Explosive":
		case "Mine":
			// A bar blows up as both wheels touch it, a gate as anything but layer 10 does; the blast pushes what is near. Their
			// names keep their bodies out of the level's merged static mesh.
			Add(body, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(Detonator), typeof(DetonatorForce));
			Still(body);
			if (piece.name == "Explosive")
			{
				BarDetonator bar = body.AddComponent<BarDetonator>();
				bar.sndExplosion = Clip("Explosion");
				bar.obstacleSound = Clip("BarHit");
				bar.otherRenderers = new Renderer[0];
				Transform parts = Child(body, "Collider");
				for (int i = 1; i <= 2; i++) Child(parts.gameObject, "Part" + i, typeof(BoxCollider));
			}
			else
			{
				ElementDetonator element = body.AddComponent<ElementDetonator>();
				element.sndExplosion = Clip("Explosion");
				element.otherRenderers = new Renderer[0];
			}
			break;
		case "Spikes":
			Add(body, typeof(BoxCollider), typeof(AudioSource));
			body.GetComponent<BoxCollider>().isTrigger = true;
			body.AddComponent<SpikesControl>().popSound = Clip("Pop");
			break;
		case "Gas":
			// On the pieces' layer: the rider's layer (13) meets no layer 0 body.
			body.layer = 8;
			Add(body, typeof(BoxCollider), typeof(AudioSource));
			body.GetComponent<BoxCollider>().isTrigger = true;
			body.AddComponent<GasControl>().gasEmiters = new ParticleEmitter[] { Child(body, "Gas", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>() };
			break;
		case "Guillotine":
			// The blade hangs 4 sizes up and falls 3.1 of them.
			Guillotine blade = Moving(body, "Blade", typeof(ConfigurableJoint)).AddComponent<Guillotine>();
			blade.transform.localScale = new Vector3(1, 0.5f, 0.2f);
			// Layer 12 kills the rider it touches.
			blade.gameObject.layer = 12;
			blade.fallForce = 2000;
			blade.upForce = 500;
			blade.waitTime = 0.5f;
			blade.risingSound = Clip("Rising");
			break;
		case "Flipper":
			Flipper flipper = Moving(body, "Paddle", typeof(HingeJoint)).AddComponent<Flipper>();
			flipper.transform.localScale = new Vector3(1, 0.2f, 0.2f);
			flipper.GetComponent<AudioSource>().clip = Clip("Flip");
			flipper.pushTorque = 50;
			flipper.delayTime = 0.2f;
			flipper.waitTime = 0.5f;
			break;
		case "Lift":
			Lift lift = Moving(body, "Platform", typeof(ConfigurableJoint)).AddComponent<Lift>();
			lift.transform.localScale = new Vector3(1, 0.2f, 1);
			lift.pushForce = 500;
			lift.delayTime = 0.2f;
			lift.waitTime = 1;
			lift.upListSound = Clip("LiftUp");
			lift.downLiftSound = Clip("LiftDown");
			break;
		case "Elevator":
			Elevator elevator = Moving(body, "Platform", typeof(ConfigurableJoint)).AddComponent<Elevator>();
			elevator.transform.localScale = new Vector3(1, 0.2f, 1);
			elevator.force = 0.5f;
			Loop(elevator.gameObject, "Elevator");
			elevator.waitTime = 1;
			break;
		case "Mill":
			// Its mode (swinging, or turning either way) comes from the piece's name after "*".
			GameObject mill = Moving(body, "Blades", typeof(HingeJoint), typeof(MillController));
			mill.transform.localScale = new Vector3(0.2f, 2, 0.2f);
			Loop(Child(mill, "Hinge", typeof(AudioSource), typeof(HingeSound)).gameObject, "Hinge");
			break;
		case "Tesla":
			// The coil charges, then zaps the bike near it: the arc turns its engine off (then on).
			GameObject spark = Child(body, "Spark", typeof(AudioSource), typeof(ParticleEmitter), typeof(TeslaCoil)).gameObject;
			TeslaCoil coil = spark.GetComponent<TeslaCoil>();
			coil.endLight = Child(body, "EndLight", typeof(Light)).GetComponent<Light>();
			coil.zigs = 20;
			coil.chargeTime = 1;
			coil.maxDistance = 200;
			coil.shotTime = 1;
			coil.zapSound = Clip("Zap");
			break;
		case "Trailer":
			Add(body, typeof(Rigidbody));
			Still(body);
			GameObject wheel = Moving(body, "Wheel", typeof(HingeJoint), typeof(TrailerControl));
			wheel.GetComponent<AudioSource>().clip = Clip("Trailer");
			break;
		case "Treadmill":
			// The belt's texture runs; its rollers turn, the driven one by torque, and sound.
			body.AddComponent<AudioSource>();
			GameObject belt = Child(body, "Belt", typeof(MeshRenderer), typeof(TreadmillTexture)).gameObject;
			belt.GetComponent<Renderer>().material = new Material();
			belt.GetComponent<TreadmillTexture>().movSpeed = 1;
			Child(belt, "Rodillo 1", typeof(MeshRenderer), typeof(ThreadmillControl));
			GameObject roller = Moving(belt, "Rodillo 2", typeof(HingeJoint), typeof(ThreadmillControl), typeof(RollerSound));
			AudioClip hit = Clip("RollerHit");
			foreach (ThreadmillControl knocked in belt.GetComponentsInChildren<ThreadmillControl>()) knocked.mySound = hit;
			roller.transform.localScale = new Vector3(0.2f, 0.2f, 1);
			Loop(roller, "Roller");
			break;
		case "Spotlight":
			// A turning lamp: its beam shows at night, its strobe flickers.
			GameObject lamp = Child(body, "Lamp", typeof(Rotate)).gameObject;
			lamp.GetComponent<Rotate>().rotationspeed = new Vector3(0, 90, 0);
			Child(lamp, "Beam", typeof(Light), typeof(SimpleSpotlight));
			Child(lamp, "Strobe", typeof(Light), typeof(StrobeLight));
			break;
		}
		// The moving parts hang clear of the ground and of the piece's box (set once they are in: a new child keeps its world pose).
		if (piece.name == "Guillotine") body.transform.localPosition = new Vector3(0, 4, 0);
		if (piece.name == "Flipper" || piece.name == "Lift" || piece.name == "Elevator") body.transform.localPosition = new Vector3(0, 0.7f, 0);
	}

	// A moving part: a body with its box, its sound and its joint, that a joint would hold.
	static GameObject Moving (GameObject parent, string name, params Type[] types)
	{
		GameObject go = Child(parent, name, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(MeshRenderer)).gameObject;
		Add(go, types);
		Still(go);
		go.GetComponent<Rigidbody>().drag = 5;
		return go;
	}

	static void Add (GameObject go, params Type[] types) { foreach (Type t in types) go.AddComponent(t); }

	// A body that stays put (kinematic, no gravity) until its script lets it go.
	static void Still (GameObject go)
	{
		go.GetComponent<Rigidbody>().isKinematic = true;
		go.GetComponent<Rigidbody>().useGravity = false;
	}

	// The terrains' sizes suit the tracks' lines of about a hundred points 40 apart, smoothed to twice as many: the chain's
	// pond basin (row 250) falls mid-line and its grass (from column 7) just past its track columns (5 to 7); the wood
	// track's pillars (380 before the line) stand on its points; the dunes and the path are wide enough for their
	// decoration steps across (a step of 0 never ends).
	static GameObject Mountain (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "MountainChain").gameObject;
		MountainChain t = go.AddComponent<MountainChain>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = BlendMaterial("MountainChain");
		t.insideMaterial = new Material();
		t.baseSideOffset = 3;
		t.sideOffset = 75;
		t.lineSmoothFactor = 1;
		t.maxSlope = 1f;
		t.decorations = Prefabs("Tree", 3, "Tree");
		t.rock = Rock();
		t.foliage = new Transform[2];
		for (int i = 0; i < 2; i++) t.foliage[i] = Prefab(Part("Foliage" + i, "Tree", typeof(MeshFilter), typeof(MeshRenderer), typeof(GrassControl))).transform;
		t.pond = Prefab(Part("Pond", "TerrainObject", typeof(MeshFilter), typeof(MeshRenderer))).transform;
		t.treesParent = Child(go, "Trees");
		t.grassParent = Child(go, "Grass", typeof(MeshFilter), typeof(MeshRenderer));
		t.grassParent2 = Child(go, "Grass2", typeof(MeshFilter), typeof(MeshRenderer));
		return go;
	}

	static GameObject Desert (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "DesertDunes").gameObject;
		DesertDunes t = go.AddComponent<DesertDunes>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = BlendMaterial("DesertDunes");
		t.insideMaterial = new Material();
		t.baseSideOffset = 6;
		t.sideOffset = 30;
		t.lineSmoothFactor = 1;
		t.maxSlope = 1f;
		t.decorations = Prefabs("Cactus", 3, "Tree");
		t.storm = Prefab(Part("Storm", null, typeof(ParticleSystem), typeof(MeshRenderer))).transform;
		t.pyramid = Prefab(Part("Pyramid", "TerrainObject")).transform;
		return go;
	}

	static GameObject Path (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "MountainPath").gameObject;
		MountainPath t = go.AddComponent<MountainPath>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = BlendMaterial("MountainPath");
		t.MeshMaterialDecor = BlendMaterial("MountainPathDecor");
		t.insideMaterial = new Material();
		t.baseSideOffset = 5;
		t.sideOffset = 30;
		t.lineSmoothFactor = 1;
		t.noiseAmplitude = 0.5f;
		t.decorations = Prefabs("Pine", 3, "Tree");
		t.rock = Rock();
		t.waterfall = Prefab(Part("Waterfall", "TerrainObject", typeof(ParticleSystem), typeof(MeshRenderer))).transform;
		GameObject retainer = Part("Retainer", "TerrainObject", typeof(AudioSource), typeof(PauseScript));
		Loop(retainer, "Retainer");
		t.retainer = Prefab(retainer).transform;
		return go;
	}

	static GameObject Wood (GameObject terrains, GameObject cubeCol, PhysicMaterial ground)
	{
		GameObject go = Child(terrains, "WoodTrack").gameObject;
		WoodTrack t = go.AddComponent<WoodTrack>();
		t.cubeCol = cubeCol;
		t.physMaterial = ground;
		t.MeshMaterial = new Material();
		t.sideOffset = 10;
		t.lineSmoothFactor = 1;
		t.endings = Child(go, "Endings", typeof(MeshFilter), typeof(MeshRenderer)).gameObject;
		t.cubeElement = Pillar("CubeElement");
		t.cubeFullElement = Pillar("CubeFullElement");
		t.rampElement = Prefab(Part("RampElement", "TerrainObject", typeof(MeshFilter), typeof(MeshRenderer)));
		t.zeppelin = Prefab(Part("Zeppelin", "TerrainObject", typeof(ZepAnimator))).transform;
		// A cloud drifting across the sky.
		t.clouds = new Transform[] { Child(go, "Cloud", typeof(MeshRenderer), typeof(CloudAnimator)) };
		t.clouds[0].position = new Vector3(0, 3000, 5000);
		return go;
	}

	// A support piece: its "Cube" child lends the supports their material.
	static GameObject Pillar (string name)
	{
		GameObject go = Part(name, "TerrainObject");
		Child(go, "Cube", typeof(MeshFilter), typeof(MeshRenderer));
		return Prefab(go);
	}

	static Transform Rock ()
	{
		GameObject go = Part("Rock", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(RockRandomizer));
		go.GetComponent<RockRandomizer>().materiales = Materials("Rock", 4);
		return Prefab(go).transform;
	}

	// A terrain's material: the blend map its script reads and writes.
	static Material BlendMaterial (string name)
	{
		Material m = new Material();
		m.name = name;
		m.SetTexture("_BlendMap", new Texture2D(256, 256));
		return m;
	}

	static Texture2D Texture (string name)
	{
		Texture2D image = new Texture2D(32, 32);
		image.name = name;
		return image;
	}

	static Material[] Materials (string name, int count)
	{
		Material[] list = new Material[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = new Material();
			list[i].name = name + i;
		}
		return list;
	}

	static GameObject Part (string name, string tag, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		if (tag != null) go.tag = tag;
		return go;
	}

	static Transform Child (GameObject parent, string name, params Type[] types)
	{
		Transform t = new GameObject(name, types).transform;
		t.parent = parent.transform;
		return t;
	}

	static GameObject[] Parts (string name, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = Part(name + i, null);
		return list;
	}

	static GameObject Prefab (GameObject go) { return Engine.Prefab(go); }

	static Transform[] Prefabs (string name, int count, string tag)
	{
		Transform[] list = new Transform[count];
		for (int i = 0; i < count; i++) list[i] = Prefab(Part(name + i, tag)).transform;
		return list;
	}
}

// The host's report of the ride: once a second, player 1's bike (position, rear wheel spin, lean), and each crash.
public class RideLog : MonoBehaviour
{
	float next;
	bool crashed;

	void Update ()
	{
		if (GUISettingss.isPilotCrashed && !crashed) Debug.Log("rider 1 crashed");
		crashed = GUISettingss.isPilotCrashed;
		GameObject rider = Time.time < next ? null : GameObject.Find("Moto(Clone)/Rider");
		if (rider == null) return;
		next = Time.time + 1f;
		GameObject bike = rider.transform.parent.gameObject;
		Vector3 p = bike.transform.position;
		Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "bike 1: position {0:0.0} {1:0.0}, rear wheel spin {2:0.00}, lean {3:0.0}",
			p.x, p.y, bike.GetComponent<Moto2>().rearWheel.angularVelocity.z, bike.transform.eulerAngles.z));
	}
}
