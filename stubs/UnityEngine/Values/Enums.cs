// Stand-in for Unity's engine enums (UnityEngine namespace) that the game uses.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each enum holds only some of Unity's members, so a value Unity names but this list leaves
    /// out has no name here; TouchPhase, for instance, lacks Stationary.
    /// </summary>
    public enum SystemLanguage { English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41 }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum KeyCode { Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50, X = 120, Z = 122 }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public enum DeviceOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public enum ScreenOrientation { Portrait = 1, AutoRotation = 5 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public enum FilterMode { Bilinear = 1 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum RenderTextureFormat { Depth = 1, ARGB4444 = 5, Default = 7, R8 = 16 }

    public enum RenderTextureReadWrite { Default = 0 }

    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    public enum ShadowResolution { Low = 0, Medium = 1, High = 2 }

    public enum BlendWeights { TwoBones = 2, FourBones = 4 }

    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    public enum FogMode { ExponentialSquared = 3 }

    public enum DepthTextureMode { Depth = 1 }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Nothing = 4 }

    public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }

    public enum FontStyle { Normal = 0 }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public enum MeshTopology { Triangles = 0 }

    public enum LightType { Point = 2 }

    public enum LightShadows { None = 0 }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4 }

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0 }

    public enum ParticleSystemShapeType { Cone = 4, Mesh = 6, SkinnedMeshRenderer = 14 }

    public enum ParticleSystemMeshShapeType { Triangle = 2 }

    public enum ParticleSystemRenderMode { Stretch = 1 }

    public enum ParticleSystemGradientMode { Color = 0 }

    public enum ParticleSystemCurveMode { Constant = 0 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
