// Stand-in for Unity's JsonUtility: public and [SerializeField] fields of serializable types, to and from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || f.IsInitOnly) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!Serializer.Serializable(f.FieldType)) continue;
                    yield return f;
                }
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var m = new MemoryStream())
            {
                // Indented output here uses Utf8JsonWriter's two spaces per level, while Unity's
                // prettyPrint indents each level by four spaces.
                using (var w = new Utf8JsonWriter(m, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, obj.GetType(), 0);
                return Encoding.UTF8.GetString(m.ToArray());
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            var cb = obj as ISerializationCallbackReceiver;
            if (cb != null) cb.OnBeforeSerialize();
            w.WriteStartObject();
            if (depth < 10)
                foreach (var f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, obj == null ? null : f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", Object.Alive(v as Object) ? ((Object)v).GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive || t == typeof(decimal)) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (t.IsArray || Serializer.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et, depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, v, t, depth);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = New(type);
            using (var doc = Parse(json))
                obj = ReadObject(doc.RootElement, obj, type, 0);
            return obj;
        }

        static JsonDocument Parse(string json)
        {
            try { return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static object ReadObject(JsonElement e, object obj, Type type, int depth)
        {
            foreach (var f in Fields(type))
            {
                JsonElement v;
                object cur = f.GetValue(obj);
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out v)) f.SetValue(obj, ReadValue(v, f.FieldType, cur, depth + 1));
                else if (cur == null && depth < 10) f.SetValue(obj, Blank(f.FieldType, depth + 1));
            }
            var cb = obj as ISerializationCallbackReceiver;
            if (cb != null) cb.OnAfterDeserialize();
            return obj;
        }

        // Unity's serializer builds a class without a parameterless constructor too (no constructor runs)
        static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        // what Unity's serializer leaves in a field the JSON doesn't name: never null
        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (Serializer.IsList(t)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsAbstract) return null;
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = Activator.CreateInstance(t, true);
            if (depth < 10) foreach (var f in Fields(t)) if (f.GetValue(o) == null) f.SetValue(o, Blank(f.FieldType, depth + 1));
            return o;
        }

        static object ReadValue(JsonElement v, Type t, object cur, int depth)
        {
            try
            {
                if (typeof(Object).IsAssignableFrom(t)) return cur;
                if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
                if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
                if (t.IsEnum)
                {
                    if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
                    return Enum.ToObject(t, v.GetInt64());
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (v.ValueKind != JsonValueKind.Number) return cur ?? Activator.CreateInstance(t);
                    if (t == typeof(float)) return (float)v.GetDouble();
                    if (t == typeof(double)) return v.GetDouble();
                    if (t == typeof(decimal)) return v.GetDecimal();
                    if (t == typeof(ulong)) return v.GetUInt64();
                    if (t == typeof(char)) return (char)v.GetInt32();
                    return Convert.ChangeType(v.TryGetInt64(out var l) ? (object)l : v.GetDouble(), t, CultureInfo.InvariantCulture);
                }
                if (t.IsArray || Serializer.IsList(t))
                {
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var items = new List<object>();
                    if (v.ValueKind == JsonValueKind.Array)
                        foreach (var e in v.EnumerateArray()) items.Add(ReadValue(e, et, null, depth + 1));
                    if (t.IsArray)
                    {
                        var a = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        return a;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var i in items) list.Add(i);
                    return list;
                }
                if (v.ValueKind != JsonValueKind.Object) return cur ?? Blank(t, depth);
                var obj = cur ?? New(t);
                return ReadObject(v, obj, t, depth);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException)
            {
                return cur;
            }
        }
    }
}
