/*
 * In each LateUpdate, keeps live particles inside a sphere of bounceRadius around the object's
 * position. Optionally it also keeps them above groundLevel, measured from that position.
 * Particles that cross a boundary are clamped onto it and their velocity is mirrored. Speed is
 * kept and only the direction changes.
 */
using UnityEngine;

namespace TALVORA.Art.Particle {
	[AddComponentMenu("Effects/Particle System/Bounce In Sphere")]
	[RequireComponent(typeof(ParticleSystem))]
	[RequireComponent(typeof(ParticleSystem))]
	[ExecuteInEditMode]
	public class BounceInSphere : MonoBehaviour {

		private ParticleSystem m_System;
		private ParticleSystem.Particle[] m_Particles;

		public float bounceRadius = 1f;
		public bool bounceOnGround;
		public float groundLevel;

		void Start()
		{
			InitializeIfNeeded();
		}

		void LateUpdate()
		{
			InitializeIfNeeded();

			Vector3 pos, vel;

			Vector3 orgPos = gameObject.transform.position;
			int numParticlesAlive = m_System.GetParticles(m_Particles);
			for (int i = 0; i < numParticlesAlive; i++)
			{
				pos = m_Particles[i].position - orgPos;
				vel = m_Particles[i].velocity;

				if( bounceOnGround ) {
					// Clamps to the ground first; the sphere test below then sees the corrected
					// position.
					if( pos.y < groundLevel ) {
						pos.y = groundLevel;
						// Reflecting about up flips the vertical part: (1, -2, 0) becomes (1, 2,
						// 0).
						vel = GetReflectionVector( vel.normalized, Vector3.up ) * vel.magnitude;
					}
				}

				// A particle outside the sphere is pulled onto its surface, and its velocity is
				// reflected about the outward direction from the centre.
				if( pos.magnitude > bounceRadius ) {
					pos = pos.normalized * bounceRadius;
					vel = GetReflectionVector( vel.normalized, pos.normalized ) * vel.magnitude;
				}

				m_Particles[i].position = pos + orgPos;
				m_Particles[i].velocity = vel;
			}

			m_System.SetParticles(m_Particles, numParticlesAlive);
		}

		Vector3 GetReflectionVector(Vector3 a,Vector3 b) {
			// Mirrors a about the plane whose normal is b; b must have unit length for the result
			// to keep a's length.
			return a - 2.0f * Vector3.Dot( a, b ) * b;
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
