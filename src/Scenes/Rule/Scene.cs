/*
 * Rule scene that forwards each lifecycle step to its Control and enables the back action only
 * while control is active. When the scene is destroyed, it clears the "rule" UI group, where the
 * web view was created.
 */
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Rule
{
    public class Scene : Common.Scene.Base
    {
        private Control control_;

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
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("rule");
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId = null, Attribute attr = null)
        {
            // With no id the scene goes back to the previous one; otherwise the named scene
            // replaces this one with the given attribute.
            if (string.IsNullOrEmpty(sceneId))
            {
                Manager.Back(null, null);
            }
            else
            {
                Manager.Change(sceneId, attr, null);
            }
        }
    }
}
