/*
 * Status icon view for beneficial states: it takes its status from GetAilmentGood and adds no show
 * or close behavior of its own to IconBaseView's icon cycling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// 良状態アイコンビュー.
	/// </summary>
	public class GoodIconView : IconBaseView<GoodIconView> {

		public static string PrefabName() {
			return "battle_enemy_good_status";
		}

		protected override void DoShow() {
		}

		protected override void DoClose() {
		}

		protected override Const.Devil.Status DoIconUpdate(ModelDevil devil) {
			return Const.Devil.GetAilmentGood(devil);
		}
	}
}
