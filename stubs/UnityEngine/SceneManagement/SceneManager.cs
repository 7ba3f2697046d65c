// Stand-in for Unity's UnityEngine.SceneManagement: no scene files exist, a load makes an empty scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle_;
        internal Scene(int handle) { handle_ = handle; }
        internal SceneManager.Data data { get { return SceneManager.Get(handle_); } }

        public string name { get { var d = data; return d != null ? d.name : null; } }
        public bool isLoaded { get { var d = data; return d != null && d.loaded; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle_;
            return Engine.roots.Where(g => !g.destroyed && g.sceneHandle == h).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public override int GetHashCode() { return handle_; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).handle_ == handle_; }
    }

    public static class SceneManager
    {
        internal class Data { public int handle, buildIndex; public string name; public bool loaded; }

        static readonly List<Data> scenes = new List<Data>();
        static readonly Data dontDestroy = new Data { handle = Engine.DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        static int nextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Engine.resetting += Clear;
            Clear();
        }

        static void Clear()
        {
            scenes.Clear();
            nextHandle = 1;
            scenes.Add(new Data { handle = nextHandle++, name = "Main", buildIndex = 0, loaded = true });
            Engine.ActiveSceneHandle = scenes[0].handle;
        }

        internal static Data Get(int handle)
        {
            if (handle == Engine.DontDestroyOnLoadHandle) return dontDestroy;
            return scenes.FirstOrDefault(s => s.handle == handle);
        }

        public static int sceneCount { get { return scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneHandle); }
        public static Scene GetSceneAt(int index) { return new Scene(scenes[index].handle); }
        public static Scene GetSceneByName(string name) { var d = scenes.FirstOrDefault(s => s.name == name); return new Scene(d != null ? d.handle : 0); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.AddOperation(new LoadOperation(sceneName, -1, mode)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { var op = new LoadOperation(sceneName, -1, mode); Engine.AddOperation(op); return op; }

        static void Unload(Data d)
        {
            foreach (var g in Engine.roots.Where(r => r.sceneHandle == d.handle).ToArray()) Object.DestroyImmediate(g);
            scenes.Remove(d);
            d.loaded = false;
            if (Engine.ActiveSceneHandle == d.handle && scenes.Count > 0) Engine.ActiveSceneHandle = scenes[0].handle;
        }

        class LoadOperation : AsyncOperation
        {
            readonly string name;
            readonly int index;
            readonly LoadSceneMode mode;
            internal LoadOperation(string name, int index, LoadSceneMode mode) { this.name = name; this.index = index; this.mode = mode; progress_ = 0.9f; }

            internal override bool Poll()
            {
                if (!allowSceneActivation) return false;
                if (mode == LoadSceneMode.Single)
                    foreach (var d in scenes.ToArray()) Unload(d);
                // Any name loads, as an empty scene with build index 0 unless an index is given,
                // where Unity reports an error for a scene missing from the build settings.
                var nd = new Data { handle = nextHandle++, name = name ?? ("Scene" + index), buildIndex = index >= 0 ? index : 0, loaded = true };
                scenes.Add(nd);
                var scene = new Scene(nd.handle);
                if (mode == LoadSceneMode.Single) Engine.ActiveSceneHandle = nd.handle;
                var l = sceneLoaded;
                if (l != null) l(scene, mode);
                return true;
            }
        }
    }
}
