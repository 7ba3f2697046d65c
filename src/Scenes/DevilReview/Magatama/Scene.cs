/*
 * Scene shell for the magatama ranking dialog. Lifecycle calls go straight to Control, the back
 * button is enabled only while control runs, and destroying the scene clears the UI group that
 * View creates its dialog in.
 */
using System;
using TALVORA.Scene;
using TALVORA.uGUI;
using Peltevex.Common.Scene;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilReview.Magatama {
    public class Scene : Common.Scene.Base {
        Control control_;
        Model model_;

        #region System.Callback

        public override void OnInitScene() {
            control_.OnInit();
        }

        public override void OnStartScene() {
            control_.OnStart();
        }

        public override void OnStartControl() {
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl() {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene() {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene() {
            TALVORA.uGUI.Manager.ClearGroup("devil_review_magatama");
        }

        public override void OnBackScene() {
            control_.OnBack();
        }

        /// <summary>
        /// Without a scene id this returns to the previous scene; with one it changes to that scene
        /// using the given attribute.
        /// </summary>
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

        public void OnAddScene(string sceneId, object arg = null) {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// Assigning through the Mgtms property sorts the rows by rank.
        /// </summary>
        void ReceiveArgument(string prevSceneId, Argument arg) {
            model_.Mgtms = arg.mgtms;
        }
        #endregion
    }
}
