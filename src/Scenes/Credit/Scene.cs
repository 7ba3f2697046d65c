/*
 * Credit scene that starts the title BGM, forwards lifecycle callbacks to its Control and clears
 * the "credit" UI group when it is destroyed. Back input is enabled only while control is active.
 * OnNextScene goes back for a null or empty id, and otherwise changes scene.
 */
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Credit
{
    public class Scene : Base
    {
        private Control control_;

        #region Callback
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            // Starts the "bgm_title" track before the web view is built.
            Sys.Sound.BGM.Player.Play("bgm_title",false);

            control_.OnStart();
        }

        public override void OnStartControl()
        {
            // Back input is accepted only between OnStartControl and OnStopControl.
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
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("credit");
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }
        #endregion

        #region SceneControl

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
        #endregion
    }
}
