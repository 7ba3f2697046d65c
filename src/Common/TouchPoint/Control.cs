/*
 * Drives the on-screen touch marker from touch events registered with TALVORA.Touch.Manager. The
 * four handlers only record flags and the latest position. Update turns those flags into View
 * calls once per frame, in the order Entry, SetTouchPosition, Out. Start creates the View
 * singleton before registering, and OnDestroy unregisters the same method groups so the manager
 * stops calling this object. PlayClick sets the same flags without a real touch.
 */
using UnityEngine;

namespace Peltevex.Common.TouchPoint
{
    /// <summary>
    /// タッチポインタ制御
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Set by a press or by PlayClick, and cleared by Update right after View.Entry, so Entry
        /// runs once per press.
        /// </summary>
        private bool isPressStart;
        private bool isPress;
        private bool isReleased;
        private Vector2 touchPosition;
        
        #region Public Method

        /// <summary>
        /// タッチ演出再生
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void PlayClick(int x, int y)
        {
            this.touchPosition = new Vector2(x, y);
            this.isPressStart = true;
            this.isPress = true;
        }

        #endregion

        #region タッチイベント

        /// <summary>
        /// プレス開始
        /// </summary>
        /// <param name="info"></param>
        private void OnPressedDown(TALVORA.Touch.Info info)
        {
            this.isPressStart = true;
            this.isPress = true;
            this.touchPosition = info.CurrentPosition;
        }

        /// <summary>
        /// プレス解除
        /// </summary>
        /// <param name="info"></param>
        private void OnPressedUp(TALVORA.Touch.Info info)
        {
            this.isReleased = true;
            this.isPress = false;
            this.touchPosition = info.CurrentPosition;
        }

        /// <summary>
        /// スタックした状態
        /// </summary>
        /// <param name="info"></param>
        private void OnPressedStationary(TALVORA.Touch.Info info)
        {
            this.touchPosition = info.CurrentPosition;
        }

        /// <summary>
        /// プレス中
        /// </summary>
        /// <param name="info"></param>
        private void OnPressedMove(TALVORA.Touch.Info info)
        {
            this.touchPosition = info.CurrentPosition;
        }

        #endregion

        private void Start()
        {
            View.Create();

            TALVORA.Touch.Manager.RegisterStart(this.OnPressedDown);
            TALVORA.Touch.Manager.RegisterRelease(this.OnPressedUp);
            TALVORA.Touch.Manager.RegisterStationary(this.OnPressedStationary);
            TALVORA.Touch.Manager.RegisterMove(this.OnPressedMove);
        }

        private void Update()
        {
            // Fallback release for when no release event arrived: once the press has been shown
            // and no touches remain, it is treated as released. Example: after PlayClick with no
            // finger down, the first frame shows the marker at the given point and the next frame
            // hides it.
            if (!this.isPressStart && this.isPress && !this.isReleased)
            {
                if (Input.touchCount <= 0)
                {
                    this.isReleased = true;
                    this.isPress = false;
                }
            }

            // If a press and a release both land before one Update, isPressStart and isReleased
            // are both true and isPress is false. The marker is then activated and hidden again in
            // the same frame without being moved.
            if (this.isPressStart)
            {
                View.Entry();
                this.isPressStart = false;
            }

            if (this.isPress)
            {
                View.SetTouchPosition(this.touchPosition);
            }
            
            if (this.isReleased)
            {
                View.Out();
                this.isReleased = false;
            }
        }

        private void OnDestroy()
        {
            TALVORA.Touch.Manager.UnRegisterStart(this.OnPressedDown);
            TALVORA.Touch.Manager.UnRegisterRelease(this.OnPressedUp);
            TALVORA.Touch.Manager.UnRegisterStationary(this.OnPressedStationary);
            TALVORA.Touch.Manager.UnRegisterMove(this.OnPressedMove);
        }
    }
}
