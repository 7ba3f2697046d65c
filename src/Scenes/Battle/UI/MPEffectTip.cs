/*
 * Shows a small MP effect chip for damage, recovery or use. Create picks the prefab for the type,
 * instantiates it under the given root and leaves it inactive. Play activates it and fires the
 * entry trigger, and Stop fires the out trigger. The callback set on the out animation's end
 * deactivates it again. IsPlaying keeps repeated Play or Stop calls from refiring a trigger.
 */
using UnityEngine;

using Peltevex.Game.Battle;
using Peltevex.Scenes.Battle.UI.AnimEvent;

namespace Peltevex.Scenes.Battle.UI {

	/// <summary>
	/// MP表示エフェクト(チップ)
	/// </summary>
	public class MPEffectTip : MonoBehaviour {
		private const string AnimationEntry = "entry";
		private const string AnimationOut = "out";

		[SerializeField]
		private Animator animator_;
		[SerializeField]
		private MpTipEff animMpTipEff_;

		public bool IsPlaying { get; private set; }

		public enum Type {
			Damage,
			Recovery,
			Use,
		}

		/// <summary>
		/// Indexed in the order the Type values are declared; Create maps each case to its entry
		/// explicitly and falls back to the first.
		/// </summary>
		private static readonly string[] PrefabPath = new string[] {
			"battle_mp_damage_eff_tip",
			"battle_mp_recovery_eff_tip",
			"battle_mp_use_eff_tip",
		};

		/// <summary>
		/// ビューを生成する
		/// </summary>
		public static MPEffectTip Create( Type type, Transform root ) {
			var path = PrefabPath[ 0 ];

			switch( type ) {
			case Type.Damage: path = PrefabPath[0]; break;
			case Type.Recovery: path = PrefabPath[1]; break;
			case Type.Use: path = PrefabPath[2]; break;
			}

			var view = Sys.UI.Manager.Create<MPEffectTip>( ResourcePath.createUI( path ), root, "battle", null, TALVORA.uGUI.Layer.UI, false );

			view.Setup();

			return view;
		}
		
		/// <summary>
		/// MPエフェクトを再生する
		/// </summary>
		public void Play() {
			if( ! gameObject.activeSelf ) {
				gameObject.SetActive( true );
			}

			if( IsPlaying ) {
				return;
			}

			IsPlaying = true;

			animator_.SetTrigger( AnimationEntry );
		}

		/// <summary>
		/// MPエフェクトを停止する
		/// </summary>
		public void Stop() {
			if( ! IsPlaying ) {
				return;
			}

			IsPlaying = false;

			// IsPlaying is already cleared even when the object is inactive, so a later Play can
			// still start again.
			if( gameObject.activeSelf ) {
				animator_.SetTrigger( AnimationOut );
			}
		}

		/// <summary>
		/// 親を設定する
		/// </summary>
		public void SetParent( Transform parent ) {
			gameObject.transform.SetParent( parent );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Setup() {
			// 常時アクティブで管理
			gameObject.SetActive( false );

			// アウトアニメーションの後に非アクティブにする
			animMpTipEff_.OutEnd = () => {
				gameObject.SetActive( false );
			};
		}
	}
}
