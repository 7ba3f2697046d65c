// Stand-in for Unity's AssetBundle: there are no engine assets, a bundle hands out blank placeholders;
// a text asset asked of a bundle file is that file's own text (a text bundle is kept in its plainest form).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        string file;

        AssetBundle(string name) { this.name = name; }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle(Path.GetFileName(path)) { file = path };
        }

        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            var key = name + "|" + type.FullName;
            Object o;
            // Any name gets an asset, made on first request, while Unity returns null for a name
            // the bundle does not hold.
            if (!assets.TryGetValue(key, out o) || !Alive(o))
            {
                var asset = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
                o = type == typeof(TextAsset) && file != null ? new TextAsset(File.ReadAllBytes(file), asset)
                    : Placeholders.New(type == typeof(Object) ? typeof(GameObject) : type, asset);
                assets[key] = o;
            }
            return o;
        }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).OfType<T>().ToArray(); }
        /// <summary>
        /// Gives only assets already handed out by LoadAsset, while Unity gives every asset of that
        /// type in the bundle.
        /// </summary>
        public Object[] LoadAllAssets(Type type) { return assets.Values.Where(a => Alive(a) && type.IsInstanceOfType(a)).ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in assets.Values) if (!(a is GameObject)) DestroyImmediate(a);
            assets.Clear();
            destroyed = true;
        }
    }
}
