// Stand-in for Unity's Time: a clock advanced by Engine.Step with a fixed frame time.
namespace UnityEngine
{
    public static class Time
    {
        static float time_, unscaledTime_, realtime_;
        static int frameCount_;
        static float timeScale_ = 1f;

        public static float time { get { return time_; } }
        public static float deltaTime { get { return Engine.DeltaTime * timeScale_; } }
        public static float unscaledDeltaTime { get { return Engine.DeltaTime; } }
        /// <summary>
        /// This advances only by the simulated frame time in Advance, not with wall-clock time as
        /// in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return realtime_; } }
        public static int frameCount { get { return frameCount_; } }
        public static float timeScale { get { return timeScale_; } set { timeScale_ = value; } }
        public static float fixedTime { get { return time_; } }

        internal static void Advance(float dt)
        {
            time_ += dt * timeScale_;
            unscaledTime_ += dt;
            realtime_ += dt;
            frameCount_++;
        }

        internal static void ResetClock()
        {
            time_ = unscaledTime_ = realtime_ = 0;
            frameCount_ = 0;
            timeScale_ = 1f;
        }
    }
}
