/*
 * Connects the scene manager's lifecycle to the daily shop Control: init, start, start and stop
 * control, and end are forwarded, and enableBack follows control state. Going back is refused
 * while Control.isPressed is set. Destroying the scene removes the shop background and everything
 * in the daily_shop UI group. ReceiveArgument copies the incoming argument into the shared Model,
 * which Control reads when it builds the view.
 */
using UnityEngine;
using System;
using TALVORA;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Daily.Shop
{
    public class Scene : Base
    {
        private Control control_;
        private Model model_;
        private Result result_;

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
            // Back is allowed only while Control has input enabled.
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
            Game.Shop.BG.Remove();
            // Dialogs created with the daily_shop group, the main view and the update dialog among
            // them, are cleared here together.
            TALVORA.uGUI.Manager.ClearGroup("daily_shop");
        }

        public override void OnBackScene()
        {
            // Blocks going back while a dialog or sub-scene opened by Control is still counted as
            // active.
            if (control_.isPressed)
            {
                return;
            }
            Sys.Scene.Manager.Back(result_);
        }

        ///-----------------------------------------------------------------
        /// <summary> 次のシーンへ </summary>
        ///-----------------------------------------------------------------
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // With no scene id this behaves like going back with the empty result.
            if (string.IsNullOrEmpty(sceneId))
            {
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

        ///-----------------------------------------------------------------
        /// <summary> 引数を受け取る </summary>
        ///-----------------------------------------------------------------
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.items = arg.items;
            model_.update_price = arg.update_price;
            model_.update_ts = arg.update_ts;
            model_.facility = arg.facility;
            model_.igt = arg.igt;
        }
    }
}
