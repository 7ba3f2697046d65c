// Stand-in for Unity's UnityEngine.Rendering enums that the game uses.
namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }

    public enum CameraEvent { BeforeForwardOpaque = 10, BeforeImageEffects = 18, AfterEverything = 20 }

    public enum BuiltinRenderTextureType { None = 0, CameraTarget = 2 }

    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3 }

    public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, Metal = 16 }

    public enum DefaultReflectionMode { Custom = 1 }

    public enum StencilOp { Replace = 2 }
}
