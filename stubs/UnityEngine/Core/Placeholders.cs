// Stand-in for missing engine assets: blank placeholder objects that grow the components asked of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 4;
        const int ValueTableLength = 16;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
        static readonly Type[] tooGeneral = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        // a blank GameObject standing for a missing prefab (an asset: outside every scene until instantiated)
        internal static GameObject Asset(string name)
        {
            var g = new GameObject(name, true, 0);
            g.placeholder = true;
            return g;
        }

        internal static GameObject Child(string name, GameObject host, int depth)
        {
            var g = new GameObject(name, true, 0);
            g.placeholder = true;
            g.placeholderDepth = depth;
            Engine.Attach(g.transform_, host.transform_, 0);
            return g;
        }

        internal static Type Concrete(Type t)
        {
            if (t.IsInterface || tooGeneral.Contains(t)) return null;
            if (!t.IsAbstract) return t;
            Type r;
            if (concrete.TryGetValue(t, out r)) return r;
            r = Messages.Types(t.Assembly).Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition && t.IsAssignableFrom(x))
                .OrderBy(x => x.Name.StartsWith(t.Name) ? 0 : 1).ThenBy(x => x.FullName, StringComparer.Ordinal).FirstOrDefault();
            return concrete[t] = r;
        }

        // a placeholder asked for a component it lacks adds one
        internal static Component Add(GameObject g, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return g.transform_;
            var c = Concrete(type);
            return c == null ? null : Engine.AddComponent(g, c);
        }

        // fill the empty serialized fields of a component added to a placeholder, before its Awake
        static readonly List<Type> filling = new List<Type>();

        internal static void Fill(Component c, int depth)
        {
            filling.Add(c.GetType());
            try { FillObject(c, c.go, depth); }
            finally { filling.RemoveAt(filling.Count - 1); }
        }

        static void FillObject(object target, GameObject host, int depth)
        {
            for (var t = target.GetType(); t != null && !Serializer.IsStub(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(target);
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (Object.Alive(v as Object) || depth >= MaxDepth) continue;
                        var b = Blank(ft, f.Name, host, depth + 1);
                        if (b != null) f.SetValue(target, b);
                    }
                    else if (v != null) continue;
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, BlankArray(ft.GetElementType(), f.Name, host, depth));
                    else if (Serializer.IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (!ft.IsValueType && !ft.IsAbstract && !ft.IsInterface && depth < MaxDepth && ft.IsDefined(typeof(SerializableAttribute), false)
                             && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        var n = Activator.CreateInstance(ft, true);
                        FillObject(n, host, depth + 1);
                        f.SetValue(target, n);
                    }
                }
        }

        static Object Blank(Type ft, string name, GameObject host, int depth)
        {
            if (ft == typeof(GameObject)) return Child(name, host, depth);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                var ct = typeof(Transform).IsAssignableFrom(ft) ? ft : Concrete(ft);
                if (ct == null || filling.Contains(ct)) return null;   // a cycle of field types stops here
                var g = Child(name, host, depth);
                return Engine.AddComponent(g, ct);
            }
            return New(ft, name);
        }

        // an array of parts is empty, unless its name states how many it holds ("trsButton2RootArray": 2 blank parts)
        // or it is a table or row the code indexes (values, sprites, toggles, slots, images: 16 blank entries)
        static Array BlankArray(Type et, string name, GameObject host, int depth)
        {
            var m = System.Text.RegularExpressions.Regex.Match(name, "[0-9]+(?=[^0-9]*$)");
            int n = typeof(Object).IsAssignableFrom(et) && m.Success && depth < MaxDepth ? Math.Min(int.Parse(m.Value), 8) : 0;
            if (et.IsPrimitive || et.IsEnum || et.Namespace == "UnityEngine" && et.IsValueType || et == typeof(Sprite)) n = ValueTableLength;   // a table of values (colors, sizes, sprites) indexed by the code
            if (et == typeof(UI.Toggle) && depth < MaxDepth) n = ValueTableLength;   // a row of choices the code indexes by the chosen value
            if ((typeof(Transform).IsAssignableFrom(et) || typeof(UI.Graphic).IsAssignableFrom(et)) && n == 0 && depth < MaxDepth) n = ValueTableLength;   // a row of slots or images the code fills by position
            if (!typeof(Object).IsAssignableFrom(et) && et.IsDefined(typeof(SerializableAttribute), false) && et.GetFields().Any(f => f.FieldType == typeof(UI.Toggle)) && depth < MaxDepth) n = ValueTableLength;   // entries holding a toggle: a row of tabs the code indexes by the chosen tab
            var a = Array.CreateInstance(et, n);
            for (int i = 0; i < n; i++)
            {
                if (typeof(Object).IsAssignableFrom(et) || et.IsValueType) { a.SetValue(Blank(et, name + i, host, depth + 1), i); continue; }
                var e = Activator.CreateInstance(et, true);
                FillObject(e, host, depth + 1);
                a.SetValue(e, i);
            }
            return a;
        }

        // no parameterless constructor: the shortest one that accepts blank arguments
        static Object Construct(Type t)
        {
            foreach (var c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
            {
                var args = c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                try { return (Object)c.Invoke(args); }
                catch (TargetInvocationException) { }
            }
            var o = (Object)RuntimeHelpers.GetUninitializedObject(t);
            o.NewId();
            return o;
        }

        // a blank asset (Sprite, Material, TextAsset, ScriptableObject ...) of the asked type
        internal static Object New(Type type, string name)
        {
            if (type == typeof(GameObject)) return Asset(name);
            if (typeof(Component).IsAssignableFrom(type)) return Add(Asset(name), type);
            var t = Concrete(type);
            if (t == null || !typeof(Object).IsAssignableFrom(t)) return null;
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
            else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(t, true);
            else o = Construct(t);
            o.name = name;
            return o;
        }
    }
}
