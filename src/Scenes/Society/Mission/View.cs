/*
 * Shows the society mission list as four tabs, each filtering one shared mission array by type.
 * UpdateItemList rebuilds view_list for the current tab, recounts the badges and resets the
 * matching reusable scroll: the character scroll for the summoner tab and the normal scroll for
 * the other tabs. The scrolls call back into OnStartItem and OnUpdateItem, or their Chara
 * versions, for each row, and row button presses are forwarded through onClear and onMove.
 * Tutorial helpers tag the first row and the daily tab as targets for the in-game tutorial.
 */
using System.Collections.Generic;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scenes.Map;
using Peltevex.Sys;

namespace Peltevex.Scenes.Society.Mission
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Mission type values shown on each tab; they equal the Tab enum values and index
		/// badge_num.
		/// </summary>
		private const int TYPE_ORDER		= 0;
		private const int TYPE_DAILY		= 1;
		private const int TYPE_NORMAL		= 2;
		private const int TYPE_SUMMONER		= 3;
		private const int TAB_COUNT         = 4;

		/* variable */
		public System.Action<Tab> onChangeTab;
		public System.Action<int, Http.Prize.SCPrizeText[]> onClear;
        public System.Action<Http.Game.SCTransition> onMove;
        public Transform back_root;

        /* variable */
        [SerializeField] private Animator anim;
        [SerializeField] private Transform trsTab;
        [SerializeField] private ReuseScroll rscrV;
        [SerializeField] ReuseScroll rscrVChara;
        [SerializeField] private Text list_empty;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private ScrollRect scrollRectChara;
        [SerializeField] private Transform tutorial_back_root;
        private Tab currentTab;
        private Common.UI.Tab tab;
        private ItemView item;
        private CharaItemView chara_item;
        private int[] cleared;
        /// <summary>
        /// The full mission array; view_list holds the subset whose type matches the current tab.
        /// </summary>
        private Peltevex.Http.Society.SCSocietyMission[] list;
        private Peltevex.Http.Society.SCSocietyMission[] view_list;
        /// <summary>
        /// Count of claimable missions per type, one entry per tab.
        /// </summary>
        private int[] badge_num = new int[TAB_COUNT];
        [SerializeField] private Color[] item_color;
        /// <summary>
        /// Index into item_color for the current tab, so all rows on a tab share one tint.
        /// </summary>
        private int color_index;
        /// <summary>
        /// The row started at index 0; SetTutorialTag tags its objects.
        /// </summary>
        private ItemView igtFocusItem;

        public enum Tab
        {
            order           = 0,
            daily           = 1,
            normal          = 2,
            summoner        = 3,
        }

        //------------------------------------------
        // public
        //------------------------------------------
        public static View Create(Peltevex.Http.Society.SCSocietyMission[] mission_list , int first_tab)
        {
            // Creates the prefab under the society_mission UI group, which Scene clears when it is
            // destroyed.
            View view = Sys.UI.Manager.Create<View>("Prefabs/Society/Mission/mission_ui", null, "society_mission");
            view.Setup(mission_list , first_tab);
            return view;
        }

        public void OnStartItem(int idx, GameObject go)
        {
            // Rows start hidden; rows with an index past view_list stay hidden and are not wired.
            go.SetActive(false);
	        if (idx >= this.view_list.Length)
	        {
		        return;
	        }
            item = go.GetComponent<ItemView>();
            // Each row's events are re-wired to this view's handlers every time the row starts.
            item.onClear = (int id, Http.Prize.SCPrizeText[] prizes) =>
            {
                if (onClear != null)
                {
                    onClear(id, prizes);
                }
            };
            item.onMove = (Http.Game.SCTransition trns) =>
            {
	            if (onMove != null)
	            {
		            onMove(trns);
	            }
            };
            item.Setup(this.view_list[idx], item_color[color_index]);
            if (idx == 0)
            {
                igtFocusItem = item;
            }
        }

        /// <summary>
        /// Shows the row and refills it with the entry now at idx.
        /// </summary>
        public void OnUpdateItem(int idx, GameObject go)
        {
            if (idx >= this.view_list.Length)
            {
                return;
            }
            go.SetActive(true);
            item = go.GetComponent<ItemView>();
            item.Refresh(this.view_list[idx], item_color[color_index]);
        }

        public void OnStartCharaItem(int idx, GameObject go)
        {
            go.SetActive(false);
            if (idx >= this.view_list.Length)
            {
                return;
            }
            chara_item = go.GetComponent<CharaItemView>();
            chara_item.onClear = (int id, Http.Prize.SCPrizeText[] prizes) =>
            {
                if (onClear != null)
                {
                    onClear(id, prizes);
                }
            };
            chara_item.onMove = (Http.Game.SCTransition trns) =>
            {
                if (onMove != null)
                {
                    onMove(trns);
                }
            };
            chara_item.Setup(this.view_list[idx]);
            if (idx == 0)
            {
                igtFocusItem = item;
            }
        }

        public void OnUpdateCharaItem(int idx, GameObject go)
        {
            if (idx >= this.view_list.Length)
            {
                return;
            }
            go.SetActive(true);
            chara_item = go.GetComponent<CharaItemView>();
            chara_item.Refresh(this.view_list[idx]);
        }
        
        /// <summary>
        /// Rebuilds the current tab from a new full list; both scrolls are cleared first so no rows
        /// from the previous tab remain.
        /// </summary>
        public void UpdateItemList(Http.Society.SCSocietyMission[] mission_list)
        {
						 list = mission_list;

						 SetBadge(list);

						 view_list = null;

						 rscrV.Clear();
						 rscrVChara.Clear();


						 // Example: on the daily tab only missions of type 1 are kept and rows use
						 // item_color[1].
						 switch (currentTab)
						 {
							 case Tab.order:
								 this.view_list = ListChange(TYPE_ORDER);
								 color_index = 0;
								 break;
							 case Tab.daily:
								 this.view_list = ListChange(TYPE_DAILY);
								 color_index = 1;
								 break;
							 case Tab.normal:
								 this.view_list = ListChange(TYPE_NORMAL);
								 color_index = 2;
								 break;
							 case Tab.summoner:
								 this.view_list = ListChange(TYPE_SUMMONER);
								 color_index = 3;
								 break;
							 default:
								 this.view_list = null;
								 break;
						 }

						 // An empty filtered list shows the empty message instead of rows.
						 if (view_list.Length != 0)
						 {
							list_empty.gameObject.SetActive(false);
						 }
						 else
						 {
							list_empty.gameObject.SetActive(true);
						 }

						 if (currentTab != Tab.summoner)
						 {
							 rscrV.gameObject.SetActive(true);
							 rscrVChara.gameObject.SetActive(false);
							 // A value of 1 is the top of a Unity ScrollRect, so the list restarts
							 // at its first row.
							 scrollRect.verticalNormalizedPosition = 1;
							 rscrV.Setup(this.view_list.Length);
						 }
						 else
						 {
							 rscrV.gameObject.SetActive(false);
							 rscrVChara.gameObject.SetActive(true);
							 scrollRectChara.verticalNormalizedPosition = 1;
							 rscrVChara.Setup(this.view_list.Length);
						 }
					 }

        /// <summary>
        /// Needs igtFocusItem, which is set only after the row at index 0 has started.
        /// </summary>
        public void SetTutorialTag()
        {
            igtFocusItem.Igt_focus_root.tag = "tutorial_tgt_node_0";
            igtFocusItem.Igt_wipe_size.tag = "tutorial_tgt_wipe_0";
            tutorial_back_root.tag = "tutorial_tgt_node_1";
        }

        /// <summary>
        /// Only tutorial id 108 is handled; it tags the daily tab as the first tutorial target, and
        /// ResetIgtTag removes that tag.
        /// </summary>
        public void SetIgtTag(int igt_id)
        {
            switch (igt_id)
            {
                case 108:
                    tab.SetTag((int)Tab.daily, "tutorial_tgt_node_0");
                    break;
            }
        }

        public void ResetIgtTag(int igt_id)
        {
            switch (igt_id)
            {
                case 108:
                    tab.ResetTag((int)Tab.daily);
                    break;
            }
        }

        public Tab GetCurrentTab()
        {
            return currentTab;
        }

        /// <summary>
        /// Selects the daily tab from code and then runs the same rebuild and notification as a tab
        /// change made by the user.
        /// </summary>
        public void IgtChangeTab()
        {
            tab.SetOn((int)Tab.daily);
            currentTab = Tab.daily;
            UpdateItemList(list);
            if (onChangeTab != null)
            {
                this.onChangeTab(currentTab);
            }
        }

        public void IgtChangeSummonerTab()
        {
            tab.SetOn((int)Tab.summoner);
            currentTab = Tab.summoner;
            UpdateItemList(list);
            if (onChangeTab != null)
            {
                this.onChangeTab(currentTab);
            }
        }

        //------------------------------------------
        // private
        //------------------------------------------
        private void Setup(Peltevex.Http.Society.SCSocietyMission[] mission_list , int first_tab)
        {
            // Builds the four tabs, applies the menu locks, wires the tab and scroll callbacks,
            // then selects first_tab and plays the entry animation.
            list = mission_list;

			System.Action setup = ()=>
			{
				 UpdateItemList(list);

			};
			// タブの作成
			this.tab = Common.UI.Tab.Create(Common.UI.Tab.Num.Four, trsTab);
			this.tab.SetText((int)Tab.order, TALVORA.Text.Manager.GetText("mission_order"));
            this.tab.SetText((int)Tab.daily, TALVORA.Text.Manager.GetText("mission_daily"));
            this.tab.SetText((int)Tab.normal, TALVORA.Text.Manager.GetText("mission_normal"));
			this.tab.SetText((int)Tab.summoner, TALVORA.Text.Manager.GetText("mission_chara"));
			// While the gacha menu is locked, the daily and normal tabs are locked as well, and
			// pressing either shows the lock message.
			if (Common.Context.IsLock(Peltevex.Server.Define.LockMenu.GACHA))
			{
				this.tab.SetLock((int)Tab.daily, () =>
				{
					Common.Context.DispLockMsg();
				});
				this.tab.SetLock((int)Tab.normal, () =>
				{
					Common.Context.DispLockMsg();
				});
			}
			if (Common.Context.IsLock(Peltevex.Server.Define.LockMenu.MISSION_SUMMONER))
			{
				this.tab.SetLock((int)Tab.summoner, () =>
				{
					Common.Context.DispLockMsg();
				});
			}

            // A tab change records the new tab, rebuilds the list from the stored array and then
            // notifies the listener.
            this.tab.onChangeTab = (int _tab) =>
            {
                currentTab = (Tab)_tab;
                setup();
                if (onChangeTab != null)
                {
                    this.onChangeTab(currentTab);
                }
            };
            this.rscrV.onStartItem = OnStartItem;
            this.rscrV.onUpdateItem = OnUpdateItem;
			rscrVChara.onStartItem = OnStartCharaItem;
			rscrVChara.onUpdateItem = OnUpdateCharaItem;

			// first_tab is cast directly to Tab, so it must be 0 to 3; the scroll matching it is
			// shown before the tab is selected.
			currentTab = (Tab)first_tab;
			if (currentTab != Tab.summoner)
			{
				rscrVChara.gameObject.SetActive(false);
				rscrV.gameObject.SetActive(true);
			}
			else
			{
				rscrV.gameObject.SetActive(false);
				rscrVChara.gameObject.SetActive(true);
			}
			this.tab.SetOn((int)currentTab);
			this.anim.SetTrigger("entry");
        }

        /// <summary>
        /// Returns a new array of the missions in list whose type equals the given value, in their
        /// original order, or an empty array when none match.
        /// </summary>
        private Http.Society.SCSocietyMission[] ListChange(int type)
        {
	        List<Http.Society.SCSocietyMission> ItemList = new List<Http.Society.SCSocietyMission>();
	        for (int i = 0; i < list.Length; i++)
	        {
		        if (list[i].type == type)
		        {
			        ItemList.Add(list[i]);
		        }
	        }
	        return ItemList.ToArray();
        }

        /// <summary>
        /// Resets every badge, counts claimable missions per type while ignoring types past the tab
        /// range, and sets a badge with its count on each tab above zero. Example: two claimable
        /// daily missions give tab 1 the badge text "2".
        /// </summary>
        private void SetBadge(Http.Society.SCSocietyMission[] mission_list)
        {
            for (int i = 0; i < TAB_COUNT; i++)
            {
                tab.ResetBadge(i);
                badge_num[i] = 0;
            }
			for (int i = 0; i < mission_list.Length; i++)
			{
				if (mission_list[i].is_clear && mission_list[i].type < badge_num.Length) badge_num[mission_list[i].type]++;
			}
            for (int i = 0; i < TAB_COUNT; i++)
            {
                if(badge_num[i] > 0)
				{
					tab.SetBadge(i);
                    tab.SetBadgeText(i, badge_num[i].ToString());
                }
            }
        }

    }

}
