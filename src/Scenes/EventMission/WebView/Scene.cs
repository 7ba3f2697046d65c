using TALVORA.uGUI;

namespace Peltevex.Scenes.EventMission.WebView
{
    /// <summary>
    /// WebViewシーン.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        private Control control_;
        private Model model_;
        
        #region ライフサイクル
        
        /// <summary>
        /// [Scene] 初期化
        /// </summary>
        public override void OnInitScene()
        {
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
            // Back is allowed only while the scene has control.
            enableBack = true;

            // コントロール開始
            control_.StartControl();
        }

        /// <summary>
        /// [Scene] 操作停止
        /// </summary>
        public override void OnStopControl()
        {
            // Back is disabled while control is stopped, keeping it in step with the web view
            // close handler.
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
            // コントロール終了
            control_.OnEnd();
        }

        /// <summary>
        /// [Scene] 破棄直前
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // UIを削除
            Manager.ClearGroup("eventmission_wb");
        }
        
        /// <summary>
        /// [Scene] 戻る
        /// </summary>
        public override void OnBackScene()
        {
            // Back goes through the base class; the web view's close button also ends up here.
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
            if (string.IsNullOrEmpty(sceneId))
            {
                // An empty or null id returns to the previous scene; nothing is passed back.
                Sys.Scene.Manager.Back();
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
            // The URL must be set before OnStartScene, since the control builds the web view from
            // model_.url.
            model_.url = arg.url;
        }
        #endregion;
    }
}
