/*
 * Dialog that offers a paid lineup refresh, showing the CP cost and the player's CP. Setup mounts
 * it on the back-key stack, adds its own back button and plays the entry animation. Close blocks
 * further presses and plays the out animation; an event from that animation fires onClosed and
 * destroys the object. Enable and Disable let Control suspend back-key handling during requests,
 * and OnDestroy unmounts it in every case.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Daily.Shop
{
    public class UpdateView : MonoBehaviour, TALVORA.Scene.IBackKey
    {
        public Action onClosed;

        public Action onClick;

        [SerializeField]
        private TextWithRawImage txtValue;

        [SerializeField]
        private Button btnUpdate;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Common.Animation.EventReceiver evtReceiver;

        private Common.UI.ButtonBack btnBack;

        /// <summary>
        /// Set by Close; from then on the update button ignores presses for the rest of the
        /// dialog's life.
        /// </summary>
        private bool disable;

        public static UpdateView Create(int value, string group = null)
        {
            var view = Sys.UI.Manager.Create<UpdateView>("Prefabs/Daily/Shop/daily_shop_dialog", null,
                group, null, Layer.UI, true);
            view.Setup(value);
            return view;
        }

        public void Close()
        {
            disable = true;
            anim.SetTrigger("out");
        }

        public void OnBackKey()
        {
            Close();
        }

        public void Enable()
        {
            TALVORA.Scene.BackKey.Mount(this);
        }

        public void Disable()
        {
            TALVORA.Scene.BackKey.Unmount(this);
        }

        private void Setup(int value)
        {
            Enable();

            Game.PlayerInfo.ResourceView.CreateDialog(Game.PlayerInfo.ResourceType.CP, transform, Layer.Overlay);

            btnBack = Common.UI.ButtonBack.Create(transform, null);
            btnBack.onClick = () => 
            {
                Close();
            };

            // Any event from the receiver ends the dialog: onClosed runs first, then the object is
            // destroyed.
            evtReceiver.onEvent = (_value) =>
            {
                if (onClosed != null)
                {
                    onClosed();
                }
                Destroy(gameObject);
            };

            btnUpdate.onClick.AddListener(() => 
            {
                if (disable)
                {
                    return;
                }
                if (onClick != null)
                {
                    onClick();
                }
            });

            // Shows the refresh cost with the CP icon, from the value passed to Create.
            TextManager.SetText(txtValue, "game_icon_num", "item_ic_cp", value.ToString());

            anim.SetTrigger("entry");
        }

        private void OnDestroy()
        {
            Disable();
        }
    }
}
