namespace Peltevex.Common {
	using UnityEngine;

	/// <summary>
	/// エフェクト拡大縮小
	/// </summary>
	public class EffectScaler : MonoBehaviour {

		/// <summary>
		/// スケール値
		/// </summary>
		public float scale = 1.0f;


		/// <summary>
		/// スケール設定
		/// </summary>
		private void SetScale(){
			// スケールだけ設定しておく
			transform.localScale = transform.localScale * scale;

			// 各種パーティクルのスケール設定
			ParticleSystemRenderer[] renders = gameObject.GetComponentsInChildren<ParticleSystemRenderer>();
			// Only stretched particles use lengthScale, so other render modes are left as they
			// are.
			foreach (var item in renders) {
				if (item.renderMode == ParticleSystemRenderMode.Stretch) {
					item.lengthScale *= scale;
				}
			}
			ParticleSystem[] pss = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var ps in pss) {
				var main = ps.main;
				// Gravity is scaled too, so falling particles keep the same proportion to the
				// scaled size.
				main.gravityModifierMultiplier *= scale;
			}
		}

		// Use this for initialization
		void Awake () {
		}
		// Use this for initialization
		void Start () {
			// Runs once. The scale multiplies the existing localScale, so it adds to whatever
			// scale the prefab already has.
			SetScale();
		}

		// Update is called once per frame
		void Update () {
		}

		void OnDestroy(){
		}
	}
}
