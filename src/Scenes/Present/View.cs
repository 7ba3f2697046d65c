/*
 * Builds the present UI from a prefab. It has three tabs (normal, social, log) and a filter (all,
 * devil, item) that is only shown on the normal tab. ChangeTab picks the source array for a tab.
 * RefreshItems caps that array at 99 entries, applies the filter, resets the check state, sets up
 * one of two reusable scrolls and enables the buttons. The scroll callbacks index presents_ and
 * is_checks, which RefreshItems keeps the same length. Item toggles keep a checked count that
 * enables the select button. The buttons hand presents_, or its checked subset, to the delegates
 * with a social flag taken from the current tab.
 */
using System;
using System.Collections.Generic;

using TALVORA.uGUI;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common.UI;
using Peltevex.Http.Present;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Present
{
	/// <summary>
	/// Present View
	/// </summary>
	public class View : Peltevex.Utility.MVC.View
	{
		#region == Delegate ==

		/// <summary>Back</summary>
		public Action onClickBack;
		/// <summary>プレゼントがタップされた時</summary>
		public Action<SCPresent, bool> onClickPresent;
		/// <summary>プレゼントが長押しされた時</summary>
		public Action<SCPresent> onLongPressPresent;
		/// <summary>一括受け取り(True:ソーシャル、False:通常)</summary>
		public Action<bool, SCPresent[]> onClickAllGet;
		/// <summary>選択した分だけ一括受け取り(True:ソーシャル、False:通常)</summary>
		public Action<SCPresent[], bool> onClickSelectGet;

		/// <summary>
		/// Raised on a tab tap before ChangeTab runs locally. It receives ChangeTab itself and the
		/// tapped index.
		/// </summary>
		public Action<Action<int>, int> onChangeTab;

		#endregion == Delegate ==

		#region == Components ==

		[SerializeField]
		Animator anim;

		/// <summary>プレゼントリスト</summary>
		[SerializeField]
		ReuseScroll rscr;

		/// <summary>ログリスト</summary>
		[SerializeField]
		ReuseScroll rscr_log;

		/// <summary>情報なしテキスト</summary>
		[SerializeField]
		Text txt_empty;

		/// <summary>タブ</summary>
		[SerializeField]
		Transform trsTab;

		/// <summary>一括受け取りボタン</summary>
		[SerializeField]
		Button btn_all_get;

		/// <summary>一括受け取りボタンのCanvasGroup(アクティブにして描画コストをかけないようにしてます。)</summary>
		[SerializeField]
		CanvasGroup cvs_all_get;

		/// <summary>選択した分だけ一括受け取りボタン</summary>
		[SerializeField]
		Button btn_select_get;

		/// <summary>選択した分だけ一括受け取りボタンのCanvasGroup(アクティブにして描画コストをかけないようにしてます。)</summary>
		[SerializeField]
		CanvasGroup cvs_select_get;

		#endregion == Components ==

		#region == Variable ==

		/// <summary>
		/// Source arrays for the three tabs. ChangeTab copies one of them into presents_.
		/// </summary>
		SCPresent[] normal_presents_;
		SCPresent[] social_presents_;
		SCPresent[] log_;

		/// <summary>
		/// The list as displayed, after the cap and the filter. Scroll callbacks, button handlers
		/// and GetSelectList all index it.
		/// </summary>
		SCPresent[] presents_;

		/// <summary>
		/// check_num counts the toggles that are on. is_checks has one entry for each element of
		/// presents_.
		/// </summary>
		int check_num;
		bool[] is_checks;

		Tab current_tab;
		Peltevex.Common.UI.Tab tab;
		bool is_social = false;
		/// <summary>
		/// Longer lists are cut to their first 99 entries.
		/// </summary>
		const int LIST_ITEM_MAX = 99;
		/// <summary>受け取るのか（使うのか）</summary>
		bool is_get = true;
		#endregion == Variable ==

		#region == Add ==

		[SerializeField]
		GameObject go_filter;

		[SerializeField]
		Peltevex.Common.UI.Tab tab_filter;

		/// <summary>
		/// Only the filter tab on the normal tab changes this. The social and log tabs reset it to
		/// all.
		/// </summary>
		Filter current_filter;

		/// <summary>
		/// Values match the filter tab indices, since Setup casts the index directly.
		/// </summary>
		public enum Filter
		{
			all,
			devil,
			item
		}

		/// <summary>
		/// Values match the tab indices 0, 1 and 2, since ChangeTab casts the index directly.
		/// </summary>
		public enum Tab
		{
			normal,
			social,
			log
		}

		#endregion == Add ==

		#region Getter/Setter

		/// <summary>
		/// ソーシャルリスト
		/// </summary>
		/// <value>The social_presents.</value>
		public SCPresent[] Social_presents
		{
			// These setters only store the array. The new list is shown on the next ChangeTab.
			set { social_presents_ = value; }
		}

		public SCPresent[] Log_
		{
			set
			{
				log_ = value;
			}
		}

		#endregion Getter/Setter

		#region == public ==

		/// <summary>
		/// 生成
		/// </summary>
		public static View Create(SCPresent[] normal_presents, SCPresent[] social_presents)
		{
			var self = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Present/present_ui", null, "present");
			self.Setup(normal_presents, social_presents);
			return self;
		}

		/// <summary>
		/// タブを変更する
		/// </summary>
		/// <param name="tabIdx"></param>
		public void ChangeTab(int tabIdx)
		{
			tab.SetOn(tabIdx);
			// An index outside 0 to 2 matches no case, so presents_ keeps its previous list.
			current_tab = (Tab)tabIdx;

			switch (current_tab)
			{
				case Tab.normal:
					{
						presents_ = normal_presents_;
						txt_empty.text = TALVORA.Text.Manager.GetText("present_none");
						is_social = false;
						is_get = true;

						go_filter.SetActive(true);
					}
					break;

				case Tab.social:
					{
						presents_ = social_presents_;
						is_social = true;
						txt_empty.text = TALVORA.Text.Manager.GetText("present_none");
						is_get = true;

						// Leaving the normal tab resets the filter and selects the first filter
						// tab. Returning to normal therefore starts unfiltered.
						current_filter = Filter.all;
						tab_filter.SetOn(0);
						go_filter.SetActive(false);
					}
					break;
				case Tab.log:
					{
						presents_ = log_;
						is_social = false;
						txt_empty.text = TALVORA.Text.Manager.GetText("present_log_none");
						is_get = false;

						current_filter = Filter.all;
						tab_filter.SetOn(0);
						go_filter.SetActive(false);
					}
					break;
			}

			// presents_ is passed in, and RefreshItems replaces it with the capped and filtered
			// result.
			RefreshItems(presents_);
		}

		/// <summary>
		/// The arrays only take effect on the next ChangeTab.
		/// </summary>
		public void UpdateList(SCPresent[] normal_presents, SCPresent[] social_presents)
		{
			normal_presents_ = normal_presents;
			social_presents_ = social_presents;
		}

		/// <summary>
		/// アイテムリストを作成する
		/// </summary>
		/// <param name="presents"></param>
		public void RefreshItems(SCPresent[] presents)
		{
			if (presents != null)
			{
				// Example: 150 presents give a new array of the first 99. With 99 or fewer, the
				// caller's array is used as is.
				if (presents.Length > LIST_ITEM_MAX)
				{
					presents_ = new SCPresent[LIST_ITEM_MAX];
					for (int i = 0; i < LIST_ITEM_MAX; i++)
					{
						presents_[i] = presents[i];
					}
				}
				else
				{
					presents_ = presents;
				}
			}
			else
			{
				// A null list becomes an empty array, so the later Length reads stay valid.
				presents_ = new SCPresent[0];
			}

			switch (current_filter)
			{
				case Filter.all:
					break;
				case Filter.devil:
					// devil keeps type 1 and item keeps every other type. The filter runs after
					// the cap, so matches beyond the 99th entry are never shown.
					presents_ = Array.FindAll(presents_, t => (t.type == 1));
					break;
				case Filter.item:
					presents_ = Array.FindAll(presents_, t => (t.type != 1));
					break;
			}


			// 受け取りボタンを非アクティブにする
			btn_select_get.interactable = false;

			if (is_checks != null)
			{
				// Resetting also zeroes check_num, so the select button count restarts with the
				// new list.
				ResetIsChecks();
			}

			is_checks = new bool[presents_.Length];

			bool isLog = (current_tab == Tab.log);

			// The log tab hides both buttons with alpha 0. Other tabs restore alpha 1 at the end.
			if (isLog)
			{
				cvs_all_get.alpha = 0;
				cvs_select_get.alpha = 0;
			}

			// Both scrolls are cleared and only one stays active: rscr_log for the log tab, rscr
			// otherwise.
			rscr.Clear();
			rscr_log.Clear();

			rscr.gameObject.SetActive(!isLog);
			rscr_log.gameObject.SetActive(isLog);

			if (isLog)
			{
				int cnt = presents_ != null ? presents_.Length : 0;
				rscr_log.Setup(cnt);
			}
			else
			{
				rscr.Setup(presents_.Length);
			}


			if (presents_.Length > 0)
			{
				txt_empty.gameObject.SetActive(false);

				// Receive-all is enabled when at least one non-null entry has no item or an item
				// whose effect_type is not 19. It is always off on the log tab.
				bool may_all_get = false;
				for (int i = 0; i < presents_.Length; ++i)
				{
					if (presents_[i] != null)
					{
						var item = Common.Context.FindItem(presents_[i].id);
						if (item == null || (item != null && item.effect_type != 19))
						{
							may_all_get = true;
							break;
						}
					}
				}
				btn_all_get.interactable = may_all_get && !isLog;
			}
			else
			{
				txt_empty.gameObject.SetActive(true);
				btn_all_get.interactable = false;
			}


			if (!isLog)
			{
				cvs_all_get.alpha = 1;
				cvs_select_get.alpha = 1;
			}
		}

		#endregion == public ==

		#region == Initializer ==

		/// <summary>
		/// リストアイテムを初期化する
		/// </summary>
		/// <param name="go"></param>
		void OnStartItem(int idx, GameObject go)
		{
			// Indexes beyond presents_ are ignored.
			if (idx >= presents_.Length)
			{
				return;
			}

			var item = go.GetComponent<ItemView>();
			item.onClickPresent = this.OnClickPresent;
			item.onLongPressPresent = this.OnLongPressPresent;
			item.onToggleChanged = this.OnIsChecks;

			// The item gets its stored checked state, the social and receive flags, and whether it
			// is on the log tab.
			item.Setup(presents_[idx], idx, is_checks[idx], is_social, is_get, current_tab == Tab.log);
		}

		void OnUpdateItem(int idx, GameObject go)
		{
			if (idx >= presents_.Length)
			{
				return;
			}

			var item = go.GetComponent<ItemView>();
			item.Refresh(presents_[idx], idx, is_checks[idx], is_social, is_get, current_tab == Tab.log);
		}

		#endregion == Initializer ==

		#region == Private ==

		/// <summary>
		/// セットアップ
		/// </summary>
		private void Setup(SCPresent[] normal_presents, SCPresent[] social_presents)
		{
			anim.SetTrigger("entry");

			is_social = false;

			tab = Peltevex.Common.UI.Tab.Create(Peltevex.Common.UI.Tab.Num.Three, trsTab);
			tab.SetText(0, TALVORA.Text.Manager.GetText("present_prize"));
			tab.SetText(1, TALVORA.Text.Manager.GetText("present_social"));
			tab.SetText(2, TALVORA.Text.Manager.GetText("present_log"));

			current_tab = Tab.normal;
			// The external delegate runs first, then ChangeTab runs locally.
			tab.onChangeTab = (tabIndex) =>
			{
				if (onChangeTab != null)
					onChangeTab(ChangeTab, tabIndex);

				ChangeTab(tabIndex);
			};

			tab_filter.SetOn(0);
			// Filter taps only act on the normal tab. They store the filter and rebuild the list
			// through ChangeTab.
			tab_filter.onChangeTab = (filterTabIndex) =>
			{
				if (current_tab == Tab.normal)
				{
					current_filter = (Filter)filterTabIndex;
					ChangeTab((int)current_tab);
				}
			};

			// プレゼントリスト設定
			normal_presents_ = normal_presents;
			social_presents_ = social_presents;
			RefreshItems(normal_presents_);

			is_checks = new bool[presents_.Length];
			btn_all_get.onClick.AddListener(() =>
			{
				if (onClickAllGet != null)
				{
					// Receive-all hands over the whole displayed list, including any effect_type
					// 19 entries.
					onClickAllGet(current_tab == Tab.social, presents_);
				}
			});

			btn_select_get.onClick.AddListener(() =>
			{
				if (onClickSelectGet != null)
				{
					onClickSelectGet(GetSelectList(), current_tab == Tab.social);
				}
			});

			btn_select_get.interactable = false;

			rscr.onStartItem = OnStartItem;
			rscr_log.onStartItem = OnStartItem;

			rscr.onUpdateItem = OnUpdateItem;
			rscr_log.onUpdateItem = OnUpdateItem;

			tab.SetOn(0);

			// This repeats the receive-all check from RefreshItems for the first list, without the
			// log condition, since Setup starts on the normal tab.
			if (presents_.Length > 0)
			{
				txt_empty.gameObject.SetActive(false);

				bool may_all_get = false;
				for (int i = 0; i < presents_.Length; ++i)
				{
					if (presents_[i] != null)
					{
						var item = Common.Context.FindItem(presents_[i].id);
						if (item == null || (item != null && item.effect_type != 19))
						{
							may_all_get = true;
							break;
						}
					}
				}
				btn_all_get.interactable = may_all_get;
			}
			else
			{
				txt_empty.gameObject.SetActive(true);
				btn_all_get.interactable = false;
			}
		}

		void OnClickPresent(SCPresent prs)
		{
			if (onClickPresent != null)
				onClickPresent(prs, (current_tab == Tab.social));
		}

		void OnLongPressPresent(SCPresent prs)
		{
			if (onLongPressPresent != null)
				onLongPressPresent(prs);
		}

		/// <summary>
		/// チェックイベント
		/// </summary>
		/// <param name="idx"></param>
		/// <param name="value"></param>
		void OnIsChecks(int idx, bool value)
		{
			// Out-of-range indexes are ignored. The counter moves by one per event. Example: check
			// two items and uncheck one, and check_num is 1, so the select button stays enabled.
			if (idx < is_checks.Length)
			{
				is_checks[idx] = value;

				if (value)
				{
					check_num++;
				}
				else
				{
					check_num--;
				}

				if (check_num > 0)
				{
					btn_select_get.interactable = true;
				}
				else
				{
					btn_select_get.interactable = false;
				}
			}
		}

		/// <summary>
		/// チェックリストを初期化する
		/// </summary>
		void ResetIsChecks()
		{
			for (int i = 0; i < is_checks.Length; i++)
			{
				is_checks[i] = false;
			}

			// The array is dropped, so a caller must allocate a new one before items index it, as
			// RefreshItems does.
			is_checks = null;
			check_num = 0;
		}

		SCPresent[] GetSelectList()
		{
			List<SCPresent> lst = new List<SCPresent>();
			// The loop is bounded by both lengths, so a mismatch cannot index past either array.
			for (int i = 0; i < presents_.Length && i < is_checks.Length; i++)
			{
				if (is_checks[i])
				{
					lst.Add(presents_[i]);
				}
			}

			return lst.ToArray();
		}

		#endregion == Private ==

	}
}
