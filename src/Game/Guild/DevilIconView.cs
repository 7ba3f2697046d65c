/*
 * Shows one devil icon with a three-digit number and reports taps and long presses with the user
 * id it was last set up with. Create loads the prefab under root and runs Setup, which fills the
 * icon and plays an entry animation. Refresh refills it without animating, and Comment restarts a
 * particle effect.
 */
using TALVORA.Http;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.User;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Guild
{
    public class DevilIconView : MonoBehaviour
    {
        public Action<int> onClick;
        public Action<int> onLongPress;

        [SerializeField]
        RawImage rimg;

        [SerializeField]
        Text txtNo;

        [SerializeField]
        Peltevex.Common.UI.LongPressEvent evt;

        public bool EnableLongPress
        {
            get
            {
                return evt.isLongPressView;
            }
            set
            {
                evt.isLongPressView = value;
            }
        }

        [SerializeField]
        Transform trsBalloonRoot;

        public Transform BalloonRoot
        {
            get
            {
                return trsBalloonRoot;
            }
        }

        [SerializeField]
        ParticleSystem psComment;

        [SerializeField]
        Animator anim;

        public static DevilIconView Create(int user, int devil, int no, bool move, Transform root)
        {
            var view = Sys.UI.Manager.Create<DevilIconView>("Prefabs/Guild/guild_devil_icon", root);
            view.Setup(user, devil, no, move);
            return view;
        }

        public void Setup(int user, int devil, int no, bool move)
        {
            _Setup(user, devil, no);
            var trigger = "entry";
            // When move is false the entry_menu trigger is used instead of entry.
            if (!move)
            {
                trigger = "entry_menu";
            }
            anim.SetTrigger(trigger);
        }

        public void Refresh(int user, int devil, int no)
        {
            _Setup(user, devil, no);
        }

        public void Comment()
        {
            // Stopping first makes each call restart the effect rather than letting it carry on.
            if (psComment.isPlaying)
            {
                psComment.Stop();
            }
            psComment.Play();
        }

        void _Setup(int user, int devil, int no)
        {
            var data = Common.Context.FindDevil(devil);
            // An unknown devil id returns early and leaves the image, number and listeners as they
            // were.
            if (data == null)
            {
                return;
            }
            rimg.texture = Peltevex.Common.Context.TexDummy;
            string path = Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.DevilSmall, data.img);
            Common.UI.ImageLoader.Request(rimg, path);
            var strNo = string.Empty;
            // Example: no 7 shows 007 and 1234 shows 1234; zero or a negative number shows an
            // empty label.
            if (no > 0) {
                strNo = string.Format("{0:D3}", no);
            }
            txtNo.text = strNo;

            // Listeners are replaced rather than added, so repeated Refresh calls do not stack
            // handlers, and each handler captures this call's user.
            evt.onClick.RemoveAllListeners();
            evt.onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick(user);
                }
            });

            evt.onLongPress.RemoveAllListeners();
            evt.onLongPress.AddListener(() =>
            {
                if (onLongPress != null)
                {
                    onLongPress(user);
                }
            });
        }
    }
}
