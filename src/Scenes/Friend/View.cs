/// <summary>
/// フレンド画面のビュー
/// </summary>
namespace Peltevex.Scenes.Friend
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using Peltevex.Http.Friend;

    /// <summary>
    /// Shows four tabs over one ListView and exposes each user action as a public Action field that
    /// the controller assigns. The view keeps the latest arrays it was given, and it rebuilds the
    /// list for the current tab whenever the data or the tab changes.
    /// </summary>
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// フレンドIDで検索(ID, 自分以外のIDかどうか)
        /// </summary>
        public Action<string, bool> onSearch;
        /// <summary>
        /// フレンドリクエストを承認
        /// </summary>
        public Action<int> onClickAcceptFriend;
        /// <summary>
        /// フレンドリクエストを送る(ユーザーID, 検索結果からかどうか)
        /// </summary>
        public Action<int, bool> onClickAcceptRequest;
        /// <summary>
        /// フレンドを解除
        /// </summary>
        public Action<int> onClickDeleteFriend;
        /// <summary>
        /// フレンドリクエストを拒否
        /// </summary>
        public Action<int> onClickRefuseFriend;
        /// <summary>
        /// 申請中のフレンドリクエストを取り消す
        /// </summary>
        public Action<int> onClickRefuseRequest;
        /// <summary>
        /// パーティ確認(ユーザーID, ユーザー名)
        /// </summary>
        public Action<int, string> onClickViewParty;
        /// <summary>
        /// プレイヤー詳細(ユーザーID, 検索結果からかどうか)
        /// </summary>
        public Action<int, bool> onPlayer;
        /// <summary>
        /// 協力悪魔詳細
        /// </summary>
        public Action<SCFriend> onDevil;
        /// <summary>
        /// フレンドタブを離れた時(新規タグを消す)
        /// </summary>
        public Action onResetNewFlag;
        /// <summary>
        /// ソートボタン
        /// </summary>
        public Action onSort;

        /// <summary>
        /// アニメーター
        /// </summary>
        [SerializeField]
        private Animator anim;
        /// <summary>
        /// タブの場所
        /// </summary>
        [SerializeField]
        private Transform trsTab;
        /// <summary>
        /// リスト
        /// </summary>
        [SerializeField]
        private ListView listView;
        /// <summary>
        /// 自分のフレンドID
        /// </summary>
        [SerializeField]
        private Text txtMyFid;
        /// <summary>
        /// 検索欄(検索タブのみ表示)
        /// </summary>
        [SerializeField]
        private GameObject goSearch;
        /// <summary>
        /// 検索するフレンドID
        /// </summary>
        [SerializeField]
        private InputField inpSearch;
        /// <summary>
        /// 検索ボタン
        /// </summary>
        [SerializeField]
        private Button btnSearch;
        /// <summary>
        /// ソート欄(フレンドタブのみ表示)
        /// </summary>
        [SerializeField]
        private GameObject goSort;
        /// <summary>
        /// ソートボタン
        /// </summary>
        [SerializeField]
        private Button btnSort;
        /// <summary>
        /// ソート名
        /// </summary>
        [SerializeField]
        private Text txtSort;

        /// <summary>
        /// Created in Setup. Its onChangeTab is connected only between SetChangeTab and
        /// ResetChangeTab.
        /// </summary>
        private Peltevex.Common.UI.Tab tab;
        /// <summary>
        /// Starts on the friend tab, so the first ChangeTab from Setup does not fire
        /// onResetNewFlag.
        /// </summary>
        private Tab current_tab = Tab.friend;
        private string my_fid;

        private SCFriend[] friend_list;
        private SCFriend[] requested_list;
        private SCFriend[] requesting_list;
        /// <summary>
        /// Starts empty rather than null. UpdateSearchList never leaves it null, while the other
        /// three lists take whatever arrays are passed in.
        /// </summary>
        private SCFriend[] search_list = new SCFriend[0];

        /// <summary>
        /// 現在のタブ
        /// </summary>
        public Tab CurrentTab { get { return this.current_tab; } }

        /// <summary>
        /// 生成
        /// </summary>
        public static View Create(SCFriend[] friend_list, SCFriend[] requested_list, SCFriend[] requesting_list, string my_fid, string sort_name)
        {
            // Creates the prefab in the "friend" UI group, which the scene clears on destroy, then
            // fills it through Setup.
            var self = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Friend/friend_ui", null, "friend");
            self.Setup(friend_list, requested_list, requesting_list, my_fid, sort_name);
            return self;
        }

        private void Setup(SCFriend[] friend_list, SCFriend[] requested_list, SCFriend[] requesting_list, string my_fid, string sort_name)
        {
            this.friend_list = friend_list;
            this.requested_list = requested_list;
            this.requesting_list = requesting_list;
            this.my_fid = my_fid;
            this.txtMyFid.text = my_fid;
            this.txtSort.text = sort_name;

            this.listView.Setup(my_fid);
            // Four tab buttons, matching the four Tab cases that RefreshList handles.
            this.tab = Peltevex.Common.UI.Tab.Create(Peltevex.Common.UI.Tab.Num.Four, this.trsTab);

            // ボタンは onXxx を押した時に読むので、後から差し替えられる
            this.btnSearch.onClick.AddListener(() =>
            {
                if (this.onSearch != null)
                {
                    var fid = this.inpSearch.text;
                    // The flag is false when the typed id equals the player's own id. For example,
                    // searching one's own fid sends (fid, false). An empty field is still sent.
                    this.onSearch(fid, fid != this.my_fid);
                }
            });
            this.btnSort.onClick.AddListener(() =>
            {
                if (this.onSort != null)
                {
                    this.onSort();
                }
            });

            // The entry animation and the first tab come last, once every field that RefreshList
            // reads has been set.
            this.anim.SetTrigger("entry");
            this.ChangeTab((int)Tab.friend);
        }

        /// <summary>
        /// タブ切り替えを受け付ける
        /// </summary>
        public void SetChangeTab()
        {
            // Until this runs, tab taps are not passed to ChangeTab.
            this.tab.onChangeTab = this.ChangeTab;
        }

        /// <summary>
        /// タブ切り替えを止める
        /// </summary>
        public void ResetChangeTab()
        {
            this.tab.onChangeTab = null;
        }

        /// <summary>
        /// タブを変更する
        /// </summary>
        public void ChangeTab(int tab_idx)
        {
            // フレンドタブを離れたら新規タグは消す
            if (this.current_tab == Tab.friend && (Tab)tab_idx != Tab.friend && this.onResetNewFlag != null)
            {
                this.onResetNewFlag();
            }

            // The index is cast straight to Tab, so it has to be a valid member of that enum.
            this.tab.SetOn(tab_idx);
            this.current_tab = (Tab)tab_idx;
            // Only the search tab shows the search field, and only the friend tab shows the sort
            // row.
            this.goSearch.SetActive(this.current_tab == Tab.search);
            this.goSort.SetActive(this.current_tab == Tab.friend);
            this.RefreshList();
        }

        /// <summary>
        /// ソート結果を反映する
        /// </summary>
        public void SetSort(SCFriend[] friend_list, string sort_name)
        {
            // Only the friend list is replaced. RefreshList redraws the current tab, so the sorted
            // list shows now if the friend tab is open, and otherwise when that tab is next
            // chosen.
            this.friend_list = friend_list;
            this.txtSort.text = sort_name;
            this.RefreshList();
        }

        /// <summary>
        /// リストを全て更新する
        /// </summary>
        public void UpdateList(SCFriend[] friend_list, SCFriend[] requested_list, SCFriend[] requesting_list, SCFriend[] search_list)
        {
            this.friend_list = friend_list;
            this.requested_list = requested_list;
            this.requesting_list = requesting_list;
            // A null search list keeps the previous results instead of clearing them.
            if (search_list != null)
            {
                this.search_list = search_list;
            }
            this.RefreshList();
        }

        /// <summary>
        /// 検索結果を更新する
        /// </summary>
        public void UpdateSearchList(SCFriend[] search_list)
        {
            // A null result clears the search tab to an empty list.
            this.search_list = search_list ?? new SCFriend[0];
            this.RefreshList();
        }

        /// <summary>
        /// 検索欄を空にする
        /// </summary>
        public void ResetSearchText()
        {
            this.inpSearch.text = string.Empty;
        }

        public void SetTutorialTag()
        {
            // Puts the tutorial target tag on the search tab. ResetTutorialTag removes it.
            this.tab.SetTag((int)Tab.search, "tutorial_tgt_node_0");
        }

        public void ResetTutorialTag()
        {
            this.tab.ResetTag((int)Tab.search);
        }

        /// <summary>
        /// 現在のタブのリストを作り直す
        /// ボタンの意味はタブごとに変わる
        /// </summary>
        private void RefreshList()
        {
            // onClick1 and onClick2 are rebound on every refresh, so the same two list buttons
            // trigger different actions on each tab. Where onClick1 is set to null, that tab has
            // no first action.
            SCFriend[] list = null;
            switch (this.current_tab)
            {
                case Tab.friend:
                    list = this.friend_list;
                    // Friend tab: the first button opens the party view with the id and name, and
                    // the second removes the friend.
                    this.listView.onClick1 = (user_id, user_name) => { if (this.onClickViewParty != null) this.onClickViewParty(user_id, user_name); };
                    this.listView.onClick2 = (user_id, is_offer) => { if (this.onClickDeleteFriend != null) this.onClickDeleteFriend(user_id); };
                    break;
                case Tab.requested:
                    list = this.requested_list;
                    // Received requests: the first button accepts and the second refuses.
                    this.listView.onClick1 = (user_id, user_name) => { if (this.onClickAcceptFriend != null) this.onClickAcceptFriend(user_id); };
                    this.listView.onClick2 = (user_id, is_offer) => { if (this.onClickRefuseFriend != null) this.onClickRefuseFriend(user_id); };
                    break;
                case Tab.requesting:
                    list = this.requesting_list;
                    // Sent requests offer only cancelling, through the second button.
                    this.listView.onClick1 = null;
                    this.listView.onClick2 = (user_id, is_offer) => { if (this.onClickRefuseRequest != null) this.onClickRefuseRequest(user_id); };
                    break;
                case Tab.search:
                    list = this.search_list;
                    this.listView.onClick1 = null;
                    // On the search tab, is_offer picks the action. A user already offered to gets
                    // a cancel, and anyone else gets a new request with the from-search flag set
                    // to true.
                    this.listView.onClick2 = (user_id, is_offer) =>
                    {
                        if (is_offer)
                        {
                            if (this.onClickRefuseRequest != null) this.onClickRefuseRequest(user_id);
                        }
                        else
                        {
                            if (this.onClickAcceptRequest != null) this.onClickAcceptRequest(user_id, true);
                        }
                    };
                    break;
            }
            // These two are the same on every tab. onPlayer reads current_tab when tapped, so it
            // reports whether the search tab is open at that moment.
            this.listView.onPlayer = (user_id) => { if (this.onPlayer != null) this.onPlayer(user_id, this.current_tab == Tab.search); };
            this.listView.onDevil = (friend) => { if (this.onDevil != null) this.onDevil(friend); };
            // A null list is shown as empty, and the tab is passed along as its int value.
            this.listView.ChangeList(list ?? new SCFriend[0], (int)this.current_tab);
        }
    }
}
