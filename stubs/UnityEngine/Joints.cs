// Stand-in for UnityEngine's joints: their settings and limits as data.
namespace UnityEngine
{
	public struct SoftJointLimit
	{
		public float limit;
	}

	public struct SoftJointLimitSpring
	{
		public float spring;
		public float damper;
	}

	/// <summary>
	/// Plain data in this stub; nothing acts on these settings.
	/// </summary>
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
		public Vector3 axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true;
		public bool enablePreprocessing = true;
		public float breakForce = float.PositiveInfinity;
		public float breakTorque = float.PositiveInfinity;
	}

	public class HingeJoint : Joint {}

	public class SpringJoint : Joint
	{
		public float spring = 10f;
		public float damper = 0.2f;
	}

	public class ConfigurableJoint : Joint
	{
		public SoftJointLimit linearLimit;
	}

	public class CharacterJoint : Joint
	{
		public SoftJointLimit lowTwistLimit;
		public SoftJointLimit highTwistLimit;
		public SoftJointLimit swing1Limit;
		public SoftJointLimit swing2Limit;
		public SoftJointLimitSpring twistLimitSpring;
		public SoftJointLimitSpring swingLimitSpring;
		public bool enableProjection;
	}
}
