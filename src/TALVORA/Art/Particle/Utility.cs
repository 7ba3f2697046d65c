/*
 * Scales a particle effect in place by multiplying the start size and the emitter shape radius of
 * every ParticleSystem under a root.
 */
using UnityEngine;

namespace TALVORA.Art.Particle {
	/// <summary>
	/// パーティクルの便利関数
	/// </summary>
	public static class Utility {

		/// <summary>
		/// 子も含めたパーティクルの大きさを倍率で変える( 何度も呼ぶと掛け合わさる )
		/// </summary>
		public static void ScaleParticle(Transform root, float scale)
		{
			if (root == null)
			{
				return;
			}
			// Passing true includes inactive children.
			foreach (ParticleSystem ps in root.GetComponentsInChildren<ParticleSystem>(true))
			{
				ParticleSystem.MainModule main = ps.main;
				main.startSizeMultiplier *= scale;
				// 発生範囲も合わせる
				ParticleSystem.ShapeModule shape = ps.shape;
				shape.radius *= scale;
			}
		}
	}
}
