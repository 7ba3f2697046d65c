// Stand-in for Unity's serializer rules: which fields are serialized, and deep copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(object), typeof(ValueType) };

        internal static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // fields copied by Instantiate / written by JsonUtility: the serialized fields of the game's types,
        // and every field (but events and [NonSerialized]) of the engine stand-ins' own types
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] r;
            if (cache.TryGetValue(type, out r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || f.IsInitOnly && !IsStub(t)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsStub(t)) { list.Add(f); continue; }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Nested lists and lists of arrays pass here, while Unity does not serialize such
            // nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct passes here; Unity serializes a custom struct only when it is marked
            // [Serializable].
            if (t.IsValueType) return true;
            if (t.IsInterface || t.IsAbstract) return false;
            // Dictionary and HashSet types carry SerializableAttribute, so they pass here, while
            // Unity does not serialize them.
            return t.IsDefined(typeof(SerializableAttribute), false) || IsStub(t);
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { Object m; return map != null && map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate) return null;
            if (depth > 8) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                var et = t.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et)) return Array.CreateInstance(et, 0);
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) return n;
                foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            var dict = v as IDictionary;
            if (dict != null && t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[e.Key] = CopyValue(e.Value, map, depth + 1);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>))
                return Activator.CreateInstance(t, v);
            if ((IsStub(t) || t.IsDefined(typeof(SerializableAttribute), false)) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
