// Stand-in for Unity's global render/device settings (RenderSettings, QualitySettings, LightmapSettings, LightmapData, LightProbes, Light, Graphics, SystemInfo, Handheld, Display, ScreenCapture): values are kept, the device is a plain headless machine.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Material skybox { get; set; }
        public static DefaultReflectionMode defaultReflectionMode { get; set; }
        public static Cubemap customReflection { get; set; }
    }

    public sealed class QualitySettings : Object
    {
        public static int pixelLightCount { get; set; } = 4;
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float shadowDistance { get; set; } = 150f;
        public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;

        static int level = 2;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public sealed class LightProbes : Object
    {
    }

    public sealed class LightmapSettings : Object
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
    }

    public sealed class Graphics
    {
        /// <summary>
        /// Empty here: Unity runs the buffer's recorded commands at once, while this stub leaves
        /// them recorded and draws nothing.
        /// </summary>
        public static void ExecuteCommandBuffer(CommandBuffer buffer) { }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel => "Standalone";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// A fixed 4096 MB whatever the machine has, where Unity reports the real system memory;
        /// the device name and shader level are fixed the same way.
        /// </summary>
        public static int systemMemorySize => 4096;
        public static string graphicsDeviceName => "Null Device";
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static int graphicsShaderLevel => 50;
        /// <summary>
        /// Always true, where Unity answers for the actual graphics device.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public sealed class Handheld
    {
        public static void StopActivityIndicator() { }
    }

    public sealed class Display
    {
        public static Display main { get; } = new Display();

        /// <summary>
        /// Follows the window size from Screen, where Unity gives the display's native resolution.
        /// </summary>
        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
    }

    public static class ScreenCapture
    {
        // The stand-in screen is blank: the shot is a black image of the screen size.
        public static void CaptureScreenshot(string filename)
        {
            var t = new Texture2D(Math.Max(1, Screen.width), Math.Max(1, Screen.height), TextureFormat.RGB24, false);
            t.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
            // The file is written at once, and a relative name goes under persistentDataPath;
            // Unity captures at the end of the frame and puts relative names under
            // persistentDataPath only on mobile platforms.
            string path = System.IO.Path.IsPathRooted(filename) ? filename : System.IO.Path.Combine(Application.persistentDataPath, filename);
            System.IO.File.WriteAllBytes(path, t.EncodeToPNG());
        }
    }
}
