/*
 * Scene lifecycle for the lineup screen. Each scene callback forwards to Control, and the start
 * and stop control callbacks also toggle enableBack, so back is enabled only while the close
 * handler is attached. ReceiveArgument copies the caller's gacha into the Model that Control
 * reads. Destroying the scene clears the "gacha_lineup" UI group that the web view was created in.
 */
using Peltevex.Common.Scene;


namespace Peltevex.Scenes.GachaLineup
{

    /// <summary>
    /// Input for this scene: the gacha whose lineup is opened.
    /// </summary>
    public class Argument
    {
        public Http.Gacha.SCGacha gacha;

        public Argument(Http.Gacha.SCGacha gacha)
        {
            this.gacha = gacha;
        }
    }

    public class Scene : Base
    {
        Control control_;
        Model model_;
        Result result_;

        public override void OnInitScene()
        {
            this.control_.OnInit();
        }

        public override void OnStartScene()
        {
            this.control_.OnStart();
        }

        public override void OnStartControl()
        {
            this.enableBack = true;
            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("gacha_lineup");
        }

        public override void OnBackScene()
        {
            Sys.Scene.Manager.Back(result_);
        }

        /// <summary>
        /// A null or empty scene id goes back with no result; any other id changes to that scene
        /// with attr.
        /// </summary>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(null);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.gacha = arg.gacha;
        }
    }
}
