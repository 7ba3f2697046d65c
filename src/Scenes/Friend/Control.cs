/// <summary>
/// フレンド画面のコントロールです
/// </summary>
namespace Peltevex.Scenes.Friend
{
    using UnityEngine;
    using System;
    using Peltevex.Common.UI;
    using Peltevex.Game.Drama;
    using Peltevex.Game.Menu;
    using Peltevex.Game.MainMenu;
    using Peltevex.Game;
    using Peltevex.Http.Friend;
    using Peltevex.Http.Devil;
    using Peltevex.Http.Tutorial;
    using Peltevex.Utility;

    /// <summary>
    /// Links the Model's friend lists, the View's events and the Scene's connections and
    /// sub-scenes. StartControl and StopControl attach and clear the same set of handlers. Each
    /// connection or confirmation dialog stops input first, and ConnectEnd, ConnectFailure or a
    /// dialog close starts it again.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// シーンの参照
        /// </summary>
        private Scene scene_;
        /// <summary>
        /// モデル
        /// </summary>
        private Model model_;
        /// <summary>
        /// ビュー
        /// </summary>
        private View view_;
        /// <summary>
        /// 戻るボタン
        /// </summary>
        private global::Peltevex.Common.UI.ButtonBack btnBack_;
        /// <summary>
        /// ダイアログのビュー
        /// </summary>
        private Common.UI.Dialog.View dialog_;

        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// Start時
        /// </summary>
        public void OnStart()
        {
            // This runs on every OnStart, including each return from a scene opened on top of this
            // one.
            global::Peltevex.Game.MainMenu.Control.Open(global::Peltevex.Game.MainMenu.Scene.None);

            // view_ is null only on the first start. Later starts reuse the existing view and only
            // refresh the friend tab.
            if (this.view_ == null)
            {
                BG.Create();
                // The view is built from the model's current friend, requested and requesting
                // lists, the player's own friend ID and the current sort label.
                this.view_ = View.Create(this.model_.Friend_list, this.model_.Requested_list, this.model_.Requesting_list, this.model_.My_fid, this.model_.SortName);
                InfoView.Create(TALVORA.Text.Manager.GetText("friend_msg"), "friend");
                // The back button is parented under the view's transform, so Unity destroys it
                // along with the view.
                this.btnBack_ = ButtonBack.Create(this.view_.transform);
            }
            else if (this.view_.CurrentTab == Tab.friend)
            {
                // When returning to the friend tab, the model's current friend list and sort name
                // are applied again. This shows any re-sort done while another scene was on top.
                this.view_.SetSort(this.model_.Friend_list, this.model_.SortName);
            }

            // A tutorial is shown only when the model carries tutorial data. The tag is set before
            // the drama starts, and TutorialEnd clears it when the drama finishes.
            if (this.model_.tutorial_data != null)
            {
                this.view_.SetTutorialTag();
                ViewOnDrama.Create(this.model_.tutorial_data, "001", this.TutorialEnd);
            }
        }

        /// <summary>
        /// 処理開始
        /// </summary>
        public void StartControl()
        {
            // Every handler assigned here must also be nulled in StopControl. Otherwise a view
            // callback could fire while a connection or dialog is in progress.
            this.btnBack_.onClick = () =>
            {
                this.scene_.OnBackScene();
            };

            this.view_.onSearch = (fid, is_search) =>
            {
                // With is_search false, the typed ID is not searched. A notice dialog opens
                // instead, and its close callback clears the search field if the view still
                // exists.
                if (is_search == false)
                {
                    this.dialog_ = Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("friend_mine_id"), (value) =>
                    {
                        if (this.view_ != null)
                        {
                            this.view_.ResetSearchText();
                        }
                    }, Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.System, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
                }
                else
                {
                    this.OnSearchList(fid);
                }
            };

            this.view_.onClickAcceptFriend = (user_id) =>
            {
                this.OnAcceptedFriend(user_id);
            };

            // The view's accept-request event sends a friend offer. Its bool selects the search or
            // the recommend offer route in OnFriendOffer.
            this.view_.onClickAcceptRequest = (user_id, is_search) =>
            {
                this.OnFriendOffer(user_id, is_search);
            };

            this.view_.onClickDeleteFriend = (user_id) =>
            {
                this.OnDeleteFriend(user_id);
            };

            this.view_.onClickRefuseFriend = (user_id) =>
            {
                this.OnRefuseFriend(user_id);
            };

            this.view_.onClickRefuseRequest = (user_id) =>
            {
                this.OnDeleteFriendOffer(user_id);
            };

            this.view_.onClickViewParty = (user_id, user_name) =>
            {
                this.OnViewParty(user_id, user_name);
            };

            this.view_.onPlayer = (user_id, is_search) =>
            {
                this.OnViewPlayerInfo(user_id, is_search);
            };

            this.view_.onDevil = (friend) =>
            {
                this.OnClickDevilDetail(friend);
            };

            this.view_.onResetNewFlag = () =>
            {
                this.model_.DeleteNewFlag();
            };

            // Input is stopped before SortFilter is added on top. SortFilter receives the sort
            // labels, the current sort index and the direction. The next OnStart re-applies the
            // friend list.
            this.view_.onSort = () =>
            {
                this.StopControl();
                var argument = SortFilter.Argument.Create(this.model_.sortItems, (int)this.model_.SortIndex, this.model_.IsAscend);
                this.scene_.OnAddScene("SortFilter", argument);
            };

            // Tab switching is enabled only after all handlers are in place.
            this.view_.SetChangeTab();
        }

        /// <summary>
        /// 処理停止
        /// </summary>
        public void StopControl()
        {
            // Tab switching is disabled first. Then every handler set in StartControl is cleared,
            // so no view or back-button event reaches this class.
            this.view_.ResetChangeTab();
            this.btnBack_.onClick = null;
            this.view_.onSearch = null;
            this.view_.onPlayer = null;
            this.view_.onDevil = null;
            this.view_.onClickAcceptFriend = null;
            this.view_.onClickAcceptRequest = null;
            this.view_.onClickDeleteFriend = null;
            this.view_.onClickRefuseFriend = null;
            this.view_.onClickRefuseRequest = null;
            this.view_.onClickViewParty = null;
            this.view_.onSort = null;
            this.view_.onResetNewFlag = null;
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public bool OnBack()
        {
            // ダイアログが出ていたらリロード
            if (this.dialog_ != null)
            {
                // With a dialog open, back closes the dialog instead of leaving. Handlers are
                // restored, the dialog is destroyed and cleared, and the lists are refreshed
                // through onCloseDialog.
                this.StartControl();
                Destroy(this.dialog_.gameObject);
                this.dialog_ = null;
                this.onCloseDialog(0);

                // false means the back press was used to close a dialog. true means no dialog was
                // open.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 終了時
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// 検索の接続開始
        /// </summary>
        public void OnSearchList(string fid)
        {
            // Input stays off until the search completes, then FinishSearchConnect or
            // ConnectFailure restarts it.
            this.StopControl();
            this.scene_.ConnectSearch(fid, this.FinishSearchConnect, this.ConnectFailure);
        }

        /// <summary>
        /// 検索の接続終了
        /// </summary>
        /// <param name="search_list"></param>
        public void FinishSearchConnect(SCFriend[] search_list)
        {
            // 検索結果が出ていたら検索リストを更新する
            if (this.view_.CurrentTab == Tab.search)
            {
                // Results are pushed to the view only if the search tab is still the current tab
                // when the response arrives.
                this.view_.UpdateSearchList(search_list);
            }
            // Handlers are restored whichever tab is shown.
            this.StartControl();
        }

        /// <summary>
        /// プレイヤー情報画面へ行く
        /// </summary>
        public void OnViewPlayerInfo(int user_id, bool is_search)
        {
            int type;
            // The route constant tells the player scene whether the user came from a search or
            // from the recommended list. OnFriendOffer uses the same choice.
            if (is_search == true)
            {
                type = global::Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_SEARCH;
            }
            else
            {
                type = global::Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_RECOMMEND;
            }

            // PlayerSimple is added on top without stopping control here.
            this.scene_.OnAddScene("PlayerSimple", new PlayerSimple.Argument(user_id, type));
        }

        /// <summary>
        /// パーティ確認のリンククリック
        /// </summary>
        public void OnViewParty(int user_id, string use_name)
        {
            // The Party scene receives the user id and name through the attribute's arg field and
            // is opened as the next scene.
            var attr = Peltevex.Sys.Scene.Attribute.BackableNoAnim;
            attr.arg = new Party.Argument(user_id, use_name);
            this.scene_.OnNextScene("Friend.Party", attr);
        }

        /// <summary>
        /// フレンド解除する
        /// </summary>
        public void OnDeleteFriend(int user_id)
        {
            // No StopControl here, because CheckDialog stops control itself. The delete connection
            // runs only if OK is pressed.
            this.CheckDialog(TALVORA.Text.Manager.GetText("friend_commit_check_delete"), () =>
            {
                this.scene_.ConnectDeleteFriend(user_id, TALVORA.Text.Manager.GetText("friend_commit_delete"), this.ConnectEnd, this.ConnectFailure);
            });
        }

        /// <summary>
        /// フレンド承認する
        /// </summary>
        public void OnAcceptedFriend(int user_id)
        {
            // Accepting sends the request at once, with no confirmation dialog.
            this.StopControl();
            this.scene_.ConnectAcceptFriend(user_id, TALVORA.Text.Manager.GetText("friend_commit_accept"), this.ConnectEnd, this.ConnectFailure);
        }

        /// <summary>
        /// フレンド拒否する
        /// </summary>
        public void OnRefuseFriend(int user_id)
        {
            this.StopControl();
            // Refusal sends its request only after the player confirms in the dialog.
            this.CheckDialog(TALVORA.Text.Manager.GetText("friend_commit_check_refuse"), () =>
            {
                this.scene_.ConnectRefuseFriend(user_id, TALVORA.Text.Manager.GetText("friend_commit_refuse"), this.ConnectEnd, this.ConnectFailure);
            });
        }

        /// <summary>
        /// フレンド申請する
        /// </summary>
        public void OnFriendOffer(int user_id, bool is_search)
        {
            // The route constant is chosen the same way as in OnViewPlayerInfo.
            this.StopControl();
            int type;
            if (is_search == true)
            {
                type = global::Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_SEARCH;
            }
            else
            {
                type = global::Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_RECOMMEND;
            }
            this.scene_.ConnectFriendOffer(user_id, type, TALVORA.Text.Manager.GetText("friend_commit_offer"), this.ConnectEnd, this.ConnectFailure);
        }

        /// <summary>
        /// フレンド申請を取り消す
        /// </summary>
        public void OnDeleteFriendOffer(int user_id)
        {
            this.StopControl();
            // The tab is read before the dialog opens, so the is_search flag reflects the tab at
            // the moment the button was pressed.
            var state = this.view_.CurrentTab;
            this.CheckDialog(TALVORA.Text.Manager.GetText("friend_commit_check_delete_offer"), () =>
            {
                bool is_search = state == Tab.search;
                this.scene_.ConnectDeleteFriendOffer(user_id, TALVORA.Text.Manager.GetText("friend_commit_delete_offer"), is_search, this.ConnectEnd, this.ConnectFailure);
            });
        }

        /// <summary>
        /// 悪魔情報ダイアログを開く
        /// </summary>
        public void OnClickDevilDetail(SCFriend friend)
        {
            // A null friend opens nothing.
            if (friend == null)
            {
                return;
            }

            // 悪魔情報シーンへ遷移する
            this.scene_.OnAddScene(
                "DevilSimple",
                new global::Peltevex.Scenes.DevilSimple.Argument(
                    friend.user_id,
                    friend.helper.uniq,
                    false,
                    false,
                    true,
                    true
                    )
                );
        }

        /// <summary>
        /// 現在のタブ状態でリストを更新
        /// </summary>
        public void UpdateList()
        {
            // 画面があるときだけ
            if (this.view_ != null)
            {
                // All four model lists, including search results, are passed so the view can
                // refresh whichever tab is shown. This is skipped when there is no view.
                this.view_.UpdateList(this.model_.Friend_list, this.model_.Requested_list,
                    this.model_.Requesting_list, this.model_.Search_list);
            }
        }

        /// <summary>
        /// 確認ダイアログ
        /// </summary>
        private void CheckDialog(string text, Action connect)
        {
            // Builds a two-button dialog. Button 0 is the preset Close button relabelled as
            // cancel. Button 1 is an OK button that also closes the dialog and then runs the
            // connection.
            this.StopControl();
            var btn = new Common.UI.Dialog.Button[2];
            btn[0] = Common.UI.Dialog.Button.Close;
            btn[0].text = TALVORA.Text.Manager.GetText("common_cancel");
            var close_btn = new Common.UI.Dialog.Button();
            close_btn.size = ButtonCommon.Size.Medium;
            close_btn.color = ButtonCommon.Color.Yellow;
            close_btn.text = TALVORA.Text.Manager.GetText("common_ok");
            close_btn.isClose = true;
            close_btn.onClick = () =>
            {
                // dialog_ is destroyed and cleared before connect runs, so OnBack no longer treats
                // a dialog as open during the connection.
                Destroy(this.dialog_.gameObject);
                this.dialog_ = null;
                connect();
            };
            btn[1] = close_btn;

            // The dialog's close callback restarts control, which re-enables input after
            // cancelling.
            this.dialog_ = Common.UI.Dialog.View.Create(string.Empty, text, (value) =>
            {
                this.StartControl();
            }, Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.System, btn);
        }

        /// <summary>
        /// 接続終了時
        /// </summary>
        private void ConnectEnd(string text)
        {
            // Handlers come back first. Then the server's result text is shown, and dismissing it
            // refreshes the lists through onCloseDialog.
            this.StartControl();

            this.dialog_ = Common.UI.Dialog.View.Create(string.Empty, text, this.onCloseDialog, Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.System, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
        }

        /// <summary>
        /// 接続失敗時
        /// </summary>
        private void ConnectFailure()
        {
            // On failure, input is only re-enabled. The lists are not refreshed.
            this.StartControl();
        }

        /// <summary>
        /// ダイアログを閉じた時
        /// </summary>
        private void onCloseDialog(int status)
        {
            // The close status is ignored, and the lists are always refreshed from the model.
            this.UpdateList();
        }

        /// <summary>
        /// チュートリアル終了
        /// </summary>
        /// <param name="is_skip"></param>
        public void TutorialEnd(bool is_skip)
        {
            // Reports the tutorial's id and whether it was skipped, then removes the tutorial tag
            // from the view.
            global::Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(this.model_.tutorial_data.id, is_skip);
            this.view_.ResetTutorialTag();
        }
    }
}
