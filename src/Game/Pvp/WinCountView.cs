/*
 * Shows a row of win-count icons plus reward icons. Create and Refresh both go through Setup,
 * which activates the first bonus_num icons. Only Create may fire the entry animation, while Entry
 * and Out trigger animations on demand.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Pvp {
	/// <summary>Pvpの勝利数数えるやつ</summary>
	public class WinCountView : MonoBehaviour {
		public const int DAILY_BONUS_MAX = 7;

		[SerializeField] private Animator anim = null;

		[SerializeField] private Image[] iconWinCounts = null;

		[SerializeField] private RawImage rimgReward3 = null;
		[SerializeField] private RawImage rimgReward7 = null;

		/// <summary>生成する</summary>
		public static WinCountView Create(int bonus_num, Transform parent, bool isAnim = true) {
			var view = Sys.UI.Manager.Create<WinCountView>("Prefabs/Pvp/pvp_count_item", parent, null, null, TALVORA.uGUI.Layer.UI , false);
			view.Setup(bonus_num, isAnim);
			return view;
		}

		/// <summary>登場</summary>
		public void Entry() {
			anim.SetTrigger("entry");
		}

		/// <summary>退場</summary>
		public void Out() {
			anim.SetTrigger("out");
		}

		/// <summary>リセットする</summary>
		public void Refresh(int bonus_num) {
			this.Setup(bonus_num, false);
		}

		/// <summary>勝利数のセットアップ</summary>
		private void Setup(int bonus_num, bool isAnim) {
			//bonus_numの数だけ表示する
			for (int i = 0; i < iconWinCounts.Length; i++) {
				// Icons with an index below bonus_num are on. With 7 icons and bonus_num 3, icons
				// 0 to 2 show and 3 to 6 hide; a negative count hides all of them.
				bool value = (i < bonus_num) ? true : false;
				if (iconWinCounts[i].gameObject.activeSelf != value) {
					iconWinCounts[i].gameObject.SetActive(value);
				}
			}

			//アニメーション
			if (isAnim) {
				anim.SetTrigger("entry");
			}

			//報酬アイコンセット
			var go = Common.Static.GetImageFilePath(Common.Static.Icon.Item, "gold");
			var cp = Common.Static.GetImageFilePath(Common.Static.Icon.Item, "cp");

			Common.UI.ImageLoader.Request(rimgReward3, go, null);
			Common.UI.ImageLoader.Request(rimgReward7, cp, null);
		}
	}
}
