using UnityEngine;

namespace Peltevex.Scenes.AR
{
	/// <summary>
	/// Each frame, places the particles of every system in particleSystems on the points in
	/// posList, one particle per point, and dims and flattens those close to m_camera.
	/// </summary>
	public class SearchingArea : MonoBehaviour
	{
		/// <summary>
		/// Point index matches particle index, so only the first posList.Length live particles of
		/// each system are placed.
		/// </summary>
		[System.NonSerialized]
		public Vector3[] posList;
		public Camera m_camera;
		public AnimationCurve scalingCurve;
		public float scalingDistance;

		[SerializeField]
		private ParticleSystem[] particleSystems;

		private class ParticleInfo
		{
			public ParticleSystem particleSystem;
			public ParticleSystem.Particle[] particles;
			public Color[] colors;
			public Vector3[] sizes;
		}

		/// <summary>
		/// Built once, one entry per particle system, with color and size arrays sized to that
		/// system's maxParticles.
		/// </summary>
		ParticleInfo[] particleInfos;

		void InitializeIfNeeded()
		{
			if (particleInfos == null)
			{
				particleInfos = new ParticleInfo[particleSystems.Length];
				for (int i = 0; i < particleSystems.Length; i++)
				{
					particleInfos[i] = new ParticleInfo();
					ParticleSystem.MainModule main = particleSystems[i].main;

					particleInfos[i].particleSystem = particleSystems[i];
					particleInfos[i].particles = new ParticleSystem.Particle[main.maxParticles];

					particleInfos[i].colors = new Color[main.maxParticles];
					Color colorMax = main.startColor.colorMax;
					Color colorMin = main.startColor.colorMin;

					for (int particleIndex = 0; particleIndex < particleInfos[i].colors.Length; particleIndex++)
					{
						// Each particle slot keeps one random color from the start color's range,
						// so colors don't change between frames.
						particleInfos[i].colors[particleIndex] = Color.Lerp(colorMax, colorMin, Random.value);
					}

					particleInfos[i].sizes = new Vector3[main.maxParticles];

					for (int particleIndex = 0; particleIndex < particleInfos[i].sizes.Length; particleIndex++)
					{
						// Only the constant min and max of each axis are read.
						float x = Mathf.Lerp(main.startSizeX.constantMax, main.startSizeX.constantMin, Random.value);
						float y = Mathf.Lerp(main.startSizeY.constantMax, main.startSizeY.constantMin, Random.value);
						float z = Mathf.Lerp(main.startSizeZ.constantMax, main.startSizeZ.constantMin, Random.value);

						particleInfos[i].sizes[particleIndex] = new Vector3(x, y, z);
					}
				}
			}

			if (posList == null)
			{
				// With no points, no particle is placed and every live particle is blackened
				// below.
				posList = new Vector3[0];
			}
		}

		void LateUpdate()
		{
			InitializeIfNeeded();

			Vector3 camPos = this.m_camera.transform.position;

			for (int infoIndex = 0; infoIndex < particleInfos.Length; infoIndex++)
			{
				ParticleInfo info = particleInfos[infoIndex];

				int particleCount = info.particleSystem.GetParticles(info.particles);

				for (int index = 0; index < particleCount; index++)
				{
					if (index >= posList.Length)
					{
						break;
					}

					info.particles[index].position = posList[index];

					float dist = (camPos - posList[index]).magnitude;

					if (dist < scalingDistance)
					{
						// The curve input runs from 0 at the camera to 1 at scalingDistance, so a
						// distance of 1 with a scalingDistance of 4 reads the curve at 0.25.
						float value = scalingCurve.Evaluate(dist / scalingDistance);

						info.particles[index].startColor = info.colors[index] * value;
						// Only the height is scaled by the curve; X and Z keep their stored size.
						info.particles[index].startSize3D = new Vector3(info.sizes[index].x, info.sizes[index].y * value, info.sizes[index].z);
					}
					else
					{
						info.particles[index].startColor = info.colors[index];
						info.particles[index].startSize3D = info.sizes[index];
					}
				}

				//make extra particles invisible
				for (int index = posList.Length; index < particleCount; index++)
				{
					if (index < info.particles.Length)
						info.particles[index].startColor = Color.black;
				}

				// The live particle count stays at particleCount.
				info.particleSystem.SetParticles(info.particles, particleCount);
			}
		}
	}
}
