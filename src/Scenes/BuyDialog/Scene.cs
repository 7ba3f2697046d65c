/*
 * Lifecycle wrapper for the buy dialog scene: base-class hooks forward to Control, back input is
 * enabled only while control is active, and going back hands result_ to the previous scene.
 * ReceiveArgument copies the caller's Argument into model_ before Control's OnStart reads it.
 */
using UnityEngine;

namespace Peltevex.Scenes.BuyDialog
{
    /// <summary>
    /// BuyDialog scene.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        Control control_;
        Model   model_;
        Result  result_;
        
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
            // Same name that Control.OnStart passes to PaymentDialog.Create.
            TALVORA.uGUI.Manager.ClearGroup("shop_buy");
        }

        #region ### Back Scene ###
        public override void OnBackScene()
        {
            // Back is refused while Control reports a request in flight; with no control, the
            // scene always goes back.
            if (control_ == null || control_.IsBack() == true)
            {
                Sys.Scene.Manager.Back(result_);
            }
        }
        #endregion

        #region ### Next Scene ###
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                // An empty sceneId goes back with the result, as OnBackScene does, but without the
                // is_back check.
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }
        #endregion


        /// <summary>
        /// Receive Atgument
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Only item and isPvp are copied; gacha_data stays in the argument.
            model_.item = arg.item;
            model_.isPvp = arg.isPvp;
        }
    }
} // Peltevex.Scenes.BuyDialog
