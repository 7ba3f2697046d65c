/*
 * Shows a running total damage figure that counts up smoothly toward each new target. SetValue
 * snaps the baseline, the shown count and the target together, while ChangeValue adds an increment
 * to that baseline and restarts the count from whatever is currently displayed. Update then eases
 * the shown value toward the target over CountUpTime seconds of unscaled time, shaped by curve_.
 * SafeChangeValue reads the cooperative damage for the boss or gatekeeper enemy and feeds it
 * through ChangeValue.
 */
using System;
using TALVORA;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI.GK {

	public class TotalDamageView : Base<TotalDamageView> {

		public const float CountUpTime = 0.6f;

		[SerializeField] private Animator animator_;
		[SerializeField] private Text txtTitle_;
		[SerializeField] private Text txtValue_;
		[SerializeField] private AnimationCurve curve_;

		private long baseDamage_;
		private long damage_;
		private long cntDamage_;
		private long prevDamage_;
		private float startTime_;

		public static string PrefabName() {
			return "battle_gk_total_damage";
		}

		public void SetValue(long damage) {
			baseDamage_ = damage;
			cntDamage_ = damage;
			prevDamage_ = damage;
			damage_ = damage;
			SetValueText(damage);
		}

		public void ChangeValue(long damage) {
			// The argument is an offset from the SetValue baseline, not an absolute value; for
			// example, a base of 1000 and a damage of 250 give a target of 1250.
			damage = this.baseDamage_ + damage;

			// Totals that BattleCommon.Math.Digit reports as longer than nine are pinned to
			// 999999999.
			if (BattleCommon.Math.Digit(damage) > 9) {
				damage = 999999999;
			}

			if (damage_ == damage) {
				return;
			}

			damage_ = damage;
			// Starting from the count currently shown, rather than the old target, keeps the
			// display continuous when a new value arrives part-way through a count-up.
			prevDamage_ = cntDamage_;
			// Resetting the timer re-arms Update, which stops advancing once startTime_ reaches
			// CountUpTime.
			startTime_ = 0.0f;
		}

		public static void SafeChangeValue(TotalDamageView view) {

			// Does nothing outside gatekeeper battles, or when no view or no boss or gatekeeper
			// enemy is found.
			var gm = BattleCommon.Singleton<GameManager>.Instance;
			if (!gm.IsGateKeeper) {
				return;
			}
			if (view == null) {
				return;
			}

			var gd = gm.Data.GD;
			var enm = gm.Model.EnemyGroup.findBossOrGateKeeper();

			if (enm != null) {
				var dmg = gd.GetGKCoopDamage(enm.HP);
				view.ChangeValue(dmg);
			}
		}

		public void OnEntry() {
			animator_.ResetTrigger("out");
			animator_.SetTrigger("entry");
		}

		public void OnOut() {
			animator_.ResetTrigger("entry");
			animator_.SetTrigger("out");
		}

		protected override void Setup() {
			txtTitle_.text = TALVORA.Text.Manager.GetText("battle_gk_total_dmg");
			txtValue_.text = "0";
		}

		protected void SetValueText(long value) {
			txtValue_.text = value.ToString();
		}

		public void Update() {
			if (cntDamage_ == damage_) {
				return;
			}

			if (startTime_ >= CountUpTime) {
				return;
			}

			startTime_ += Time.unscaledDeltaTime;
			if (startTime_ >= CountUpTime) {
				// On completion the display snaps exactly to the target, so truncation of the
				// curve value cannot leave it short.
				prevDamage_ = damage_;
				cntDamage_ = damage_;

				SetValueText(damage_);
				return;
			}
			var t = Mathf.Max(Mathf.Min(startTime_ / CountUpTime, 1.0f), 0.0f);
			var newT = curve_.Evaluate(t);
			// With a start of 1000, a target of 1600 and a curve value of 0.5, this gives 300 +
			// 1000 = 1300; the cast truncates the product toward zero.
			cntDamage_ = (long)((damage_ - prevDamage_) * newT) + prevDamage_;
			SetValueText(cntDamage_);
		}
	}
}
