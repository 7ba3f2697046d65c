/*
 * Keeps a guild member list, edits it in place when a member is removed, promoted or all are
 * rejected, and rebuilds a sorted copy after every change through SortExec, which passes the raw
 * array to the subclass's _Sort. Initialize must come first, since it supplies both the members
 * and the preference key that OrderIndex reads and writes, so the sort direction is kept per key
 * in stored preferences. Views read SortedMembers, while Members holds the unsorted array that
 * Remove, ChangeLeader and RejectAll change.
 */
using System;
using System.Linq;
using Peltevex.Utility.MVC;
using Peltevex.Http.Guild;
using PrefKey = Peltevex.Common.Static.PrefKey;

namespace Peltevex.Game.Guild.Member
{
    public abstract class Model
    {
        #region enum

        public enum Scene
        {
            Member,
            Applicant,
            Leaderset,
            Remove,
        }

        public enum Order
        {
            Unknown = -1,
            Ascend = 0, // 昇順
            Descend = 1, // 降順
        }

        #endregion enum

        #region field

        public int guildId;

        public Order order = Order.Ascend;

        /// <summary>
        /// Set true by SortExec once sortedMembers has been rebuilt; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool isSort;

        public int memberMax;

        protected SCMemberData[] members;
        protected SCMemberData[] sortedMembers;

        protected PrefKey orderPrefKey; 

        #endregion field

        #region property

        public SCMemberData[] Members { get { return members; } }

        public SCMemberData[] SortedMembers
        {
            get { return sortedMembers; }
            set { sortedMembers = value; }
        }

        /// <summary>
        /// Filters the sorted list down to entries with position 1, the value ChangeLeader gives
        /// every non-leader, so the member at position 2 is left out.
        /// </summary>
        public SCMemberData[] OtherMembers { get { return Array.FindAll(SortedMembers, t => t.position == 1); } }

        public bool ExistsMember { get { return Members != null && Members.Length > 0; } }

        #endregion property

        #region method

        // 一覧から対象のメンバーを削除
        //
        //	@param int user_id
        //
        public void Remove(int user_id)
        {
            // Later entries shift left by one and the array shrinks, which drops the match; e.g.
            // removing B from [A, B, C] finds idx 1, copies C into slot 1 and resizes to [A, C].
            // An unknown user_id returns early and leaves both the list and the sort as they were.
            var idx = Array.FindIndex(members, t => t.user_id == user_id);
            if (idx < 0)
            {
                return;
            }

            for (var i = idx; i < (members.Length - 1); i++)
            {
                members[i] = members[i + 1];
            }
            Array.Resize(ref members, members.Length - 1);
            SortExec();
        }

        // 団長変更作業
        //
        //	@param int userId
        //
        public void ChangeLeader(int userId)
        {
            // Every member is reset to position 1 and only the matching user_id is raised to 2, so
            // at most one leader remains; an id not in the list leaves nobody at position 2.
            for (var i = 0; i < members.Length; i++)
            {
                members[i].position = 1;
                if (members[i].user_id == userId)
                {
                    members[i].position = 2;
                }
            }
            SortExec();
        }

        // 全員却下作業
        //
        public void RejectAll()
        {
            // Shrinking to length 0 rather than null lets SortExec run, so SortedMembers becomes
            // an empty array instead of keeping the old entries.
            Array.Resize(ref members, 0);
            SortExec();
        }

        // 一覧からユーザ名検索
        //
        //	@param int 検索対象のuser_id
        //	@return string
        //
        public string FindName(int userId)
        {
            var data = Array.Find(members, t => t.user_id == userId);
            // Returns null when no member has this id.
            if (data == null)
            {
                return null;
            }
            return data.name;
        }

        public Order OrderIndex
        {
            get
            {
                // Reads the stored preference on every get, so the field is only a cache; when
                // nothing is stored the value is -1 (Unknown), and Descend is chosen and saved.
                // The setter writes to the preference only when the new value differs from the
                // cached field.
                order = (Order)Peltevex.Common.Static.getPrefInt(orderPrefKey, (int)Order.Unknown);
                if (order == Order.Unknown)
                {
                    order = Order.Descend;
                    Peltevex.Common.Static.setPrefInt(orderPrefKey, (int)order);
                }
                return order;
            }
            set
            {
                if (order != value)
                {
                    order = value;
                    Peltevex.Common.Static.setPrefInt(orderPrefKey, (int)value);
                }
            }
        }

        public void SetOrder(bool ascend)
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

        public bool IsAscend { get { return OrderIndex == Order.Ascend; } }

        public bool IsDescend { get { return OrderIndex == Order.Descend; } }

        // 初期設定
        //
        //	@param SCMemberData[] members
        //
        public void Initialize(SCMemberData[] members, PrefKey orderPrefKey)
        {
            this.members = members;
            this.orderPrefKey = orderPrefKey;
            SortExec();
        }

        // ソートを実行して、SortedMembersプロパティを更新する
        //
        public void SortExec()
        {
            // Before Initialize, members is null, the sort is skipped and SortedMembers keeps
            // whatever it held.
            if (members == null)
            {
                return;
            }
            // The result goes into a new array, so members keeps its original order.
            sortedMembers = _Sort(members).ToArray();
            isSort = true;
        }

        // 各Modelごとに、SortedMembersを生成するためのメソッド
        //
        //	@param SCMemberData[] members
        //
        protected abstract System.Collections.Generic.IEnumerable<SCMemberData> _Sort(SCMemberData[] members);

        #endregion method
    }
}
