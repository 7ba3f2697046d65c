/*
 * Hosts the result screen. It allows back only while control runs and starts the "bgm_fusion"
 * music when the scene ends.
 */
using System;
using TALVORA.Scene;
using Peltevex.Common;

namespace Peltevex.Scenes.Enhance.EnhanceResult
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        public Argument argument;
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
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion");
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("enhance_result");
        }

        public override void OnBackScene()
        {
			// Back does the same as the close button.
			OnEnhanceNextScene();
        }

		/// <summary>
		/// Destroys and pops every scene above the nearest Enhance.Scene, then backs into it with
		/// the result devil. The loop exits only when it finds an Enhance.Scene, so one must be on
		/// the stack.
		/// </summary>
		public void OnEnhanceNextScene()
		{
			TALVORA.Scene.Attribute attr = TALVORA.Scene.Manager.Peek();
			while (!(attr.scene is Enhance.Scene))
			{
				attr.scene.OnDestroyScene();
				TALVORA.Scene.Manager.RemoveLastStack(1);
				attr = TALVORA.Scene.Manager.Peek();
			}
			Sys.Scene.Manager.Back(new Result{devil = argument.resultDevil});
		}
        public void OnNextSceneTutorial()
        {
			// Tutorial runs skip the enhance scene and change to Facility with no return.
			Sys.Scene.Manager.Change("Facility", Sys.Scene.Attribute.NoReturn);
        }

        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);
            argument = (Argument)arg;
        }
    }
}
