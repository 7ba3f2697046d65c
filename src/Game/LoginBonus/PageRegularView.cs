/*
 * Builds the regular login bonus page from a fixed prefab: Setup fills the shared item calendar
 * with gold frames enabled and writes the day count into the caption.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.LoginBonus;


namespace Peltevex.Game.LoginBonus
{
	/// <summary>
	/// 通常のログインボーナスのページのビュー
	/// </summary>
	public class PageRegularView : PageBaseView
	{
		/// <summary>期間表記オブジェクトのインスタンス</summary>
		[SerializeField]	private Text txtCaptionValue = default;

		/// <summary>
		/// 生成処理
		/// </summary>
		/// <param name="regular">ログインボーナス情報</param>
		/// <param name="parent">親の変形情報</param>
		public static PageRegularView Create(SCLoginBonusRegular regular, Transform parent)
		{
			var view = Manager.Create<PageRegularView>("Prefabs/LoginBonus/login_bonus_regular", parent);
			view.Setup(regular);
			return view;
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="regular">ログインボーナス情報</param>
		private void Setup(SCLoginBonusRegular regular)
		{
			// Passing true turns on the base frame rule: the last item gets LAST and days 5, 10,
			// 15 and so on get DAY5.
			this.SetupItems(regular.items, regular.day, true);
			this.txtCaptionValue.text = TALVORA.Text.Manager.GetText("login_bonus_reg_caption_value", regular.day);
		}
	}

}   // namespace
