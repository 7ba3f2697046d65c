/*
 * Applies this scene's skybox, reflection cubemap and ambient lighting to the global
 * RenderSettings once, at startup.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Peltevex.Common.Scene {
    public class SkyboxManager : MonoBehaviour {
        public enum envLight { noSource, skybox, gradient, color }
        public envLight environmentLighting;

        public Material customSkybox;
        public Cubemap customCubemap;
        public bool noSkybox = true;

        public Color ambientSkyColor = new Color(0.8f, 0.9f, 1, 1);
        public Color ambientEquatorColor = new Color(0.5f, 0.5f, 0.5f, 1);
        public Color ambientGroundColor = new Color(0.3f, 0.3f, 0.3f, 1);

		void Start()
		{
            // With noSkybox set, the skybox is cleared and customCubemap is ignored; a null
            // customSkybox leaves the current skybox in place.
            if (noSkybox) {
                RenderSettings.skybox = null;
            } else {
                if (customSkybox != null) {
                    RenderSettings.skybox = customSkybox;
                }

                if(customCubemap != null) {
                    RenderSettings.defaultReflectionMode = DefaultReflectionMode.Custom;
                    RenderSettings.customReflection = customCubemap;
                }
            }

            // noSource leaves every ambient setting untouched.
            if (environmentLighting == envLight.skybox)
            {
                RenderSettings.ambientMode = AmbientMode.Skybox;
                RenderSettings.ambientSkyColor = ambientSkyColor;
            } 
            else if(environmentLighting == envLight.gradient)
            {
                RenderSettings.ambientMode = AmbientMode.Trilight;
                RenderSettings.ambientSkyColor = ambientSkyColor;
                RenderSettings.ambientEquatorColor = ambientEquatorColor;
                RenderSettings.ambientGroundColor = ambientGroundColor;
            }
            else if(environmentLighting == envLight.color)
            {
                // Flat mode uses the sky colour as its single ambient colour, so the equator and
                // ground colours apply only in the gradient case.
                RenderSettings.ambientMode = AmbientMode.Flat;
                RenderSettings.ambientSkyColor = ambientSkyColor;
            }

        }
	}
}
