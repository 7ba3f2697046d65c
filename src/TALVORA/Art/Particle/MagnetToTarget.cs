/*
 * Steers live particles toward target in each LateUpdate. Each frame adds a fixed-length pull
 * toward the target to each velocity and then caps the speed. The pull strength and the speed cap
 * are read from curves at the system's normalized time and multiplied by their scales. The
 * constructor sets both curves to a flat 1. The target position is read inside InitializeIfNeeded,
 * so it is refreshed every frame. When target is unset, the particles are pulled toward the
 * origin.
 */
using UnityEngine;

namespace TALVORA.Art.Particle {
	[AddComponentMenu("Effects/Particle System/Magnet To Target")]
	[RequireComponent(typeof(ParticleSystem))]
	[RequireComponent(typeof(ParticleSystem))]
	[ExecuteInEditMode]
	public class MagnetToTarget : MonoBehaviour {

		private ParticleSystem m_System;
		private ParticleSystem.Particle[] m_Particles;
		private Vector3 m_TargetPos;

		public Transform target;
		public AnimationCurve magnetPowerCurve;
		public AnimationCurve maxSpeedCurve;

		public float magnetPowerScale = 6f;
		public float maxSpeedScale = 1f;

		/// <summary>
		/// Sets flat default curves; values saved on the component replace these when it is loaded.
		/// </summary>
		public MagnetToTarget() {
			magnetPowerCurve = new AnimationCurve();
			magnetPowerCurve.AddKey(new Keyframe(0, 1));
			magnetPowerCurve.AddKey(new Keyframe(1, 1));

			maxSpeedCurve = new AnimationCurve();
			maxSpeedCurve.AddKey(new Keyframe(0, 1));
			maxSpeedCurve.AddKey(new Keyframe(1, 1));
		}

		void Start() {
			InitializeIfNeeded();
		}

		void LateUpdate() {
			InitializeIfNeeded();

			int numParticlesAlive = m_System.GetParticles(m_Particles);

			Vector3 direction, velocity;

			// カーブに応じて追尾速度を変更
			var time = m_System.time / m_System.main.duration;
			float magnetPower = magnetPowerCurve.Evaluate(time) * magnetPowerScale;
			float maxSpeed = maxSpeedCurve.Evaluate(time) * maxSpeedScale;
			for (int i = 0; i < numParticlesAlive; i++)
			{
				// 方向
				direction = (m_TargetPos - m_Particles[i].position).normalized * magnetPower * Time.deltaTime;
				// 新速度
				velocity = m_Particles[i].velocity + direction;
				// スピード制限
				if( velocity.magnitude > maxSpeed ) {
					// A velocity of (3, 4, 0), magnitude 5, with maxSpeed 1 becomes (0.6, 0.8, 0).
					velocity = velocity.normalized * maxSpeed;
				}

				m_Particles[i].velocity = velocity;
			}

			m_System.SetParticles(m_Particles, numParticlesAlive);
		}

		private void InitializeIfNeeded()
		{
			if (m_System == null)
				m_System = gameObject.GetComponent<ParticleSystem>();

			if (m_Particles == null)
				m_Particles = new ParticleSystem.Particle[m_System.main.maxParticles];

			if (target == null) {
				m_TargetPos = new Vector3(0f, 0f, 0f);
			} else {
				m_TargetPos = target.position;
			}
		}
	}

}
