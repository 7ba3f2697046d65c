/*
 * Holds the helper list for helper selection, keeping the given order in OrgHelpers and a sorted
 * copy in Helpers. The sort key and direction live in preferences under fixed keys, so each read
 * of SortIndex or OrderIndex goes back to storage and saves a default when nothing is stored.
 * SortExec runs _Sort, which orders by the chosen stat, then groups by is_lock, and finally moves
 * the first helper whose friend has user_id -1 to the front. Each SortExec starts from the
 * previous sorted result, not from the array first passed in.
 */
using System;
using System.Linq;
using Peltevex.Utility.MVC;
using Peltevex.Http.Party;
using PrefKey = Peltevex.Common.Static.PrefKey;
using Peltevex.Http.Tutorial;

namespace Peltevex.Game.Helper
{
    public class Model
    {
        public enum Sort
        {
            Unknown = -1,
            Lv      = 0,
            Rarity,
            PhyAtk,
            PhyDef,
            MagAtk,
            MagDef,
            Hp,
        }

        public enum Order
        {
            Unknown = -1,
            Ascend  = 0, // 昇順
            Descend = 1, // 降順
        }

        /// <summary>
        /// Entries follow the Sort enum values 0 to 6, because SortName indexes this array with
        /// (int)SortIndex; the texts are looked up when the model is built.
        /// </summary>
        public string[] sortItems = new string[7]
        {
            TALVORA.Text.Manager.GetText("devil_sort_lv"),
            TALVORA.Text.Manager.GetText("devil_sort_rarity"),
            TALVORA.Text.Manager.GetText("devil_param_phyatk"),
            TALVORA.Text.Manager.GetText("devil_param_phydef"),
            TALVORA.Text.Manager.GetText("devil_param_magatk"),
            TALVORA.Text.Manager.GetText("devil_param_magdef"),
            TALVORA.Text.Manager.GetText("devil_sort_hp"),
        };

        public bool is_selected = true;

        #region accessor

		// Property
		//
		private SCHelper[] helpers;
		private SCHelper[] orderedHelpers;
		private int        helperMax;

        public SCInGameTutorial igt;

        private Sort sort;
        private Order order;

		public SCHelper[] Helpers { get { return orderedHelpers; } }

		public SCHelper[] OrgHelpers { get { return helpers; } }

		public int HelperMax { get { return helperMax; } }

        public bool IsSort { get; set; }

        private SCHelper selected_helper;

        public SCHelper selectedHelper
        {
            // When is_selected is false the getter returns null, though the setter still stores
            // the helper.
            get { return is_selected ? selected_helper : null; }
            set { selected_helper = value; }
        }

        public Sort SortIndex
        {
            get
            {
                // A missing preference reads as Unknown; Lv is then chosen and saved so later
                // reads find it.
                sort = (Sort)Peltevex.Common.Static.getPrefInt(PrefKey.HelperSort, (int)Sort.Unknown);
                if (sort == Sort.Unknown)
                {
                    sort = Sort.Lv;
                    Peltevex.Common.Static.setPrefInt(PrefKey.HelperSort, (int)sort);
                }
                return sort;
            }
            set
            {
                if (sort != value)
                {
                    sort = value;
                    Peltevex.Common.Static.setPrefInt(PrefKey.HelperSort, (int)value);
                }
            }
        }

        public Order OrderIndex
        {
            get
            {
                order = (Order)Peltevex.Common.Static.getPrefInt(PrefKey.HelperOrder, (int)Order.Unknown);
                if(order == Order.Unknown)
                {
                    // The default direction is Ascend, saved on the first read.
                    order = Order.Ascend;
                    Peltevex.Common.Static.setPrefInt(PrefKey.HelperOrder, (int)order);
                }
                return order;
            }
            set
            {
                if (order != value)
                {
                    order = value;
                    Peltevex.Common.Static.setPrefInt(PrefKey.HelperOrder, (int)value);
                }
            }
        }
        
		public string SortName { get { return sortItems[(int)SortIndex]; } }

        public bool IsAscend { get { return OrderIndex == Order.Ascend; } }

        public bool IsDescend { get { return OrderIndex == Order.Descend; } }

        #endregion accessor

        #region method

        // 初期設定
		//
		//	@param SCHelper[] helpers
		//	@param int helperMax
		//
		public void Initialize(SCHelper[] helpers, int helperMax)
		{
			this.helpers    = helpers;
			this.helperMax  = helperMax;
            // orderedHelpers starts as the same array as helpers; SortExec replaces it with a new
            // array, so OrgHelpers keeps the order it was given.
            this.orderedHelpers  = helpers;
            SortExec();
		}

		// ソートを実行して、Helpersプロパティを更新する
		//
		public virtual void SortExec()
		{
            if (orderedHelpers == null) return;

            // Because it sorts the previous result and LINQ ordering is stable, ties keep the
            // order left by the last sort.
            orderedHelpers = _Sort(orderedHelpers).ToArray();
            IsSort = true;
        }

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

        public virtual void ClearSortFilter()
        {
            // With both keys removed, the next reads fall back to Lv and Ascend, so the new sort
            // uses those defaults.
            Peltevex.Common.Static.removePref(PrefKey.HelperSort);
            Peltevex.Common.Static.removePref(PrefKey.HelperOrder);
            SortExec();
        }

        protected System.Collections.Generic.IEnumerable<SCHelper> _Sort(SCHelper[] helpers)
		{
            var result = (System.Collections.Generic.IEnumerable < SCHelper >)helpers;
            // The key function reads SortIndex, and so the preference, for every element it
            // scores; helpers without a friend entry get key 0.
            Func<SCHelper, long> _sort = (SCHelper _helper) =>
            {
                if (_helper == null || _helper.friend == null)
                {
                    return 0;
                }

                if (SortIndex == Sort.Lv) return _helper.friend.helper.lv;
                if (SortIndex == Sort.Rarity) return _helper.friend.helper.rarity;
                if (SortIndex == Sort.PhyAtk) return _helper.friend.helper.patk;
                if (SortIndex == Sort.PhyDef) return _helper.friend.helper.pdef;
                if (SortIndex == Sort.MagAtk) return _helper.friend.helper.matk;
                if (SortIndex == Sort.MagDef) return _helper.friend.helper.mdef;
                if (SortIndex == Sort.Hp) return _helper.friend.helper.hp;

                return 0;
            };

            if (OrderIndex == Order.Ascend)
            {
                result = result.OrderBy(h => _sort(h));
                
            }
            else if (OrderIndex == Order.Descend)
            {
                result = result.OrderByDescending(h => _sort(h));
            }

            // A second, stable OrderBy on is_lock makes lock state the main key while keeping the
            // stat order inside each group.
            result = result.OrderBy(t => t.is_lock);

            // ソート最上位にマスターを持ってくる
            var new_helpers = result.ToArray();
            for (int i = 0; i < new_helpers.Length; i++ )
            {
                if (new_helpers[i].friend == null)
                {
                    continue;
                }

                // The first helper whose friend has user_id -1 moves to index 0 and the ones
                // before it shift right by one; e.g. [A, B, M, C] becomes [M, A, B, C]. Only the
                // first match moves.
                if (new_helpers[i].friend.user_id == -1)
                {
                    var tmp = new_helpers[i];
                    for (int j = i; j > 0; j--)
                    {
                        new_helpers[j] = new_helpers[j - 1];
                    }
                    new_helpers[0] = tmp;
                    break;
                }
            }
            result = new_helpers;

            return result;
		}

        #endregion method
    }

}
