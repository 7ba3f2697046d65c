/*
 * Builds the page for event-style login bonuses: Create picks one of three prefabs from evt.type
 * and then Setup fills the shared item calendar, requests the background image, writes the day
 * caption and fills the two period texts in local time. The GetFrameType override gives types 4
 * and 8 a frame on the last day only and leaves other types to the base rule, which yields no
 * frames here because Setup never enables gold frames. SetTitle can swap the title text for those
 * same two types.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Localize;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.Prize;
using Peltevex.Http.LoginBonus;


namespace Peltevex.Game.LoginBonus
{
	/// <summary>
	/// 期間限定ログインボーナスのページのビュー
	/// </summary>
	public class PageEventView : PageBaseView
	{
		/// <summary>タイトルテキストオブジェクトのインスタンス</summary>
		[SerializeField]	private Text txtTitle = default;

		/// <summary>期間表記オブジェクトのインスタンス</summary>
		[SerializeField]	private Text txtCaptionValue = default;

		/// <summary>終了日時ルートオブジェクトトランスフォーム</summary>
		[SerializeField]	private Transform trsTermRoot = default;

		/// <summary>終了日時テキストオブジェクトのインスタンス</summary>
		[SerializeField]	private Text txtTerm = default;
		/// <summary>終了日時ルートオブジェクトトランスフォーム</summary>
		[SerializeField]	private Transform trsTerm2Root = default;

		/// <summary>終了日時テキストオブジェクトのインスタンス</summary>
		[SerializeField]	private Text txtTerm2 = default;

		/// <summary>背景の画像コントロールオブジェクトのインスタンス</summary>
		[SerializeField]	private RawImage	imgBg	= default;

		/// <summary>ログインボーナス情報</summary>
		private SCLoginBonusEvent evt_;

		/// <summary>
		/// 生成処理
		/// </summary>
		/// <param name="evt">ログインボーナス情報</param>
		/// <param name="parent">親の変形情報</param>
		public static PageEventView Create(SCLoginBonusEvent evt, Transform parent)
		{
			var path = string.Empty;
			// Types 4 and 8 have their own prefabs; every other value uses the generic event
			// prefab.
			switch(evt.type)
			{
				case 4:	path = "Prefabs/LoginBonus/login_bonus_comeback";	break;	// 復帰ログボ
				case 8:	path = "Prefabs/LoginBonus/login_bonus_rookie";	break;	// 新人ログボ
				default:	path = "Prefabs/LoginBonus/login_bonus_event";	break;
			}

			var view = Manager.Create<PageEventView>(path, parent);
			view.Setup(evt);
			return view;
		}

		/// <summary>
		/// タイトルの差し替え
		/// </summary>
		/// <returns>true：差し替え成功 false：差し替え失敗</returns>
		public bool SetTitle(int title_chg)
		{
			if(txtTitle != null)
			{
				string text = null;
				// Only 4 and 8 have a title key; any other value, a missing txtTitle or an empty
				// lookup leaves the title unchanged and returns false.
				switch(title_chg)
				{
					case 4:	text = TALVORA.Text.Manager.GetText("login_bonus_evt_comeback_title");	break;	// 復帰ログボ
					case 8:	text = TALVORA.Text.Manager.GetText("login_bonus_evt_roolie_title");	break;	// 新人ログボ
				}

				if(!string.IsNullOrEmpty(text))
				{
					txtTitle.text = text;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="evt">ログインボーナス情報</param>
		private void Setup(SCLoginBonusEvent evt)
		{
			// Must be stored before SetupItems, because the GetFrameType override reads evt_.type
			// for every item created there.
			this.evt_ = evt;
			this.SetupItems(evt.items, evt.day);
			ImageLoader.Request(imgBg, Static.GetImageFilePath(Static.Icon.LoginBonus, evt.img));
			this.txtCaptionValue.text = TALVORA.Text.Manager.GetText("login_bonus_evt_caption_value", evt.day);

			var format = TALVORA.Text.Manager.GetText("common_time_format_without_year");
			bool hasTerm = !string.IsNullOrEmpty(evt.term);
			// Visibility depends on whether evt.term is non-empty, but the text below is built
			// from start_ts and end_ts either way.
			if(this.trsTermRoot != null)
			{
				this.trsTermRoot.gameObject.SetActive(hasTerm);
			}
			if(this.txtTerm != null)
			{
				// Both ends are converted to local time and formatted without a year, joined as
				// "start~end".
				this.txtTerm.text = $"{Static.TimeToString(Peltevex.Common.Localize.Time.ChangeLocalTime(evt.start_ts), format)}~{Static.TimeToString(Peltevex.Common.Localize.Time.ChangeLocalTime(evt.end_ts), format)}";
			}

			bool hasTerm2 = !string.IsNullOrEmpty(evt.term2);
			if(this.trsTerm2Root != null)
			{
				this.trsTerm2Root.gameObject.SetActive(hasTerm2);
			}
			if(this.txtTerm2 != null)
			{
				// The second text shows only the converted recieve_limit_ts, with the same
				// year-less format.
				this.txtTerm2.text = $"{Static.TimeToString(Peltevex.Common.Localize.Time.ChangeLocalTime(evt.recieve_limit_ts), format)}";
			}
		}

		/// <summary>
		/// フレームタイプを取得する
		/// </summary>
		/// <param name="dayIndex">日数</param>
		/// <param name="items">アイテムリスト</param>
		/// <param name="isFrameGold">金枠を表示可能か</param>
		/// <returns>フレームタイプ</returns>
		protected override ItemView.FrameType GetFrameType(int dayIndex, SCPrize[] items, bool isFrameGold)
		{
			// Setup passes isFrameGold false, so for types other than 4 and 8 the base method
			// returns NONE for every item.
			switch(this.evt_.type)
			{
				case 4:	// 復帰ログボ
				case 8:	// 新人ログボ
				{
					// 最終日
					if( dayIndex == items.Length - 1 )
					{
						return ItemView.FrameType.LAST;
					}
					return ItemView.FrameType.NONE;
				}

				default:
				{
					return base.GetFrameType(dayIndex, items, isFrameGold);
				}
			}
		}
	}

}   // namespace
