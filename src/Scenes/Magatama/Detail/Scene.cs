/*
 * Detail scene that forwards each lifecycle hook to its Control and enables the back key only
 * while control is active. ReceiveArgument stores the magatama to show in the model. Leaving with
 * no scene id goes back without passing a result; otherwise it changes to the named scene. On
 * destroy it clears the UI group the dialog lives in.
 */
using TALVORA.uGUI;

namespace Peltevex.Scenes.Magatama.Detail
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        Control control_ = default;
        Model model_ = default;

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
            // The detail dialog is created in its own "magatama_detail" group, which is cleared here.
            Manager.ClearGroup("magatama_detail");
        }

        public override void OnBackScene()
        {
            control_.OnBack();
        }

        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            // A null or empty id means return to the previous scene.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(null, null);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
            }
        }

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Control.OnStart reads this value when it first builds the view, so it has to be set
            // before then.
            model_.Magatama = arg.magatama;
        }
    }
}
