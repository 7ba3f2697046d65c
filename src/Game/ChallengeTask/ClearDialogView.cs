/*
 * Overlay dialog shown when a challenge task category is cleared, with a reward image and a title
 * added as child views. Create places it on the overlay layer. Setup registers it for the back
 * key, routes the base dialog's close button to onClose and adds the child views. Open completes
 * at once; Close runs its callback and then destroys the object, and OnDestroy removes the
 * back-key registration.
 */
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;
using TALVORA.Scene;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.ChallengeTask
{
    public class ClearDialogView : Common.UI.Dialog.View, IBackKey
    {
        public Action onClose;
        [SerializeField] private Transform trsImgRoot = null;
        [SerializeField] private Transform trsTitleRoot = null;

        public static ClearDialogView Create(string title, string imgName)
        {
            var view = Manager.Create<ClearDialogView>(
                "Prefabs/ChallengeTask/challenge_task_clear_dialog",
                null,
                null,
                null,
                Layer.Overlay,
                true
            );
            view.Setup(title, imgName);
            return view;
        }

        public void Open(Action finish)
        {
            if (finish != null)
            {
                finish();
            }
        }

        public void Close(Action finish)
        {
            if (finish != null)
            {
                finish();
            }

            Destroy(this.gameObject);
        }

        /// <summary>
        /// The back key also reports through onClose before the object is destroyed.
        /// </summary>
        public void OnBackKey()
        {
            if (onClose != null)
            {
                onClose();
            }

            Destroy(this.gameObject);
        }

        private void Setup(string title, string imgName)
        {
            BackKey.Mount(this);
            
            // Base dialog with no size preset and only a close button; the callback ignores the
            // button index.
            Setup(null, null, (_) =>
            {
                if (onClose != null)
                {
                    onClose();
                }
            }, Common.UI.Dialog.Size.None, Common.UI.Dialog.Button.Close);

            ItemRewardView.Create(imgName, trsImgRoot);
            ClearDialogTitleView.Create(title, trsTitleRoot);
        }

        void OnDestroy()
        {
            BackKey.Unmount(this);
        }
    }
}
