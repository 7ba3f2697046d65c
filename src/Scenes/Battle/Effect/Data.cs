/*
 * A pooled effect object with an optional countdown timer. Setup records the transform the effect
 * returns to and wires the timer's expiry to Dispose. SetUse marks the effect as taken, and
 * Dispose hides it, resets the timer and re-parents it to that transform.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.Effect
{
    /// <summary>
    /// エフェクトデータ
    /// </summary>
    public class Data : MonoBehaviour
    {
        /// <summary>
        /// タイマー
        /// </summary>
        public class TimeInfo
        {
            /// <summary>
            /// 持続時間
            /// </summary>
            public float Duration { get; set; }

            /// <summary>
            /// 独自寿命
            /// </summary>
            public bool IsManual { get; set; }

            /// <summary>
            /// オン
            /// </summary>
            public bool IsOn { get; set; }

            /// <summary>
            /// True only after SetDuration; Reduce ignores the timer until then.
            /// </summary>
            public bool IsValid { get; private set; }

            /// <summary>
            /// 終わったコールバック
            /// </summary>
            public System.Action ActOver { get; set; }

            /// <summary>
            /// ActOver is not cleared here, so the expiry callback set in Setup survives reuse of
            /// the effect.
            /// </summary>
            public void Reset()
            {
                this.Duration = 0;
                this.IsManual = false;
                this.IsOn = false;
                this.IsValid = false;
            }

            /// <summary>
            /// 持続時間セット
            /// </summary>
            /// <param name="duration"></param>
            /// <param name="isManual"></param>
            public void SetDuration(float duration, bool isManual = false)
            {
                this.Duration = duration;
                this.IsManual = isManual;
                this.IsValid = true;
            }

            /// <summary>
            /// 減算
            /// </summary>
            /// <param name="t"></param>
            public void Reduce(float t)
            {
                // Only timers set with isManual count down here; others rely on something else to
                // end them.
                if (this.IsValid == false)
                {
                    return;
                }

                if (this.IsManual == false)
                {
                    return;
                }

                this.Duration -= t;

                // The callback runs on every call once Duration reaches zero or below. In this
                // class it is Dispose, whose Reset clears IsValid, so later Reduce calls return
                // early.
                if (this.Duration <= 0 && this.ActOver != null)
                {
                    this.ActOver();
                }
            }
        }

        private Transform defaultRoot_;

        TimeInfo timer_ = new TimeInfo();
        public TimeInfo Timer { get { return this.timer_; } }

        public bool IsUse { get; private set; }

        public void Setup(Transform defaultRoot)
        {
            this.defaultRoot_ = defaultRoot;

            this.timer_.ActOver = () =>
            {
                this.Dispose();
            };
        }

        public void Dispose()
        {
            // Calling this on an effect that is not in use does nothing, so a second Dispose is
            // harmless.
            if (this.IsUse == false)
            {
                return;
            }

            this.SetActive(false);
            this.timer_.Reset();
            this.IsUse = false;

            // Passing false keeps the local position, rotation and scale relative to the new
            // parent.
            this.transform.SetParent(this.defaultRoot_, false);
        }

        public void SetActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        public void SetUse()
        {
            this.IsUse = true;
        }

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
