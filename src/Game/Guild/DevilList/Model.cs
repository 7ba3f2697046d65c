/*
 * Holds a list of devils and how it is sorted. Initialize looks up each id, skips unknown ones and
 * sorts at once. SortExec rebuilds the sorted copy by grade, race or name in the chosen order and
 * sets isUpdateView. The sort key and order are stored in PlayerPrefs under keys suffixed with
 * identifier, so SetIdentifier must come before Initialize for the stored choice to apply to the
 * first sort. SetOrder and ClearSortFilter change the stored values without sorting again.
 */
using TALVORA.uGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.User;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Guild.DevilList
{
    public class Model
    {
        /// <summary>
        /// Set to true by SortExec and never cleared in this class.
        /// </summary>
        public bool isUpdateView = false;

        SCBD currentDevil;
        List<SCBD> devils;
        List<SCBD> sortedDevils;

        /// <summary>
        /// Display names indexed by the Sort values 0 to 2.
        /// </summary>
        public readonly string[] sortItems = new string[] { TALVORA.Text.Manager.GetText("devil_sort_grade"), TALVORA.Text.Manager.GetText("devil_sort_race"), TALVORA.Text.Manager.GetText("devil_sort_name") };

        public enum Sort
        {
            Unknown = -1,
            Grade = 0,
            Race = 1,
            Name = 2
        }

        public enum Order
        {
            Unknown = -1,
            Ascend = 0,
            Descend
        }

        Sort sort;
        Order order;
        string identifier;

        Sort defaultSort;
        Order defaultOrder;

        public Sort SortIndex
        {
            get
            {
                // Every read goes to PlayerPrefs. A missing key reads as -1, which falls back to
                // defaultSort and stores it; with no key and the default, Grade is returned and
                // saved.
                sort = (Sort)PlayerPrefs.GetInt(SortPrefName, -1);
                if (sort == Sort.Unknown)
                {
                    sort = defaultSort;
                    PlayerPrefs.SetInt(SortPrefName, (int)sort);
                }
                return sort;
            }
            set
            {
                // Compares against the last value read or set, not against PlayerPrefs, before
                // writing.
                if (sort != value)
                {
                    sort = value;
                    PlayerPrefs.SetInt(SortPrefName, (int)value);
                }
            }
        }

        public Order OrderIndex
        {
            get
            {
                order = (Order)PlayerPrefs.GetInt(OrderPrefName, -1);
                if (order == Order.Unknown)
                {
                    order = defaultOrder;
                    PlayerPrefs.SetInt(OrderPrefName, (int)order);
                }
                return order;
            }
            set
            {
                if (order != value)
                {
                    order = value;
                    PlayerPrefs.SetInt(OrderPrefName, (int)value);
                }
            }
        }

        public bool IsAscend
        {
            get
            {
                return OrderIndex == Order.Ascend;
            }
        }

        public bool IsDescend
        {
            get
            {
                return OrderIndex == Order.Descend;
            }
        }

        public string SortName
        {
            get
            {
                // Any stored value outside 0 to 2 is rewritten as Grade before the lookup; for
                // example, a stored 5 becomes Grade and the name at index 0 is returned.
                if ((int)SortIndex < 0 || (int)SortIndex >= sortItems.Length)
                {
                    SortIndex = Sort.Grade;
                }
                return sortItems[(int)SortIndex];
            }
        }

        public List<SCBD> Devils
        {
            get
            {
                return sortedDevils;
            }
        }

        public SCBD CurrentDevil
        {
            get
            {
                return currentDevil;
            }
        }

        protected string SortPrefName
        {
            get
            {
                // Example: identifier Raid gives the key GuildDevilSortRaid, and a null identifier
                // adds nothing.
                return "GuildDevilSort" + identifier;
            }
        }

        protected string OrderPrefName
        {
            get
            {
                return "GuildDevilOrder" + identifier;
            }
        }

        public void Initialize(int current, int[] list, Sort defaultSort = Sort.Grade, Order defaultOrder = Order.Descend)
        {
            // currentDevil is null when the id is unknown; unlike the list entries it is not
            // filtered out.
            currentDevil = Common.Context.FindDevil(current);
            devils = new List<SCBD>();
            for (var i = 0; i < list.Length; i++)
            {
                var _devil = Common.Context.FindDevil(list[i]);
                if (_devil == null)
                {
                    continue;
                }
                devils.Add(_devil);
            }
            this.defaultSort = defaultSort;
            this.defaultOrder = defaultOrder;
            SortExec();
        }

        public virtual void SortExec()
        {
            // Copies the sorted sequence into a new list, so Devils stays unchanged until the next
            // SortExec.
            sortedDevils = new List<SCBD>(_Sort(devils));
            isUpdateView = true;
        }

        public virtual void SetOrder(bool ascend)
        {
            // Only stores the order; SortExec must run for the list to reflect it.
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
            // After deletion, the next read of SortIndex or OrderIndex restores the defaults and
            // stores them again.
            PlayerPrefs.DeleteKey(SortPrefName);
            PlayerPrefs.DeleteKey(OrderPrefName);
        }

        public void SetIdentifier(string identifier)
        {
            this.identifier = identifier;
        }

        protected virtual IEnumerable<SCBD> _Sort(List<SCBD> devils)
        {
            // The key type depends on SortIndex; OrderBy and OrderByDescending are stable, so
            // devils with equal keys keep their list order.
            Func<SCBD, object> _sort = _SortFunc;
            if (OrderIndex == Order.Ascend)
            {
                return devils.OrderBy(d => _sort(d));
            }
            return devils.OrderByDescending(d => _sort(d));
        }

        protected virtual object _SortFunc(SCBD _devil)
        {
            switch (SortIndex)
            {
                case Sort.Grade:
                    return _devil.grade;
                case Sort.Race:
                    return _devil.race;
                case Sort.Name:
                    return _devil.name;
            }
            // An unmatched sort value gives every devil the key 0, so the stable sort keeps the
            // input order.
            return 0;
        }
    }
}
