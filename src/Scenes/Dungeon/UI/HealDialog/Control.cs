using UnityEngine;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Dungeon.UI.HealDialog {
	/// <summary>
	/// Paid party heal confirmation. Button 0 cancels and button 1 heals; back closes with -1.
	/// </summary>
	public class Control : MonoBehaviour {
		private Scene scene_;
		private Model model_;
		private Common.UI.Dialog.View view_;

		public void OnInit() {
		}

		public void OnStart() {
			if (view_ == null) {
				view_ = Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("dungeon_party_heal_msg"), this.OnClosed, Common.UI.Dialog.Size.S, Layer.System, Dungeon.PartyHealDlgButton);
				if (model_.item != null) {
					Game.Prize.View.Create(model_.item, view_.transform, null, false, true, true);
				}
			}
		}

		public void StartControl() {
		}

		public void StopControl() {
		}

		public void OnEnd() {
		}

		public void OnBack() {
			this.view_.Close(-1);
		}

		/// <summary>
		/// Leaves first, then reports the index, so the dungeon resumes with this scene gone.
		/// </summary>
		private void OnClosed(int idx) {
			this.scene_.OnNextScene(null);
			if (model_.closed != null) {
				model_.closed(idx);
			}
		}
	}
}
