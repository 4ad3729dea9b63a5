// Stand-in for UnityEngine's Rigidbody: the body's state, and forces turned straight into velocity changes.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;

		// What forces and torques the scripts put on the body this step came to (as forces), for the joints on it.
		internal float pushed, twisted;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce (Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce (Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			Vector3 change = Change(force, mode);
			velocity += change;
			pushed += change.magnitude * mass / Time.fixedDeltaTime;
		}

		// The body's inertia is taken as its mass about every axis.
		public void AddTorque (Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque (Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			Vector3 change = Change(torque, mode);
			angularVelocity += change;
			twisted += change.magnitude * mass / Time.fixedDeltaTime;
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}

		// A push away from position, fading linearly to nothing at radius; upwardsModifier lowers the apparent centre.
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 away = position - from;
			float distance = away.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 dir = distance > 0f ? away / distance : Vector3.up;
			AddForce(dir * explosionForce * scale, mode);
		}

		Vector3 Change (Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
	}
}
