/*
 * Builds, and after each crash rebuilds, one player's bike, its rider and a paired static bike at
 * that player's last checkpoint. Begin fixes the object names and pilot index, then starts
 * InstanceBike; afterwards Update watches this player's crash flag and starts Respawn, which
 * waits, runs InstanceBike again and then has Reinforce clear the flag. Each rebuild pushes the
 * previous bike and rider onto the dump list, which Update empties over later frames. In game mode
 * 1 a temporary "Moto_Static" object trails toward the rider's hips and the bike stays held until
 * it is close. The RPC coroutines restyle player 2 by polling for the "Moto2" objects.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Spawner : MonoBehaviour
{
    public GameObject[] bikes;
    public GameObject[] ghostBikes;
    /// <summary>
    /// Used as three waits: Respawn waits it, InstanceBike waits it before building and again
    /// before starting the new bike, so with 1 second a respawn takes about 3 seconds; under 0.05
    /// the new bike's spin is also zeroed at the end.
    /// </summary>
    public float timeBeforeRestart;
    /// <summary>
    /// Set by Begin; before that Update only follows the network copy and empties the dump.
    /// </summary>
    public bool canBeginTracking;
    /// <summary>
    /// Player 1's follower step velocity from the last game mode 1 frame: speed times the gap to
    /// the hips.
    /// </summary>
    [System.NonSerialized]
    public static Vector3 vel1;
    /// <summary>
    /// The same value for player 2.
    /// </summary>
    [System.NonSerialized]
    public static Vector3 vel2;
    /// <summary>
    /// Begin appends "2" to these names for player 2; riderName also gets "GH" for ghosts, and it
    /// names the Resources prefab loaded for the rider.
    /// </summary>
    string staticName = "Moto_Static(Clone)";
    string staticGhostName = "Moto_StaticGH(Clone)";
    string riderName = "Rider";
    GameObject myBike;
    GameObject myRider;
    /// <summary>
    /// Game mode 1 follower object, created in InstanceBike and destroyed by Update once it is
    /// within 190 units of the hips.
    /// </summary>
    GameObject tempGO;
    /// <summary>
    /// For ghosts, the rider seen before the latest rebuild; Update destroys it once myRider refers
    /// to a different object, then adopts the new one.
    /// </summary>
    GameObject oldRyder;
    Transform cadera;
    Vector3 dir;
    /// <summary>
    /// 1 or 2; selects the crash flag, checkpoint, bike and style settings, tag and static velocity
    /// field.
    /// </summary>
    public int myID;
    public bool isGhost;
    // Online, player 1's bike has a copy made over the network that follows it; the other game finds that copy
    // as "Moto_TRS(Clone)2", its opponent.
    public GameObject networkBike;
    /// <summary>
    /// The network copy created in OnNetworkLoadedLevel; Update snaps it to the bike's pose every
    /// frame.
    /// </summary>
    Transform myNetworkBike;
    float offsetTime;
    /// <summary>
    /// Keeps Update from starting a second Respawn while the crash flag stays set; it is cleared
    /// after the rebuild, and Respawn only builds if it is still set after its first wait.
    /// </summary>
    bool hasStarted;
    bool isRestart;
    bool isStaticReleased;
    /// <summary>
    /// Fraction of the gap the follower covers per second: with 0.1 it moves a tenth of the
    /// remaining distance each second, so a gap of 1000 shrinks by about 100 in the first second.
    /// </summary>
    float speed = 0.1f;
    /// <summary>
    /// Pilot plus bike times 4 for this player, indexing helmet and helmetColor; pilot 2 on bike 3
    /// gives 14.
    /// </summary>
    int pilotIndex;

    public virtual void Update()
    {
        // Online, the network copy is moved onto the local bike before anything else, even after
        // the round ends.
        if (myNetworkBike != null && myBike != null)
        {
            myNetworkBike.position = myBike.transform.position;
            myNetworkBike.rotation = myBike.transform.rotation;
        }

        // One dump entry per frame: a live object is lifted to y 10000 and destroyed, and on a
        // later frame Unity's null check on the destroyed object lets Shift drop it, so each entry
        // takes two frames.
        if (dump != null && dump.length > 0)
        {
            if ((dump[0] as GameObject) == null)
                dump.Shift();
            else
            {
                Vector3 dumpPosition = (dump[0] as GameObject).transform.position;
                // Moves it far above the scene for the rest of this frame, since Destroy only
                // removes it after the current update.
                dumpPosition.y = 10000;
                (dump[0] as GameObject).transform.position = dumpPosition;
                GameObject.Destroy(dump[0] as GameObject);
            }
        }

        // The rest of Update waits for Begin and stops once the end flag is set.
        if (!canBeginTracking || GUISettingss.isEndReached)
            return; 

        // hasStarted makes this fire once per crash even though the flag stays set until Reinforce
        // clears it.
        if (((GUISettingss.isPilotCrashed && myID == 1) || (GUISettingss.isPilot2Crashed && myID == 2)))
        {
            if (!hasStarted)
            {
                hasStarted = true;
                StartCoroutine(Respawn());
            }
        }

        // Ghost riders replaced by a rebuild are destroyed here, not through the dump.
        if (isGhost && oldRyder != null && myRider != null && oldRyder.GetInstanceID() != myRider.GetInstanceID())
                GameObject.Destroy(oldRyder);

        if (isGhost && oldRyder == null)
            oldRyder = myRider;

        // Game mode 1 follower: nothing moves until play has started, and a rider without "Hips"
        // ends Update early.
        if (GUISettingss.gameMode == 1 && tempGO != null && myRider != null)
        {
            Transform cadera = myRider.transform.Find("Hips");
            if (cadera == null)
                return;
            if(!GUISettingss.isPlayStarted)
                return;
            else
            {
                dir = cadera.position - tempGO.transform.position;
                // Each frame the follower moves deltaTime times speed times the gap, e.g. at 0.02
                // s and a gap of 500, by 1 unit toward the hips.
                tempGO.transform.position += Time.deltaTime * speed * dir;

                if (myID == 1) vel1 = speed * dir;
                if (myID == 2) vel2 = speed * dir;

                // Within 190 units the follower is removed and the held bike is released with
                // SetMove(true).
                if (Vector3.Distance(tempGO.transform.position, cadera.position) < 190)
                {
                    GameObject.Destroy(tempGO);
                    (myBike.GetComponent(typeof(Moto2)) as Moto2).SetMove(true);
                }
            }
        }

    }
    /// <summary>
    /// Replaced bikes and riders waiting to be destroyed; created in Begin, so Update skips it
    /// until then.
    /// </summary>
    UnityScript.Lang.Array dump;

    /// <summary>
    /// Waits timeBeforeRestart, then only goes on if the respawn is still wanted; once the new bike
    /// is there the crash is over.
    /// </summary>
    public virtual IEnumerator Respawn()
    {
        yield return new WaitForSeconds(timeBeforeRestart);
        if (hasStarted)
        {
            // Both waits inside InstanceBike pass before hasStarted clears, so the crash flag
            // stays set for the whole rebuild.
            yield return StartCoroutine(InstanceBike());
            hasStarted = false;
            Reinforce();
        }
    }

    /// <summary>
    /// Builds in two stages around waits of timeBeforeRestart: first the bikes, rider and their
    /// wiring with drive and particles off, then after the second wait it enables the drive,
    /// rebuilds the karts and, in game mode 1, starts the static bike's sound and timer.
    /// </summary>
    public virtual IEnumerator InstanceBike()
    {
        yield return new WaitForSeconds(timeBeforeRestart);

        GameObject staticGO;
        // Element 0 of bikes or ghostBikes is always the static bike; the chosen bike index is
        // shifted by one, so bike choice 0 instantiates element 1.
        if (!isGhost) staticGO = GameObject.Instantiate(bikes[0]) as GameObject;
        else staticGO = GameObject.Instantiate(ghostBikes[0]) as GameObject;
        GameObject bikeGO;
        if (!isGhost)
        {
            if (myID == 1) bikeGO = GameObject.Instantiate(bikes[GUISettingss.bike[0] + 1]) as GameObject;
            else 
                bikeGO = GameObject.Instantiate(bikes[GUISettingss.bike[1] + 1]) as GameObject;
        }
        else
        {
            if (myID == 1) bikeGO = GameObject.Instantiate(ghostBikes[GUISettingss.bike[0] + 1]) as GameObject;
            else 
                bikeGO = GameObject.Instantiate(ghostBikes[GUISettingss.bike[1] + 1]) as GameObject;

        }
        // Player 2's normal bike is named "Moto2", the root the RPC coroutines search; a player 2
        // ghost only gets "2" appended.
        if (myID == 2) bikeGO.name = isGhost ? bikeGO.name + "2" : "Moto2";
        // The new bike is placed at the player's last checkpoint.
        Vector3 spawnPosition = (myID == 2 && GUISettingss.gameMode == 2) ? GUISettingss.checkpoint2 : GUISettingss.checkpoint;
        // Player 2 uses its own checkpoint only in game mode 2; in every other mode both players
        // restart at the shared one.
        Quaternion spawnRotation = (myID == 2 && GUISettingss.gameMode == 2) ? GUISettingss.checkpointR2 : GUISettingss.checkpointR;
        staticGO.transform.position = spawnPosition;
        staticGO.transform.rotation = spawnRotation;
        bikeGO.transform.position = spawnPosition;
        bikeGO.transform.rotation = spawnRotation;
        SetLayerRecursively(staticGO, LayerMask.NameToLayer("GhostBike"));
        GameObject rider;
        // riderName already carries Begin's suffix, so this loads the rider prefab for this slot
        // and ghost state.
        if (!isGhost) rider = GameObject.Instantiate(Resources.Load(riderName)) as GameObject;
        else rider = GameObject.Instantiate(Resources.Load(riderName)) as GameObject;
        // The previous bike and rider leave through the dump; the new ones go on with their recording.
        if (myRider != null) { Recorder.Instance.KeepRecording(myRider, rider); dump.Add(myRider); }
        if (myBike != null) { Recorder.Instance.KeepRecording(myBike, bikeGO); dump.Add(myBike); }
        // From here myBike is the new bike; later reads of myBike in this method refer to it.
        myRider = rider;
        myBike = bikeGO;
        // The tag for player 1 is "Player"; any other id gets "Player2".
        if (myID == 1) rider.tag = "Player";
        else rider.tag = "Player2";
        rider.transform.rotation = spawnRotation;
        rider.transform.position = spawnPosition;
        staticGO.name = staticName;
        // A player 2 non-ghost rider is renamed "Rider", so with the bike named "Moto2" it is
        // found at "Moto2/Rider".
        rider.name = isGhost ? riderName : "Rider";
        if (GUISettingss.gameMode == 1)
        {
            // Game mode 1: the follower starts 0.3 above the checkpoint; the static bike is frozen
            // with its kart off, and only its first RecordedTransform stays enabled, without
            // sound.
            isStaticReleased = false;
            tempGO = GameObject.Instantiate(Resources.Load("Moto_Static")) as GameObject;
            tempGO.transform.position = spawnPosition + Vector3.up * 0.3f;
            tempGO.transform.rotation = spawnRotation;
            staticGO.GetComponent<Rigidbody>().isKinematic = true;
            staticGO.transform.Find("TRIAL").GetComponent<SimpleKart>().enabled = false;
            RecordedTransform[] trans = staticGO.GetComponentsInChildren<RecordedTransform>();
            for (int i = 1; i < trans.Length; i++) trans[i].enabled = false;
            trans[0].willPlaySound = false;
        }
        
        // Only game mode 1 holds the bike still at first; Update releases it when the follower
        // arrives.
        if (GUISettingss.gameMode != 1)
            (bikeGO.GetComponent(typeof(Moto2)) as Moto2).SetMove(true);
        else
            (bikeGO.GetComponent(typeof(Moto2)) as Moto2).SetMove(false);
        // The rider is put under the bike.
        rider.transform.parent = bikeGO.transform;
        (bikeGO.GetComponent(typeof(Moto2)) as Moto2).rider = rider.transform.Find("Hips").GetComponent<Rigidbody>();
        // myMoto is re-pointed to the new bike's child that shares the old reference's name.
        PilotControl tempControl = (rider.transform.Find("Chest").gameObject.GetComponent(typeof(PilotControl)) as PilotControl);
        tempControl.myMoto = bikeGO.transform.Find(tempControl.myMoto.name);
        // Bike style for this player, indexed by myID - 1.
        bikeGO.transform.Find("TRIAL").GetComponent<StyleControlBike>().ChangeStyle(GUISettingss.bikeStyle[myID - 1]);
        (rider.transform.Find("Chest").gameObject.GetComponent(typeof(PilotControl)) as PilotControl).moto = myBike;
        (rider.transform.Find("Chest").gameObject.GetComponent(typeof(PilotControl)) as PilotControl).SetupRigidbodies();
        // The chest's existing RiderAnimControl is removed now; a new one is added further down.
        Destroy(rider.transform.Find("Chest").gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl);

        
        // Ghosts: the Recorder learns the rider name, and the static bike becomes kinematic with
        // every collider a trigger.
        if (isGhost)
        {
            if (myID == 1) Recorder.ghostName = riderName;
            if (myID == 2) Recorder.ghost2Name = riderName;
            myBike = bikeGO;
            foreach (Collider c in staticGO.GetComponentsInChildren(typeof(Collider)))
                c.isTrigger = true;
            staticGO.GetComponent<Rigidbody>().isKinematic = true;
        }

        // The chest's PilotControl is swapped for a RiderAnimControl.
        Destroy((rider.transform.Find("Chest").gameObject.GetComponent(typeof(PilotControl)) as PilotControl));
        rider.transform.Find("Chest").gameObject.AddComponent(typeof(RiderAnimControl));

        
        // Game mode 1 sets the new controller up for this player; other modes call
        // HoldRiderPositions(false, myID) instead.
        if(GUISettingss.gameMode == 1)
            (rider.transform.Find("Chest").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).Setup(myID);
        else
            (rider.transform.Find("Chest").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).HoldRiderPositions(false, myID);
        // Ghost rider: this player's camera unparents, the rider becomes kinematic and
        // non-colliding, lights and audio on rider and bike are removed, and recording on both
        // stops.
        if (isGhost)
        {
            if (myID == 1) Camera.main.GetComponent<Recorderator>().RemoveParent();
            if (myID == 2) (GameObject.Find("Main Camera2").GetComponent(typeof(Recorderator)) as Recorderator).RemoveParent();
            rider.GetComponent<Rigidbody>().isKinematic = true;
            foreach (Collider c in rider.GetComponentsInChildren(typeof(Collider)))
                c.isTrigger = true;
            foreach (Light l in rider.GetComponentsInChildren(typeof(Light)))
                Destroy(l);
            foreach (AudioSource a in rider.GetComponentsInChildren(typeof(AudioSource)))
                Destroy(a);
            foreach (AudioSource a in bikeGO.GetComponentsInChildren(typeof(AudioSource)))
                Destroy(a);
            foreach (RecordedTransform a in bikeGO.GetComponentsInChildren(typeof(RecordedTransform)))
                a.enabled = false;
            foreach (RecordedTransform a in rider.GetComponentsInChildren(typeof(RecordedTransform)))
                a.enabled = false;
            // A kinematic anchor joined to its own rigidbody is parented to the bike at the hips
            // on layer 9; adding the ConfigurableJoint also adds the Rigidbody fetched next, and
            // the joint breaks at a force of 5 or a torque of 1.
            GameObject tempColl = new GameObject();
            tempColl.transform.position = rider.transform.Find("Hips").position;
            ConfigurableJoint cj = tempColl.AddComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
            Rigidbody rb = tempColl.GetComponent<Rigidbody>();
            rb.isKinematic = true;
            cj.connectedBody = rb;
            cj.breakTorque = 1;
            cj.breakForce = 5;
            tempColl.transform.parent = bikeGO.transform;
            tempColl.layer = 9;
            foreach (ConfigurableJoint j in rider.GetComponentsInChildren(typeof(ConfigurableJoint)))
                j.breakForce = 20000;
        }
        else
        {
            // Normal riders: style and helmet go straight to player 1's controller, while player
            // 2's go through the polling coroutines, which find the rider by its "Moto2/Rider"
            // path.
            int riderOption = GUISettingss.riderStyle[myID - 1];
            if (myID == 2) StartCoroutine(ChangeRiderStyle(riderOption));
            else StartCoroutine((rider.transform.Find("Chest").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).ChangeStyleCorrutine(riderOption));
            

            bool correct = false;
            if (GUISettingss.hasHelmet)
            {
                if (!correct)
                {
                    riderOption = GUISettingss.helmet[pilotIndex];
                    if ((riderOption == 0 && GUISettingss.helmetColor[pilotIndex] == 0)
                        || (riderOption == 1 && GUISettingss.helmetColor[pilotIndex] == 1)
                        || (riderOption == 2 && GUISettingss.helmetColor[pilotIndex] == 2)
                        || (riderOption == 3 && GUISettingss.helmetColor[pilotIndex] == 3)
                        || (riderOption == 4 && GUISettingss.helmetColor[pilotIndex] == 4)
                        || (riderOption == 5 && GUISettingss.helmetColor[pilotIndex] == 5)
                        || (riderOption == 6 && GUISettingss.helmetColor[pilotIndex] == 6)
                        || (riderOption == 7 && (GUISettingss.helmetColor[pilotIndex] == 7
                        || GUISettingss.helmetColor[pilotIndex] == 8 || GUISettingss.helmetColor[pilotIndex] == 9
                        || GUISettingss.helmetColor[pilotIndex] == 10))
                        || (riderOption == 9 && GUISettingss.helmetColor[pilotIndex] == 9)
                        || (riderOption == 10 && GUISettingss.helmetColor[pilotIndex] == 10)
                        || (riderOption == 11 && (GUISettingss.helmetColor[pilotIndex] == 11 ||
                        GUISettingss.helmetColor[pilotIndex] == 12 || GUISettingss.helmetColor[pilotIndex] == 13))
                        || (riderOption == 13 && GUISettingss.helmetColor[pilotIndex] == 13)
                        || (riderOption == 14 && GUISettingss.helmetColor[pilotIndex] == 14)
                        || (riderOption == 15 && GUISettingss.helmetColor[pilotIndex] == 15)) { correct = true; }
                }
                // Both helmet calls receive the helmet setting at pilotIndex.
                if (myID == 2) StartCoroutine(ChangeHelmet(riderOption));
                else (rider.transform.Find("Chest").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).ChangeHelmet(riderOption);
                riderOption = GUISettingss.helmet[pilotIndex];
                if (myID == 2) StartCoroutine(ChangeHelmetStyle(riderOption));
                else (rider.transform.Find("Chest").GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).ChangeHelmetStyle(riderOption);
            }


            if (myID == 2) StartCoroutine(ChangeBikeStyle(GUISettingss.bikeStyle[1]));

        }

        bikeGO.transform.Find("TRIAL").gameObject.AddComponent("StyleControlBike");
        MassReferenceFix mscript = bikeGO.transform.Find("TRIAL").GetComponent(typeof(MassReferenceFix)) as MassReferenceFix;
        // Mass references and the kart are initialised before TRIAL's rigidbody is made
        // non-kinematic.
        mscript.Begin();
        SimpleKart sscript = bikeGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart;
        sscript.InitScript();
        bikeGO.transform.Find("TRIAL").GetComponent<Rigidbody>().isKinematic = false;
        // The static bike's kart takes motor input on the rear wheel and steering only on the
        // front.
        SimpleKart sk = (staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart);
        sk.GetRearWheelMotorInputSetting = SimpleKart.InputSettingType.UseMotorInput;
        sk.GetRearWheelSteerInputSetting = SimpleKart.InputSettingType.NoInput;
        sk.GetFrontWheelSteerInputSetting = SimpleKart.InputSettingType.UseSteerInput;

        PilotSkeleton p1;
        PilotSkeleton p2;
        if (!isGhost)
        {
            // Non-ghost: the rider's chest skeleton and the static bike's "ChestGH/Rider" skeleton
            // point at each other through PilotDummyHelper; each other helper on the static bike
            // targets the rider's direct child of the same name, and the space-stripped name test
            // skips the "ChestGH/Rider" helper itself.
            p1 = (rider.transform.Find("Chest").GetComponent(typeof(PilotSkeleton)) as PilotSkeleton);
            p1.InitScript();
            p2 = (staticGO.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotSkeleton)) as PilotSkeleton);
            p2.InitScript();
            (rider.transform.Find("Chest").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper).pilot = p2.gameObject.transform;
            (staticGO.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper).pilot = p1.gameObject.transform;
            PilotDummyHelper[] p3 = staticGO.GetComponentsInChildren<PilotDummyHelper>();
            for (int i = 0; i < p3.Length; i++)
            {
                PilotDummyHelper temp = (staticGO.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper);
                if (p3[i].gameObject.transform.name.Replace(" ", "") != temp.gameObject.transform.name.Replace(" ", ""))
                    p3[i].pilot = rider.transform.Find(p3[i].gameObject.transform.name);
            }
        }
        else
        {
            // Ghost: roles swap, using the rider's "ChestGH/Rider" skeleton and the static bike's
            // "ChestGH" one; player 2 sets head to 1 on both.
            p2 = (rider.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotSkeleton)) as PilotSkeleton);
            p2.InitScript();
            p1 = (staticGO.transform.Find("ChestGH").GetComponent(typeof(PilotSkeleton)) as PilotSkeleton);
            p1.InitScript();
            if (myID == 2)
            {
                p1.head = 1;
                p2.head = 1;
            }
            (staticGO.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper).pilot = p2.gameObject.transform;
            PilotDummyHelper[] p3 = staticGO.GetComponentsInChildren<PilotDummyHelper>();
            for (int i = 0; i < p3.Length; i++)
            {
                PilotDummyHelper temp = (staticGO.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper);
                if (p3[i].gameObject.transform.name.Replace(" ", "") != temp.gameObject.transform.name.Replace(" ", ""))
                    p3[i].pilot = rider.transform.Find(p3[i].gameObject.transform.name);
            }
        }

        (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl).enabled = true;

        if (GUISettingss.gameMode == 1)
        {
            staticGO.transform.Find("TRIAL").gameObject.AddComponent("GhostMoto_Timer");
            // Game mode 1 static bike: a GhostMoto_Timer is added, its wheel's own ParticleControl
            // is disabled, and both its particle and smoke counters get Recorder.bikeCount divided
            // by the number of wheel emitters present, passed through Mathf.Ceil.
            int totalParticles = (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).wheel.emitParticlesPresent.length;
            totalParticles = (int)Mathf.Ceil(Recorder.bikeCount / totalParticles);
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).Timer = true;
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).wheelScript.GetComponent<ParticleControl>().enabled = false;
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).SetCounter(totalParticles);
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).SetEmit(true);

            //dust emitters
            totalParticles = (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).wheel.emitParticlesPresent.length;
            totalParticles = (int)Mathf.Ceil(Recorder.bikeCount / totalParticles);
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).SetSmokeCounter(totalParticles);
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).SetSmokeEmit(true);
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).willPlaySound = true;
        }
        // Emission is forced off while the new bike waits for the second stage.
        ParticleControl tempPart = (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl);
        tempPart.bikeParticleEmitter.emit = false;
        tempPart.dustEmitter.emit = false;
        
        
        if (myID == 2)
        {
            // Player 2's recorded particles carry dust and record id 1.
            foreach (RecordedParticle r in bikeGO.GetComponentsInChildren<RecordedParticle>()) r.hasDust = true;
            foreach (RecordedParticle r in bikeGO.GetComponentsInChildren<RecordedParticle>()) r.recordID = 1;
        }
        (bikeGO.GetComponent(typeof(Moto2)) as Moto2).enabled = false;
        (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl).enabled = false;

        // Player 2's bike audio plays at a fifth of the engine volume with logarithmic rolloff.
        if (myID == 2)
        {
            foreach (AudioSource a in bikeGO.GetComponentsInChildren(typeof(AudioSource)))
            {
                a.volume = 0.2f * GUISettingss.volumeEngines;
                a.rolloffMode = AudioRolloffMode.Logarithmic;
            }
        }

        Debug.Log("LISTO");

        print(vel1 + ":" + vel2);
        // The bike's drive and particles start, and the kart is rebuilt, only after a further delay,
        // once the new bike has settled.
        yield return new WaitForSeconds(timeBeforeRestart);
        (bikeGO.GetComponent(typeof(Moto2)) as Moto2).enabled = !isGhost;
        // After the second wait ghosts keep Moto2 off; the bike audio takes the effects volume and
        // ParticleControl is restarted by calling Start again.
        AudioSource bikeAudio = bikeGO.transform.Find("TRIAL").GetComponent<AudioSource>();
        bikeAudio.volume = GUISettingss.volumeFX;
        (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl).enabled = true;
        (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl).Start();
        // DestroyImmediate removes the old SimpleKart at once, so the GetComponent after
        // AddComponent finds only the fresh one.
        DestroyImmediate((bikeGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart));
        bikeGO.transform.Find("TRIAL").gameObject.AddComponent(typeof(SimpleKart));
        (bikeGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).InitScript();
        
        if (GUISettingss.gameMode == 1)
        {
            // Player 1 resets the Recorder's current time; the static kart is rebuilt the same
            // way, with the static input settings reapplied.
            if (myID == 1) Recorder.Instance.currentTime = 0;
            DestroyImmediate((staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart));
            staticGO.transform.Find("TRIAL").gameObject.AddComponent(typeof(SimpleKart));
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).InitScript();
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).GetRearWheelMotorInputSetting = SimpleKart.InputSettingType.UseMotorInput;
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).GetRearWheelSteerInputSetting = SimpleKart.InputSettingType.NoInput;
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).GetFrontWheelSteerInputSetting = SimpleKart.InputSettingType.UseSteerInput;
            // The static engine audio plays at a quarter of the effects volume with logarithmic
            // rolloff; the timer starts and every static particle recorder plays sound.
            AudioSource staticAudio = (staticGO.transform.Find("TRIAL").GetComponent<AudioSource>());
            staticAudio.enabled = true;
            staticAudio.rolloffMode = AudioRolloffMode.Logarithmic;
            staticAudio.Play();
            staticAudio.mute = false;
            staticAudio.volume = 0.25f * GUISettingss.volumeFX;
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).enabled = true;

            foreach (RecordedParticle a in staticGO.GetComponentsInChildren(typeof(RecordedParticle)))
            {
                a.willPlaySound = true;
                if (myID == 1) a.recordID = 1;
            }
        }

        
        // This second game mode 1 pass disables the rebuilt static kart again and starts every
        // audio source under TRIAL.
        if (GUISettingss.gameMode == 1)
        {
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).enabled = false;
            AudioSource staticAudio = (staticGO.transform.Find("TRIAL").GetComponent<AudioSource>());
            staticAudio.enabled = true;
            staticAudio.rolloffMode = AudioRolloffMode.Logarithmic;
            staticAudio.Play();
            staticAudio.mute = false;
            staticAudio.volume = 0.25f * GUISettingss.volumeFX;
            (staticGO.transform.Find("TRIAL").GetComponent(typeof(GhostMoto_Timer)) as GhostMoto_Timer).enabled = true;

            foreach (AudioSource a in staticGO.transform.Find("TRIAL").GetComponentsInChildren(typeof(AudioSource)))
            {
                a.enabled = true;
                a.rolloffMode = AudioRolloffMode.Logarithmic;
                a.Play();
                a.mute = false;
                a.volume = 0.25f * GUISettingss.volumeFX;
                // Only sources whose clip is named "eng_bike_large" keep playing, looped at pitch
                // 1; all others are stopped right after starting.
                if (a.clip.name != "eng_bike_large") a.Stop();
                else
                {
                    a.loop = true;
                    a.pitch = 1;
                }
            }

            // The ENGINE child's avar component is started with Begin.
            avar enginePitch = (staticGO.transform.Find("ENGINE").GetComponent(typeof(avar)) as avar);
            enginePitch.Begin();

            
        }

        isRestart = false;
        isStaticReleased = true;
        // PilotControl and RiderAnimControl are stripped from the rider's chest subtree and the
        // static bike's ChestGH subtree, including the controller added above.
        Component[] allScripts;
        allScripts = rider.transform.Find("Chest").GetComponentsInChildren(typeof(PilotControl));
        for (int i = 0; i < allScripts.Length; i++) Destroy(allScripts[i]);
        allScripts = rider.transform.Find("Chest").GetComponentsInChildren(typeof(RiderAnimControl));
        for (int i = 0; i < allScripts.Length; i++) Destroy(allScripts[i]);
        allScripts = staticGO.transform.Find("ChestGH").GetComponentsInChildren(typeof(PilotControl));
        for (int i = 0; i < allScripts.Length; i++) Destroy(allScripts[i]);
        allScripts = staticGO.transform.Find("ChestGH").GetComponentsInChildren(typeof(RiderAnimControl));
        for (int i = 0; i < allScripts.Length; i++) Destroy(allScripts[i]);
        
        // Free mode disables both skeletons; otherwise the dummy helpers on the static "ChestGH"
        // and the rider chest are disabled.
        if (GUISettingss.isFree)
        {
            (staticGO.transform.Find("ChestGH/Rider").GetComponent(typeof(PilotSkeleton)) as PilotSkeleton).enabled = false;
            (rider.transform.Find("Chest").GetComponent(typeof(PilotSkeleton)) as PilotSkeleton).enabled = false;
        }
        else
        {
            (staticGO.transform.Find("ChestGH").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper).enabled = false;
            (rider.transform.Find("Chest").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper).enabled = false;
        }

        // Player 2 only: Moto2 is begun with player number 2, the bike style is reapplied, hands
        // and kart are set up again and the chest dummy helper is removed; the kart and transform
        // values that follow are read from myBike, set to this new bike earlier in the method.
        if (myID == 2)
        {
            Moto2 newMoto = bikeGO.GetComponent(typeof(Moto2)) as Moto2;
            newMoto.Begin();
            newMoto.rigidbody.angularVelocity = myBike.rigidbody.angularVelocity;
            newMoto.playerNumber = 2;
            bikeGO.transform.Find("TRIAL").GetComponent<StyleControlBike>().ChangeStyle(GUISettingss.bikeStyle[1]);
            (bikeGO.GetComponent(typeof(Moto2)) as Moto2).enabled = true;
            foreach (HandControl hand in bikeGO.GetComponentsInChildren(typeof(HandControl)))
                hand.InitScript();
            bikeGO.GetComponent<Rigidbody>().isKinematic = false;
            PilotDummyHelper tempDummy = rider.transform.Find("Chest").GetComponent(typeof(PilotDummyHelper)) as PilotDummyHelper;
            Destroy(tempDummy);
            (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl).enabled = true;
            (bikeGO.GetComponentInChildren(typeof(ParticleControl)) as ParticleControl).Start();
            DestroyImmediate((bikeGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart));
            bikeGO.transform.Find("TRIAL").gameObject.AddComponent(typeof(SimpleKart));
            (bikeGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart).InitScript();
            SimpleKart myKart = myBike.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart;
            SimpleKart newKart = bikeGO.transform.Find("TRIAL").GetComponent(typeof(SimpleKart)) as SimpleKart;
            newKart.rearWheelMotor = myKart.rearWheelMotor;
            newKart.corError = myKart.corError;
            newKart.jumpRel = myKart.jumpRel;
            // jumpRel keeps its y and z but has x zeroed.
            newKart.jumpRel.x = 0;
            newKart.jumpForce = myKart.jumpForce;
            newKart.maxError = myKart.maxError;
            newKart.preRelSp = myKart.preRelSp;
            newKart.preRelVel = myKart.preRelVel;
            newKart.rearSpeedLimit = myKart.rearSpeedLimit;
            newKart.rearVelLimit = myKart.rearVelLimit;
            newKart.rearWheelMotor = myKart.rearWheelMotor;
            Transform bikeGOTr = bikeGO.transform.Find("TRIAL");
            Transform bikeGOtRim = bikeGO.transform.Find("TRIAL/Rim");
            Transform bikeGOwheel = bikeGO.transform.Find("TRIAL/Wheel");
            Transform bikeGOwheel2 = bikeGO.transform.Find("TRIAL/Wheel2");
            Transform myBikeTr = myBike.transform.Find("TRIAL");
            Transform myBikeRim = myBike.transform.Find("TRIAL/Rim");
            Transform myBikeWheel = myBike.transform.Find("TRIAL/Wheel");
            Transform myBikeWheel2 = myBike.transform.Find("TRIAL/Wheel2");

            bikeGO.transform.Find("TRIAL").localPosition = myBikeTr.localPosition;
            bikeGO.transform.Find("TRIAL").localRotation = myBikeTr.localRotation;
            bikeGO.transform.Find("TRIAL").localScale = myBikeTr.localScale;
            bikeGO.transform.Find("TRIAL/Chassis/mass0A").localPosition = myBike.transform.Find("TRIAL/Chassis/mass0A").localPosition;
            bikeGO.transform.Find("TRIAL/Chassis/mass0A").localRotation = myBike.transform.Find("TRIAL/Chassis/mass0A").localRotation;
            bikeGO.transform.Find("TRIAL/Chassis/mass0A").localScale = myBike.transform.Find("TRIAL/Chassis/mass0A").localScale;

            if (bikeGOTr != null && myBikeTr != null)
            {
                bikeGOTr.localPosition = myBikeTr.localPosition;
                bikeGOTr.localRotation = myBikeTr.localRotation;
                bikeGOTr.localScale = myBikeTr.localScale;
            }
            if (bikeGOtRim != null && myBikeRim != null)
            {
                bikeGOtRim.localPosition = myBikeRim.localPosition;
                bikeGOtRim.localRotation = myBikeRim.localRotation;
                bikeGOtRim.localScale = myBikeRim.localScale;
            }
            if (bikeGOwheel != null && myBikeWheel != null)
            {
                bikeGOwheel.localPosition = myBikeWheel.localPosition;
                bikeGOwheel.localRotation = myBikeWheel.localRotation;
                bikeGOwheel.localScale = myBikeWheel.localScale;
            }

            if (bikeGOwheel2 != null && myBikeWheel2 != null)
            {
                bikeGOwheel2.localPosition = myBikeWheel2.localPosition;
                bikeGOwheel2.localRotation = myBikeWheel2.localRotation;
                bikeGOwheel2.localScale = myBikeWheel2.localScale;
            }

 
            // Style 49 goes to the static bike when player 2's alley-oops flag is set and to
            // myBike when the trial-rats flag is set; otherwise 0.
            int newRide = 0;
            if (GUISettingss.hasAlleyOops[1] == true) newRide = 49;
            (staticGO.transform.Find("TRIAL/Chassis/Heroic Labs/HIGH_POLY_ST").GetComponent(typeof(StyleControl)) as StyleControl)
                .ChangeStyle(newRide);
            newRide = 0;
            if (GUISettingss.hasTrialRats[1] == true) newRide = 49;
            (myBike.transform.Find("TRIAL/Chassis/Heroic Labs/HIGH_POLY_ST").GetComponent(typeof(StyleControl)) as StyleControl)
                .ChangeStyle(newRide);
        }

        // For waits under 0.05 seconds the bike's spin is zeroed after setup.
        if (timeBeforeRestart < 0.05f)
            myBike.rigidbody.angularVelocity = Vector3.zero;

        yield break;
    }

    /// <summary>
    /// Clears this player's crash flag; any id other than 1 clears player 2's.
    /// </summary>
    public virtual void Reinforce()
    {
        if (myID == 1)
            GUISettingss.isPilotCrashed = false;
        else
            GUISettingss.isPilot2Crashed = false;
        // Online, the opponent's game hears that this rider is back, as it heard of the crash.
        if (GUIQuabetix.loggedin)
            GUIQuabetix.instance.SendBirth();
    }

    /// <summary>
    /// Must run before any respawn: it creates the dump list and sets the names, and since suffixes
    /// are appended each further call adds another. InstanceBike runs until its first wait and then
    /// Begin returns, so the hasStarted set here is cleared before Update can see it.
    /// </summary>
    public virtual void Begin()
    {
        hasStarted = true;

        dump = new UnityScript.Lang.Array();
        // Player 1 with pilot 1 on bike 2 gives index 9; player 2 recomputes from its own
        // settings.
        pilotIndex = GUISettingss.pilot[0] + GUISettingss.bike[0] * 4;
        if (myID == 2)
        {
            staticName += "2";
            // Player 2 names become "Moto_Static(Clone)2" and "Rider2" or "RiderGH2"; a player 1
            // ghost gets "RiderGH".
            if (!isGhost) riderName += "2"; else riderName += "GH2";
            staticGhostName += "2";
            pilotIndex = GUISettingss.pilot[1] + GUISettingss.bike[1] * 4;
        }
        else if (isGhost) riderName += "GH";
        StartCoroutine(InstanceBike());
        canBeginTracking = true;
        hasStarted = false;
    }
    
    /// <summary>
    /// Online, only player 1's non-ghost spawner creates the network copy, at the spawner's own
    /// pose; Update then keeps it on the bike.
    /// </summary>
    public virtual void OnNetworkLoadedLevel()
    {
        if (GUIQuabetix.loggedin && myID == 1 && !isGhost)
            myNetworkBike = (Network.Instantiate(networkBike, transform.position, transform.rotation, 0) as GameObject).transform;
    }

    /// <summary>
    /// Sets the layer on obj and then, depth first, on every descendant.
    /// </summary>
    public virtual void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Appends val to the name of obj and of every descendant.
    /// </summary>
    public virtual void AddNameRecursively(GameObject obj, string val)
    {
        obj.name += val;
        foreach (Transform child in obj.transform)
        {
            AddNameRecursively(child.gameObject, val);
        }
    }

    /// <summary>
    /// Polls once per frame for "Moto2/Rider"; if it is not found within 100 frames the coroutine
    /// ends without sending, otherwise ChangeStyleCorrutine is sent to that object.
    /// </summary>
    [RPC]
    public virtual IEnumerator ChangeRiderStyle(int riderOption)
    {
        int count = 0;
        GameObject tempObj = null;
        while (!tempObj)
        {
            yield return 0;
            tempObj = GameObject.Find("Moto2/Rider");
            count++;
            if (count > 100) yield break;
        }
        tempObj.SendMessage("ChangeStyleCorrutine", riderOption);
    }

    /// <summary>
    /// Same polling as ChangeRiderStyle, sending ChangeHelmet.
    /// </summary>
    [RPC]
    public virtual IEnumerator ChangeHelmet(int riderOption)
    {
        int count = 0;
        GameObject tempObj = null;
        while (!tempObj)
        {
            yield return 0;
            tempObj = GameObject.Find("Moto2/Rider");
            count++;
            if (count > 100) yield break;
        }
        tempObj.SendMessage("ChangeHelmet", riderOption);
    }

    /// <summary>
    /// Same polling as ChangeRiderStyle, sending ChangeHelmetStyle.
    /// </summary>
    [RPC]
    public virtual IEnumerator ChangeHelmetStyle(int riderOption)
    {
        int count = 0;
        GameObject tempObj = null;
        while (!tempObj)
        {
            yield return 0;
            tempObj = GameObject.Find("Moto2/Rider");
            count++;
            if (count > 100) yield break;
        }
        tempObj.SendMessage("ChangeHelmetStyle", riderOption);
    }

    /// <summary>
    /// Polls for the "Moto2/TRIAL" object instead and sends ChangeStyle, which the StyleControlBike
    /// on that object handles.
    /// </summary>
    [RPC]
    public virtual IEnumerator ChangeBikeStyle(int bikeOption)
    {
        int count = 0;
        GameObject tempObj = null;
        while (!tempObj)
        {
            yield return 0;
            tempObj = GameObject.Find("Moto2/TRIAL");
            count++;
            if (count > 100) yield break;
        }
        tempObj.SendMessage("ChangeStyle", bikeOption);
    }
}
