/*
 * Runs the devil advice scene. On init it initializes the control and requests advice for the
 * model's devil under a progress entry, which is marked done when the response arrives. A null
 * response returns to the title screen; otherwise the advice is stored on the model. The start,
 * control and end hooks skip the control when connect.error is set. Navigation goes through
 * Sys.Scene.Manager, and destroying the scene clears the "devil_advice" UI group that View.Create
 * puts its instances in.
 */
using UnityEngine;

using TALVORA.uGUI;

using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Utility.MVC;

using Peltevex.Scenes.Devil;
using Peltevex.Common;

namespace Peltevex.Scenes.Devil.Advice {
    public class Scene : Base {
        /// <summary>
        /// Hash of "connect"; Connect adds this progress entry and its response callback marks it
        /// done.
        /// </summary>
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

        private Control control_ = null;
        private Model model_ = null;

        private Connect connect = new Connect();

        public Scene() : base() {}

        public override void OnInitScene() {
            control_.OnInit();
            Connect();
        }

        public override void OnInitSceneWait() {
        }

        public override void OnStartScene() {
            // Skip the control when the advice request reported an error, since the model has no
            // advice to show.
            if (connect.error) return;

            control_.OnStart();
        }

        public override void OnStartSceneWait() {
        }

        public override void OnStartControl() {
            if (connect.error) return;

            // enableBack is turned on and off together with the control's input, so the back
            // action only works while the control is active.
            enableBack = true;

            control_.StartControl();
        }

        public override void OnStopControl() {
            if (connect.error) return;

            enableBack = false;

            control_.StopControl();
        }

        public override void OnPrepareEndScene(bool isNextAddScene) {
        }

        public override void OnPrepareEndSceneWait() {
        }

        public override void OnEndScene() {
            if (connect.error) return;

            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene() {
            // Removes every UI object created in the "devil_advice" group, including advice views
            // built by View.Create.
            Manager.ClearGroup("devil_advice");
        }

        public override void OnBackScene() {
            control_.OnBack();
        }

        /// <summary>
        /// A null or empty sceneId goes back to the previous scene; any other id changes to that
        /// scene with attr.
        /// </summary>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null) {
            if (string.IsNullOrEmpty(sceneId)) {
                Sys.Scene.Manager.Back();
            } else {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, System.Object arg) {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// Only the devil is taken from the argument; Connect reads its uniq for the request.
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg) {
            model_.devil = arg.devil;
        }

        private void Connect() {
            addProgress(ProgressID_Connect);

            connect.RequestDevilAdvice(model_.devil.uniq, (res) => {
                if (res != null) {
                    model_.advice = res.advice;
                } else {
                    Static.ReturnTitle();
                }
                // Marked done on both success and failure, so the progress entry added above is
                // released either way.
                setDoneProgress(ProgressID_Connect);
            });
        }
    }
}
