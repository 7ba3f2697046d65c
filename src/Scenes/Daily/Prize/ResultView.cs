/*
 * Dialog that shows the won prize, its message text and a close button. Closing plays the "out"
 * animation; the animation event that follows calls onClosed and destroys the dialog, and
 * OnDestroy removes it from back-key handling. Tapping or long-pressing the prize forwards it to
 * onClick. Enable and Disable mount and unmount the dialog on the back-key stack, so the owning
 * control can suspend it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Scene;
using TALVORA.uGUI;

using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.Daily.Prize
{
    public class ResultView : MonoBehaviour, IBackKey
    {
        /// <summary>閉じた時発火</summary>
        public Action onClosed;

        /// <summary>Item押下操作</summary>
        public Action<SCPrize> onClick;

        #region UI
        [SerializeField]
        private Text txtMsg;

        [SerializeField]
        private Transform trsItemRoot;

        [SerializeField]
        private Transform trsButtonRoot;

        [SerializeField]
        private Animator anim;

        /// <summary>AnimationEvent受信器</summary>
        [SerializeField]
        private Peltevex.Common.Animation.EventReceiver evtReceiver;
        #endregion

        #region Original
        /// <summary>生成</summary>
        public static ResultView Create(SCPrize prize, string group = null)
        {
            var view = Sys.UI.Manager.Create<ResultView>("Prefabs/Daily/Prize/daily_prize_dialog", null, group, null, Layer.UI, true);

            view.Setup(prize);

            return view;
        }

        public void OnBackKey()
        {
            Close();
        }

        /// <summary>Close</summary>
        public void Close()
        {
            // Only starts the exit animation; the dialog is destroyed later by the animation event
            // set up in Setup.
            anim.SetTrigger("out");
        }

        public void Enable()
        {
            BackKey.Mount(this);
        }

        public void Disable()
        {
            BackKey.Unmount(this);
        }
        #endregion

        #region Local

        /// <summary>セットアップ</summary>
        /// <param name="prize">当選したItem</param>
        private void Setup(SCPrize prize)
        {
            // Registers for the back key at once, so back closes the dialog as soon as it appears.
            Enable();

            /// 当選したアイテム
            var prize_view = Game.Prize.View.Create(prize, trsItemRoot);

            prize_view.onClick = prize_view.onLongPress = delegate (SCPrize _prize) {

                if (onClick != null) onClick(_prize);

            };

            // The event value is ignored, so any animation event from this dialog closes it.
            this.evtReceiver.onEvent = delegate (int value)
            {
                if (onClosed != null) onClosed();
                Destroy(this.gameObject);
            };

            string msg, sub, extra;
            // Only the main message is shown; the sub and extra strings are not used.
            Context.PrizeToString(prize, out msg, out sub, out extra);

            txtMsg.text = msg;

            /// 閉じるボタン
            ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue,
                TALVORA.Text.Manager.GetText("common_close"),
                delegate ()
                {
                    Close();
                }, trsButtonRoot, null, Cue.DecideNormal);

            anim.SetTrigger("entry");
        }

        private void OnDestroy()
        {
            // Unmounts on destruction so the back-key stack does not keep a destroyed dialog.
            Disable();
        }
        #endregion
    }
}
