// Stand-in for Unity's Resources and TextAsset: text assets come from the "Resources/<path>.<ext>" manifest
// resources of the loaded assemblies; anything else is a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] bytes_;
        public TextAsset() : this("") { }
        public TextAsset(string text) { bytes_ = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { bytes_ = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = bytes_.Length >= 3 && bytes_[0] == 0xEF && bytes_[1] == 0xBB && bytes_[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(bytes_, skip, bytes_.Length - skip);
            }
        }
        public byte[] bytes { get { return bytes_; } }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object asset_;
        public Object asset { get { return asset_; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static Resources() { Engine.resetting += loaded.Clear; }

        // manifest resource name ("Resources/<path>.<ext>") → assembly
        static IEnumerable<KeyValuePair<string, Assembly>> Texts()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                string[] names;
                try { names = a.GetManifestResourceNames(); } catch { continue; }
                foreach (var n in names)
                    if (n.StartsWith("Resources/")) yield return new KeyValuePair<string, Assembly>(n, a);
            }
        }

        static string Base(string resourceName)
        {
            var p = resourceName.Substring("Resources/".Length);
            var slash = p.LastIndexOf('/');
            var dot = p.LastIndexOf('.');
            return dot > slash ? p.Substring(0, dot) : p;
        }

        static TextAsset ReadText(KeyValuePair<string, Assembly> r)
        {
            using (var s = r.Value.GetManifestResourceStream(r.Key))
            using (var m = new MemoryStream())
            {
                s.CopyTo(m);
                var b = Base(r.Key);
                return new TextAsset(m.ToArray(), b.Substring(b.LastIndexOf('/') + 1));
            }
        }

        static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            var key = path + "|" + systemTypeInstance.FullName;
            Object o;
            if (loaded.TryGetValue(key, out o) && Object.Alive(o)) return o;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var r = Texts().FirstOrDefault(x => Base(x.Key) == path);
                if (r.Key != null) o = ReadText(r);
            }
            // When no text resource matches, this stub makes a blank placeholder of the asked type
            // (a GameObject for Object), where Unity returns null.
            if (o == null)
            {
                var t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
                o = Placeholders.New(t, LastPart(path));
            }
            if (o != null) loaded[key] = o;
            return o;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once and the request is already done on return, unlike Unity,
            // where it completes over later frames.
            var r = new ResourceRequest { asset_ = Load(path, type) };
            r.Finish();
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }
        /// <summary>
        /// Does nothing here; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
