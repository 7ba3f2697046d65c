/*
 * Animates one press-turn icon between empty, half and full, with count holding 0, 1 or 2.
 * SetEmpty, SetHalf and SetFull pick an animator trigger from the old count, store the new count
 * and return whether a heal or damage effect played. Callers set AnimationFinish first. It is
 * called once when an animator state exits, or at once when nothing needs to animate. A
 * full-to-half change during a command is split into full_out, a timed wait and half_entry.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

using Peltevex.Game.Battle;

namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// 個別のピンチターン画像を管理する
	/// </summary>
	public class PressturnItemView : MonoBehaviour {
		private const string AnimatorPrefix = "pressturn_";
		private const string AnimatorKeyFullOut = "full_out";
		private const string AnimatorKeyEmptyToHalf = "half_entry";

		[SerializeField]
		private Animator animator;
		[SerializeField]
		private Image[] imgIconArray;
		[SerializeField]
		private float fullToHalfTime = 0.30f;
		[SerializeField]
		private ParticleSystem[] particleArray;
		[SerializeField]
		private LightMode.Data lightMode_;

		private PressturnIconEffect iconEffect_;
		// 現在の状態を保持する(2,1,0)
		int count;
		// 1回のアニメーションが終了した時に実行する
		private System.Action animationFinish_;

		// ターン自動でFULL->HALFの際時間がかかる演出があるため、一時的にONにする
		private bool isFullToHalf_;

		private IEnumerator fullToHalfCoroutine;

		/// <summary>
		/// ピンチターン値を返す
		/// </summary>
		/// <value>The count.</value>
		public int Count { get {return count;} }

		public System.Action AnimationFinish { get { return animationFinish_; } set { animationFinish_ = value; } }

		public static PressturnItemView Create(Transform root) {
			var panel = Sys.UI.Manager.Create<PressturnItemView>( ResourcePath.createUI( "battle_pressturn_icon" ), root, "battle", null, TALVORA.uGUI.Layer.UI, false );

			panel.Initialize();

			return panel;
		}
		#region Initialize

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			lightMode_.Process();

			// The parent serves as both view root and effect root, so the effect sits beside the
			// icon rather than inside it.
			iconEffect_ = PressturnIconEffect.Create(transform.parent, transform.parent);

			var animatorStateMachine = animator.GetBehaviour<AnimatorStateMachine>();
			// Without this behaviour no exit events arrive, and AnimationFinish is then only
			// called by the synchronous paths in the Set methods.
			if( animatorStateMachine == null ) {
				return;
			}

			animatorStateMachine.EventOnStateExit += ( anim, stateInfo, layerIndex ) => {
				// State names carry the pressturn_ prefix while triggers do not. Only the exit of
				// full_out during a full-to-half change with a non-empty count schedules
				// half_entry after fullToHalfTime; every other exit reports the finish.
				if( isFullToHalf_ &&
				    stateInfo.IsName( AnimatorPrefix + AnimatorKeyFullOut ) &&
				    count != 0) {
					isFullToHalf_ = false;

					// Drops any earlier pending half_entry so only one is scheduled.
					StopAllCoroutines();

					// コルーチン開始
					this.fullToHalfCoroutine = BattleCommon.WaitActionWithParam(this.fullToHalfTime, () => {
						animator.SetTrigger(AnimatorKeyEmptyToHalf);
					});
					StartCoroutine(this.fullToHalfCoroutine);
				}
				else {
					CallAnimationFinish();
				}
			};
		}
		#endregion

		/// <summary>
		/// アイコンの色を変更する
		/// </summary>
		public void SetColor(Color color) {
			for (int i = 0; i < imgIconArray.Length; i++) {
				if (imgIconArray[i] == null) {
					continue;
				}
				imgIconArray[i].color = color;
			}

			for (int i = 0; i < particleArray.Length; i++) {
				ParticleSystem.MinMaxGradient tempMinMaxGradient = new ParticleSystem.MinMaxGradient();
				tempMinMaxGradient.mode = ParticleSystemGradientMode.Color;
				tempMinMaxGradient.color = color;
				ParticleSystem.MainModule _particleSystemMainModule = particleArray[i].main;
				_particleSystemMainModule.startColor = tempMinMaxGradient;
			}
		}

		/// <summary>
		/// フルアイコンにアニメーションして渡す
		/// </summary>
		public bool SetFull(int decCount, bool isPlus = false) {
			var isAnimation = false;
			// Values outside 0 to 2 take this branch and play an entry as from empty.
			switch (count) {
			case 0:
			default:
				if (isPlus) {
					animator.SetTrigger("plus_entry");
					isAnimation = true;
				} else {
					animator.SetTrigger("full_entry");
					isAnimation = true;
				}
				break;
			// From half, half_out and full_entry are queued together; false is returned, so no
			// heal is counted for this step.
			case 1:
				animator.SetTrigger("half_out");
				animator.SetTrigger("full_entry");
				break;
			// Already full: nothing animates, so the finish callback runs at once.
			case 2:
				CallAnimationFinish();
				break;
			}
			count = 2;
			return isAnimation;
		}
		/// <summary>
		/// ハーフアイコンにアニメーションして渡す
		/// </summary>
		public bool SetHalf(int decCount) {
			var isAnimation = false;
			switch (count) {
			case 0:
				animator.SetTrigger(AnimatorKeyEmptyToHalf);
				isAnimation = true;
				break;
			case 1:
				CallAnimationFinish();
				break;
			case 2:
				//選択中のコマンドにより、full->halfのエフェクトを変更する
				var battleInfo = new EventGetBattleInfo();
				EventManager.SafeTrigger(battleInfo);

				// The Pass command gets the plain full_to_half animation. Any other command gets
				// the split full_out, wait, half_entry sequence plus the up effect.
				if (battleInfo.commandType != CommandType.Pass) {
					// ON
					isFullToHalf_ = true;

					// フルの時は、disappear
					animator.SetTrigger(AnimatorKeyFullOut);
					// 増加エフェクトを演出する
					iconEffect_.Play(PressturnIconEffect.EffectType.Up);
					isAnimation = true;
				}
				else {
					animator.SetTrigger("full_to_half");
				}
				break;
			}

			count = 1;
			return isAnimation;
		}
		/// <summary>
		/// エンプティアイコンにアニメーションして渡す
		/// </summary>
		public bool SetEmpty(int decCount, bool isDamage) {
			var isAnimation = false;
			switch (count) {
			case 0:
				CallAnimationFinish();
				break;
			case 1:
				// Example: decCount 1 with isDamage plays half_double_out, but decCount 2 with
				// isDamage falls to half_out, since neither side of the test holds.
				if (decCount > 2 || (decCount <= 1 && isDamage)) {
					animator.SetTrigger("half_double_out");
					// 減少エフェクトを演出する
					iconEffect_.Play(PressturnIconEffect.EffectType.Down);
					isAnimation = true;
				} else {
					animator.SetTrigger("half_out");
				}
				break;
			case 2:
				// This reduces to decCount > 2 or isDamage; e.g. decCount 1 without damage plays
				// plain full_out.
				if (decCount > 2 || (decCount <= 2 && isDamage)) {
					animator.SetTrigger("full_double_out");
					// 減少エフェクトを演出する
					iconEffect_.Play(PressturnIconEffect.EffectType.Down);
					isAnimation = true;
				} else {
					// フルの時は、disappear
					animator.SetTrigger(AnimatorKeyFullOut);
				}
				break;
			}
			count = 0;

			return isAnimation;
		}

		/// <summary>
		/// 現在の状態を確認しアクティブアニメーションを発生させる
		/// </summary>
		/// <param name="curr_count">現在の状態</param>
		/// <param name="active">アクティブにするかどうか</param>
		public void SetActive(int curr_count, bool active) {
			// Uses the passed count, not the stored one; empty or inactive icons report their
			// finish immediately.
			switch (curr_count) {
			case 0:
				CallAnimationFinish();
				break;
			case 1:
				if (active) {
					animator.SetTrigger("half_active");
				} else {
					CallAnimationFinish();
				}
				break;
			case 2:
				if (active) {
					animator.SetTrigger("full_active");
				} else {
					CallAnimationFinish();
				}
				break;
			}
		}

		/// <summary>
		/// emptyの状態に戻す
		/// </summary>
		public void Reset()
		{
			// Also cancels a half_entry still pending from a full-to-half change.
			StopAllCoroutines();

			animator.SetTrigger("reset");
			count = 0;
		}

		/// <summary>
		/// アニメーションリセット
		/// </summary>
		public void AnimationReset() {
			// Clears triggers that may still be pending from an earlier step so they cannot fire
			// on top of the next one.
			animator.ResetTrigger("half_out");
			animator.ResetTrigger("half_active");
		}

		/// <summary>
		/// アニメーションの終了を通知
		/// </summary>
		private void CallAnimationFinish() {
			if (animationFinish_ != null) {
				animationFinish_();
				// Cleared after the call so each assigned callback runs at most once.
				animationFinish_ = null;
			}
		}

	}
}
