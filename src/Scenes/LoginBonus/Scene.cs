/*
 * Login bonus scene: each lifecycle callback is passed straight to the control, the incoming
 * argument fills the model, and leaving either hands result_ back to the caller or switches to
 * another scene.
 */
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.LoginBonus
{
    /// <summary>
    /// シーン.
    /// </summary>
    public class Scene : Base
    {
        private Control control_;           // 制御.
        private Model model_;               // モデル.
        private Result result_;             // 結果.

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // メガキンは共有インスタンスなので、ビューと一緒に破棄する
            Game.LoginBonus.MegakinControl.Remove();
            // Clears the uGUI group named login_bonus as part of scene teardown, after the shared
            // instance has been removed.
            TALVORA.uGUI.Manager.ClearGroup("login_bonus");
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        /// <summary>
        /// An empty id closes the login bonus and hands the result back to the scene that added it.
        /// </summary>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                // Any other id replaces this scene; result_ is not passed along on this path.
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Only the login bonus data and the FAQ name are taken from the argument; prevSceneId
            // is not used.
            model_.Initialize(arg.loginBonus, arg.faqName);
        }
    }
}
