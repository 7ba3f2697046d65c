/*
 * Scene wrapper for choosing fusion ingredients. It forwards the lifecycle to Control and passes
 * add_scene, the id most recently pushed through OnAddScene, so Control can choose how to end and
 * restart the view. The ReceiveResult overloads update the model by result type. A SortFilter
 * result re-sorts the list. A FusionResult rebuilds the owned list and sets add_scene so the next
 * start re-sorts. A DevilSimple result stores the changed devil for Control to apply.
 */
using UnityEngine;

using Peltevex.Scenes.Fusion.FusionResult;
using Peltevex.Scenes.SortFilter;

namespace Peltevex.Scenes.Fusion.Double.FromIngredient
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        #region Variables
        private Control control_;
        private Model model_;

        private Result result_;
        /// <summary>
        /// Starts empty, so OnStart and OnEnd take their default branches until a scene is pushed.
        /// </summary>
        private string add_scene = string.Empty;

        #endregion

        #region Scene Life Cycle

        public Scene() { }

        public override void OnInitScene()
        {
            this.control_.OnInit();
        }

        public override void OnStartScene()
        {
            this.control_.OnStart(add_scene);
        }

        public override void OnStartControl()
        {
            // Back input is enabled only while the control is active; OnStopControl turns it off
            // again.
            this.enableBack = true;
            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            this.control_.OnEnd(add_scene);
        }

        protected override void OnOverrideDestroyScene()
        {
            //UIとシーンをグループ化して一括管理
            TALVORA.uGUI.Manager.ClearGroup("from_ingredient");
        }
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            // An empty id goes back, passing result_; any other id replaces this scene.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(this.result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = default(object))
        {
            // Recorded before the push so OnEndScene, and later OnStartScene, see which scene was
            // opened.
            add_scene = sceneId;
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            // The cast throws for any argument type other than FromIngredient.Argument.
            this.model_.FusionManager = ((Argument)arg).fusionMng;
        }

        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
        {
            // Only the first filter index from the result is used, followed by the order and a
            // fresh sort and filter.
            this.model_.SortIndex = (Game.DevilList.Model.Sort)res.sortIndex;
            this.model_.FilterType = (Game.DevilList.Model.Filter)res.filterType;
            this.model_.FilterIndex = res.filterIndex1;
            this.model_.SetOrder(res.ascend);
            this.model_.SortAndFilter();
        }

        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Fusion.FusionResult.Result res)
        {
            var fmng = model_.FusionManager;
            Peltevex.Game.DevilList.Model.SetOwnDevils(fmng.GetStock(), fmng.MaxDevilNum); //取得したデータをOwnListに反映
            this.model_.Initialize("Fusion.Double.FromIngredient", Peltevex.Game.DevilList.Model.Sort.Order, Peltevex.Game.DevilList.Model.Order.Descend, Peltevex.Game.DevilList.Model.Filter.Race);

            // "Fusion.FusionResult" is not one of Control's keep-order cases, so the next OnStart
            // re-sorts and restarts the list after this reset.
            this.add_scene = "Fusion.FusionResult";

            this.control_.Reset();
        }


        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
        {
            model_.updateDevil = res.devil;
        }
        #endregion
    }
}
