/*
 * Plays the increase or decrease particle effect over a press-turn icon. Create instantiates the
 * holder prefab. Initialize loads both effect prefabs from asset bundles once, parks them inactive
 * under the effect root and keys them by EffectType. Play picks one and starts PlayEffect, which
 * restarts it and waits until its first child ParticleSystem stops. It then hides the effect and
 * reports through FinishFunc.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

namespace Peltevex.Scenes.Battle.UI {
	public class PressturnIconEffect : MonoBehaviour {
		public enum EffectType {
			Up,
			Down,
		}

		private const string PrefabUIPrefix = "Prefabs/Battle/UI/";
		private const string ViewPrefabName = "battle_pressturn_icon_effect";

		private Transform effectRoot_;
		private GameObject effect_;
		private IEnumerator coroutineEffect_;
		private System.Action<bool> finishFunc_;
		/// <summary>
		/// Filled once by Initialize; a second Initialize call would throw in Dictionary.Add
		/// because both keys already exist.
		/// </summary>
		private Dictionary<EffectType, GameObject> effectDict_ = new Dictionary<EffectType, GameObject>();
		private bool isPlaying_;

		/// <summary>
		/// Getter/Setter for finish.
		/// エフェクト終了後のFunc<bool>を設定する
		/// </summary>
		public System.Action<bool> FinishFunc {get{return finishFunc_;}set{finishFunc_=value;}}

		public bool IsPlaying { get { return isPlaying_; } }

		/// <summary>
		/// ピン立ち小悪魔エフェクトクラスの生成
		/// </summary>
		public static PressturnIconEffect Create(Transform viewRoot, Transform root) {
			var panel = Sys.UI.Manager.Create( PrefabUIPrefix + ViewPrefabName, viewRoot, "battle", null, TALVORA.uGUI.Layer.UI, false );

			var obj = panel.GetComponent<PressturnIconEffect>();
			obj.Initialize( root );

			return obj;
		}
		
        /// <summary>
        /// 生成後の初期化
        /// </summary>
        /// <param name="effectRoot">
        /// エフェクトを表示するルート
        public void Initialize(Transform effectRoot) {
			effectRoot_ = effectRoot;

			System.Action<EffectType, string> CreateEffectPrefab = (type, effectName) => {
				var prefab = TALVORA.Ab.Manager.LoadAsset( effectName ) as GameObject;
				var panel = Sys.UI.Manager.Create( prefab, effectRoot_, "battle", null, TALVORA.uGUI.Layer.UI, false );

				panel.SetActive( false );

				effectDict_.Add( type, panel );
			};

			CreateEffectPrefab( EffectType.Up, "eff_ui_increase_pressturn_icon.prefab" );
			CreateEffectPrefab( EffectType.Down, "eff_ui_decrease_pressturn_icon.prefab" );
        }

		/// <summary>
		/// ピンチ演出
		/// </summary>
		public void Play(EffectType type) {
			if (type == EffectType.Up) {
				effect_ = effectDict_[EffectType.Up];
			} else {
				effect_ = effectDict_[EffectType.Down];
			}

			// コルーチンをStart
			coroutineEffect_ = PlayEffect();
			StartCoroutine(coroutineEffect_);
		}

		/// <summary>
		/// ピンチ小悪魔演出
		/// </summary>
		private IEnumerator PlayEffect() {
			// effect_ is read once at the start, so a later Play that changes effect_ does not
			// redirect this run.
			var instantEffect = effect_;
			// Deactivating then activating forces a fresh activation even when the object is still
			// active from a previous run.
			instantEffect.SetActive(false);
			instantEffect.SetActive(true);
			// Only z is flattened to 0; x and y keep the placement given by the effect root.
			instantEffect.transform.position = new Vector3(instantEffect.transform.position.x, instantEffect.transform.position.y, 0f);

			BattleCommon.SetParticleOrderInLayer(instantEffect, Const.OrderInLayer.IconPressEffParticle);
			var effectParticle = instantEffect.GetComponentInChildren<ParticleSystem>();
			// The wait ends on the first frame the found ParticleSystem reports it is no longer
			// playing.
			while(effectParticle.isPlaying) {
				yield return null;
			}

			isPlaying_ = false;
			
			// エフェクトを非表示にする
			instantEffect.SetActive(false);

			if (finishFunc_ != null) {
				// Always passes true; the callback stays assigned for later plays.
				finishFunc_(true);
			}
		}
		
		#region Base methods

		// Use this for initialization
		private void Awake() {}
		
		// Use this for initialization
		private void Start() {}
		
		// Update is called once per frame
		private void Update() {}
		
		private void OnDestroy() {}

		#endregion //Base methods
	}
}
