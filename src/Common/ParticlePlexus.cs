/*
 * Draws lines between nearby particles of the attached ParticleSystem, using a fixed pool of
 * LineRenderer copies. Start picks the parent transform from the simulation space, fills the pool,
 * and sizes the particle buffer and pair matrix to maxParticles. LateUpdate then reads the live
 * particles, gives pool entries to close pairs in order, and hides whatever is left. The connected
 * matrix only holds scratch state and is cleared every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Peltevex.Common {
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticlePlexus : MonoBehaviour {
		ParticleSystem particleSystem;
		ParticleSystem.Particle[] particles;
		/// <summary>
		/// Pair flags indexed by particle slot; a set [i, j] stops the reverse pair j, i from
		/// getting a second line in the same frame.
		/// </summary>
		bool[,] connected;
		List<LineRenderer> lineRenderers = new List<LineRenderer>();

		ParticleSystem.MainModule particleSystemMainModule;

		public LineRenderer lineRendererTemplate;
		public float maxDistance = 0.5f;
		public int maxConnections = 3;
		public int maxLineRenderers = 6;

		Transform _transform;

		/// <summary>
		/// Returns the colour with the lower grayscale brightness, and a on a tie; for white and
		/// pure red it returns red, since red's grayscale is about 0.3 against white's 1.
		/// </summary>
		Color Min(Color a, Color b) {
			return (a.grayscale > b.grayscale) ? b : a;
		}

		void Start() {
			particleSystem = GetComponent < ParticleSystem > ();
			particleSystemMainModule = particleSystem.main;
			// Lines are parented to the transform that particle positions are expressed in, so
			// local-space line points land on the particles; Local and World both use this object,
			// and Custom uses the configured space transform.
			switch (particleSystemMainModule.simulationSpace) {
			case ParticleSystemSimulationSpace.Local:
				_transform = transform;
				break;
			case ParticleSystemSimulationSpace.Custom:
				_transform = particleSystemMainModule.customSimulationSpace;
				break;
			case ParticleSystemSimulationSpace.World:
				_transform = transform;
				break;
			default:
				throw new System.NotSupportedException(string.Format("Unsupported simulation space '{0}'.", System.Enum.GetName(typeof(ParticleSystemSimulationSpace), particleSystemMainModule.simulationSpace)));
			}

			for (int i = 0; i < maxLineRenderers; i++) {
				// False keeps the template's local pose relative to the new parent rather than its
				// world pose.
				LineRenderer lr = Instantiate<LineRenderer>(lineRendererTemplate, _transform, false);
				lineRenderers.Add(lr);
			}

			int maxParticles = particleSystemMainModule.maxParticles;
			if (particles == null || particles.Length < maxParticles) {
				particles = new ParticleSystem.Particle[maxParticles];
				connected = new bool[maxParticles, maxParticles];
			}
		}

		void LateUpdate() {
			int maxParticles = particleSystemMainModule.maxParticles;
			int lineRenderersUsed = 0;
			int lineRenderersCount = lineRenderers.Count;

			// if the lineRenderersCount is greater than maxLineRenderers,
			// the plexus draws some lines that can't be destroyed afterwards.
			if (lineRenderersCount > maxLineRenderers) {
				for (int i = maxLineRenderers; i < lineRenderersCount; i++) {
					Destroy(lineRenderers[i].gameObject);
				}
				int removeCount = lineRenderersCount - maxLineRenderers;
				lineRenderers.RemoveRange(maxLineRenderers, removeCount);
				lineRenderersCount -= removeCount;
			}

			// The whole matrix is reset, not just the live count, so flags from a frame with more
			// particles cannot carry over.
			for (int i = 0; i < maxParticles; i++) {
				for (int j = 0; j < maxParticles; j++) {
					connected[i, j] = false;
				}
			}

			if (maxConnections > 0 && maxLineRenderers > 0) {
				particleSystem.GetParticles(particles);
				int particleCount = particleSystem.particleCount;
				// Comparing squared lengths avoids a square root; the default 0.5 becomes 0.25.
				float sqrMaxDistance = maxDistance * maxDistance;
				ParticleSystemSimulationSpace particleSystemSimulationSpace = particleSystemMainModule.simulationSpace;
				for (int i = 0; i < particleCount; i++) {
					if (lineRenderersUsed == maxLineRenderers) {
						break;
					}

					Vector3 position = particles[i].position;
					Color startColor = particles[i].GetCurrentColor(particleSystem);
					int connections = 0;
					// j scans every other particle, so maxConnections caps the lines started from
					// i, while lines that earlier particles drew to i are not counted.
					for (int j = 0; j < particleCount; j++) {
						if (i == j) {
							continue;
						}
						if (connected[i, j] || connected[j, i]) {
							continue;
						}

						Vector3 nearPosition = particles[j].position;
						float sqrMagnitude = Vector3.SqrMagnitude(position - nearPosition);
						Color endColor = particles[j].GetCurrentColor(particleSystem);
						if (sqrMagnitude <= sqrMaxDistance) {
							LineRenderer lineRenderer = lineRenderers[lineRenderersUsed];
							lineRenderer.enabled = true;

							// @note: this will not properly refresh the position and color of the lineRenderes if
							// the startColor||position && endColor||position, are reversed during the LateUpdate.
							// this means that if the lineRenderer was created using
							// position and color of the second particle of the current iteration
							// such values will not be updated during the next (reversed) iteration.
							// the checking of this event is skipped for performances

							lineRenderer.useWorldSpace = (particleSystemSimulationSpace == ParticleSystemSimulationSpace.World);
							lineRenderer.SetPosition(0, position);
							lineRenderer.SetPosition(1, nearPosition);
							lineRenderer.startColor = lineRenderer.endColor = Min(startColor, endColor);

							connected[i, j] = true;

							lineRenderersUsed++;
							connections++;

							// Either limit ends the inner scan, and the outer loop also stops once
							// the pool is used up.
							if (connections == maxConnections || lineRenderersUsed == maxLineRenderers) {
								break;
							}
						}
					}
				}

			}
			// Entries not claimed this frame are hidden so that the previous frame's lines do not
			// linger.
			for (int i = lineRenderersUsed; i < lineRenderersCount; i++) {
				lineRenderers[i].enabled = false;
			}
		}
	}
}
