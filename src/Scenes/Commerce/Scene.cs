/*
 * Commerce scene that forwards lifecycle callbacks to its Control and clears the "commerce" UI
 * group when it is destroyed. It turns the base class's enableBack flag on only while control is
 * active. OnNextScene goes back for a null or empty id, and otherwise changes to the given scene.
 */
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Commerce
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
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            // Back input is allowed only between OnStartControl and OnStopControl.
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
            TALVORA.uGUI.Manager.ClearGroup("commerce");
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
