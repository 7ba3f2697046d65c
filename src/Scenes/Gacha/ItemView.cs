/*
 * Builds and fills one gacha list entry. Instantiate clones a Resources prefab picked by
 * Model.Category. Setup then binds an SCGacha to the prefab's widgets: play buttons whose state
 * and counts come from Model.IsPlay, the owned material, banner, title, end time, remaining plays
 * and lock overlay. Clicks go out through onExec, onDetail and onLock, which the owner assigns;
 * each is null-checked, so an unassigned delegate makes its click do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;

using Peltevex;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Gacha;

namespace Peltevex.Scenes.Gacha
{
	public class ItemView : MonoBehaviour
	{
		public SCGacha Gacha { get; set; }

		public Action<SCGacha, bool> onExec = null;
		public Action<SCGacha> onDetail = null;
		public Action<SCGacha> onLock = null;

		public GameObject ExecButtonObject { get { return this.btnViewExec.gameObject; } }

		[SerializeField]
		private RawImage rimgBanner = null;
		[SerializeField]
		private ButtonView btnViewExec = null;
		[SerializeField]
		private ButtonView btnViewExec10 = null;
		[SerializeField]
		private Button btnDetail = null;
		[SerializeField]
		private Button btnLock = null;
		[SerializeField]
		private TextWithRawImage txtDesc = null;
		[SerializeField]
		private Text txtTitle = null;

		[SerializeField]
		private Animator anim = null;

		[SerializeField]
		private RawImage rimgOwn = null;
		[SerializeField]
		private RawImage rimgOwnSub = null;
		[SerializeField]
		private Text txtOwn = null;
		[SerializeField]
		private Peltevex.Game.RestTimeView restTimeView = null;

		[SerializeField]
		private GameObject objLock = null;

		[SerializeField]
		private GameObject goTimesNothingBase = null;
		[SerializeField]
		private GameObject goTimesBase = null;
		[SerializeField]
		private Text txtTimes = null;

		/// <summary>
		/// Each of the four categories adds its own suffix, e.g. Summon loads
		/// Prefabs/Gacha/gacha_premium_item; the clone is returned before any Setup call.
		/// </summary>
		public static GameObject Instantiate(Model.Category category)
		{
			string path = "Prefabs/Gacha/gacha_";
			if (category == Model.Category.Exchange) {
				path += "exchange_item";
			}
			else if (category == Model.Category.Summon) {
				path += "premium_item";
			}
			else if (category == Model.Category.Generate) {
				path += "prize_item";
			}
			else if (category == Model.Category.SkillCard) {
				path += "skillcard_item";
			}

			var asset = Resources.Load(path);
			var go = UnityEngine.Object.Instantiate(asset) as GameObject;

			return go;
		}

		public void Setup (SCGacha gacha, string key)
		{
			// TimesStyle is always true, so goTimesBase is shown exactly when the gacha has a play
			// limit.
			const bool TimesStyle = true;

			this.Gacha = gacha;

			// プレイボタンのセットアップ
			bool single = false;
			// single and multi stay false unless the matching button exists and IsPlay allows it;
			// Enable applies them at the end.
			bool multi = false;

			// プレイボタンのセットアップ
			if (btnViewExec != null)
			{
				int max;
				// max is the count shown on the button: for single play it is 1, or 0 when own is
				// below material.num; the ten-play values are traced at IsPlay.
				bool isValid = Model.IsPlay(gacha, false, out max);
				single = isValid;

				btnViewExec.Setup(gacha, TALVORA.Text.Manager.GetText(key, string.Empty), false, !isValid, max);
				// Assigning onClick replaces the previous handler, so repeated Setup calls on one
				// entry don't stack callbacks.
				btnViewExec.onClick = (_gacha, _multi) => {
					if (this.onExec != null) {
						this.onExec(_gacha, _multi);
					}
				};
			}

			if (btnViewExec10 != null)
			{
				int max;
				bool isValid = Model.IsPlay(gacha, true, out max);
				multi = isValid;

				btnViewExec10.Setup(gacha, TALVORA.Text.Manager.GetText(key, TALVORA.Text.Manager.GetText("gacha_exec_10", max)), true, !isValid, max);
				btnViewExec10.onClick = (_gacha, _multi) => {
					if (this.onExec != null) {
						this.onExec(_gacha, _multi);
					}
				};
			}

			// 詳細ボタンのセットアップ
			if (btnDetail != null)
			{
				// UnityEvent listeners accumulate, so they are cleared before adding; the same is
				// done for btnLock below.
				btnDetail.onClick.RemoveAllListeners ();
				btnDetail.onClick.AddListener (() => {
					if (this.onDetail != null) {
						this.onDetail(gacha);
					}
				});
			}
			
			// テキストのセットアップ
			TALVORA.uGUI.TextManager.SetTextRaw(txtDesc, gacha.desc);
			
			// 所持アイテムのセットアップ
			SetupOwnItem(gacha.material);

			// バナー画像のセットアップ
			Peltevex.Common.Static.Icon bannerIcon = Peltevex.Common.Static.Icon.GachaSummonBanner;
			// gacha.category is the server's number, not Model.Category: 2, 3 and 4 pick the
			// Generate, Exchange and SkillCard banners, and any other value keeps the Summon
			// banner.
			if (gacha.category == 2) {
				bannerIcon = Peltevex.Common.Static.Icon.GachaGenerateBanner;
			}
			else if (gacha.category == 3) {
				bannerIcon = Peltevex.Common.Static.Icon.GachaExchangeBanner;
			}
			else if (gacha.category == 4) {
				bannerIcon = Peltevex.Common.Static.Icon.GachaSkillCardBanner;
			}
			
			string imgPath = Peltevex.Common.Static.GetImageFilePath(bannerIcon, gacha.img);
			ImageLoader.Request(rimgBanner, imgPath);

			if(txtTitle != null)
			{
				txtTitle.text = gacha.name;
			}

			if (restTimeView != null) {
				// An end_ts of 0 means there is no end time, so the view is hidden.
				if (gacha.end_ts != 0) {
					restTimeView.gameObject.SetActive (true);
					restTimeView.Setup (gacha.end_ts);
					restTimeView.onTimeout = () => {

					};
				} else {
					restTimeView.gameObject.SetActive (false);
				}
			}

			bool is_times = gacha.is_times;

			if (goTimesNothingBase != null) {
				goTimesNothingBase.SetActive (!is_times);
			}
			if (goTimesBase != null) {
				goTimesBase.SetActive (is_times == TimesStyle);
			}
			if(txtTimes != null){
				txtTimes.gameObject.SetActive (is_times);
				if (is_times) {
					txtTimes.text = TALVORA.Text.Manager.GetText ("gacha_times_left", gacha.times);
				}
			}

			bool isLock = gacha.is_lock;

			if (objLock != null) {
				objLock.SetActive (isLock);
			}

			// A locked gacha also hides the end-time view shown above, but only when btnLock is
			// assigned.
			if (isLock)
			{
				// ロックされていたら専用の処理になる。
				if (btnLock != null) {
					btnLock.onClick.RemoveAllListeners ();
					btnLock.onClick.AddListener (() => {
						if (this.onLock != null) {
							this.onLock(gacha);
						}
					});
					if (restTimeView != null) {
						restTimeView.gameObject.SetActive (false);
					}
				}
			}

			// アニメのセットアップ
			anim.SetTrigger(isLock ? "disable" : "entry");

			if (btnViewExec != null) {
				btnViewExec.Enable (single);
			}

			if (btnViewExec10 != null) {
				btnViewExec10.Enable (multi);
			}
		}

		private void SetupOwnItem(SCMaterial material)
		{
			// Caps the shown count, e.g. an own of 123456789 displays as 99999999.
			var own = (material.own >= 99999999) ? 99999999 : material.own;
			txtOwn.text = own.ToString();
			txtOwn.color = material.type == 3 ? new Color(1, 0.9019608f, 1, 1) : new Color(1, 1, 1, 1);

			string name;
			string imgPath;
			string imgPath2;
			// No icon is requested when PrizeToString returns false, and rimgOwnSub is only
			// requested when a second path comes back non-empty.
			if (Context.PrizeToString(material, out name, out imgPath, out imgPath2))
			{
				ImageLoader.Request(rimgOwn, imgPath);
				if (!string.IsNullOrEmpty(imgPath2))
				{
					ImageLoader.Request(rimgOwnSub, imgPath2);
				}
			}
		}

		/// <summary>
		/// A null btn does nothing; disabling drops the transition and fires Disabled on animBtn if
		/// one is given, while enabling fires no trigger.
		/// </summary>
		public void ButtonEnable (bool enable, Button btn, Animator animBtn)
		{
			if (btn == null) {
				return;
			}
			if(enable) {
				btn.transition = Selectable.Transition.Animation;
			} else {
				btn.transition = Selectable.Transition.None;
				if (animBtn != null) {
					animBtn.SetTrigger ("Disabled");
				}
			}
		}
	}
}
