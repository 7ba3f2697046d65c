/*
 * Runs the event shop scene. On init it registers a progress entry and requests the shop data for
 * model_.evt_id. The response is stored in the model, or, when none arrives, the background view
 * is removed and the game returns to the title. Later lifecycle steps are forwarded to Control,
 * but OnStartScene, OnStartControl, OnStopControl and OnEndScene all return early while
 * connect_.error is set. On teardown the scene clears the "eventmission_shop" UI group, removes
 * the background view and closes chat.
 */
using Peltevex.Game.EventMission;
using Http = Peltevex.Http;

namespace Peltevex.Scenes.EventMission.Shop
{
    /// <summary>
    /// ショップシーン.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        private Control control_;
        private Model model_;
        private Result result_;

        /// <summary>
        /// Progress key for the shop request, hashed from "connect"; addProgress and
        /// setDoneProgress must be given the same value for the entry to pair up.
        /// </summary>
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
        private Connect connect_ = new Connect();

        #region ライフサイクル

        /// <summary>
        /// [Scene] 初期化
        /// </summary>
        public override void OnInitScene()
        {
            // Connect reads model_.evt_id, which in this class only ReceiveArgument assigns.
            Connect();

            // コントロール初期化
            control_.OnInit();
        }

        /// <summary>
        /// [Scene] 初期化(待機)
        /// </summary>
        public override void OnInitSceneWait()
        {
        }

        /// <summary>
        /// [Scene] 開始
        /// </summary>
        public override void OnStartScene()
        {
            // A failed connection skips the BGM and the Control start; the same guard in the later
            // lifecycle methods keeps Control from being controlled or ended.
            if (connect_.error)
            {
                return;
            }

            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home", false);

            // コントロール開始
            control_.OnStart();
        }

        /// <summary>
        /// [Scene] 開始(待機)
        /// </summary>
        public override void OnStartSceneWait()
        {
        }

        /// <summary>
        /// [Scene] 操作開始
        /// </summary>
        public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }

            enableBack = true;

            // コントロール開始
            control_.StartControl();
        }

        /// <summary>
        /// [Scene] 操作停止
        /// </summary>
        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }

            enableBack = false;

            // コントロール停止
            control_.StopControl();
        }

        /// <summary>
        /// [Scene] 終了準備
        /// </summary>
        public override void OnPrepareEndScene(bool isNextAddScene)
        {
        }

        /// <summary>
        /// [Scene] 終了準備(待機)
        /// </summary>
        public override void OnPrepareEndSceneWait()
        {
        }

        /// <summary>
        /// [Scene] 終了
        /// </summary>
        public override void OnEndScene()
        {
            if (connect_.error)
            {
                return;
            }

            // コントロール終了
            control_.OnEnd();
        }

        /// <summary>
        /// [Scene] 破棄直前
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // UIを削除
            TALVORA.uGUI.Manager.ClearGroup("eventmission_shop");
            BGView.Remove();
            Game.Chat.Control.Close();
        }

        /// <summary>
        /// [Scene] 戻る
        /// </summary>
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        #endregion

        #region シーン遷移
        /// <summary>
        /// 次のシーンへ
        /// </summary>
        /// <param name="sceneId">次のシーンID(nullの場合は前シーンへ)</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty id goes back to the previous scene and hands it result_; any other
            // id replaces the current scene with the given attribute.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// シーンを足す
        /// </summary>
        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }
        #endregion

        #region 引数受け取り
        /// <summary>
        /// 引数受け取り処理
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Only the event id is taken from the argument; Connect uses it to request the shop
            // data.
            model_.evt_id = arg.evt_id;
        }
        #endregion;

        private void Connect()
        {
            // The callback marks the entry registered here as done in both outcomes, so a response
            // of either kind closes the progress.
            this.addProgress(ProgressID_Connect);
            connect_.RequestEventMissionShopGet(model_.evt_id,
                (Http.EventMission.EventMissionShopGetResponse _res, int res_code) =>
                {
                    if (_res != null)
                    {
                        this.model_.response = _res;
                    }
                    else
                    {
                        // A null response means there is no shop data; the background view is
                        // removed before returning to the title.
                        BGView.Remove();
                        Common.Static.ReturnTitle();
                    }

                    // Done is signalled after the model update, so the response is already stored
                    // when the progress completes.
                    setDoneProgress(ProgressID_Connect, true);
                });
        }
    }
}
