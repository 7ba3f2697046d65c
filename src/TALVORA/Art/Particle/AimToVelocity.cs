/*
 * In each LateUpdate, and in the editor as well, turns every live particle to face along its
 * velocity. A twist about that direction is added, growing with the system's time at
 * twistRotateAngle degrees per second.
 */
using UnityEngine;

namespace TALVORA.Art.Particle {
	[AddComponentMenu("Effects/Particle System/Aim To Velocity")]
	[RequireComponent(typeof(ParticleSystem))]
	[RequireComponent(typeof(ParticleSystem))]
	[ExecuteInEditMode]
	public class AimToVelocity : MonoBehaviour {

		private ParticleSystem m_System;
		private ParticleSystem.Particle[] m_Particles;

		public float twistRotateAngle;

		void Start()
		{
			InitializeIfNeeded();
		}

		void LateUpdate()
		{
			InitializeIfNeeded();
			// Particles are left untouched in any frame where the system's time equals its
			// duration exactly.
			if (m_System.time == m_System.main.duration)
			{
				return;
			}

			int numParticlesAlive = m_System.GetParticles(m_Particles);
			for (int i = 0; i < numParticlesAlive; i++)
			{
				Quaternion rot = Quaternion.LookRotation(m_Particles[i].velocity);
				var twistRot = Quaternion.AngleAxis( m_System.time * twistRotateAngle, m_Particles[i].velocity );

				rot = twistRot * rot;
				m_Particles[i].rotation3D = rot.eulerAngles;
			}

			m_System.SetParticles(m_Particles, numParticlesAlive);
		}

		private void InitializeIfNeeded()
		{
			if (m_System == null)
				m_System = gameObject.GetComponent<ParticleSystem>();

			if (m_Particles == null)
				m_Particles = new ParticleSystem.Particle[m_System.main.maxParticles];
		}
	}

}
