using UnityEngine;

namespace TALVORA.Art.Particle {
	[AddComponentMenu("Effects/Particle System/Place To Grid")]
	[RequireComponent(typeof(ParticleSystem))]
	public class PlaceToGrid : MonoBehaviour {

		private ParticleSystem m_System;
		private ParticleSystem.Particle[] m_Particles;

		public Vector3 min;
		public Vector3 max;

		void Start()
		{
			Reset();
		}

		void LateUpdate()
		{
			Reset();
		}

		public void Reset()
		{
			if (m_System == null)
				m_System = GetComponent<ParticleSystem>();
			if (m_Particles == null || m_Particles.Length < m_System.main.maxParticles)
				m_Particles = new ParticleSystem.Particle[m_System.main.maxParticles];

			// The live particles are laid row by row on a square grid spanning min..max in x and z,
			// at the height of min.
			int num = m_System.GetParticles(m_Particles);
			int side = Mathf.Max(1, Mathf.CeilToInt(Mathf.Sqrt(num)));
			for (int i = 0; i < num; i++)
			{
				float x = side > 1 ? (float)(i % side) / (side - 1) : 0.5f;
				float z = side > 1 ? (float)(i / side) / (side - 1) : 0.5f;
				m_Particles[i].position = new Vector3(Mathf.Lerp(min.x, max.x, x), min.y, Mathf.Lerp(min.z, max.z, z));
			}
			m_System.SetParticles(m_Particles, num);
		}
	}
}
