/*
 * A flash overlay for a UI Image. Starting in FadeIn, alpha rises by FadeSpeed each frame until it
 * passes 1, then falls until it drops below 0, and then the GameObject destroys itself. The step
 * is per frame, not per second, so the timing depends on frame rate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Peltevex.Common.AR.Capture
{
    public class CameraFlash : MonoBehaviour
    {
        enum FadeState
        {
            FadeIn,
            FadeOut,
            FadeEnd,
        }

        [SerializeField] 
        float FadeSpeed = 0.05f;

        Image image;

        /// <summary>
        /// Starts at 0 and is written into the image's colour after every step, keeping the image's
        /// own RGB.
        /// </summary>
        float alpha;

        Color color;

        FadeState fadeState;

        void Start()
        {
            image = GetComponent<Image>();
            color = image.color;
        }

        void Update()
        {
            StartFadeOut();
        }

        void StartFadeOut()
        {
            switch (fadeState)
            {
                case FadeState.FadeIn:
                    // With the default 0.05, alpha takes about 21 frames to pass 1 and about as
                    // many to drop below 0.
                    alpha += FadeSpeed;
                    if (alpha > 1.0f)
                    {
                        //フェードアウトに切り替え
                        fadeState = FadeState.FadeOut;
                    }
                    break;

                case FadeState.FadeOut:
                    alpha -= FadeSpeed;
                    if (alpha < 0.0f)
                    {
                        fadeState = FadeState.FadeEnd;
                    }
                    break;

                case FadeState.FadeEnd:
                    Destroy(this.gameObject);
                    break;

                default:throw new ArgumentOutOfRangeException();
            }

            SetAlpha();
        }

        void SetAlpha()
        {
            color.a = alpha;
            image.color = color;
        }
    }
}
