/*
 * Moves an Image's colour toward a target colour over time and serves as an ITransition. _Run
 * records the start colour, the target and a per-second colour step. Update then advances a timer
 * by unscaled delta time and sets the colour to start plus step times elapsed. When the duration
 * has passed, it snaps to the target, invokes the done callbacks and restores the static fade
 * colour and time to their defaults. A value set through SetFadeColor or SetFadeTime therefore
 * lasts only until some fade finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Scene;

namespace Peltevex.Scenes.Battle
{
    /// <summary>フェードと画面ワイプ
    /// </summary>
	public class FadeWipe :  MonoBehaviour, ITransition
	{
		GameObject ITransition.gameObject { get { return gameObject; } }

        /// <summary>表示用
        /// </summary>
        [SerializeField]
        Image imgFill_;

        private static readonly Color   DefaultFadeColor = Color.white;
        private static readonly float   DefaultFadeTime = 2.0f;

        /// <summary>
        /// These are shared by every instance. Play(bool) reads them, and Update puts back the
        /// defaults whenever any instance finishes a fade.
        /// </summary>
        private static Color    fadeColor = DefaultFadeColor;
        private static float    fadeTime = DefaultFadeTime;

        private float       timer_;
        private float       fadeTime_;
        private Color       clrStart_ = Color.clear;
        private Color       clrDest_ = Color.clear;
        private Color       clrDelta_ = Color.clear;

        /// <summary>
        /// Starts true, so Update does nothing until a run begins.
        /// </summary>
        private bool        isDone_ = true;
        private bool        pause_;

        System.Action       onDone_;

        public bool IsDone
        {
            get
            {
                return isDone_;
            }
        }
        public bool IsStable
        {
            get;
            set;
        }

        public static void SetFadeColor(Color color)
        {
            fadeColor = color;
        }

        public static void SetFadeTime(float time)
        {
            fadeTime = time;
        }

        /// <summary>色を設定
        /// </summary>
        /// <param name="clr"></param>
        public void SetColor(Color clr)
        {
            imgFill_.color = clr;

            // At an alpha of 0.01 or less, the Image is disabled instead of drawing a nearly
            // invisible fill.
            if (imgFill_.color.a <= 0.01f)
            {
                imgFill_.enabled = false;
            }
            else
            {
                imgFill_.enabled = true;
            }
        }

        public void Run(Color dst, float time)
        {
            _Run(dst, time);
        }

        public Color GetColor()
        {
            return imgFill_.color;
        }

        public float GetAlpha()
        {
            return imgFill_.color.a;
        }

        public void Pause()
        {
            pause_ = true;
        }

        public void Play()
        {
            pause_ = false;
        }

        public void AddDoneEvent(System.Action callback)
        {
            onDone_ += callback;
        }

        public void RemoveDoneEvent(System.Action callback)
        {
            onDone_ -= callback;
        }

        public void RemoveAllDoneEvent()
        {
            onDone_ = null;
        }

        /// <summary>
        /// forward fades toward the static fadeColor, otherwise toward transparent clear, using the
        /// static fadeTime either way. With the defaults, Play(true) reaches white over 2 seconds.
        /// </summary>
        public void Play(bool forward)
        {
            var dst = Color.clear;
            if(forward)
            {
                dst = fadeColor;
            }

            _Run(dst, fadeTime);
        }

        private void _SetColor(Color clr)
        {
            imgFill_.color = clr;

            // Uses the same 0.01 alpha cutoff as SetColor.
            if (imgFill_.color.a <= 0.01f)
            {
                imgFill_.enabled = false;
            }
            else
            {
                imgFill_.enabled = true;
            }
        }

        private void _Run(Color dst, float time)
        {
            // Starting any run clears an earlier Pause.
            pause_ = false;
            clrDest_ = dst;
            // A zero or negative duration applies the colour at once and marks the run done. The
            // done callbacks are invoked only from Update, so they do not run here, and the static
            // defaults are not restored either.
            if(time <= 0)
            {
                _SetColor(dst);
                isDone_ = true;
            }
            else
            {
                clrStart_ = imgFill_.color;
                clrDest_ = dst;
                // This is the colour step per second: going from clear (all channels 0) to white
                // (all 1) over 2 seconds gives 0.5 per channel per second.
                clrDelta_ = (clrDest_ - clrStart_) / time;
                timer_ = 0;
                fadeTime_ = time;
                isDone_ = false;
            }
        }

        void Update()
        {
            if(isDone_){ return; }
            if(pause_){ return; }

            // Unscaled time keeps the fade moving while GameManager holds Time.timeScale at 0 for
            // a pause; only Pause() stops it.
            timer_ += Time.unscaledDeltaTime;
            // Snapping to clrDest_ on the last frame removes the overshoot or shortfall that
            // frame-sized timer steps leave.
            if (timer_ >= fadeTime_)
            {
                _SetColor(clrDest_);
                isDone_ = true;

                if(onDone_ != null)
                {
                    onDone_();
                }

                // This runs after onDone_, so a fade colour or time set inside a done callback is
                // overwritten with the default.
                fadeColor = DefaultFadeColor;
                fadeTime = DefaultFadeTime;
            }
            else
            {
                // For linear interpolation, 0.5 seconds into the 2-second clear-to-white fade
                // gives 0 + 0.5 × 0.5 = 0.25 in each channel.
                _SetColor(clrStart_ + clrDelta_ * timer_);
            }
        }
	}
}
