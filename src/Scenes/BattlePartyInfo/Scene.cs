/*
 * Hosts the summoner party info dialog as a scene and forwards each lifecycle hook to its
 * controller. The summoner arrives through ReceiveArgument into the model, and the controller
 * reads it when it builds the view. Back is switched on when control starts and off when it stops.
 * Leaving without a scene id goes back with no result, and teardown clears the UI group the view
 * was created in.
 */
namespace Peltevex.Scenes.BattlePartyInfo
{
    using TALVORA.uGUI;
    using Sys.Scene;
    using Common.Scene;
    using Peltevex.Game;

    /// <summary>
    /// パーティ（内容表示）シーン.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// コントローラー.
        /// </summary>
        private Control control_ = null;

        /// <summary>
        /// モデル.
        /// </summary>
        private Model model_ = null;

        /// <summary>
        /// シーン初期化処理.
        /// </summary>
        public override void OnInitScene()
        {
            this.control_.OnInit();
        }

        /// <summary>
        /// シーン開始時の処理.
        /// </summary>
        public override void OnStartScene()
        {
            this.control_.OnStart();
        }

        /// <summary>
        /// シーン操作開始時の処理.
        /// </summary>
        public override void OnStartControl()
        {
            // Back is enabled here and disabled in OnStopControl, matching the window in which the
            // view's handlers are attached.
            this.enableBack = true;

            this.control_.StartControl();
        }

        /// <summary>
        /// シーン操作終了時の処理.
        /// </summary>
        public override void OnStopControl()
        {
            this.enableBack = false;

            this.control_.StopControl();
        }

        /// <summary>
        /// シーン終了時の処理.
        /// </summary>
        public override void OnEndScene()
        {
            this.control_.OnEnd();
        }

        /// <summary>
        /// シーンが破棄されるときの処理.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // This group name matches the one View.Create registers the dialog under, so the
            // dialog's UI is removed along with the scene.
            TALVORA.uGUI.Manager.ClearGroup("battle_party_info");
        }

        /// <summary>
        /// 他のシーンから戻ってきたときの処理.
        /// </summary>
        public override void OnBackScene()
        {
            this.control_.OnBack();
        }

        /// <summary>
        /// 次のシーンへ移行する.
        /// </summary>
        /// <param name="sceneId">シーンID.</param>
        /// <param name="attr">属性.</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty id pops this scene with no result object, while any other id
            // replaces the scene and passes attr through.
            if (string.IsNullOrEmpty(sceneId) == true)
            {
                Peltevex.Sys.Scene.Manager.Back(null);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 別シーンを呼び出す.
        /// </summary>
        /// <param name="sceneId">Scene identifier.</param>
        /// <param name="arg">Argument.</param>
        public void OnAddScene(string sceneId, object arg = null)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// 前のシーンから受け取った引数の処理.
        /// </summary>
        /// <param name="prevSceneId">前のシーンのID.</param>
        /// <param name="arg">引数.</param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Only the summoner is taken from the argument, and the controller builds the view
            // from it in OnStart.
            this.model_.summoner = arg.summoner;
        }
    }
}
