// Stands in for UnityEngine.ParticleSystem and Light: values kept, nothing drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Color color;
			public float size, lifetime;
		}

		Particle[] particles = new Particle[0];
		public void SetParticles(Particle[] p, int size) { particles = new Particle[size]; System.Array.Copy(p, particles, size); }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
