// Stand-in for Unity's Instantiate: deep copy of a GameObject hierarchy with its components and fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(srcGo.transform_, map, pairs);
            foreach (var p in pairs) Serializer.CopyFields(p.Key, p.Value, map, 0);
            root.name = srcGo.name + "(Clone)";

            var t = root.transform_;
            Engine.Attach(t, parent, parent == null ? Engine.ActiveSceneHandle : 0);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (worldStays && parent != null) { t.position = srcGo.transform_.position; t.rotation = srcGo.transform_.rotation; }
            Engine.ActivateNew(root);
            return map[original];
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var s = src.go;
            var g = new GameObject(s.name, src is RectTransform, 0);
            g.activeSelf_ = s.activeSelf_;
            g.layer = s.layer;
            g.tag = s.tag;
            g.hideFlags = s.hideFlags;
            g.placeholder = s.placeholder;
            g.placeholderDepth = s.placeholderDepth;
            map[s] = g;
            var t = g.transform_;
            map[src] = t;
            t.localPosition_ = src.localPosition_;
            t.localRotation_ = src.localRotation_;
            t.localScale_ = src.localScale_;
            if (src is RectTransform) ((RectTransform)t).CopyRectFrom((RectTransform)src);
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = g;
                g.components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
                var b = d as Behaviour;
                if (b != null)
                {
                    b.enabled_ = ((Behaviour)c).enabled_;
                    Engine.behaviours.Add(b);
                }
            }
            foreach (var child in src.children)
            {
                var cg = CloneTree(child, map, pairs);
                Engine.Attach(cg.transform_, t, 0);
            }
            return g;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, null, 0);
                copy.name = original.name + "(Clone)";
                Messages.Call(copy, "Awake");
                Messages.Call(copy, "OnEnable");
                return copy;
            }
            copy = original.Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
