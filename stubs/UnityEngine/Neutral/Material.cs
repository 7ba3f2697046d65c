// Stand-in for Unity's UnityEngine.Shader, Material and MaterialPropertyBlock: properties are stored, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly PropertyStore globals = new PropertyStore();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        Shader() : this("") { }
        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                // Any name, even one no shader has, gets a shader here, created once and then
                // reused; Unity's Shader.Find returns null for a name it cannot find.
                if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader(name);
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            name = name ?? "";
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        public static Texture GetGlobalTexture(string name) => globals.Get<Texture>(PropertyToID(name), null);
    }

    // Values stored by property id; shared by Material, MaterialPropertyBlock and the Shader globals.
    internal class PropertyStore
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        internal readonly HashSet<string> keywords = new HashSet<string>();

        internal void Set(int id, object value) { lock (values) values[id] = value; }
        internal T Get<T>(int id, T fallback)
        {
            lock (values) return values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        }
        internal void CopyFrom(PropertyStore other)
        {
            lock (values)
            {
                values.Clear();
                foreach (var kv in other.values) values[kv.Key] = kv.Value;
                keywords.Clear();
                keywords.UnionWith(other.keywords);
            }
        }
    }

    public class Material : Object
    {
        internal readonly PropertyStore store = new PropertyStore();
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        static readonly int ColorID = Shader.PropertyToID("_Color");
        static readonly int MainTexID = Shader.PropertyToID("_MainTex");

        // a blank material (placeholder for a missing asset)
        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            globalIlluminationFlags = source.globalIlluminationFlags;
            store.CopyFrom(source.store);
            foreach (var kv in source.tags) tags[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        /// <summary>
        /// Fixed at one; Unity reports the pass count of the material's shader.
        /// </summary>
        public int passCount => 1;
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        public Color color { get => GetColor(ColorID); set => SetColor(ColorID, value); }
        public Texture mainTexture { get => GetTexture(MainTexID); set => SetTexture(MainTexID, value); }

        public void EnableKeyword(string keyword) { lock (store.values) store.keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { lock (store.values) store.keywords.Remove(keyword); }

        // the stand-in shader has every property
        public bool HasProperty(string name) => true;
        public bool HasProperty(int nameID) => true;

        public void SetFloat(string name, float value) => store.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => store.Set(nameID, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => store.Get(nameID, 0f);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public void SetColor(string name, Color value) => store.Set(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => store.Set(nameID, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => store.Get(nameID, nameID == ColorID ? Color.white : default(Color));
        public void SetVector(string name, Vector4 value) => store.Set(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => store.Set(nameID, value);
        public Vector4 GetVector(string name) => store.Get(Shader.PropertyToID(name), default(Vector4));
        public void SetTexture(string name, Texture value) => store.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => store.Set(nameID, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => store.Get<Texture>(nameID, null);

        public void SetOverrideTag(string tag, string val) { tags[tag] = val; }
        public string GetTag(string tag, bool searchFallbacks) => GetTag(tag, searchFallbacks, "");
        /// <summary>
        /// Only tags set through SetOverrideTag are found, and searchFallbacks is ignored; Unity
        /// also reads the shader's own tags and, when asked, those of its fallbacks.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks, string defaultValue) => tags.TryGetValue(tag, out var v) ? v : defaultValue;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyStore store = new PropertyStore();

        public void SetFloat(int nameID, float value) => store.Set(nameID, value);
        public void SetColor(string name, Color value) => store.Set(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => store.Set(nameID, value);
        public void SetVector(int nameID, Vector4 value) => store.Set(nameID, value);
    }
}
