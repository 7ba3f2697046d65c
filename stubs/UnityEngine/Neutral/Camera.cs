// Stand-in for Unity's UnityEngine.Camera: no rendering, projections done with plain math.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        readonly List<CommandBuffer> commandBuffers = new List<CommandBuffer>();
        Matrix4x4? customProjection;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float? aspect_;
        public float aspect
        {
            get { if (aspect_.HasValue) return aspect_.Value; int h = pixelHeight; return h > 0 ? (float)pixelWidth / h : 1f; }
            set { aspect_ = value; }
        }

        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get { Rect r = rect; float w = TargetWidth, h = TargetHeight; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue) return customProjection.Value;
                if (orthographic)
                {
                    float hw = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-hw, hw, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            // A matrix set here is only handed back by the getter, and the point and ray
            // conversions below still use the field of view or orthographic size; Unity projects
            // through this matrix.
            set { customProjection = value; }
        }
        public void ResetProjectionMatrix() { customProjection = null; }
        public void ResetWorldToCameraMatrix() { }

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        // camera space: x right, y up, z forward (distance in front of the camera)
        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;

        float HalfHeightAt(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            // Depth is taken as an absolute value, so a point behind the camera keeps its side of
            // the view; in Unity its x and y come out mirrored. z keeps its sign.
            float hh = orthographic ? orthographicSize : Mathf.Abs(l.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (hh == 0f) return new Vector3(0.5f, 0.5f, l.z);
            float hw = hh * aspect;
            return new Vector3(0.5f + l.x / hw * 0.5f, 0.5f + l.y / hh * 0.5f, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z), hw = hh * aspect;
            return ToWorld(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }

        /// <summary>
        /// Unity's CopyFrom also gives this camera the other camera's layer; here only these
        /// settings, the position and the rotation are copied.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            fieldOfView = other.fieldOfView; orthographic = other.orthographic; orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; cullingMask = other.cullingMask;
            depth = other.depth; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture; depthTextureMode = other.depthTextureMode; rect = other.rect;
            useOcclusionCulling = other.useOcclusionCulling; aspect_ = other.aspect_; customProjection = other.customProjection;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>
        /// The event is ignored, and the buffer is only kept in the list and never run; Unity
        /// executes it at that point of the frame.
        /// </summary>
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { commandBuffers.Add(buffer); }
        public void RemoveAllCommandBuffers() { commandBuffers.Clear(); }
    }
}
