/*
 * Forwards each lifecycle hook of the scene base to its Control, setting enableBack together with
 * control start and stop. It records the id of each scene it adds, so Control can tell whether a
 * detail scene was only layered on top.
 */
using UnityEngine;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Enhance.Confirm {
    public class Scene : Base {
        public Argument argument;
        Control control_;
        string addSceneId;
        
        public override void OnInitScene() {
            control_.OnInit();
        }
        
        public override void OnStartScene() {
            control_.OnStart(addSceneId);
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
            control_.OnEnd(addSceneId);
        }
        
        protected override void OnOverrideDestroyScene() {
            TALVORA.uGUI.Manager.ClearGroup("enhance_confirm");
        }

        public override void OnBackScene() {
            base.OnBackScene();
        }
        
        /// <summary>
        /// OnNextScene and OnAddScene behave the same way: both record the id before adding the
        /// scene.
        /// </summary>
        public void OnNextScene(string sceneId, object arg) {
            addSceneId = sceneId;
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }
		
		public void OnAddScene(string sceneId, object arg = null) {
			addSceneId = sceneId;
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
        
        protected override void ReceiveArgument(string prevSceneId, object _arg) {
            base.ReceiveArgument(prevSceneId, _arg);
            // A non-null argument of any other type makes this cast throw.
            argument = (Argument)_arg;
        }
    }
}
