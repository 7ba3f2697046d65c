/*
 * Scene lifecycle for the multi-fusion screen. Each base hook is forwarded to Control. The id of
 * the most recently added sub-scene is passed to Control when the scene starts and ends.
 * ReceiveArgument takes the fusion manager from the caller. Overloaded ReceiveResult handlers take
 * results from sub-scenes: a ChangeDevil result swaps an ingredient, a FusionResult result resets
 * the list, and a DevilSimple result stores the devil in the model.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Peltevex.Common;

namespace Peltevex.Scenes.Fusion.Multi
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        private Control control_;
        private Model model_;
        private Result result_;

        private string add_scene = string.Empty;

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart(add_scene);
        }

        public override void OnStartControl()
        {
            // The back key is enabled only while Control is running.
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
            control_.OnEnd(add_scene);
        }

        protected override void OnOverrideDestroyScene()
        {
            // Clears the "fusion_multi" group that the list view registers under.
            TALVORA.uGUI.Manager.ClearGroup("fusion_multi");
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            // A null or empty id goes back to the previous scene with result_; any other id
            // changes to that scene.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            // Remembered so the next OnStartScene and OnEndScene tell Control which sub-scene was
            // open.
            add_scene = sceneId;

            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            // The argument must be an Argument; anything else makes the cast throw.
            model_.FusionManager = ((Argument)arg).fusionMng;
        }

        private void ReceiveResult(string prevSceneId, string resultSceneId, ChangeDevil.Result res)
        {
            // Forwards the recipe and the ingredient swap chosen in the ChangeDevil scene.
            control_.ChangeDevil(res.recipeId, res.from, res.to);
        }

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Fusion.FusionResult.Result res)
		{
			control_.Reset();
			// Set here so Control sees "Fusion.FusionResult" as the added scene, even though it
			// was not opened through OnAddScene.
			add_scene = "Fusion.FusionResult";
		}

        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
        {
            // Kept in the model rather than applied at once.
            model_.updateDevil = res.devil;
        }
    }
}
