/*
 * Shows a turn-count banner for a fixed two seconds. Show activates it, writes the number and
 * plays either the first-turn or the normal start trigger. It then schedules its own deactivation,
 * calling animAction with true at the start and with false when the wait ends.
 */
using System;
using TALVORA;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI.GK {
	public class TurnTelopView : Base<TurnTelopView> {

		public const float Time = 2.0f;

		[SerializeField]
		private Text txt_;

		[SerializeField]
		private Text txtNum_;

		[SerializeField]
		private Text txtTurn_;

		[SerializeField]
		private Animator animator_;

		public static string PrefabName() {
			return "gk_turn_telop";
		}

		public void Show(int turn, bool isFirst, Action<bool> animAction) {
			
			SetActive(true);
			txtNum_.text = turn.ToString();
			if (animAction != null) {
				animAction(true);
			}
			//アニメータセット
			if (isFirst) {
				animator_.SetTrigger("first_start");
			} else {
				animator_.SetTrigger("start");
			}

			// Inside this class, Time names the 2-second constant above and hides
			// UnityEngine.Time.
			StartCoroutine(BattleCommon.WaitActionWithParam(Time, new System.Action(() => {
				if (animAction != null) {
					animAction(false);
				}
				SetActive(false);
			}), false));
		}

		protected override void Setup() {
			txt_.text = TALVORA.Text.Manager.GetText("battle_gk_turn_left");
			txtTurn_.text = TALVORA.Text.Manager.GetText("battle_turn");
			// オブジェクトがISActie false だとエラー
			gameObject.SetActive(true);
			// The banner ends Setup hidden, and Show is what activates it again.
			gameObject.SetActive(false);
		}
	}
}
