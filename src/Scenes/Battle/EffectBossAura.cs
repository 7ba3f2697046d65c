/*
 * Points the child particle systems' skinned-mesh emitters at a boss model's skinned mesh and
 * keeps them so they can be stopped together later. Only the first non-null SkinnedMeshRenderer in
 * the array is used.
 */
namespace Peltevex.Scenes.Battle
{
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Rendering;

	public class EffectBossAura : MonoBehaviour
	{
		public EffectBossAura()
		{
		}

		public void SetMaterials(Renderer[] renderers)
		{
			if (renderers == null) { return; }

			particles_.Clear();

			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
			foreach (var mesh in renderers.OfType<SkinnedMeshRenderer>())
			{
				if (mesh == null) { continue; }

				// エフェクトシステムの実体と親にサイズを補正
				float rescale = 1f / mesh.transform.parent.localScale.x;
				mesh.transform.localScale = Vector3.one * rescale;

				foreach (var sys in particleSystems)
				{
					// The particle list is filled only inside this loop, so if no skinned mesh is
					// found it stays empty and Stop does nothing.
					particles_.Add(sys);

					var shapes = sys.shape;
					if (shapes.shapeType == ParticleSystemShapeType.SkinnedMeshRenderer)
					{
						shapes.skinnedMeshRenderer = mesh;
					}
				}
				break;
			}
		}

		public void Stop()
		{
			foreach (var particle_system in particles_)
			{
				particle_system.Stop();
			}
		}

		private void Awake()
		{
		}

		void Start()
		{
		}

		void Update()
		{
		}

		private void OnDestroy()
		{
		}

		//	ボスオーラのパーティクル
		List<ParticleSystem> particles_ = new List<ParticleSystem>();
	}
}
