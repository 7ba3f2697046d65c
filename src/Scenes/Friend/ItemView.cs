/// <summary>
/// フレンドリストのアイテム
/// </summary>
namespace Peltevex.Scenes.Friend
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    using TALVORA.Common;
    using TALVORA.uGUI;
    using TALVORA.Text;

    using Peltevex.Game;
    using Peltevex.Game.PlayerInfo;
    using Peltevex.Game.Devil;
    using Peltevex.Http.Devil;
    using Peltevex.Http.Friend;
    using Peltevex.Sys.UI;


    /// <summary>
    /// One row of a friend list. Setup builds the row for a tab. Refresh reuses it for other data
    /// when the scroll view recycles rows. A button exists only if its handler was assigned before
    /// Setup.
    /// </summary>
    public class ItemView : MonoBehaviour
    {
        /// <summary>
        /// ボタン1をクリック
        /// </summary>
        public Action<int, string> onClick1;
        /// <summary>
        /// ボタン2をクリック
        /// </summary>
        public Action<int, bool> onClick2;
        /// <summary>
        /// 悪魔詳細
        /// </summary>
        public Action<SCFriend> onClickDevil;
        /// <summary>
        /// 悪魔詳細
        /// </summary>
        public Action<SCFriend> onLongPressDevil;
        /// <summary>
        /// プレイヤー詳細
        /// </summary>
        public Action<int> onPlayer;

        /// <summary>
        /// アニメーター
        /// </summary>
        [SerializeField]
        private Animator anim;
        /// <summary>
        /// ユーザー名
        /// </summary>
        [SerializeField]
        private Text name_;
        /// <summary>
        /// ランク名
        /// </summary>
        [SerializeField]
        private Text rank_name;
        /// <summary>
        /// ユーザーメッセージ
        /// </summary>
        [SerializeField]
        private Text user_msg;
        /// <summary>
        /// 最終ログイン時間
        /// </summary>
        [SerializeField]
        private Text user_last_login_time;
        /// <summary>
        /// プレイヤールート
        /// </summary>
        [SerializeField]
        private Transform trs_player_root;
        /// <summary>
        /// 協力悪魔画像
        /// </summary>
        [SerializeField]
        private Transform trs_coop;
        /// <summary>
        /// ボタン1
        /// </summary>
        [SerializeField]
        private Transform trs_btn1;
        /// <summary>
        /// ボタン2
        /// </summary>
        [SerializeField]
        private Transform trs_btn2;
        /// <summary>
        /// ボタンテキスト1
        /// </summary>
        [SerializeField]
        private Text text_btn1;
        /// <summary>
        /// ボタンテキスト2
        /// </summary>
        [SerializeField]
        private Text text_btn2;
        /// <summary>
        /// 新規タグの場所
        /// </summary>
        [SerializeField]
        private Transform trs_new;
        /// <summary>
        /// 閲覧範囲限定
        /// </summary>
        [SerializeField]
        private AlphaMaskItem alpha_mask_item; // 閲覧範囲限定
        /// <summary>
        /// アイコン
        /// </summary>
        private IconSBtnView icon;
        /// <summary>
        /// ボタン1
        /// </summary>
        private BtnView btn1;
        /// <summary>
        /// ボタン2
        /// </summary>
        private BtnView btn2;
        /// <summary>
        /// 検索かどうか
        /// </summary>
        private bool is_search;
        /// <summary>
        /// タブID
        /// </summary>
        private int tab_id;
        /// <summary>
        /// フレンド情報
        /// </summary>
        private SCFriend friend_;
        /// <summary>
        /// プレイヤーステータスビュー
        /// </summary>
        private PlayerStatusView status_view;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="friend_data">フレンドのデータ</param>
        public void Setup(SCFriend friend_data, int tab_id)
        {
            // friend_ must be stored before the buttons are built. CreateBtn2 reads its is_offer
            // flag, and both click closures read it.
            this.friend_ = friend_data;

            // ボタン作成
            this.CreateBtn1(tab_id);
            this.CreateBtn2(tab_id);

            // The search flag and tab id are kept so Refresh knows whether button 2 must be
            // rebuilt.
            this.is_search = tab_id == (int)Tab.search;
            this.tab_id = tab_id;
            this.Setting(friend_data);
        }

        /// <summary>
        /// リフレッシュ
        /// </summary>
        /// <param name="friend_data">フレンドのデータ</param>
        public void Refresh(SCFriend friend_data)
        {
            // Data-dependent children are destroyed because Setting creates a new icon and a new
            // status view for each friend.
            this.friend_ = friend_data;

            if (this.icon != null)
            {
                Destroy(this.icon.gameObject);
                this.icon = null;
            }
            if (this.status_view != null)
            {
                Destroy(this.status_view.gameObject);
                this.status_view = null;
            }

            // Only the search tab rebuilds button 2, because its look and label depend on the
            // friend's is_offer flag. In the other tabs the buttons stay as they are.
            if (this.is_search == true)
            {
                // ボタン作り直し
                Destroy(this.btn2.gameObject);
                this.btn2 = null;
                this.CreateBtn2(this.tab_id);
            }
            this.Setting(friend_data);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="friend">フレンドのデータ</param>
        private void Setting(SCFriend friend)
        {
            // Each Setting call activates the row and replays its entry animation.
            this.gameObject.SetActive(true);
            this.anim.SetTrigger("entry");

            // ステータスビュー
            this.status_view = PlayerStatusView.Create(friend.rank, friend.summoner_id, this.trs_player_root, friend.lv, 1, 1, () =>
            {
                // ListView assigns onPlayer before Setup or Refresh, so a tap on the status view
                // reaches ListView.OnPlayer with this friend's id.
                this.onPlayer(friend.user_id);
            });

            // ログイン
            long lastAccess = TALVORA.Common.Time.Manager.clientTime - friend.login_ts;
            // The difference is in milliseconds, and 1000*60*60 is one hour. For example,
            // 2,700,000 ms is under an hour and shows 45 minutes.
            if (lastAccess < 1000 * 60 * 60)
            {
                int minute = (int)(lastAccess / (1000 * 60));
                this.user_last_login_time.text = TALVORA.Text.Manager.GetText("friend_logintime_min", minute);
            }
            else if (lastAccess < 1000 * 60 * 60 * 24)
            {
                // Between one hour and one day, whole hours are shown. For example, 5,400,000 ms
                // gives 1.
                int hour = (int)(lastAccess / (1000 * 60 * 60));
                this.user_last_login_time.text = TALVORA.Text.Manager.GetText("friend_logintime_hour", hour);
            }
            else
            {
                // A day or more shows whole days, truncated. For example, 200,000,000 / 86,400,000
                // gives 2.
                int minute = (int)(lastAccess / (1000 * 60 * 60 * 24));
                this.user_last_login_time.text = TALVORA.Text.Manager.GetText("friend_logintime_day", minute);
            }

            // ユーザー名
            this.name_.text = friend.name;
            this.rank_name.text = friend.rank_name;
            // Newlines are removed so the message stays on one line in the row.
            this.user_msg.text = friend.msg.Replace("\n", string.Empty);

            // 協力悪魔
            this.icon = IconSBtnView.Create(friend.helper, this.trs_coop);

            // アイコンは描画不要にする
            this.icon.DisableValueIcon();
            // The icon's click and long press both pass this friend, not the devil argument. They
            // do nothing if no handler is set.
            this.icon.onClick = (SCDevil devil) =>
            {
                if (this.onClickDevil != null)
                {
                    this.onClickDevil(friend);
                }
            };
            this.icon.onLongPress = (SCDevil devil) =>
            {
                if (this.onLongPressDevil != null)
                {
                    this.onLongPressDevil(friend);
                }
            };

            // NEWタグ
            Peltevex.Utility.ObjectUtil.destroyChildren(this.trs_new);
            // The tag slot is emptied first because rows are reused. Otherwise a recycled row
            // would keep the NEW tag from its previous friend.
            if (friend.is_new == true)
            {
                Peltevex.Sys.UI.Manager.Create("Prefabs/Common/UI/icon_new", this.trs_new, null, null, Layer.UI, false);
            }

            // AlphaMaskItemの設定を反映
            this.alpha_mask_item.Apply();
        }

        /// <summary>
        /// ボタン1を作る
        /// </summary>
        private void CreateBtn1(int tab_id)
        {
            // ListView copies its own onClick1 into the row. If that is null, no button is created
            // and the label is cleared.
            if (this.onClick1 != null)
            {
                this.btn1 = BtnView.Create(tab_id, 0, this.trs_btn1);
                this.btn1.onClick = () =>
                {
                    // The closure reads friend_ when clicked, so after Refresh it reports the new
                    // friend's id and name.
                    this.onClick1(this.friend_.user_id, this.friend_.name);
                };

                // Only the friend and requested tabs set a label. Other tabs keep the label text
                // they already had.
                switch ((Tab)tab_id)
                {
                    case Tab.friend:
                        this.text_btn1.text = string.Empty;
                        break;
                    case Tab.requested:
                        this.text_btn1.text = TALVORA.Text.Manager.GetText("friend_accept");
                        break;
                }
            }
            else
            {
                this.text_btn1.text = string.Empty;
            }
        }

        /// <summary>
        /// ボタン2を作る
        /// </summary>
        private void CreateBtn2(int tab_id)
        {
            if (this.onClick2 != null)
            {
                // Index 1 marks the second button. The offer flag is passed so the button can
                // reflect it.
                this.btn2 = BtnView.Create(tab_id, 1, this.trs_btn2, this.friend_.is_offer);
                this.btn2.onClick = () =>
                {
                    this.onClick2(this.friend_.user_id, this.friend_.is_offer);
                };

                switch ((Tab)tab_id)
                {
                    case Tab.friend:
                        this.text_btn2.text = TALVORA.Text.Manager.GetText("friend_delete");
                        break;
                    case Tab.requested:
                        this.text_btn2.text = TALVORA.Text.Manager.GetText("friend_refuse");
                        break;
                    case Tab.requesting:
                        this.text_btn2.text = TALVORA.Text.Manager.GetText("friend_delete_offer");
                        break;
                    case Tab.search:
                        // In the search tab, the label follows is_offer, which Model.FriendOffer
                        // sets and Model.DeleteFriendOffer clears.
                        if (this.friend_.is_offer == true)
                        {
                            this.text_btn2.text = TALVORA.Text.Manager.GetText("friend_delete_offer");
                        }
                        else
                        {
                            this.text_btn2.text = TALVORA.Text.Manager.GetText("friend_offer");
                        }
                        break;
                }
            }
            else
            {
                // Without a handler, button 2 is not created and its label is cleared.
                this.text_btn2.text = string.Empty;
            }

        }
    }
}
