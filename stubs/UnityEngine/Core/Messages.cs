// Stand-in for Unity's script message dispatch (Awake, Update, SendMessage ...) by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // the message method of that name, looked for from the most derived class down (private ones too);
        // withArg: one parameter allowed (SendMessage, OnApplicationPause ...), else none
        internal static MethodInfo Find(Type type, string name, bool withArg = true)
        {
            var key = new KeyValuePair<Type, string>(type, withArg ? name : name + "()");
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            int max = withArg ? 1 : 0;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(Flags).Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= max)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        internal static object Call(object target, string name) { return Call(target, name, null, false); }

        internal static object Call(object target, string name, object arg, bool hasArg)
        {
            var m = Find(target.GetType(), name, hasArg);
            if (m == null) return null;
            return Invoke(m, target, arg, hasArg);
        }

        internal static object Invoke(MethodInfo m, object target, object arg, bool hasArg)
        {
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                args = new[] { hasArg || arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static bool SendToObject(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (var c in g.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var m = Find(c.GetType(), name);
                if (m == null) continue;
                any = true;
                Invoke(m, c, value, value != null);
            }
            return any;
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (!b.destroyed && b.awoken && b is MonoBehaviour && Engine.Live(b.go)) Call(b, name, arg, true);
        }

        internal static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
