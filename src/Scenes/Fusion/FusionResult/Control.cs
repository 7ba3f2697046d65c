/*
 * Drives the fusion result screen as a subclass of the devil detail control. OnCreate stores the
 * scene, model and result in inherited fields. OnStart removes the main menu and builds the devil
 * view for the result devil once, then shows an info message chosen by whether the fusion was
 * multi. It starts the tutorial drama when the fusion manager reports a tutorial. StartControl
 * wires review, exit and tab callbacks, StopControl clears exit and tab, and OnEnd finishes the
 * View3D on the fusion scene object.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Scenes.Devil;
using Peltevex.Utility;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using Peltevex.Game.Drama;
using Peltevex.Common.UI;
using Peltevex.Scenes.Home;
using TALVORA.Common;
using Peltevex.Http.Offer;
using TALVORA.Common.Json;
using Peltevex.Game.Fusion;


namespace Peltevex.Scenes.Fusion.FusionResult
{
    public class Control : Peltevex.Scenes.Devil.Control
    {
        enum State
        {
            None,
            Init,
            Wait,
            Term,
        }
        Scene scene_;
        Model model_;


        public Control()
        {

        }

        /// <summary>
        /// Fills the base-class fields devilScene, devilModel and result_.
        /// </summary>
        public void OnCreate(Scene scene, Model model, Result result)
        {
            devilScene = scene;
            devilModel = model;
            result_ = result;
        }
        public void OnInit()
        {
        }

        public override void OnStart(Game.Devil.Connect connect)
        {
            this.connect = connect;
            Game.MainMenu.Control.Remove();

            // The view is built only when it does not exist yet, so a repeated OnStart keeps the
            // current view.
            if (view_ == null)
            {
                view_ = Game.Devil.View.Create(scene_.argument.resultDevil, 
                    Game.Devil.View.ViewStyle.Info | Game.Devil.View.ViewStyle.Simple | Game.Devil.View.ViewStyle.ExitBtn | Game.Devil.View.ViewStyle.NoSpeak | Game.Devil.View.ViewStyle.NoAR);

                view_.SetupDevil(scene_.argument.resultDevil);

                // The info text depends on the model's IsMulti flag.
                if (model_.IsMulti)
                {
                    Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("fusion_multi_fusion_result_info"), "devil");
                }
                else
                {
                    Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("fusion_double_fusion_result_info"), "devil");
                }

                var fusionMng = this.model_.FusionManager;
                var is_tutorial = fusionMng.isTutorial();
                
                // In the tutorial a drama runs, and when it ends OnTutorialEnd moves to the next
                // tutorial scene.
                if (is_tutorial)
                {
                    Game.Drama.ViewOnDrama.Create(fusionMng.TutorialData, "005", OnTutorialEnd);
                }
            }
        }

        void OnClickClose()
        {
            scene_.OnNextScene();
        }
        /// <summary>
        /// Wires the callbacks after the base setup: review adds a DevilReview scene, exit moves on
        /// with OnFusionNextScene, and a tab change applies the result devil again.
        /// </summary>
        public override void StartControl()
        {
            base.StartControl();

            this.view_.onReview = (devil) =>
            {
                this.scene_.OnAddScene("DevilReview", new Peltevex.Scenes.DevilReview.Argument(devil, false, Game.MainMenu.Scene.None, false, false));
            };
            this.view_.onExit = () =>
            {
                this.scene_.OnFusionNextScene();
            };
            this.view_.onChangeTab = (Game.Devil.View.Tab tab) =>
            {
                // Each tab switch sets the view back to the fusion result devil.
                this.view_.SetupDevil(this.scene_.argument.resultDevil);
            };
        }
        /// <summary>
        /// Only onExit and onChangeTab are cleared here.
        /// </summary>
        public override void StopControl()
        {
            base.StopControl();
            this.view_.onExit = null;
            this.view_.onChangeTab = null;
        }
        public override void OnEnd()
        {
            // GetComponent can return null when the scene object has no View3D, so OnFinish runs
            // only when one is found.
            var scene_obj = Peltevex.Scenes.Fusion.Control.SceneObject;
            var view = scene_obj.GetComponent<View3D>();
            if (view != null)
            {
                view.OnFinish();
            }
        }
        void OnTutorialEnd(bool is_skip)
        {
            this.scene_.OnNextSceneTutorial();
        }
    }
}
