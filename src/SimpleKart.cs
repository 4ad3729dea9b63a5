using UnityEngine;
using System;

/// <summary>
/// The drive settings and tuning of a bike body ("TRIAL"): which input drives the rear wheel and
/// steers, the motor and speed limits, the hop, and the previous step's steer input and velocity.
/// Spawner sets them on each new bike and copies them from bike to bike; Moto2 does the driving.
/// </summary>
[Serializable]
public class SimpleKart : MonoBehaviour
{
	public enum InputSettingType { UseMotorInput, NoInput, UseSteerInput }

	public InputSettingType GetRearWheelMotorInputSetting = InputSettingType.UseMotorInput;
	public InputSettingType GetRearWheelSteerInputSetting = InputSettingType.NoInput;
	public InputSettingType GetFrontWheelSteerInputSetting = InputSettingType.UseSteerInput;

	public float rearWheelMotor = 20000;
	public float rearSpeedLimit = 9;
	public float rearVelLimit = 80;
	public Vector3 jumpRel = Vector3.up;
	public float jumpForce;
	public float maxError = 30;
	public float corError = 0.5f;
	public float preRelSp;
	public Vector3 preRelVel;

	// The previous step starts from the body at rest where it is now.
	public virtual void InitScript ()
	{
		preRelSp = 0;
		preRelVel = GetComponent<Rigidbody>().velocity;
	}
}
