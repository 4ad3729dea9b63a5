using UnityEngine;
using System;

/// <summary>
/// The bike body's drive (on "TRIAL"): each physics step it takes the inputs its settings name
/// and drives the rear wheel ("RearWheel") through rearWheelMotor; a fresh pull on the steer
/// input with the rear wheel on the ground makes the bike hop; and a jolt in the body's velocity
/// is softened. The throttle is the bike's Moto2 input, the steer input its player's balance.
/// </summary>
[Serializable]
public class SimpleKart : MonoBehaviour
{
	public enum InputSettingType { UseMotorInput, NoInput, UseSteerInput }

	public InputSettingType GetRearWheelMotorInputSetting = InputSettingType.UseMotorInput;
	public InputSettingType GetRearWheelSteerInputSetting = InputSettingType.NoInput;
	public InputSettingType GetFrontWheelSteerInputSetting = InputSettingType.UseSteerInput;

	// Torque on the rear wheel at full input. The motor gives no more once the wheel spins faster
	// than rearSpeedLimit or the body goes faster than rearVelLimit.
	public float rearWheelMotor = 20000;
	public float rearSpeedLimit = 9;
	public float rearVelLimit = 80;
	// The hop: an impulse of jumpForce along jumpRel, a direction in the body's own axes.
	public Vector3 jumpRel = Vector3.up;
	public float jumpForce;
	// A change of the body's velocity in one step larger than maxError is cut to corError of it.
	public float maxError = 30;
	public float corError = 0.5f;
	// The previous step's steer input and body velocity.
	public float preRelSp;
	public Vector3 preRelVel;

	private Rigidbody myRigidbody;
	private Rigidbody rearWheel;
	private Moto2 moto;
	private int playerNumber;

	// Spawner calls InitScript on the karts it sets up; a kart it leaves alone starts here.
	public virtual void Start ()
	{
		if (myRigidbody == null)
			InitScript();
	}

	public virtual void InitScript ()
	{
		myRigidbody = GetComponent<Rigidbody>();
		rearWheel = transform.Find("RearWheel").GetComponent<Rigidbody>();
		moto = transform.parent.GetComponent<Moto2>();
		playerNumber = transform.parent.name.Contains("2") ? 2 : 1;
		preRelSp = 0;
		preRelVel = myRigidbody.velocity;
	}

	public virtual void FixedUpdate ()
	{
		if (myRigidbody.isKinematic || GUISettingss.isOnReplay)
			return;

		float motor = GetInput(GetRearWheelMotorInputSetting);
		if (Mathf.Abs(rearWheel.angularVelocity.z) < rearSpeedLimit && myRigidbody.velocity.magnitude < rearVelLimit)
			rearWheel.AddTorque(-transform.forward * motor * rearWheelMotor);

		float steer = Mathf.Clamp(GetInput(GetRearWheelSteerInputSetting) + GetInput(GetFrontWheelSteerInputSetting), -1, 1);
		bool rearOnGround = playerNumber == 2 ? !Moto2.isRearOnAir2 : !Moto2.isRearOnAir;
		if (steer > 0.5f && preRelSp <= 0.5f && rearOnGround)
			myRigidbody.AddForce(transform.TransformDirection(jumpRel) * jumpForce, ForceMode.Impulse);
		preRelSp = steer;

		Vector3 change = myRigidbody.velocity - preRelVel;
		if (change.magnitude > maxError)
			myRigidbody.velocity = preRelVel + change * corError;
		preRelVel = myRigidbody.velocity;
	}

	// The throttle is the bike's Moto2 input (a static copy has none); the steer input is the
	// player's balance.
	float GetInput (InputSettingType setting)
	{
		if (setting == InputSettingType.UseMotorInput)
			return moto ? moto.motorInput : 0;
		if (setting == InputSettingType.UseSteerInput)
			return playerNumber == 2 ? Moto2.balance2 : Moto2.balance1;
		return 0;
	}
}
