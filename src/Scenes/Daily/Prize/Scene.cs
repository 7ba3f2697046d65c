/*
 * Daily prize sub-scene. ReceiveArgument copies the prize list and winning index into the model
 * before the Control builds the roulette from it. Back input is enabled only while control is
 * active. Back either skips the roulette or, once it has ended, returns result_ to the previous
 * scene. The "daily_prize" UI group is cleared on destroy.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;
using Peltevex.Utility.MVC;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Daily.Prize
{
    public class Scene : Base
    {
        private Control control_;
        private Model model_;

        private Result result_;


        #region Callback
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
            this.enableBack = true;

            control_.StartControl();
        }


        public override void OnStopControl()
        {
            this.enableBack = false;

            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("daily_prize");
        }


        public override void OnBackScene()
        {
            // Before rouletteEnd is set, back only jumps the animation to its stopping clip;
            // afterwards it returns to the previous scene with result_.
            if (control_.rouletteEnd)
                Sys.Scene.Manager.Back(result_);
            else
                control_.Skip();
        }
        #endregion


        #region SceneControl

        public void OnNextScene(string sceneId = null, Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                // An empty id returns result_, whose type matches the Daily scene's ReceiveResult
                // overload for Prize.Result.
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }
        #endregion

        #region Receive

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.prizes = arg.prizes;
            model_.get_prize_idx = arg.get_prize_idx;
        }
        #endregion

    }
}
