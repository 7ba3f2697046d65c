/*
 * Lifecycle wrapper for the buildup help screen: each base-class hook forwards to Control, back
 * input is enabled only while control is active, and UI registered under Group is cleared when the
 * scene is destroyed.
 */
using UnityEngine;

namespace Peltevex.Scenes.BuildupHelp
{
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// UI group name that Control uses for the web view, so that ClearGroup removes it.
        /// </summary>
        public const string Group = "buildup_help";

        Control control_;

        // InitScene
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        // StartScene
        public override void OnStartScene()
        {
            control_.OnStart();
        }

        // StartControl
        public override void OnStartControl()
        {
            enableBack = true;
            control_.StartControl();
        }

        // StopControl
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        // EndScene
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup(Group);
        }

        #region ### Back Scene ###
        public override void OnBackScene()
        {
            base.OnBackScene();
        }
        #endregion

        #region ### Next Scene ###
        /// <summary>
        /// A null or empty sceneId goes back to the previous scene; otherwise the scene manager
        /// switches to sceneId with attr.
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
        #endregion
    }
} // Peltevex.Scenes.BuildupHelp
