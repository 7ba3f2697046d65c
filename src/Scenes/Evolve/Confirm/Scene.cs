/*
 * Forwards the confirm scene's lifecycle to Control and records in addSceneId the id of each scene
 * it adds, so Control can tell whether it is coming back from a detail overlay. Both transition
 * methods add the next scene on top rather than replacing this one.
 */
using TALVORA.uGUI;

namespace Peltevex.Scenes.Evolve.Confirm
{
    /// <summary>
    /// シーンクラス.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// Set by ReceiveArgument; Control reads argument.model for all its data.
        /// </summary>
        public Argument argument;
        private Control control_;
        /// <summary>
        /// Stays null until the first add, so the first OnStart and OnEnd see no overlay id.
        /// </summary>
        private string addSceneId;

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
        /// [Scene] 開始
        /// </summary>
        public override void OnStartScene()
        {
            // コントロール開始
            control_.OnStart(addSceneId);
        }

        /// <summary>
        /// [Scene] 操作開始
        /// </summary>
        public override void OnStartControl()
        {
            enableBack = true;

            // コントロール開始
            control_.StartControl();
        }

        /// <summary>
        /// [Scene] 操作停止
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;

            // コントロール停止
            control_.StopControl();
        }

        /// <summary>
        /// [Scene] 終了
        /// </summary>
        public override void OnEndScene()
        {
            // コントロール終了
            control_.OnEnd(addSceneId);
        }

        /// <summary>
        /// [Scene] 破棄直前
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // UIを削除
            Manager.ClearGroup("evolve_confirm");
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
        public void OnNextScene(string sceneId, object arg)
        {
            // OnNextScene and OnAddScene differ only in arg being optional in OnAddScene.
            addSceneId = sceneId;
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// シーンを足す
        /// </summary>
        public void OnAddScene(string sceneId, object arg = null)
        {
            addSceneId = sceneId;
            Sys.Scene.Manager.Add(sceneId, arg);
        }
        #endregion

        #region 引数受け取り
        /// <summary>
        /// 引数受け取り処理
        /// </summary>
        protected override void ReceiveArgument(string prevSceneId, object _arg)
        {
            base.ReceiveArgument(prevSceneId, _arg);
            // An argument of another type makes this cast throw an InvalidCastException; a null
            // argument passes through and leaves argument null.
            argument = (Argument)_arg;
        }
        #endregion

    }
}
