/*
 * Pushes a rider's elbow rigidbody sideways each physics step in proportion to that rider's
 * balance input; in the "Game" scene it also registers the elbow with the Recorder and attaches a
 * HandControl to its hand. Start caches the head and animation controller that FixedUpdate reads
 * so it can stay idle while the elbow is kinematic or the rider is paralysed, crashed, finished,
 * replaying or paused.
 */
using UnityEngine;

[System.Serializable]
public class ElbowControl : MonoBehaviour{

    public float elbowTorque;
    float rightLeft;
    Rigidbody myRigidbody;
    bool isInGame;
    Transform myTransform;
    HandControl tempControl;
    PilotHead pilotHead;
    RiderAnimControl riderAnim;
    bool isLeft;
    CharacterJoint myJoint;
    float lowTwist;
    float highTwist;

    // Use this for initialization
    public virtual void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myTransform = transform;
        isInGame = Application.loadedLevelName.Equals("Game");
        Transform parent = transform;
        // Side comes only from the object name: "IZQ" or "Left" anywhere in it marks a left elbow,
        // which decides whether "Left Hand" or "Right Hand" gets the HandControl below.
        isLeft = gameObject.name.Contains("IZQ") || gameObject.name.Contains("Left");
        while (parent.gameObject.name != "HOMBROS" && parent.gameObject.name != "Chest")
            parent = parent.parent;
        if (parent != null)
        {
            pilotHead = parent.GetComponentInChildren(typeof(PilotHead)) as PilotHead;
            riderAnim = (this.transform.root.Find("Rider").GetComponent(typeof(RiderAnimControl))) as RiderAnimControl;
        }
        parent = null;
        if (isInGame)
        {
            Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
            if (isLeft)
            {
                tempControl = (this.transform.Find("Left Hand").gameObject.AddComponent(typeof(HandControl))) as HandControl;
                tempControl.InitScript();
            }
            else
            {
                tempControl = (this.transform.Find("Right Hand").gameObject.AddComponent(typeof(HandControl))) as HandControl;
                tempControl.InitScript();
            }
        }
        myJoint = (gameObject.GetComponent(typeof(CharacterJoint))) as CharacterJoint;
        lowTwist = myJoint.lowTwistLimit.limit;
        highTwist = myJoint.highTwistLimit.limit;
    }

    public virtual void FixedUpdate()
    {
        if (myRigidbody.isKinematic || pilotHead.isParalized)
            return;
        if ((riderAnim.playerNumber == 1 && GUISettingss.isPilotCrashed) || (riderAnim.playerNumber == 2 && GUISettingss.isPilot2Crashed))
            return;
        if (GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay)
            return;
        if (!GUINavegation.paused)
        {
            if (riderAnim.playerNumber == 1) rightLeft = Moto2.balance1;
            if (riderAnim.playerNumber == 2) rightLeft = Moto2.balance2;
            // Balance is clamped to [-1, 1] before use; with elbowTorque 2, a balance of 0.8 gives
            // a torque of -1.6 about the forward axis.
            rightLeft = Mathf.Clamp(rightLeft, -1, 1);
            myRigidbody.AddTorque(Vector3.forward * rightLeft * -elbowTorque);
            // Past 0.5 an extra torque of 1000 times elbowTorque is added in the same direction,
            // so the 0.8 case above totals -2001.6.
            if (rightLeft > 0.5f)
                myRigidbody.AddTorque(Vector3.forward * -elbowTorque * 1000);
        }
    }
}
