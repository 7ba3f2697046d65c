/*
 * Tracks one pooled object's state. IsUse marks it as checked out, and a TimerInfo can count down
 * a manually driven duration and return the object when time runs out. Setup must be called once:
 * it records the parent to return to and hooks the timer's ActOver to Dispose. After that, SetUse
 * checks the object out, and Dispose deactivates it, resets the timer, clears IsUse and reparents
 * it.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.Pool
{
    public class Data : MonoBehaviour
    {
        public bool IsUse { get; private set; }
        public class TimerInfo
        {
            public float Duration { get; set; }
            public bool IsManual { get; set; }
            public bool IsOn { get; set; }
            public bool IsValid { get; private set; }
            public System.Action ActOver { get; set; }

            public void Reset()
            {
                Duration = 0.0f;
                IsManual = false;
                IsOn = false;
                IsValid = false;
            }
            public void SetDuration(float duration, bool isManual = false)
            {
                Duration = duration;
                IsManual = isManual;
                IsValid = true;
            }
            /// <summary>
            /// Counts down only for a valid, manual timer. ActOver fires on every call once
            /// Duration is at or below zero. For example, with 0.5 and two calls of Reduce(0.3),
            /// the first call leaves 0.2 and the second reaches -0.1 and fires.
            /// </summary>
            public void Reduce(float t)
            {
                if (!IsValid)
                {
                    return;
                }
                if (!IsManual)
                {
                    return;
                }
                Duration -= t;
                if (Duration <= 0.0f)
                {
                    ActOver?.Invoke();
                }
            }
        }
        public TimerInfo Timer { get { return timerInfo_; } }
        private TimerInfo timerInfo_ = new TimerInfo();

        Transform defaultRoot_;

        public void Setup(Transform defaultRoot)
        {
            defaultRoot_ = defaultRoot;
            timerInfo_.ActOver = () =>
            {
                Dispose();
            };
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void Dispose()
        {
            // An object that is not in use is left alone, so a second Dispose does nothing.
            if (!IsUse)
            {
                return;
            }

            // 終了時の共通処理
            SetActive(false);
            timerInfo_.Reset();

            IsUse = false;

            // Passing false keeps the local position, rotation and scale rather than the world
            // placement.
            transform.SetParent(defaultRoot_, false);
        }

        public void SetUse()
        {
            IsUse = true;
        }
    }
}
