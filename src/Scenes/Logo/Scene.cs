/*
 * Logo scene that passes each lifecycle callback straight to control_. OnNextScene turns a request
 * into a scene change: a null or empty id goes back, and any other id changes to that scene with
 * attr.
 */
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Logo
{
    /// <summary>
    /// Logo scene; forwards lifecycle callbacks to its Control.
    /// </summary>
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
            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }
        #endregion

        #region SceneControl

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // Example: Control passes "Caution" with NoReturnFade, so Change is used;
            // OnNextScene(null) calls Back instead.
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
