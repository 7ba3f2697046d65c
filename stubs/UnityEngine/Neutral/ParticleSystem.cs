// Stand-in for Unity's UnityEngine.ParticleSystem and ParticleSystemRenderer: module settings are kept, no particle is ever simulated, a played system reports itself finished.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        // Settings behind the module views; a module copy writes through to its system, as in Unity.
        internal sealed class Data
        {
            public float duration = 5f;
            public MinMaxCurve startSize = 1f, startSizeX = 1f, startSizeY = 1f, startSizeZ = 1f, gravityModifier = 0f;
            public MinMaxGradient startColor = Color.white;
            public ParticleSystemSimulationSpace simulationSpace;
            public Transform customSimulationSpace;
            public int maxParticles = 1000;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public ParticleSystemMeshShapeType meshShapeType;
            public float radius = 1f;
            public Vector3 shapeScale = Vector3.one;
            public Mesh mesh;
            public SkinnedMeshRenderer skinnedMeshRenderer;
        }

        readonly Data data = new Data();

        /// <summary>
        /// Always false in this stub, even right after Play, unlike Unity, where a played system
        /// reports true until it has finished.
        /// </summary>
        public bool isPlaying => false;
        /// <summary>
        /// Always 0 in this stub, since nothing is simulated; Unity gives the number of live
        /// particles.
        /// </summary>
        public int particleCount => 0;
        public float time { get; set; }

        public MainModule main => new MainModule(data);
        public EmissionModule emission => new EmissionModule(data);
        public ShapeModule shape => new ShapeModule(data);

        public void Play() { time = 0f; }
        public void Stop() { time = 0f; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { time = 0f; }
        public void Simulate(float t, bool withChildren) { time = Math.Min(t, data.duration); }
        /// <summary>
        /// This stub leaves the array untouched and returns 0, unlike Unity, which fills the array
        /// with the live particles and returns their count.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;
        /// <summary>
        /// The particles passed in are ignored here; Unity replaces the system's particles with
        /// them.
        /// </summary>
        public void SetParticles(Particle[] particles, int size) { }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public Color32 startColor { get; set; }
            public Vector3 startSize3D { get; set; }
            /// <summary>
            /// Gives the start colour unchanged; Unity also applies the system's colour modules.
            /// </summary>
            public Color32 GetCurrentColor(ParticleSystem system) => startColor;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; curveMultiplier = 1f; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = color; colorMax = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly Data d;
            internal MainModule(Data d) { this.d = d; }

            public float duration { get => d.duration; set => d.duration = value; }
            // A curve in Constant mode (the only mode here) has its multiplier in its constant, as in Unity.
            public MinMaxCurve startSize { get => d.startSize; set => d.startSize = value; }
            public float startSizeMultiplier { get => d.startSize.constantMax; set { var c = d.startSize; c.constantMax = value; d.startSize = c; } }
            public MinMaxCurve startSizeX { get => d.startSizeX; set => d.startSizeX = value; }
            public float startSizeXMultiplier { get => d.startSizeX.constantMax; set { var c = d.startSizeX; c.constantMax = value; d.startSizeX = c; } }
            public MinMaxCurve startSizeY { get => d.startSizeY; set => d.startSizeY = value; }
            public float startSizeYMultiplier { get => d.startSizeY.constantMax; set { var c = d.startSizeY; c.constantMax = value; d.startSizeY = c; } }
            public MinMaxCurve startSizeZ { get => d.startSizeZ; set => d.startSizeZ = value; }
            public float startSizeZMultiplier { get => d.startSizeZ.constantMax; set { var c = d.startSizeZ; c.constantMax = value; d.startSizeZ = c; } }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
            public float gravityModifierMultiplier { get => d.gravityModifier.constantMax; set { var c = d.gravityModifier; c.constantMax = value; d.gravityModifier = c; } }
            public ParticleSystemSimulationSpace simulationSpace { get => d.simulationSpace; set => d.simulationSpace = value; }
            public Transform customSimulationSpace { get => d.customSimulationSpace; set => d.customSimulationSpace = value; }
            public int maxParticles { get => d.maxParticles; set => d.maxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly Data d;
            internal EmissionModule(Data d) { this.d = d; }

            public bool enabled { get => d.emissionEnabled; set => d.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => d.rateOverTime; set => d.rateOverTime = value; }
        }

        public struct ShapeModule
        {
            readonly Data d;
            internal ShapeModule(Data d) { this.d = d; }

            public ParticleSystemShapeType shapeType { get => d.shapeType; set => d.shapeType = value; }
            public ParticleSystemMeshShapeType meshShapeType { get => d.meshShapeType; set => d.meshShapeType = value; }
            public float radius { get => d.radius; set => d.radius = value; }
            public Vector3 scale { get => d.shapeScale; set => d.shapeScale = value; }
            public Mesh mesh { get => d.mesh; set => d.mesh = value; }
            public SkinnedMeshRenderer skinnedMeshRenderer { get => d.skinnedMeshRenderer; set => d.skinnedMeshRenderer = value; }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
