// Stand-in for Unity's AssetBundle: there are no engine assets, a bundle hands out blank placeholders;
// a text asset asked of a bundle file is that file's own text (a text bundle is kept in its plainest form).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object[] assets = new Object[0];
        public Object asset { get { return assets.Length > 0 ? assets[0] : null; } }
        public Object[] allAssets { get { return assets; } }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        string file;

        AssetBundle(string name) { this.name = name; }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle(Path.GetFileName(path)) { file = path };
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path, crc, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return Done(LoadFromFile(path, crc, offset)); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return binary == null ? null : new AssetBundle("memory"); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Done(LoadFromMemory(binary)); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return Done(LoadFromMemory(binary, crc)); }

        static AssetBundleCreateRequest Done(AssetBundle b) { var r = new AssetBundleCreateRequest { bundle = b }; r.Finish(); return r; }
        static AssetBundleRequest Done(Object[] a) { var r = new AssetBundleRequest { assets = a }; r.Finish(); return r; }

        public string[] GetAllAssetNames() { return assets.Keys.Select(k => k.Split('|')[0]).Distinct().ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            var key = name + "|" + type.FullName;
            Object o;
            if (!assets.TryGetValue(key, out o) || !Alive(o))
            {
                var asset = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
                o = type == typeof(TextAsset) && file != null ? new TextAsset(File.ReadAllBytes(file), asset)
                    : Placeholders.New(type == typeof(Object) ? typeof(GameObject) : type, asset);
                assets[key] = o;
            }
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var o = LoadAsset(name, type); return Done(o != null ? new[] { o } : new Object[0]); }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).OfType<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type) { return assets.Values.Where(a => Alive(a) && type.IsInstanceOfType(a)).ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in assets.Values) if (!(a is GameObject)) DestroyImmediate(a);
            assets.Clear();
            destroyed = true;
        }
    }
}
