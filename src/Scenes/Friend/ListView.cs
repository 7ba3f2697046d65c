/// <summary>
/// スクロールビューのコントロール
/// </summary>
using UnityEngine;
using System;
using TALVORA.uGUI;
using Peltevex.Http.Friend;

namespace Peltevex.Scenes.Friend
{
    //! スクロールビューのコントロール
    public class ListView : MonoBehaviour
    {
        /// <summary>
        /// The two button handlers are copied unchanged into every row.
        /// </summary>
        public Action<int, string> onClick1;
        public Action<int, bool> onClick2;
        /// <summary>
        /// onDevil and onPlayer are not given to rows directly. Rows call the private wrappers,
        /// which skip null handlers.
        /// </summary>
        public Action<SCFriend> onDevil;
        public Action<int> onPlayer;
        /// <summary>
        /// フレンドリストのビュー
        /// </summary>
        [SerializeField]
        private ReuseScroll rscrV = null;

        //! 表示リスト
        private SCFriend[] view_list = null;
        //! 表示アイテム
        private ItemView item = null;
        //! タブモード
        private int mode_id;

        /// <summary>
        /// セットアップ時
        /// </summary>
        public void Setup(string my_fid)
        {
            // リストビューのコールバック
            rscrV.onStartItem = OnStartItem;
            // The reuse scroll calls OnStartItem when a row is first created and OnUpdateItem when
            // a row is recycled.
            rscrV.onUpdateItem = OnUpdateItem;
        }

        /// <summary>
        /// Passing -1, the default, keeps the previous tab mode and replaces only the list.
        /// </summary>
        public void ChangeList(SCFriend[] view_list, int mode_id = -1)
        {
            this.view_list = view_list;
            if (mode_id != -1)
            {
                this.mode_id = mode_id;
            }

            // The scroll is cleared and rebuilt with one slot per entry, so an empty array shows
            // no rows.
            this.rscrV.Clear();
            this.rscrV.Setup(this.view_list.Length, 0);
        }

        /// <summary>
        /// アイテムの初期化
        /// </summary>
        public void OnStartItem(int idx, GameObject go)
        {
            // The row is hidden first. A slot past the end of the list stays hidden, and a valid
            // one is shown again by ItemView.Setting.
            go.SetActive(false);
            if (idx >= this.view_list.Length)
            {
                return;
            }

            // item is overwritten on every call, so it only holds the most recently prepared row.
            this.item = go.GetComponent<ItemView>();
            this.item.onPlayer = OnPlayer;
            this.item.onClickDevil = this.item.onLongPressDevil = this.OnDevil;
            this.item.onClick1 = this.onClick1;
            this.item.onClick2 = this.onClick2;
            // The handlers are assigned before Setup, because Setup decides from them whether to
            // create each button.
            this.item.Setup(this.view_list[idx], this.mode_id);
        }

        /// <summary>
        /// アイテムの更新
        /// </summary>
        public void OnUpdateItem(int idx, GameObject go)
        {
            // A recycled row is made visible before its data is refreshed.
            go.SetActive(true);
            if (idx >= this.view_list.Length)
            {
                return;
            }

            this.item = go.GetComponent<ItemView>();
            this.item.onPlayer = OnPlayer;
            this.item.onClickDevil = this.item.onLongPressDevil = this.OnDevil;
            this.item.onClick1 = onClick1;
            this.item.onClick2 = onClick2;
            // Refresh keeps the tab mode and buttons from the row's first Setup and swaps only the
            // friend data.
            this.item.Refresh(this.view_list[idx]);
        }

        /// <summary>
        /// プレイヤーがクリックされた時
        /// </summary>
        private void OnPlayer(int userId)
        {
            if (this.onPlayer != null)
            {
                this.onPlayer(userId);
            }
        }

        /// <summary>
        /// 悪魔がクリックされた時
        /// </summary>
        private void OnDevil(SCFriend friend)
        {
            if (this.onDevil != null)
            {
                this.onDevil(friend);
            }
        }
    }
}
