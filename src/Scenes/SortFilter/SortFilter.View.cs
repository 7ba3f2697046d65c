/*
 * Builds and runs the sort and filter dialog. Create loads a sort-only prefab or a
 * sort-plus-filter prefab. It then wires the OK and cancel buttons and builds the sort rows, then
 * the filter tabs and list, then the order toggle. User choices live in sortIndex, filterType,
 * filterIndex and the FilterItems' own masks; OK hands them to onDone, while cancel only raises
 * onCancel. The Igt methods let a tutorial tag targets, pick a sort entry and press OK for the
 * user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sys.UI;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.SortFilter
{
	public class View : MonoBehaviour
	{
		private const int FILTER_MAX = 5;
		
		/// <summary>
		/// Receives sort index, active filter tab, per-tab bit masks and the ascending flag; the
		/// filterIndex array itself is passed, not a copy.
		/// </summary>
		public Action<int, int, long[], bool>    onDone;
		public Action                   onCancel;
		
		[SerializeField] private Transform		trsOkButtonRoot;
		[SerializeField] private Transform		trsCancelButtonRoot;
		[SerializeField] private Button			btnReset;
		
		// ソート
		[SerializeField] private Transform		trsSortContentRoot;
		
		// 絞り込み
		[SerializeField] private Transform		trsFilterContentRoot;
		
		[SerializeField] private ToggleGroup	tglSortGroup;
		[SerializeField] private Transform		trsTab;
		[SerializeField] private Animator		anim;

		[SerializeField] private Text			txtOrder;
		[SerializeField] private GameObject		goOrderUp;
		[SerializeField] private GameObject		goOrderDown;
		[SerializeField] private Button			btnOrder;
		[SerializeField] private Text			txtFilterMsg;

		private int sortIndex;
		private int filterType;
		/// <summary>
		/// One bit mask per filter tab, with bit n set when entry n of that tab is checked.
		/// </summary>
		private long[] filterIndex = new long[FILTER_MAX];
		private bool ascend;
		
		private List<Model.FilterItem> filterItems;
		
		private SortLineView[]		sortLineViewArray;
		private FilterLineView[]	filterLineViewArray;

		private Tab tab;
		
		public View()
		{
		}
		
		public static View Create( string[] sorts, int sortIndex, int filterType, bool filterMulti, List<Model.FilterItem> filterItems, string filterMsg, bool ascend )
		{
			string path = "Prefabs/SortFilter/";
			if (filterItems == null || filterItems.Count <= 0)
			{
				path += "sort_ui";
			}
			else
			{
				path += "sort_filter_ui";
			}
			View o = Manager.Create<View>( path, null, "sort_filter", null, TALVORA.uGUI.Layer.Overlay, true );
			o.Setup();
			o.SetupSort( sorts, sortIndex );
			o.SetupFilter( filterType, filterMulti, filterItems, filterMsg );
			o.SetupOrder( ascend );
			
			return o;
		}

		public void SetIgtTag()
		{
			sortLineViewArray[0].SetIgtTag();
		}

		public void ResetIgtTag()
		{
			sortLineViewArray[0].ResetIgtTag();
		}
		public void IgtTap()
		{
			// Turns on the third toggle of the first sort row.
			sortLineViewArray[0].SetOn(2);
		}

		public void SetIgtNextTag()
		{
			this.trsOkButtonRoot.tag = "tutorial_tgt_node_0";
		}
		public void ResetIgtNextTag()
		{
			this.trsOkButtonRoot.tag = "Untagged";
		}

		public void IgtOK()
		{
			if( null != onDone) {
				onDone( sortIndex, filterType, this.filterIndex, ascend );
			}
		}
		
		private void Setup()
		{
			ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow,
				TALVORA.Text.Manager.GetText("common_ok"),
				() =>
				{
					if( null != onDone) {
						onDone( sortIndex, filterType, this.filterIndex, ascend );
					}
				},
				trsOkButtonRoot, null,
				Cue.DecideNormal);
			
			ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue,
				TALVORA.Text.Manager.GetText("common_cancel"),
				() =>
				{
					if( null != onCancel) {
						onCancel();
					}
				},
				trsCancelButtonRoot, null,
				Cue.DecideNormal);
			
			if( null != btnReset ) {
				btnReset.onClick.AddListener( () =>
				{
					ResetFilter();
				});
			}
			
			anim.SetTrigger( "entry" );
		}
		
		private void SetupSort( string[] names, int index )
		{
			if( null == names ) {
				return;
			}
			this.sortIndex = index;
			// Rounds up to whole rows of NUM: 10 names give (10 + 3) / 4 = 3 rows, the last
			// holding two.
			int size = (names.Length + SortLineView.NUM - 1) / SortLineView.NUM;
			sortLineViewArray = new SortLineView[size];
			for( int i = 0; i < size; i++ ) {
				sortLineViewArray[i] = SortLineView.Create( names, i * SortLineView.NUM, index, tglSortGroup, trsSortContentRoot );
				sortLineViewArray[i].onDown = ( idx ) =>
				{
					// All rows share one toggle group, so sortIndex tracks the last toggle turned
					// on.
					this.sortIndex = idx;
				};
			}
		}

		private void SetupFilter( int type, bool multi, List<Model.FilterItem> items, string msg )
		{
			if (items == null || items.Count <= 0)
			{
				return;
			}

			this.txtFilterMsg.text = msg;
			this.filterType = type;
			this.filterItems = items;
			Common.UI.Tab.Num num;
			// Two to five items get a tab bar. A single item shows its list without tabs, and any
			// other count shows no filter list.
			switch(items.Count)
			{
				case 2: num = Common.UI.Tab.Num.Two; break;
				case 3: num = Common.UI.Tab.Num.Three; break;
				case 4: num = Common.UI.Tab.Num.Four; break;
				case 5: num = Common.UI.Tab.Num.Five; break;
				default: num = Common.UI.Tab.Num.None; break;
			}
			
			if (num != Common.UI.Tab.Num.None)
			{
				int tabIdx = 0;
				// Each call labels the tab at tabIdx, disables it if flagged, then advances, so
				// the calls below label every tab in order.
				Action setActionTab = () => {
					tab.SetText(tabIdx, items[tabIdx].name);
					if (items[tabIdx].isDisable)
					{
						tab.Disable(tabIdx);
					}
					tabIdx++;
				};

				this.tab = Common.UI.Tab.Create(num, trsTab);
				if(2 <= items.Count)
				{
					setActionTab();
					setActionTab();
				}
				while(tabIdx < items.Count)
				{
					setActionTab();
				}
				
				tab.onChangeTab = ( _idx ) =>
				{
					UpdateFilterList( multi, items[_idx].data, items[_idx].index, _idx );
				};
				// Seeds filterIndex from the items before SetOn picks the starting tab given by
				// type.
				for (int i = 0; i < items.Count && i < filterIndex.Length; i++)
				{
					filterIndex[i] = items[i].index;
				}
				tab.SetOn( type );
			}else if(filterItems.Count == 1){
				this.filterIndex[0] = items[0].index;
				UpdateFilterList (multi, items [0].data, items [0].index, 0);
			}
		}
		
		private void SetupOrder( bool ascend )
		{
			btnOrder.onClick.AddListener( () =>
			{
				ChangeOrder( !this.ascend );
			});
			
			ChangeOrder( ascend );
		}
		
		private void UpdateFilterList( bool multi, string[] names, long selected, int tab )
		{
			// Destroys the previous tab's rows first so switching tabs leaves no old rows behind.
			if( null != filterLineViewArray ) {
				for( int i = 0; i < filterLineViewArray.Length; i++ ) {
					if( null == filterLineViewArray[i] ) {
						continue;
					}
					GameObject.Destroy( filterLineViewArray[i].gameObject );
					filterLineViewArray[i] = null;
				}
			}
			// Three entries per row, rounded up: 7 entries give (7 + 2) / 3 = 3 rows.
			int size = ((filterItems[tab].data.Length + 3 - 1) / 3);
			filterLineViewArray = new FilterLineView[size];
			for( int i = 0; i < size; i++ ) {
				filterLineViewArray[i] = FilterLineView.Create( filterItems[tab].data, i * 3, selected, trsFilterContentRoot );
				// Keeps the tab's mask in step with each checkbox: checking entry 2 ORs in 1L<<2 =
				// 4, and unchecking clears that bit. A long leaves room for 64 entries per tab.
				filterLineViewArray[i].onDown = ( idx, value ) =>
				{
					if( value ) {
						this.filterItems[tab].index |= 1L<<idx;
					} else {
						this.filterItems[tab].index &= ~(1L<<idx);
					}
					// When filters can't combine, touching one tab clears the masks stored on
					// every other FilterItem.
					if (!multi)
					{
						for (int j = 0; j < filterItems.Count; j++)
						{
							if (j == tab)
							{
								continue;
							}
							this.filterItems[j].index = 0;
						}
					}

					// The tab edited last becomes the filter type reported by onDone.
					this.filterType = tab;
					this.filterIndex[tab] = filterItems[tab].index;

					if (multi && this.tab != null)
					{
						this.tab.SetCheckmark(tab, filterIndex[tab] != 0);
					}
				};
			}

			// In combined mode each tab's checkmark shows whether any of its entries is chosen.
			if (multi && this.tab != null)
			{
				for (int i = 0; i < filterItems.Count; i++)
				{
					this.tab.SetCheckmark(i, filterItems[i].index != 0);
				}
			}
		}

		/// <summary>
		/// Unchecks every row, zeroes all masks and checkmarks, and returns to the first tab as
		/// filter type 0.
		/// </summary>
		private void ResetFilter()
		{
			for (int i = 0; i < filterLineViewArray.Length; i++)
			{
				filterLineViewArray[i].Reset();
			}

			for (int i = 0; i < filterItems.Count && i < filterIndex.Length; i++)
			{
				filterItems[i].index = 0;
				filterIndex[i] = 0;
				if (tab != null)
				{
					tab.SetCheckmark(i, false);
				}
			}

			this.filterType = 0;
			if (tab != null)
			{
				tab.SetOn(this.filterType);
			}
		}
		
		/// <summary>
		/// Updates the label and arrow icons, then stores the flag that the order button negates on
		/// its next click.
		/// </summary>
		public void ChangeOrder( bool ascend )
		{
			if( ascend ) {
				txtOrder.text = TALVORA.Text.Manager.GetText("game_order_ascending");
				goOrderUp.SetActive( true );
				goOrderDown.SetActive( false );
			} else {
				txtOrder.text = TALVORA.Text.Manager.GetText("game_order_descending");
				goOrderUp.SetActive( false );
				goOrderDown.SetActive( true );
			}
			this.ascend = ascend;
		}
	}
}
