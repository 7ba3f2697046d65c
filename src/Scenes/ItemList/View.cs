/*
 * Builds the item list screen from a prefab: five category tabs, a sort/filter button, a material
 * filter tab strip and a recycling scroll over the current item array. The scroll calls
 * OnStartItem and OnUpdateItem for each row, which bind the row to view_list_[idx] and forward
 * taps together with the item's index in that array. Setup chooses an initial scroll row from
 * first_idx or from the last used item id. ChangeTab uses that row once and then resets it to 0.
 * ChangeTab and UpdateList both replace view_list_, but UpdateList rebuilds the scroll only when
 * the item count changes and otherwise refreshes the rows in place. The sort button is enabled
 * only on the devil items tab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TextManager = TALVORA.Text.Manager;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys.UI;
using Peltevex.Game.SortFilter;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.ItemList {

	public class View : Peltevex.Utility.MVC.View {
		
		public Action onBack;
		/// <summary>
		/// Receives the tapped item, the number reported by the row, and the item's index in
		/// view_list_, or -1 if no id matches.
		/// </summary>
		public Action<SCPrizeItem,int,int> onClickItem;
		public Action<Tab> OnChangeTab;
		public Action<FilterMaterial> OnChangeFilterTab;
		public Action onSort;

		#region SerializeField
		[SerializeField] private Animator anim = null;
		[SerializeField] private ReuseScroll rscrV = null;
		[SerializeField] private Transform trsTab = null;
		[SerializeField] private Transform trsSortButton = null;
		[SerializeField] private GameObject goFilter = null;
		[SerializeField] private Common.UI.Tab tab_filter = null;
		#endregion

		#region Variables
		/// <summary>
		/// Holds only the most recently bound row; each bind overwrites it.
		/// </summary>
		private ItemView item_ = null;
		private Common.UI.Tab tab_ = null;

		/// <summary>
		/// Scroll start row chosen in Setup; the next ChangeTab uses it and then clears it to 0.
		/// </summary>
		private int set_idx = 0;
		private SCPrizeItem[] view_list_ = null;
		private Game.SortFilter.Button sortFilterButton = null;
		#endregion

		#region Public Method
		public static View Create(SCPrizeItem[] item_list, Tab first_tab,
		                          int first_idx, int last_use_item_id, string sort_name,
		                          int max_list, bool is_filter) {

			View view = Sys.UI.Manager.Create<View>("Prefabs/ItemList/item_list_ui", null, "item_list", null, Layer.UI, false);
			view.Setup(item_list, first_tab, first_idx, last_use_item_id, sort_name, max_list, is_filter);
			
			return view;
		}


		public void OnStartItem(int idx, GameObject go)
		{
			// Rows at or past the end of the list are left unbound.
			if (idx >= view_list_.Length)
			{
				return;
			}

			item_ = go.GetComponent<ItemView>();
			item_.onClickItem = (prize, num) => {
				if (onClickItem != null) {
					// The index is looked up by id at tap time, so it reflects the position in
					// whatever list view_list_ holds then.
					onClickItem(prize, num, System.Array.FindIndex(view_list_, T => T.id == prize.id));
				}
			};
			item_.Setup(view_list_[idx]);
		}
		
		public void OnUpdateItem(int idx, GameObject go)
		{
			if (idx >= view_list_.Length)
			{
				return;
			}

			item_ = go.GetComponent<ItemView>();
			item_.onClickItem = (prize, num) => {
				if (onClickItem != null) {
					onClickItem(prize, num, System.Array.FindIndex(view_list_, T => T.id == prize.id));
				}
			};
			item_.Refresh(view_list_[idx]);			
		}

		public void UpdateList(SCPrizeItem[] item_list)
		{
			SCPrizeItem[] swap = item_list;
			// The check reads the old view_list_, so Setup must have set it first. For example,
			// going from 10 items to 10 refreshes the rows in place. Going from 10 to 9 clears the
			// scroll and sets it up again from row 0. Going to 0 only clears it.
			bool is_new = view_list_.Length != swap.Length;
			view_list_ = swap;
			if (is_new)
			{
				if (view_list_.Length > 0)
				{
					rscrV.Clear();
					rscrV.Setup(view_list_.Length, 0);
				}
				else
				{
					rscrV.Clear();
				}
			}
			else
			{
				rscrV.Refresh();
			}
		}

		public void SetIgtTag()
		{
			// Tags each of the five tabs so tutorial code can target them; ResetIgtTag removes the
			// same five tags.
			tab_.SetTag (0, "tutorial_tgt_node_0");
			tab_.SetTag (1, "tutorial_tgt_node_1");
			tab_.SetTag (2, "tutorial_tgt_node_2");
			tab_.SetTag (3, "tutorial_tgt_node_3");
			tab_.SetTag (4, "tutorial_tgt_node_4");
		}

		public void ResetIgtTag()
		{
			tab_.ResetTag (0);
			tab_.ResetTag (1);
			tab_.ResetTag (2);
			tab_.ResetTag (3);
			tab_.ResetTag (4);
		}
		#endregion

		#region Private Method
		private void Setup(SCPrizeItem[] item_list, Tab first_tab,
		                   int first_idx, int last_use_item_id, string sort_name,
		                   int max_list, bool is_filter) {

			anim.SetTrigger ("entry");

			// Tab positions 0 to 4 must match the Tab enum values, because tab indices are cast to
			// Tab in onChangeTab and first_tab is cast to int for SetOn.
			tab_ = Common.UI.Tab.Create (Common.UI.Tab.Num.Five, trsTab);
			tab_.SetText (0, TextManager.GetText ("item_list_use"));
			tab_.SetText (1, TextManager.GetText ("item_list_battle"));
			tab_.SetText (2, TextManager.GetText ("item_list_devil"));
			tab_.SetText (3, TextManager.GetText ("item_list_material"));
			tab_.SetText (4, TextManager.GetText ("item_list_resource"));


			sortFilterButton = Game.SortFilter.Button.Create (this.trsSortButton, sort_name, true);
			sortFilterButton.onClickFilter = () => { if (this.onSort != null) { onSort (); } };
			sortFilterButton.ChangeSort (sort_name);
			sortFilterButton.SetEnabled (first_tab == Tab.devil_items);
			// The count label shows the list length over max_list, for example "12" and "50" with
			// the game_num_slash_max text.
			sortFilterButton.SetNum (TextManager.GetText ("game_num_slash_max", item_list.Length, max_list));
			tab_.onChangeTab = (_tab) => {
				if (OnChangeTab != null) OnChangeTab((Tab)_tab);
			};

			// The material filter starts on its first tab.
			tab_filter.SetOn (0);

			tab_filter.onChangeTab = (_tab) => {
				if (OnChangeFilterTab != null) OnChangeFilterTab((FilterMaterial)_tab);
			};

			view_list_ = item_list;
			
			// first_idx takes priority and is clamped to the last row, so 15 with 10 items gives
			// 9. Otherwise, a last_use_item_id that matches item 3 gives 3, and one with no match
			// gives Length - 1. If both are 0 or less, set_idx keeps its current value.
			if (first_idx > 0) {


				if (first_idx < view_list_.Length) {
					set_idx = first_idx;
				} else {
					set_idx = view_list_.Length - 1;
				}
			} else if (last_use_item_id > 0) {

				int swp = Array.FindIndex(view_list_, T => T.id == last_use_item_id);
				if (swp >= 0 && swp < view_list_.Length) {
					set_idx = swp;
				} else {
					set_idx = view_list_.Length - 1;
				}
			
			}

			// The row callbacks are assigned before ChangeTab sets up the scroll, so they are in
			// place for the first rows.
			rscrV.onStartItem = OnStartItem;
			rscrV.onUpdateItem = OnUpdateItem;

			tab_.SetOn ((int)first_tab);
			this.ChangeTab (first_tab, item_list, max_list, is_filter);

		}

		public void ChangeTab(Tab tab, SCPrizeItem[] item_list, int max_list, bool is_filter) {

			this.view_list_ = item_list;

			// The filter strip is shown only on the material tab. On any other tab it is hidden
			// and reset to its first tab.
			if (tab == Tab.material_items) {
				goFilter.SetActive (true);
			} else {
				tab_filter.SetOn (0);
				goFilter.SetActive (false);
			}

			this.rscrV.Clear();
			// The chosen start row applies only to the first setup after Setup; later tab changes
			// start at row 0.
			this.rscrV.Setup(this.view_list_.Length, this.set_idx);
			set_idx = 0;

			sortFilterButton.SetEnabled (tab == Tab.devil_items);
			// The filter state and the count label are updated only on the devil tab, where the
			// button is enabled.
			if (tab == Tab.devil_items) {
				sortFilterButton.EnableFilter (is_filter);
				sortFilterButton.SetNum (TextManager.GetText ("game_num_slash_max", item_list.Length, max_list));
			}
		}
		#endregion

		#region uGUI Events
		public void ChangeSort(string sortName) {
			sortFilterButton.ChangeSort (sortName);
		}


		#endregion
	}
}
