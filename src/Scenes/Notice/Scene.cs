/*
 * Drives the notice screen by passing each scene lifecycle hook to its Control and by routing
 * navigation through Sys.Scene.Manager. The back action is turned on and off together with control
 * start and stop. The incoming Argument's url goes to the Model in ReceiveArgument. Destroying the
 * scene clears every UI object registered under the "notice" group, the same group name that
 * View.Create uses.
 */
using System;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Notice
        {
            public class Scene : Common.Scene.Base
            {
                private Control control_;
                private Model model_;
                private Result result_;

                public Scene()
                {
                }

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
                    // Back is accepted only while control is running; OnStopControl turns it off
                    // again.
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
                    TALVORA.uGUI.Manager.ClearGroup("notice");
                }

                public override void OnBackScene()
                {
                    // Going back hands result_ to the scene being returned to.
                    Sys.Scene.Manager.Back(result_);
                }

                public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
                {
                    // A null or empty id pops back to the previous scene; any other id changes to
                    // that scene, with attr carrying options such as the argument.
                    if (string.IsNullOrEmpty(sceneId))
                    {
                        Sys.Scene.Manager.Back();
                    }
                    else
                    {
                        Sys.Scene.Manager.Change(sceneId, attr);
                    }
                }

                private void ReceiveArgument(string prevSceneId, Argument arg)
                {
                    model_.Initialize(arg.url);
                }
            }
        }
    }
}
