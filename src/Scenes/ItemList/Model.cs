/*
 * Holds the item list scene's data: the item, owned devil and summoner arrays from the server, the
 * selected tab, and sort and filter settings that live in player preferences. Item_list rebuilds
 * the visible list on every read. It picks the current tab's list_type and, for the devil tab or
 * the skill card material filter, filters and sorts through SortItemDevil. The sort, order and
 * filter properties reread preferences on each get and write through on change, so their backing
 * fields only mirror the last read or write. Initialize must run before Item_list, UseItem,
 * GetPrizeItem or UpdateMacca, since these read item_list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Scenes;
using Peltevex.Common;
using Peltevex.Http.Item;
using Peltevex.Http.Devil;
using SCBD = Peltevex.Http.Devil.SCBD;
using Peltevex.Http.Summoner;
using SCTutorial = Peltevex.Http.Tutorial.SCInGameTutorial;
using Peltevex.Http.Tutorial;
using PlayerInfo = Peltevex.Game.PlayerInfo;
using DevilList = Peltevex.Game.DevilList;

namespace Peltevex.Scenes.ItemList
{
	public class Model
    {

        public Model() { }

        /// <summary>
        /// Starts as Argument(0); the scene replaces it with the argument it receives and copies
        /// that argument's last used item id and index into last_use_item_id and first_idx.
        /// </summary>
        public Argument arg = new Argument(0);

		// アイテムデータ
        public SCInGameTutorial igt;
        /// <summary>
        /// List position to focus first, set from the scene argument or from a child scene's
        /// result.
        /// </summary>
        public int first_idx;
        public int last_use_item_id = 0;

        SCPrizeItem[] item_list;
        SCDevil[] devils;
        SCSummoner[] summoners;

        /// <summary>
        /// Initialize copies first_tab into current_tab, and current_tab decides which list_type
        /// Item_list returns.
        /// </summary>
        Tab first_tab;
        Tab current_tab;
        FilterMaterial current_filter;

        /// <summary>
        /// Only SortExec raises this; nothing in this class clears it.
        /// </summary>
        public bool IsSort { get; set; }
        /// <summary>
        /// 現在のタブに対して並び変えとフィルタリングを行ったアイテム一覧
        /// </summary>
        public SCPrizeItem[] Item_list { get { return CreateList(current_tab, item_list); } }
        /// <summary>
        /// 全ての悪魔
        /// </summary>
        public SCDevil[] Devils { get { return devils; } }
        /// <summary>
        /// 全ての召喚師
        /// </summary>
        public SCSummoner[] Summoners { get { return summoners; } }

        public Tab First_tab { get { return first_tab; } set { first_tab = value; } }
        public Tab Current_tab { get { return current_tab; } set { current_tab = value; } }
        public FilterMaterial CurrentMaterialFilter { get { return current_filter; } set { current_filter = value; } }

        public enum Sort
        {
            Unknown = -1,
            Name = 0,
            Num = 1,
            Rarity = 2,
            Grade = 3,
            Race = 4
        }
        /// <summary>
        /// Labels are in Sort enum order, so (int)Sort is the index; SortIndex turns Unknown into
        /// Name before SortName indexes here.
        /// </summary>
        public string[] sortItems = new string[]{
            TALVORA.Text.Manager.GetText("item_list_devil_sort_name"),
            TALVORA.Text.Manager.GetText("item_list_devil_sort_num"),
            TALVORA.Text.Manager.GetText("item_list_devil_sort_rarity"),
            TALVORA.Text.Manager.GetText("item_list_devil_sort_grade"),
            TALVORA.Text.Manager.GetText("item_list_devil_sort_race"),
        };
        Sort sort;
        public enum Order
        {
            Unknown = -1,
            Ascend = 0,
            Descend = 1
        }
        Order order;

        public enum Filter
        {
            Unknown = -1,
            Race = 0,
            Other = 1
        }
        Filter filter;
        /// <summary>
        /// Bit mask. With Filter.Race, bit i selects the race at filterItems1[i]; with
        /// Filter.Other, bit 0 keeps owned devils and bit 1 unowned ones; 0 turns filtering off.
        /// </summary>
        long filterIndex;
        /// <summary>
        /// Sized to Context.devil_race and filled with race names in Initialize; an entry's index
        /// is its bit position in FilterIndex.
        /// </summary>
        public readonly string[] filterItems1 = new string[Context.devil_race.Length];
        /// <summary>
        /// Labels for the Other filter, in the order of FilterIndex bits 0 and 1.
        /// </summary>
        public readonly string[] filterItems2 = new string[]{
            TALVORA.Text.Manager.GetText("item_list_devil_filter_have"),
            TALVORA.Text.Manager.GetText("item_list_devil_filter_not_have"),
        };
        public readonly string filterTab1 = TALVORA.Text.Manager.GetText("item_list_devil_filter_race");
        public readonly string filterTab2 = TALVORA.Text.Manager.GetText("item_list_devil_filter_other");
        public readonly string filterMsg = TALVORA.Text.Manager.GetText("item_list_devil_filter_msg");

        int filterCount = 0;
        /// <summary>
        /// SortItemDevil sets this to the number of tab items before filtering, so ListAllCount can
        /// change each time Item_list is read on a filtered tab.
        /// </summary>
        int allCount = 0;

        /// <summary>
        /// 現在の並び順のインデックス
        /// </summary>
        public Sort SortIndex
		{
			get
			{
				// Rereads the preference each time; an unset key gives Unknown (-1), which becomes
				// Name and is saved so later reads skip this branch.
				sort = (Sort)Static.getPrefInt(Static.PrefKey.ItemDevilSort, (int)Sort.Unknown);
				if (sort == Sort.Unknown)
				{
					sort = Sort.Name;
					Static.setPrefInt(Static.PrefKey.ItemDevilSort, (int)sort);
				}
				return sort; 
			}

			set
			{
				// Compares with the value last loaded or written, so an unchanged value does not
				// rewrite the preference.
				if (sort != value)
				{
					sort = value; 
					Static.setPrefInt(Static.PrefKey.ItemDevilSort, (int)value);
				}
			}
		}

        /// <summary>
        /// 現在の昇順／降順のインデックス
        /// </summary>
        public Order OrderIndex
		{
			get 
			{
				// Same pattern as SortIndex: an unset or Unknown value becomes Ascend and is
				// saved.
				order = (Order)Static.getPrefInt(Static.PrefKey.ItemDevilOrder, (int)Order.Unknown);
				if (order == Order.Unknown)
				{
					order = Order.Ascend;
					Static.setPrefInt(Static.PrefKey.ItemDevilOrder, (int)order);
				}
				return order; 
			}

			set
			{
				if (order != value)
				{
					order = value; 
					Static.setPrefInt(Static.PrefKey.ItemDevilOrder, (int)value);
				}
			}
		}

        /// <summary>
        /// 現在の並び順の表示名
        /// </summary>
        public string SortName { get { return sortItems[(int)SortIndex]; } }
        /// <summary>
        /// 現在の昇順／降順
        /// </summary>
        public bool IsAscend { get { return OrderIndex == Order.Ascend; } }
        public bool IsDescend { get { return OrderIndex == Order.Descend; } }

        /// <summary>
        /// 現在のフィルター条件
        /// </summary>
        public Filter FilterType
        {
            get
            {
                // An unset or Unknown value becomes Other and is saved.
                filter = (Filter)Static.getPrefInt(Static.PrefKey.ItemDevilFilterType, (int)Filter.Unknown);
                if (filter == Filter.Unknown)
                {
                    filter = Filter.Other;
                    Static.setPrefInt(Static.PrefKey.ItemDevilFilterType, (int)filter);
                }
                return filter;
            }
            set
            {
                if (filter != value)
                {
                    filter = value;
                    Static.setPrefInt(Static.PrefKey.ItemDevilFilterType, (int)value);
                }
			}
		}

        /// <summary>
        /// 現在のフィルター条件
        /// </summary>
        public long FilterIndex
        {
            get
            {
                // Stored as a string because the mask is a long. A stored -1, or an unset key,
                // becomes 0 and is saved; if the text fails to parse, TryParse leaves filterIndex
                // at 0 and nothing is written.
                if (long.TryParse(Static.getPrefString(Static.PrefKey.ItemDevilFilterIndex, "-1"), out filterIndex) && filterIndex == -1)
                {
                    filterIndex = 0;
                    Static.setPrefString(Static.PrefKey.ItemDevilFilterIndex, filterIndex.ToString());
                }
                return filterIndex;
            }
            set
            {
                if (filterIndex != value)
                {
                    filterIndex = value;
                    Static.setPrefString(Static.PrefKey.ItemDevilFilterIndex, value.ToString());
                }
            }
        }

        /// <summary>
        /// フィルター後の勇魔符の数
        /// </summary>
        public int ListAllCount { get { return allCount; }}

		#region Initialize

		/// <summary>
		/// Keeps the server arrays by reference, opens on first_tab, loads all four preference
		/// settings into their fields, passes the owned devils to DevilList.Model.SetOwnDevils and
		/// fills filterItems1 with race names.
		/// </summary>
		public void Initialize(Peltevex.Http.Item.SCPrizeItem[] item_list, SCDevil[] devils, SCSummoner[] summoners)
		{
			this.item_list = item_list;
			this.devils = devils;
			this.summoners = summoners;

            Current_tab = first_tab;
            sort = SortIndex;
            order = OrderIndex;
            filter = FilterType;
            filterIndex = FilterIndex;
            Game.DevilList.Model.SetOwnDevils(devils, Game.DevilList.Model.DevilMax);
            // Resultへ送るためのフィルターの全タイプのデータ作成
            for (int i = 0; i < filterItems1.Length; i++)
            {
                filterItems1[i] = Context.devil_race[i].name;
            }
        }

        #endregion



        #region Public Method

        /// <summary>
        /// Only raises IsSort; the new order comes from the next read of Item_list, which uses the
        /// settings the setters have already saved.
        /// </summary>
        public virtual void SortExec()
        {
            IsSort = true;
        }

		/// <summary>
		/// Writes through OrderIndex, so the choice is saved to preferences.
		/// </summary>
		public virtual void SetOrder(bool ascend)
		{
            if (ascend)
            {
                OrderIndex = Order.Ascend;
            }
            else
            {
                OrderIndex = Order.Descend;
			}
		}

		/// <summary>
		/// アイテムを消費した時（値段を持ってないアイテム）
		/// </summary>
		/// <param name="id"></param>
		/// <param name="num"></param>
		public void UseItem(int id, int num = 1)
		{
			// Decrements num on every entry with this id, changing the SCPrizeItem objects in
			// place, and removes only the last matching entry whose count fell below 1; e.g. using
			// 1 of an item with count 1 drops that entry.
			var list = new List<SCPrizeItem>();
			list.AddRange(item_list);

            int Removeidx = -1;
			for(int i = 0; i < list.Count; i++)
			{
				var data = list[i];
				if(data.id == id)
				{
                    data.num = data.num - num;
					if(data.num < 1)
					{
                        Removeidx = i;
					}
				}
			}

			if (Removeidx > -1)
            {
                list.RemoveAt(Removeidx);
            }

			item_list = list.ToArray();
		}

		/// <summary>
		/// Linear search that returns the first entry with this id, or null; the returned object is
		/// the live entry, so later UseItem and UpdateMacca changes show through it.
		/// </summary>
		public SCPrizeItem GetPrizeItem(int id)
		{
			for(int i = 0; i < item_list.Length; i++)
			{
				if(item_list[i].id == id)
				{
					return item_list[i];
				}
			}

			return null;
		}

        #endregion

        #region Private

        /// <summary>
        /// マッカを更新する
        /// </summary>
        /// <param name="num"></param>
        public void UpdateMacca(int num)
        {
            // Sets the count of every entry whose id is 100 to num, in place.
            for(int i=0;i<item_list.Length;i++)
            {
                if(item_list[i].id == 100)
                {
                    item_list[i].num = num;
                }
            }
        }
		/// <summary>
		/// Maps the tab to a list_type from 1 to 5; any other tab keeps -1, which matches only
		/// items whose list_type is -1. Items keep their original order unless a sort step below
		/// runs.
		/// </summary>
		SCPrizeItem[] CreateList(Tab tab, SCPrizeItem[] item_list)
		{
			var prize_item_list = new List<SCPrizeItem>();

            int check_type = -1;
            switch(tab)
            {
                case Tab.use_items: check_type = 1; break;
                case Tab.battle_items: check_type = 2; break;
                case Tab.devil_items: check_type = 3; break;
                case Tab.material_items: check_type = 4; break;
                case Tab.resource_items: check_type = 5; break;
                default: break;
            }

            // With no item of the tab's type this returns an empty array, skipping SortItemDevil,
            // so allCount keeps its previous value.
            if (Array.Exists(item_list, delegate (SCPrizeItem T) { return T.list_type == check_type; }))
            {
                prize_item_list.AddRange(Array.FindAll(item_list, delegate (SCPrizeItem T) { return T.list_type == check_type; }));
            }else{
                return prize_item_list.ToArray();
            }
                   

            // The devil tab is filtered and sorted by the saved devil settings.
            if (tab == Tab.devil_items)
            {
                prize_item_list = SortItemDevil(prize_item_list);
            }
            // With the skill card filter, only type 17 items are kept, and they then go through
            // the same devil filter and sort.
            if (tab == Tab.material_items && CurrentMaterialFilter == FilterMaterial.skill_card)
            {
                var elementItems = new List<SCPrizeItem>();
                elementItems.AddRange(prize_item_list.FindAll(t => t.type == 17));
                elementItems = SortItemDevil(elementItems);
                prize_item_list = elementItems;

            }
			return prize_item_list.ToArray();
		}

        /// <summary>
        /// Applies FilterIndex under FilterType. The result is a lazy query, and SortItemDevil
        /// materializes it at once.
        /// </summary>
        IEnumerable<SCPrizeItem> _FilterItemDevil(List<SCPrizeItem> prize_item_list)
        {
            // A mask of 0 keeps every item for either filter type.
            long flag = FilterIndex;
            if (flag == 0)
            {
                return prize_item_list;
            }

            if (FilterType == Filter.Race)
            {
                return prize_item_list.Where((item_data) =>
                {
                    for (int i = 0; i < filterItems1.Length; i++)
                    {
                        // Skips races whose bit is clear; e.g. mask 5 tests only filterItems1[0]
                        // and filterItems1[2]. The item's id is looked up as a devil, and the item
                        // passes if that devil's race matches any selected race.
                        if (((1L << i) & flag) == 0)
                        {
                            continue;
                        }

                        int race_id = Context.GetDevilRaceID(filterItems1[i]);
                        var context_data = Context.FindDevil(item_data.id);
                        if (race_id != context_data.race)
                        {
                            continue;
                        }

                        return true;
                    }

                    return false;
                });
            }

            if (FilterType == Filter.Other )
            {
                return prize_item_list.Where((item_data) =>
                {
                    // An item counts as owned when any owned devil has the same id. Bit 0 keeps
                    // owned items and bit 1 unowned ones, so mask 3 keeps every item.
                    var findDevil = Array.FindAll(devils, t => t.id == item_data.id);
                    if ((flag & 1) != 0 && findDevil != null && findDevil.Length > 0)
                    {
                        return true;
                    }

                    if ((flag & 2) != 0)
                    {
                        if (findDevil == null || findDevil.Length == 0)
                        {
                            return true;
                        }
                    }

                    return false;
                });
            }
         
            // Any other filter type returns the list unfiltered.
            return prize_item_list;
        }

        /// <summary>
        /// Pairs an item with its devil data and display name, so the sort key can be chosen per
        /// field.
        /// </summary>
        class ItemSortData
        {
            public SCPrizeItem prize_item;
            public SCBD bd;
            public string name;
        }

        IEnumerable<ItemSortData> _SortItemDevil(List<ItemSortData> item_sort_data_list)
        {
            // Reads the preferences once here, not on every key call.
            var _sortIndex = SortIndex;
            var _orderIndex = OrderIndex;
            // Keys are boxed and compared by the default comparer; each call uses a single key
            // type, so the values stay comparable. An unmatched sort value gives every item 0, and
            // the stable OrderBy then keeps the filtered order.
            Func<ItemSortData, object> _sort = _item =>
            {
                if (_sortIndex == Sort.Name)
                {
                    return _item.name;
                }

                if(_sortIndex == Sort.Num)
                {
                    return _item.prize_item.num;
                }

                if (_sortIndex == Sort.Rarity)
                {
                    return _item.bd.rarity;
                }

                if(_sortIndex == Sort.Grade)
                {
                    return _item.bd.grade;
                }

                if(_sortIndex == Sort.Race)
                {
                    return _item.bd.race;
                }

                return 0;
            };

            if(_orderIndex == Order.Ascend)
            {
                return item_sort_data_list.OrderBy(item => _sort(item));
            }

            if(_orderIndex == Order.Descend)
            {
                return item_sort_data_list.OrderByDescending(item => _sort(item));
            }

            // An Unknown order returns the input order.
            return item_sort_data_list;
        }

        /// <summary>
        /// Records the count before filtering in allCount, filters, looks up each item's devil data
        /// and display name, sorts by the saved settings and unwraps the result back to
        /// SCPrizeItem.
        /// </summary>
        List<SCPrizeItem> SortItemDevil(List<SCPrizeItem> prize_item_list)
        {
            allCount = prize_item_list.Count;
            prize_item_list = _FilterItemDevil(prize_item_list).ToList();

            List<ItemSortData> item_sort_data_list = new List<ItemSortData>();
            foreach (SCPrizeItem prize_item in prize_item_list)
            {
                var context_data = Context.FindDevil(prize_item.id);
                string icon_id;string type;string name;
                // Only the name output is used, as the Name sort key.
                Context.PrizeToString(prize_item, out name, out type, out icon_id);
                ItemSortData item_sort_data = new ItemSortData
                {
                    prize_item = prize_item,
                    name = name,
                    bd = context_data,
                };
                item_sort_data_list.Add(item_sort_data);
                filterCount++;
            }

            item_sort_data_list = _SortItemDevil(item_sort_data_list).ToList();

            List<SCPrizeItem> result_list = new List<SCPrizeItem>();
            foreach (var item_sort_data in item_sort_data_list)
            {
                result_list.Add(item_sort_data.prize_item);
            }

            return result_list;
        }

		#endregion
	}
}
