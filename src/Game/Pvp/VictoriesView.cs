/*
 * Shows the current PvP win count with its bonus expiry timer and an info button. Create
 * instantiates the prefab under a parent, and Reload reruns the same Setup, so each call
 * overwrites the previous texts and listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Pvp {
	/// <summary>Victories表示のview</summary>
	public class VictoriesView : MonoBehaviour {
		public System.Action<int> onClickInfo;

		[SerializeField] Text txtWin = null;
		[SerializeField] Text txtWinNothing = null;
		[SerializeField] RestTimeView time = null;

		[SerializeField] Button btnInfo = null;

		[SerializeField] Text txtBonusDisappear = null;

		[SerializeField] Transform trsTimeIcon = null;

		/// <summary>生成</summary>
		public static VictoriesView Create(int win, long end_ts, Transform parent) {
			var view = Sys.UI.Manager.Create<VictoriesView>("Prefabs/Pvp/victories_item", parent, null, null, TALVORA.uGUI.Layer.UI , false);
			view.Setup(win, end_ts);
			return view;
		}

		/// <summary>リロード</summary>
		public void Reload(int win, long end_ts) {
			this.Setup(win, end_ts);
		}

		/// <summary>ビューをセットアップする</summary>
		private void Setup(int win, long end_ts) {
			// A win of 0 clears the count text and fills the no-wins text. Any other value does
			// the reverse, so only one of the two shows.
			if (win == 0) {
				if (this.txtWin != null) {
					this.txtWin.text = string.Empty;
				}
				if (this.txtWinNothing != null ){
					this.txtWinNothing.text = TALVORA.Text.Manager.GetText("pvp_wins_btn_0");
				}
			} else {
				if (this.txtWin != null) {
					this.txtWin.text = TALVORA.Text.Manager.GetText("pvp_wins_btn", win);
				}
				if (this.txtWinNothing != null) {
					this.txtWinNothing.text = string.Empty;
				}
			}

			var isTimeEnable = win > 0;

			if (this.txtBonusDisappear != null) {
				this.txtBonusDisappear.gameObject.SetActive(isTimeEnable);
				this.txtBonusDisappear.text = TALVORA.Text.Manager.GetText("pvp_wins_bonus_disappear");

			}
			if (this.trsTimeIcon != null) {
				this.trsTimeIcon.gameObject.SetActive(isTimeEnable);
			}
			// The timer is set up only when there are wins. With 0 wins it is left as it was.
			if (isTimeEnable) {
				this.time.Setup(end_ts, null, false, -1, Common.Static.TimeFormat.HHMMSS);
			}

			if (this.btnInfo != null) {
				// Listeners are cleared first so that Reload does not stack handlers. The new
				// handler passes the win value captured in this call.
				this.btnInfo.onClick.RemoveAllListeners();
				this.btnInfo.onClick.AddListener(() => {
					if (this.onClickInfo != null) {
						this.onClickInfo(win);
					}
				});
			}
		}
	}
}
