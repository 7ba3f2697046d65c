/*
 * Wraps a prefab button that forwards clicks to onClick and manages a notification balloon at a
 * set anchor. OpenBalloon creates at most one balloon, CloseBalloon ends it and forgets it, and
 * ToggleBalloon picks between the two. Each click starts a three-second countdown in Update, after
 * which any open balloon is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using Peltevex.Sys.UI;
using TALVORA;

namespace Peltevex.Common.UI
{
    public class ButtonSecretQuest : MonoBehaviour
    {
        public System.Action onClick;

        [SerializeField]
        private Button btn;

        [SerializeField]
        private Transform trsBalloon;

        // 吹き出し

        private Peltevex.Game.Notifications.BalloonView balloonView = null;

        /// <summary>
        /// A negative value means no countdown is running; a click sets it to CLOSE_TIME.
        /// </summary>
        private float closeTimer = -1;
        // 閉じるまでの時間です
        private const float CLOSE_TIME = 3.0f;

        public static ButtonSecretQuest Create(Transform root, string group = "")
        {
            var self = Manager.Create<ButtonSecretQuest>("Prefabs/Common/UI/button_wanted", root, group);
            self.Setup();
            return self;
        }

        public void ToggleBalloon()
        {
            if (this.balloonView == null)
            {
                OpenBalloon();
            }
            else
            {
                CloseBalloon();
            }
        }

        public void OpenBalloon()
        {
            if (this.balloonView == null)
            {
                var str = TALVORA.Text.Manager.GetText("game_secret_quest_notification");
                this.balloonView = Peltevex.Game.Notifications.BalloonView.Create(this.trsBalloon, false, str, string.Empty);
            }
        }

        public void CloseBalloon()
        {
            if(this.balloonView != null)
            {
                this.balloonView.end();
                // Clearing the reference lets the next OpenBalloon build a fresh balloon.
                this.balloonView = null;
            }
        }

        private void Setup()
        {
            this.btn.onClick.AddListener(() =>
            {
                this.closeTimer = CLOSE_TIME;
                if (this.onClick != null)
                    this.onClick();
            });
        }

        private void Update()
        {
            if(this.closeTimer >= 0)
            {
                // Unscaled time keeps the countdown running while the game's time scale is zero or
                // slowed.
                this.closeTimer -= Time.unscaledDeltaTime;
                // Once the timer drops below zero it stays idle until the next click, so the close
                // runs once per countdown.
                if(this.closeTimer < 0)
                {
                    this.CloseBalloon();
                }
            }
        }
    }
}
