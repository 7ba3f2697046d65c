/*
 * Scene class for TransferEntry that forwards lifecycle calls to its Control. It turns enableBack
 * on with StartControl and off with StopControl. When destroyed, it removes the menu background
 * that Control.OnStart created and clears the "transfer_entry" UI group that holds the view.
 */
using System;
using UnityEngine;
using Peltevex.Sys;

namespace Peltevex.Scenes.TransferEntry
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        private Control control_;

        #region Constructor

        #endregion

        #region Overrider Methods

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
        }

        protected override void OnOverrideDestroyScene()
        {
            Peltevex.Game.Menu.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("transfer_entry");

        }
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        /// <summary>
        /// A null or empty sceneId goes back one scene; any other value changes to that scene with
        /// attr.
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
}
