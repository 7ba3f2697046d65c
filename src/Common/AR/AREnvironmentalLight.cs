/*
 * Scales a light with ARCore's light estimate. The inspector intensity is kept as a baseline and,
 * on frames where the session is tracking and the estimate is valid, multiplied by the pixel
 * intensity. For example, a baseline of 1.2 and a pixel intensity of 0.5 give 0.6; otherwise the
 * light keeps its last value.
 */
using GoogleARCore;
using UnityEngine;

namespace Peltevex.Common.AR
{
    public class AREnvironmentalLight : MonoBehaviour
    {
        [SerializeField]
        Light m_light;

        float m_defaultIntensity = 1.0f;

        // Use this for initialization
        void Start()
        {
            m_defaultIntensity = m_light.intensity;
        }

        // Update is called once per frame
        void Update()
        {
            if (Session.Status == SessionStatus.Tracking)
            {
                IntensityUpdate();
            }

        }

        public void IntensityUpdate()
        {
            LightEstimate pixelLightEstimate = Frame.LightEstimate;
            if (pixelLightEstimate.State == LightEstimateState.Valid)
            {
                m_light.intensity = (pixelLightEstimate.PixelIntensity * m_defaultIntensity);
            }
        }

    }
}
