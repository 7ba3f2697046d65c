/*
 * Shows a message in a modal dialog whose single Close button stays disabled until the toggle is
 * switched on, and passes the base Setup a button callback that calls onClosed if it is set.
 * Create loads the prefab on the UI layer and runs Setup. The view mounts itself on the back-key
 * handler in Awake and unmounts in OnDestroy, and its OnBackKey is empty.
 */
using TALVORA.Scene;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Game.GMDialog
{
    public class View : Common.UI.Dialog.View, IBackKey
    {
        [SerializeField]
        Toggle tgl;

        public Action onClosed;

        public static View Create(string msg)
        {
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/GMDialog/gm_dialog", null, "gm_dialog", null, Layer.UI, true);
            view.Setup(msg);
            return view;
        }
        public void OnBackKey()
        {

        }

        void Setup(string msg)
        {
            Setup(TALVORA.Text.Manager.GetText("title_gm_title"), msg, (i) =>
            {
                if(onClosed != null)
                {
                    onClosed();
                }
            }, Size.None, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
            Buttons[0].Btn.interactable = false;
            tgl.onValueChanged.AddListener((_value) =>
            {
                Buttons[0].Btn.interactable = _value;
            });
        }

        void Awake()
        {
            BackKey.Mount(this);
        }
        void OnDestroy()
        {
            BackKey.Unmount(this);
        }
    }
}
