/// <summary>
/// フレンド画面のシーン
/// </summary>
namespace Peltevex.Scenes.Friend
{
    using System;
    using Peltevex.Http.Friend;

    /// <summary>
    /// Loads the friend lists before starting and forwards lifecycle calls to the Control. Each
    /// Connect method wraps one request. On a non-null response it updates the model first and then
    /// calls the caller's success callback. On a null response only onFailure runs and the model is
    /// left untouched.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// コントロール
        /// </summary>
        private Control control_;
        /// <summary>
        /// モデル
        /// </summary>
        private Model model_;
        /// <summary>
        /// 通信
        /// </summary>
        private Connect connect_ = new Connect();

        /// <summary>
        /// Registered in OnInitScene and completed inside the request callback, whether or not a
        /// response came back.
        /// </summary>
        readonly uint ProgressID_Connect = calcHash("connect");

        /// <summary>
        /// 初期化
        /// フレンドリストを取得してから開始する
        /// </summary>
        public override void OnInitScene()
        {
            addProgress(ProgressID_Connect);

            this.control_.OnInit();

            this.connect_.RequestFriend((res) =>
            {
                if (res != null)
                {
                    this.model_.Initialize(res.friend_list, res.requested_list, res.requesting_list, res.my_fid);
                    this.model_.tutorial_data = res.igt;
                    // The lists are sorted once, right after loading, with whatever sort settings
                    // the model already holds.
                    this.model_.SortExec();
                }
                else
                {
                    // フレンドリストが無ければ画面を作れないのでタイトルへ戻る
                    Peltevex.Common.Static.ReturnTitle();
                }
                setDoneProgress(ProgressID_Connect, true);
            });
        }

        public override void OnStartScene()
        {
            // The start and control hooks are skipped while connect_.error is set. The failure
            // branch of the request callback sets no flag of its own.
            if (this.connect_.error)
            {
                return;
            }

            this.control_.OnStart();
        }

        public override void OnStartControl()
        {
            if (this.connect_.error)
            {
                return;
            }

            this.enableBack = true;
            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (this.connect_.error)
            {
                return;
            }

            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // Removes the menu background and clears the "friend" UI group, which is the group
            // View.Create builds the friend UI in.
            Game.Menu.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("friend");
        }

        /// <summary>
        /// 戻る
        /// ダイアログが出ている間はダイアログを閉じるだけ
        /// </summary>
        public override void OnBackScene()
        {
            // The scene is left only when Control.OnBack reports true.
            if (this.control_.OnBack())
            {
                Sys.Scene.Manager.Back();
            }
        }

        /// <summary>
        /// An empty id means back. Otherwise the scene is replaced using attr.
        /// </summary>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back();
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// ソートの結果を受け取る
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res)
        {
            // The sort result's integer index is cast to Model.Sort, so its numbering has to match
            // that enum. The direction is then applied and the list is sorted again.
            this.model_.SortIndex = (Model.Sort)res.sortIndex;
            this.model_.SetOrder(res.ascend);
            this.model_.SortExec();
        }

        /// <summary>
        /// フレンドIDで検索
        /// </summary>
        public void ConnectSearch(string fid, Action<SCFriend[]> onSuccess, Action onFailure)
        {
            // A null response means failure. Otherwise the results replace the model's search
            // list, and the caller gets Search_list from the model rather than the raw response.
            this.connect_.RequestSearchFriend(fid, (res) =>
            {
                if (res == null)
                {
                    onFailure();
                    return;
                }
                this.model_.InitializeSearch(res.search_list);
                onSuccess(this.model_.Search_list);
            });
        }

        /// <summary>
        /// フレンドリクエストを承認
        /// </summary>
        public void ConnectAcceptFriend(int user_id, string text, Action<string> onSuccess, Action onFailure)
        {
            // The text argument is not sent with the request. It is handed back unchanged to
            // onSuccess after the model has accepted user_id.
            this.connect_.RequestAcceptFriend(user_id, (res) =>
            {
                if (res == null)
                {
                    onFailure();
                    return;
                }
                this.model_.AcceptFriend(user_id);
                onSuccess(text);
            });
        }

        /// <summary>
        /// フレンドリクエストを拒否
        /// </summary>
        public void ConnectRefuseFriend(int user_id, string text, Action<string> onSuccess, Action onFailure)
        {
            this.connect_.RequestRefuseFriend(user_id, (res) =>
            {
                if (res == null)
                {
                    onFailure();
                    return;
                }
                this.model_.RefuseFriend(user_id);
                onSuccess(text);
            });
        }

        /// <summary>
        /// フレンドを解除
        /// </summary>
        public void ConnectDeleteFriend(int user_id, string text, Action<string> onSuccess, Action onFailure)
        {
            // Removing a friend changes the model only after the server replies. A failure leaves
            // the list as it was.
            this.connect_.RequestDeleteFriend(user_id, (res) =>
            {
                if (res == null)
                {
                    onFailure();
                    return;
                }
                this.model_.DeleteFriend(user_id);
                onSuccess(text);
            });
        }

        /// <summary>
        /// フレンドリクエストを送る
        /// </summary>
        public void ConnectFriendOffer(int user_id, int route, string text, Action<string> onSuccess, Action onFailure)
        {
            // route goes only to the request. The model records the offer by user_id alone.
            this.connect_.RequestFriendOffer(user_id, route, (res) =>
            {
                if (res == null)
                {
                    onFailure();
                    return;
                }
                this.model_.FriendOffer(user_id);
                onSuccess(text);
            });
        }

        /// <summary>
        /// フレンドリクエストを取り消す
        /// </summary>
        public void ConnectDeleteFriendOffer(int user_id, string text, bool is_search, Action<string> onSuccess, Action onFailure)
        {
            // is_search is passed only to the model's DeleteFriendOffer, not to the request.
            this.connect_.RequestDeleteFriendOffer(user_id, (res) =>
            {
                if (res == null)
                {
                    onFailure();
                    return;
                }
                this.model_.DeleteFriendOffer(user_id, is_search);
                onSuccess(text);
            });
        }
    }
}
