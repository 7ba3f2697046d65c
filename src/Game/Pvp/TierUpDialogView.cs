/*
 * Shows the tier-up dialog for a PvP tier id. Create instantiates the prefab, activates it and
 * runs Setup. Setup hooks the button to Close and fills the title, icons, star markers, color and
 * entry animation from the matching Common.Context.pvpTier entry. Close only plays a sound and
 * sets the out trigger. The dialog invokes onOk and destroys itself when the animation event
 * receiver raises an event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Pvp {
	/// <summary>ランク(tier)あがりダイアログ</summary>
	public class TierUpDialogView : MonoBehaviour {
		public System.Action onOk;

		[SerializeField] private Animator anim = null;
		[SerializeField] private Common.Animation.EventReceiver animEvent = null;

		[SerializeField] Button btnNextWall = null;

		// ランク
		[SerializeField] Text txtTitle;
		[SerializeField] RawImage iconTier = null;

		// star
		[SerializeField] GameObject[] goStar;
		// star rank
		[SerializeField] RawImage[] imgStarRank1 = null;
		[SerializeField] RawImage[] imgStarRank2 = null;
		[SerializeField] RawImage[] imgStarRank3 = null;

		[SerializeField] Color[] colors = null;

		/// <summary>生成</summary>
		public static TierUpDialogView Create(int tier_id, string group) {
			var view = Sys.UI.Manager.Create<TierUpDialogView>("Prefabs/Pvp/pvp_tier_up_dialog", null, "player_levelup_dialog", group, TALVORA.uGUI.Layer.UI, true);
			view.gameObject.SetActive(true);
			view.Setup(tier_id);
			return view;
		}

		/// <summary>閉じる</summary>
		public void Close() {
			Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
			anim.SetTrigger("out");
		}

		/// <summary>セットアップ</summary>
		private void Setup(int tier_id) {
			this.btnNextWall.onClick.AddListener(this.Close);

			this.SetupTierIcon(tier_id);
		}

		/// <summary>Tierアイコンのセットアップ</summary>
		private void SetupTierIcon(int tier_id) {
			// When no tier matches the id, nothing below runs, including the entry trigger and the
			// event handler assignment.
			var tier = System.Array.Find(Common.Context.pvpTier, T => T.id == tier_id);

			if (tier == null) {
				return;
			}
			
			var keyID = "pvp_rankup_" + tier.rank;
			var text = TALVORA.Text.Manager.GetText(keyID);
			this.txtTitle.text = text;

			Common.UI.ImageLoader.Request(this.iconTier, Common.Static.GetImageFilePath(Common.Static.Icon.PvpTier, tier.img));

			// starの星号表示
			for (int i = 0; i < goStar.Length; i++) {
				GameObject go = goStar[i];
				if (go == null) continue;

				// Only the marker whose index equals tier.star is active, so star 2 shows
				// goStar[2] and hides the rest. SetActive is called only when the state changes.
				bool isOn = (i == tier.star) ? true : false;
				bool isCurrent = (go.activeSelf != isOn) ? true : false;
				if (isCurrent) {
					go.SetActive(isOn);
				}
			}

			// star rank
			var filePath = Common.Static.GetImageFilePath(Common.Static.Icon.PvpTierStar, tier.img);
			RawImage[] starRankList = null;
			// Star values other than 1, 2 or 3 leave the list null, so no star-rank images load.
			switch (tier.star) {
			case 1: starRankList = this.imgStarRank1;break;
			case 2: starRankList = this.imgStarRank2;break;
			case 3: starRankList = this.imgStarRank3;break;
			}
			
			// Star Rankの画像
			if (starRankList != null) {
				foreach (var si in starRankList) {
					Common.UI.ImageLoader.Request(si, filePath);
				}
			}

			// カラー反映
			var idx = tier.rank - 1;
			if (idx < this.colors.Length && idx >= 0) {
				this.txtTitle.color = this.colors[idx];
			}

			// アニメーション
			var t = string.Empty;
			switch(tier.star) {
			case 2: t = "rank_2_entry";break;
			case 3: t = "rank_3_entry";break;
			default:t = "rank_1_entry";break;
			}
			this.anim.SetTrigger(t);

			{
				//アニメーションイベント
				this.animEvent.onEvent = value => {
					if (this.onOk != null) {
						onOk();
					}
					Destroy(this.gameObject);
				};
				Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.DUEL_TIER_RANKUP_ANM01);
				if(Sys.Vibrator.Player.Enable)
				{
					Sys.Vibrator.Player.Play(1.50f, 0.30f);
				}
			}

		}

	}
}
