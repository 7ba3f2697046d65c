// Stand-in for the Unity player loop: the runner that hosts and tests step, plus the object registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public static float DeltaTime = 1f / 30;
        public static string DataFolder;
        public static string Identifier = "com.example.game", Version = "1.0.0";

        internal const int DontDestroyOnLoadHandle = -1;
        internal static int ActiveSceneHandle = 1;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static event Action resetting;

        internal static string Data
        {
            get
            {
                if (string.IsNullOrEmpty(DataFolder)) DataFolder = Path.Combine(Path.GetTempPath(), "engine-data");
                Directory.CreateDirectory(DataFolder);
                return DataFolder;
            }
        }

        /// <summary>
        /// One call is one frame of fixed length DeltaTime with exactly one FixedUpdate pass,
        /// unlike Unity, where frame time is measured and FixedUpdate may run zero or several times
        /// per frame.
        /// </summary>
        public static void Step()
        {
            stepping = true;
            RunStarts();
            foreach (var b in Live()) if (b.started) Messages.Call(b, "FixedUpdate");
            foreach (var b in Live()) if (b.started) Messages.Call(b, "Update");
            FinishAnimations();
            PollOperations();
            Coroutines.Tick(false);
            foreach (var b in Live()) if (b.started) Messages.Call(b, "LateUpdate");
            // OnGUI is called once per frame here, unlike Unity, which calls it at least twice per
            // frame, for layout and repaint, and more often when there are input events.
            foreach (var b in Live()) if (b.started) Messages.Call(b, "OnGUI");
            GUI.EndPass();
            Coroutines.Tick(true);
            RunDestroys();
            Input.EndFrame();
            Time.Advance(DeltaTime);
            stepping = false;
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        // the app goes to the background (true) or comes back (false): OnApplicationFocus / OnApplicationPause
        public static void Pause(bool paused)
        {
            Messages.Broadcast("OnApplicationFocus", !paused);
            Messages.Broadcast("OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (var g in roots.ToArray()) DestroyNow(g);
            roots.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            pendingOps.Clear();
            animators.Clear();
            Coroutines.Clear();
            var r = resetting;
            if (r != null) r();
            Time.ResetClock();
            Input.Clear();
        }

        // ---- frame parts
        static IEnumerable<Behaviour> Live()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.enabled_ && b.awoken && b.go.activeInHierarchy) yield return b;
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                bool any = false;
                foreach (var b in Live())
                {
                    if (b.started) continue;
                    b.started = true;
                    any = true;
                    var r = Messages.Call(b, "Start") as System.Collections.IEnumerator;
                    if (r != null && b is MonoBehaviour) Coroutines.Start((MonoBehaviour)b, r);
                }
                if (!any) break;
            }
        }

        static readonly List<KeyValuePair<Animator, int>> animators = new List<KeyValuePair<Animator, int>>();
        static bool stepping;
        // a state entered during a frame finishes in the next one; one entered between frames, in the coming one
        internal static void AnimatorPlayed(Animator a) { animators.Add(new KeyValuePair<Animator, int>(a, stepping ? Time.frameCount : Time.frameCount - 1)); }
        /// <summary>
        /// Frame counts, not clip lengths, decide when FinishStates is called for a played
        /// animator. Unlike Unity, where a state runs for its clip's length, any animator recorded
        /// for an earlier frame gets FinishStates at this point, whatever its clip.
        /// </summary>
        static void FinishAnimations()
        {
            var due = animators.Where(p => p.Value < Time.frameCount).ToArray();
            animators.RemoveAll(p => p.Value < Time.frameCount);
            foreach (var p in due) if (!p.Key.destroyed) p.Key.FinishStates();
        }

        static void PollOperations()
        {
            foreach (var op in pendingOps.ToArray())
            {
                bool fin;
                try { fin = op.Poll(); }
                catch (Exception e) { Debug.LogException(e); fin = true; }
                if (fin) { pendingOps.Remove(op); op.Finish(); }
            }
        }
        internal static void AddOperation(AsyncOperation op) { if (!pendingOps.Contains(op)) pendingOps.Add(op); }

        static void RunDestroys()
        {
            var now = pendingDestroy.Where(p => p.Value <= Time.time + 1e-5f).ToArray();
            foreach (var p in now) pendingDestroy.Remove(p);
            foreach (var p in now) DestroyNow(p.Key);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---- objects
        internal static bool InWorld(GameObject g) { return g.transform_.root.go.sceneHandle != 0; }
        internal static bool Live(GameObject g) { return g.activeInHierarchy && InWorld(g); }

        internal static void InitGameObject(GameObject g, bool rect, int sceneHandle)
        {
            var t = rect ? new RectTransform() : new Transform();
            t.go = g;
            g.transform_ = t;
            g.components.Add(t);
            g.sceneHandle = sceneHandle;
            if (sceneHandle != 0) roots.Add(g);
        }

        internal static IEnumerable<GameObject> WorldObjects()
        {
            foreach (var r in roots.ToArray())
                if (!r.destroyed)
                    foreach (var t in r.transform_.Walk()) yield return t.go;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var g in WorldObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            var rest = string.Join("/", parts.Skip(1));
            foreach (var g in fromRoot ? roots.Where(r => !r.destroyed) : WorldObjects())
            {
                if (g.name != parts[0] || !g.activeInHierarchy) continue;
                var t = rest.Length == 0 ? g.transform_ : g.transform_.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        internal static int RootIndex(Transform t)
        {
            var h = t.go.sceneHandle;
            return roots.Where(r => r.sceneHandle == h).ToList().IndexOf(t.go);
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (g == null || g.destroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(g.transform_ is RectTransform)) ReplaceTransform(g);
                return g.transform_;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.FullName);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && !rt.IsAbstract && g.GetComponents(rt).Length == 0 && rt != type) AddComponent(g, rt);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (g.placeholder) Placeholders.Fill(c, g.placeholderDepth);
            var b = c as Behaviour;
            if (b != null)
            {
                behaviours.Add(b);
                if (Live(g)) Wake(b);
            }
            return c;
        }

        static void ReplaceTransform(GameObject g)
        {
            var old = g.transform_;
            var t = new RectTransform { go = g, parent_ = old.parent_ };
            t.localPosition_ = old.localPosition_; t.localRotation_ = old.localRotation_; t.localScale_ = old.localScale_;
            t.children.AddRange(old.children);
            foreach (var c in t.children) c.parent_ = t;
            if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = t;
            g.components[g.components.IndexOf(old)] = t;
            g.transform_ = t;
            old.destroyed = true;
        }

        // Awake (once) then OnEnable for a behaviour whose object is live
        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
            }
            if (!b.destroyed && b.enabled_ && !b.enabledCalled && Live(b.go))
            {
                b.enabledCalled = true;
                Messages.Call(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Messages.Call(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.destroyed) return;
            if (b.enabled_) { if (b.awoken && Live(b.go)) Wake(b); }
            else Sleep(b);
        }

        static void Activate(GameObject g)
        {
            foreach (var t in g.transform_.Walk())
            {
                if (!Live(t.go)) continue;
                foreach (var c in t.go.components.ToArray())
                    if (c is Behaviour && Live(t.go)) Wake((Behaviour)c);
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (var t in g.transform_.Walk())
                foreach (var c in t.go.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null) continue;
                    Sleep(b);
                    if (b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
                }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.destroyed || g.activeSelf_ == value) return;
            bool was = Live(g);
            g.activeSelf_ = value;
            bool now = Live(g);
            if (was == now) return;
            if (now) Activate(g); else Deactivate(g);
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p == t.parent_ || t.destroyed) return;
            for (var a = p; a != null; a = a.parent_) if (a == t) return;
            var g = t.go;
            bool was = Live(g);
            Vector3 pos = Vector3.zero, scale = Vector3.one; Quaternion rot = Quaternion.identity;
            if (worldPositionStays) { pos = t.position; rot = t.rotation; scale = t.lossyScale; }
            int scene = t.root.go.sceneHandle;
            Attach(t, p, scene);
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                var ps = p != null ? p.lossyScale : Vector3.one;
                t.localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
            bool now = Live(g);
            if (was != now) { if (now) Activate(g); else Deactivate(g); }
        }

        // hierarchy move without any messages
        internal static void Attach(Transform t, Transform p, int sceneIfRoot)
        {
            var g = t.go;
            if (t.parent_ != null) t.parent_.children.Remove(t);
            else roots.Remove(g);
            t.parent_ = p;
            if (p != null) { p.children.Add(t); g.sceneHandle = 0; }
            else
            {
                g.sceneHandle = sceneIfRoot;
                if (sceneIfRoot != 0) roots.Add(g);
            }
        }

        internal static void ActivateNew(GameObject g) { if (Live(g)) Activate(g); }

        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target is Component ? ((Component)target).go : null);
            if (g == null || g.destroyed) return;
            if (g.transform_.parent_ != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (g.sceneHandle == 0) return;
            g.sceneHandle = DontDestroyOnLoadHandle;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            var g = obj as GameObject;
            if (g != null) { DestroyGameObject(g); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            var c = obj as Component;
            if (c != null)
            {
                var b = c as Behaviour;
                if (b != null)
                {
                    Sleep(b);
                    if (b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
                    if (b.awoken) Messages.Call(b, "OnDestroy");
                }
                c.destroyed = true;
                if (c.go != null) c.go.components.Remove(c);
                return;
            }
            if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
            obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject g)
        {
            var all = g.transform_.Walk().ToArray();
            foreach (var t in all)
                foreach (var c in t.go.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null) continue;
                    Sleep(b);
                    if (b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
                }
            foreach (var t in all)
                foreach (var c in t.go.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b != null && b.awoken && !b.destroyed) { b.awoken = false; Messages.Call(b, "OnDestroy"); }
                }
            if (g.destroyed) return;
            if (g.transform_.parent_ != null) g.transform_.parent_.children.Remove(g.transform_);
            else roots.Remove(g);
            foreach (var t in all)
            {
                t.go.destroyed = true;
                foreach (var c in t.go.components) c.destroyed = true;
            }
        }
    }
}
