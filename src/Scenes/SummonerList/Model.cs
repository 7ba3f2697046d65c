/*
 * Keeps a summoner list and a sorted copy of it, with the sort key and direction stored as integer
 * preferences so they persist between visits. Initialize stores the array and calls SortExec,
 * which replaces the ordered copy with a new array from _Sort while OrgSummoners keeps the input
 * order. The SortIndex and OrderIndex getters reread the preferences on each access and write a
 * default back when none is stored, so _Sort uses the saved choice. During an in-game tutorial the
 * list is ordered by id ascending, whatever the saved choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALVORA.Common;
using Peltevex.Scenes.Summoner;

namespace Peltevex.Scenes.SummonerList {
    public class Model {
        public float scrollPos;

        private Http.Summoner.SCSummoner[] summoners;
        private Http.Summoner.SCSummoner[] orderedSummoners;
        private Http.Tutorial.SCInGameTutorial inGameTutorial;
        private Sort sort;
        private Order order;

        /// <summary>
        /// Labels are indexed by the Sort value, so Lv (0) maps to the first entry and SkillPoint
        /// (1) to the second; SortName relies on this order.
        /// </summary>
        public string[] sortItems = new string[2] { TALVORA.Text.Manager.GetText("summoner_list_sort_lv"), TALVORA.Text.Manager.GetText("summoner_list_sort_skillpoint") };

        public Model() { }
        public Http.Summoner.SCSummoner[] Summoners { get => orderedSummoners; }
        public Http.Summoner.SCSummoner[] OrgSummoners { get => summoners; }
        public bool IsSort { get; set; }
        public bool IsInGameTutorial { get { return (inGameTutorial != null); } }
        public Sort SortIndex {
            get {
                // The default of -1 is Sort.Unknown, so a missing preference is replaced by Lv and
                // saved; any other stored number is cast as it is.
                sort = (Sort)Common.Static.getPrefInt(Common.Static.PrefKey.SummonerListSort, -1);
                if(sort == Sort.Unknown) {
                    sort = Sort.Lv;
                    Common.Static.setPrefInt(Common.Static.PrefKey.SummonerListSort, (int)sort);
                }
                return sort;
            }
            set { 
                // Changes are ignored while a tutorial is active, so the preference is not
                // rewritten during the tutorial's id ordering.
                if (sort != value && IsInGameTutorial == false) {
                    sort = value;
                    Common.Static.setPrefInt(Common.Static.PrefKey.SummonerListSort, (int)value);
                }
            }
        }
        public Order OrderIndex {
            get {
                // As with SortIndex, a missing preference reads as -1 (Unknown) and is replaced by
                // Ascend and saved.
                order = (Order)Common.Static.getPrefInt(Common.Static.PrefKey.SummonerListOrder, -1);
                if (order == Order.Unknown) {
                    order = Order.Ascend;
                    Common.Static.setPrefInt(Common.Static.PrefKey.SummonerListOrder, (int)order);
                }
                return order;
            }
            set { 
                if (order != value) {
                    order = value;
                    Common.Static.setPrefInt(Common.Static.PrefKey.SummonerListOrder, (int)value);
                }
            }
        }
        public string SortName { get => sortItems[(int)SortIndex]; }
        public bool IsAscend { get => (OrderIndex == Order.Ascend); }
        public bool IsDescend { get => (OrderIndex == Order.Descend); }

        public Http.Tutorial.SCInGameTutorial InGameTutorial {
            get { return inGameTutorial; }
            set { inGameTutorial = value; }
        }
        public void Initialize(Http.Summoner.SCSummoner[] summoners) {
            this.summoners = summoners;
            // Both fields point at the same array until SortExec runs; ToArray then gives
            // orderedSummoners its own array, leaving summoners in input order.
            this.orderedSummoners = summoners;
            SortExec();
        }
        public virtual void SortExec() {
            if (this.orderedSummoners == null) {
                return;
            }

            // Sorting starts from the current ordered array; OrderBy is stable, so summoners with
            // equal keys keep their previous relative order.
            this.orderedSummoners = _Sort(this.orderedSummoners).ToArray();
            this.IsSort = true;
        }
        public virtual void SetOrder(bool ascend) {
            if (ascend) {
                OrderIndex = Order.Ascend;
            }
            else {
                OrderIndex = Order.Descend;
            }
        }
        protected IEnumerable<Http.Summoner.SCSummoner> _Sort(Http.Summoner.SCSummoner[] summoners) {
            IEnumerable<Http.Summoner.SCSummoner> q;
            // Key chosen per element: levels 3, 1, 2 give 1, 2, 3 ascending and 3, 2, 1
            // descending. An unrecognized sort value returns 0 for every summoner, which leaves
            // the input order.
            Func<Http.Summoner.SCSummoner, long> _sort = (_summoner) => {
                if (IsInGameTutorial) {
                    return _summoner.id;
                }
                else if (SortIndex == Sort.Lv) {
                    return _summoner.level;
                }
                else if ( SortIndex == Sort.SkillPoint) {
                    return _summoner.skl_p;
                }
                return 0;
            };
            q = summoners;
            // The tutorial forces ascending order. If the order preference is neither Ascend nor
            // Descend, q is returned unsorted.
            if (OrderIndex == Order.Ascend || IsInGameTutorial) {
                q = q.OrderBy(h => _sort(h));
            }
            else if (OrderIndex == Order.Descend) {
                q = q.OrderByDescending(h => _sort(h));
            }
            return q;
        }

        // 並び順
        public enum Order {
            Unknown = -1,   // 不明
            Ascend = 0,    // 上昇
            Descend = 1,    // 下降
        }
        // 並び条件
        public enum Sort {
            Unknown = -1,   // 不明
            Lv = 0,         // レベル
            SkillPoint = 1,
        }
    }
}
