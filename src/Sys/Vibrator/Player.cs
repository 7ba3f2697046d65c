/*
 * Wraps the TALVORA vibrator Manager. Play converts seconds to milliseconds and a 0..1 amplitude
 * to an int from 0 to 255 before requesting a one-shot vibration.
 */
using TALVORA.Vibrator;
using UnityEngine;

namespace Peltevex.Sys.Vibrator
{
    public class Player
    {
        public const float LARGE = 1f;
        public const float MIDDLE = 0.3f;
        public const float SMALL = 0.09f;


        public static bool Enable
        {
            get
            {
                return Manager.isEnable;
            }
            set
            {
                Manager.isEnable = value;
            }
        }


        public static bool IsAvailable
        {
            get
            {
                return Manager.hasVibrationEffectApiLevel();
            }
        }


        public static void Play(float sec, float amplitude)
        {
            // MillSec変換
            int timing = (int)(sec * 1000f);

            // 時間がない場合は無限とする
            if (timing <= 0)
            {
                timing = int.MaxValue;
            }

            amplitude = Mathf.Clamp01(amplitude);
            // Truncates: MIDDLE (0.3) gives 76, SMALL (0.09) gives 22. Amplitudes below 1/255 give
            // 0 and return without vibrating.
            int volt = (int)(amplitude * 255);

            if (volt <= 0) { return; }

            Manager.createOneShot(timing, volt);
        }


        public static void Stop()
        {
            Manager.cancel();
        }
    }
} // Peltevex.Sys.Vibrator
