// Stand-in for Unity's Input: touch, mouse and key state that the host or a test sets before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
    }

    public class LocationService
    {
        public bool isEnabledByUser { get; set; }
        public LocationServiceStatus status { get; set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData { get; set; }
        public void Start() { status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public static class Input
    {
        static readonly List<Touch> touches_ = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get { return touches_.Count; } }
        public static Touch GetTouch(int index) { return touches_[index]; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
        public static LocationService location { get; } = new LocationService();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

        // host/tests: a key pressed for the coming frame (down in it, up in the frame after)
        public static void PressKey(KeyCode key) { keysDown.Add(key); keys.Add(key); pendingRelease.Add(key); }
        // host/tests: the touches seen from the coming frame on (none: no touch)
        public static void SetTouches(params Touch[] touches) { touches_.Clear(); if (touches != null) touches_.AddRange(touches); }
        // host/tests: a mouse button goes down or up for the coming frame
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !mouse[button]) mouseDown[button] = true;
            if (!pressed && mouse[button]) mouseUp[button] = true;
            mouse[button] = pressed;
        }
        static readonly List<KeyCode> pendingRelease = new List<KeyCode>();

        internal static void Clear()
        {
            touches_.Clear(); keys.Clear(); keysDown.Clear(); keysUp.Clear(); axes.Clear(); pendingRelease.Clear();
            for (int i = 0; i < 3; i++) mouse[i] = mouseDown[i] = mouseUp[i] = false;
        }

        // called by the engine at the end of each frame: one-frame states expire
        internal static void EndFrame()
        {
            keysUp.Clear();
            foreach (var k in keysDown) if (pendingRelease.Contains(k)) { keys.Remove(k); keysUp.Add(k); }
            pendingRelease.Clear();
            keysDown.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
        }
    }
}
