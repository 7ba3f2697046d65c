/// <summary>
/// フレンド画面のモデル
/// </summary>
namespace Peltevex.Scenes.Friend
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using TALVORA.Text;
    using Peltevex.Game;
    using Peltevex.Http.Friend;
    using Peltevex.Http.Tutorial;

    /// <summary>
    /// Holds the friend screen's lists. friend_list is a sorted copy of org_friend_list. Changes to
    /// friends edit org_friend_list and then call SortExec to rebuild friend_list.
    /// </summary>
    public class Model
    {
        /// <summary>
        /// When this is not null, Control.OnStart starts the tutorial drama, and TutorialEnd
        /// reports its id.
        /// </summary>
        public SCInGameTutorial tutorial_data = null;
        /// <summary>
        /// フレンドリスト(ソート後)
        /// </summary>
        private SCFriend[] friend_list = null;
        /// <summary>
        /// ソート用の元データ
        /// </summary>
        private SCFriend[] org_friend_list = null;

        /// <summary>
        /// フレンドリクエストの承認待ちリスト
        /// </summary>
        private SCFriend[] requested_list = null;

        /// <summary>
        /// 申請中のフレンドリクエストのリスト
        /// </summary>
        private SCFriend[] requesting_list = null;

        /// <summary>
        /// 検索リスト
        /// </summary>
        private SCFriend[] search_list = null;
        /// <summary>
        /// ソートボタンの項目
        /// </summary>
        public string[] sortItems = new string[]
            {
                TALVORA.Text.Manager.GetText("friend_user_lv"), 
                TALVORA.Text.Manager.GetText("friend_helper_lv"),
                TALVORA.Text.Manager.GetText("friend_helper_grade"),
                TALVORA.Text.Manager.GetText("friend_last_login"),
            };
        /// <summary>
        /// ソート
        /// </summary>
        private Sort sort;
        /// <summary>
        /// 並び順
        /// </summary>
        private Order order;
        /// <summary>
        /// 自分のフレンドID
        /// </summary>
        private string my_fid = string.Empty;

        /// <summary>
        /// フレンド
        /// </summary>
        public SCFriend[] Friend_list { get { return this.friend_list; } }

        /// <summary>
        /// 承認待ちのフレンドリクエスト
        /// </summary>
        public SCFriend[] Requested_list { get { return this.requested_list; } }
        /// <summary>
        /// 申請中のフレンドリクエスト
        /// </summary>
        public SCFriend[] Requesting_list { get { return this.requesting_list; } }
        /// <summary>
        /// 検索結果
        /// </summary>
        public SCFriend[] Search_list { get { return this.search_list; } }
        /// <summary>
        /// 自分のフレンドID
        /// </summary>
        public string My_fid { get { return this.my_fid; } }

        /// <summary>
        /// 昇順かどうか
        /// </summary>
        public bool IsAscend
        {
            get
            {
                // The value is read through OrderIndex, so an Unknown order is resolved before the
                // comparison.
                return this.OrderIndex == Order.Ascend;
            }
        }

        /// <summary>
        /// Sortの種類
        /// </summary>
        public Sort SortIndex
        {
            get
            {
                // The field starts at 0, which is UserLv. The fallback applies only after Unknown
                // has been assigned.
                if (this.sort == Sort.Unknown)
                {
                    this.sort = Sort.UserLv;
                }
                return this.sort;
            }

            set
            {
                if (this.sort != value)
                {
                    this.sort = value;
                }
            }
        }

        /// <summary>
        /// 並び順の状態
        /// </summary>
        public Order OrderIndex
        {
            get
            {
                if (this.order == Order.Unknown)
                {
                    // The field starts at 0, which is Ascend. Descend is substituted only after
                    // Unknown has been assigned.
                    this.order = Order.Descend;
                }
                return this.order;
            }

            set
            {
                if (this.order != value)
                {
                    this.order = value;
                }
            }
        }

        /// <summary>
        /// ソートの名前
        /// </summary>
        public string SortName
        {
            get
            {
                // There are four sort labels, one per Sort value. An out-of-range index, for
                // example 7, is reset to UserLv so index 0 is returned.
                if ((int)this.SortIndex < 0 || (int)this.SortIndex >= this.sortItems.Length)
                {
                    this.SortIndex = Sort.UserLv;
                }
                return this.sortItems[(int)this.SortIndex];
            }
        }

        /// <summary>
        /// ソートするかどうか
        /// </summary>
        public bool is_sort = false;

        public enum Order
        {
            Unknown = -1,
            Ascend,   //!< 昇順
            Descend,  //!< 降順
        };

        public enum Sort
        {
            Unknown = -1,
            UserLv,              //!< ユーザーレベル
            CoopLv,              //!< 協力悪魔レベル
            CoopGrade,           //!< 協力悪魔グレード
            LastLogin            //!< 最終ログイン日時
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(SCFriend[] friend_list, SCFriend[] requested_list, SCFriend[] requesting_list, string my_fid)
        {
            // Both fields point to the same array until the first SortExec gives friend_list a new
            // array.
            this.friend_list = friend_list;
            this.org_friend_list = friend_list;
            this.requested_list = requested_list;
            this.requesting_list = requesting_list;
            this.my_fid = my_fid;
        }

        /// <summary>
        /// リクエストを更新する時に呼ぶ
        /// （検索リストがないだけ）
        /// </summary>
        public void Initialize(SCFriend[] friend_list, SCFriend[] requested_list)
        {
            // The requesting list, search list and friend ID are left as they were.
            this.friend_list = friend_list;
            this.org_friend_list = friend_list;
            this.requested_list = requested_list;
        }

        /// <summary>
        /// 検索リストの初期化
        /// </summary>
        public void InitializeSearch(SCFriend[] search_list)
        {
            this.search_list = search_list;
        }

        /// <summary>
        /// フレンドリクエストを承認する
        /// </summary>
        /// <param name="user_id"></param>
        public void AcceptFriend(int user_id)
        {
            // The entry moves from the requested list to the front of the unsorted list, marked as
            // new so its row shows the NEW tag. Then friend_list is re-sorted.
            var item = this.SearchListItem(user_id, this.requested_list);
            item.is_new = true;
            this.org_friend_list = this.AddListItem(this.org_friend_list, item);
            this.requested_list = this.DeleteListItem(user_id, this.Requested_list);
            this.SortExec();
        }

        /// <summary>
        /// フレンドリクエストを拒否する
        /// </summary>
        public void RefuseFriend(int user_id)
        {
            // Refusing only shrinks the requested list. The friend lists are untouched.
            this.requested_list = this.DeleteListItem(user_id, this.Requested_list);
        }

        /// <summary>
        /// フレンドを解除する
        /// </summary>
        public void DeleteFriend(int user_id)
        {
            this.org_friend_list = this.DeleteListItem(user_id, this.org_friend_list);
            this.SortExec();
        }

        /// <summary>
        /// フレンドリクエストを送る
        /// </summary>
        public void FriendOffer(int user_id)
        {
            // An empty search list or an unknown user changes nothing.
            var item = this.SearchListItem(user_id, this.search_list);
            if (item == null)
            {
                return;
            }

            // SCFriend is a reference type here, so the same object is placed in the requesting
            // list and kept in the search list, and both see is_offer.
            item.is_offer = true;
            this.requesting_list = this.AddListItem(this.Requesting_list, item);
            this.UpdateListItem(this.search_list, item);
        }

        /// <summary>
        /// フレンドリクエストを取り消す
        /// </summary>
        public void DeleteFriendOffer(int user_id, bool is_search)
        {
            this.requesting_list = this.DeleteListItem(user_id, this.Requesting_list);
            
            // Only when the cancel came from the search tab is the search entry's is_offer flag
            // cleared, which flips its button back to offer.
            if (is_search == true)
            {
                var item = this.SearchListItem(user_id, this.search_list);
                item.is_offer = false;

                this.UpdateListItem(this.search_list, item);
            }
        }

        /// <summary>
        /// 新規タグを削除
        /// </summary>
        public void DeleteNewFlag()
        {
            if (this.org_friend_list != null)
            {
                for (int i = 0; i < this.org_friend_list.Length; ++i)
                {
                    // friend_list holds the same objects, so clearing the flag here also clears it
                    // in the sorted list.
                    this.org_friend_list[i].is_new = false;
                }
            }
        }

        /// <summary>
        /// ソート内容の実行
        /// </summary>
        public virtual void SortExec()
        {
            // Both lists must exist. Before Initialize nothing is sorted.
            if (this.friend_list == null || this.org_friend_list == null)
            {
                return;
            }

            // ToArray runs the lazy ordering once and stores a new array, leaving org_friend_list
            // in its original order.
            this.friend_list = this._Sort(this.org_friend_list).ToArray();
        }

        /// <summary>
        /// 昇順か降順かモード切替
        /// </summary>
        public virtual void SetOrder(bool ascend = false)
        {
            // This only changes the stored direction. SortExec must be called afterwards to
            // reorder friend_list.
            if (ascend == true)
            {
                this.OrderIndex = Order.Ascend;
            }
            else
            {
                this.OrderIndex = Order.Descend;
            }
        }

        /// <summary>
        /// リストから一致するユーザーのアイテムを探す
        /// </summary>
        private SCFriend SearchListItem(int user_id, SCFriend[] list)
        {
            if (list == null || list.Length == 0)
            {
                return null;
            }
            // Array.Find returns the first entry with this user id, or null if there is none.
            return System.Array.Find(list, T => T.user_id == user_id);
        }

        /// <summary>
        /// リストから一致するユーザーを削除する
        /// </summary>
        private SCFriend[] DeleteListItem(int user_id, SCFriend[] list)
        {
            // Builds an array one element shorter. When the target is met, i is advanced once more
            // and the next element fills its slot. For example, [A,B,C] with B removed gives
            // [A,C]. The user is expected to be in the list.
            var newList = new SCFriend[list.Length - 1];
            for (int i = 0, j = 0; j < newList.Length && i < list.Length; ++i, ++j)
            {
                if (list[i].user_id == user_id)
                {
                    ++i;
                    newList[j] = list[i];
                    continue;
                }

                newList[j] = list[i];
            }
            return newList;
        }

        /// <summary>
        /// アイテムをリストの先頭に追加
        /// </summary>
        private SCFriend[] AddListItem(SCFriend[] list, SCFriend add_item)
        {
            // The new item goes in front, so [B,C] plus A gives [A,B,C]. It stays first until the
            // next sort.
            var newList = new SCFriend[list.Length + 1];
            newList[0] = add_item;
            if (list.Length > 0)
            {
                for (int i = 0, j = 1; i < list.Length; ++i, ++j)
                {
                    newList[j] = list[i];
                }    
            }

            return newList;
        }

        private void UpdateListItem(SCFriend[] list, SCFriend update_item)
        {
            // Only the first entry with the same user id is replaced.
            for (int i = 0; i < list.Length; ++i)
            {
                if (list[i].user_id == update_item.user_id)
                {
                    list[i] = update_item;
                    break;
                }
            }
        }

        protected IEnumerable<SCFriend> _Sort(SCFriend[] friends)
        {
            // The key is boxed to object and matches the current sort. For CoopGrade, the helper's
            // id is looked up in the devil data to read its grade.
            System.Func<SCFriend, object> _sort = (friend) =>
            {
                switch (this.SortIndex)
                {
                    default:
                    case Sort.UserLv:
                        return friend.lv;
                    case Sort.CoopLv:
                        return friend.helper.lv;
                    case Sort.CoopGrade:
                        var devil = Peltevex.Common.Context.FindDevil(friend.helper.id);
                        return devil.grade;
                    case Sort.LastLogin:
                        return friend.login_ts;
                }
            };

            // An order that is neither Ascend nor Descend returns the input unsorted.
            if (this.OrderIndex == Order.Ascend)
            {
                return friends.OrderBy(d => _sort(d));
            }
            else if (this.OrderIndex == Order.Descend)
            {
                return friends.OrderByDescending(d => _sort(d));
            }

            return friends;
        }
    }
}
