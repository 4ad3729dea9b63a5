// Stand-in for UnityEngine's particles: the legacy emitter's particle list and settings, and ParticleSystem playback calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
		public Color color;
		public float energy;
	}

	// Particles are only made by Emit and changed through particles; nothing moves or ages them.
	public class ParticleEmitter : Component
	{
		bool isEnabled = true;
		List<Particle> live = new List<Particle>();
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public Vector3 localVelocity;

		public int particleCount { get { return live.Count; } }
		public Particle[] particles
		{
			get { return live.ToArray(); }
			set { live = new List<Particle>(value); }
		}

		public void Emit (int count)
		{
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.color = Color.white;
				p.energy = 1f;
				live.Add(p);
			}
		}
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
		public float sizeGrow;
	}

	public class ParticleRenderer : Renderer
	{
		public float maxParticleSize = 0.25f;
	}

	public class ParticleSystem : Component
	{
		public void Play () {}
		public void Pause () {}
		public void Simulate (float t) {}
	}
}
