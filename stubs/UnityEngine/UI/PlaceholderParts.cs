// Stand-in helper for Unity's prefab wiring: a UI component on a blank placeholder object (a missing prefab) gets blank parts where its prefab would have wired some.
namespace UnityEngine.UI
{
    internal static class PlaceholderParts
    {
        // The field's value, or on a placeholder object a new blank child holding a T.
        internal static T Part<T>(Component owner, ref T field, string name) where T : Component
        {
            if (field != null) return field;
            var g = owner.gameObject;
            if (g == null || !g.placeholder) return field;
            var child = Placeholders.Child(name, g, g.placeholderDepth + 1);
            field = (T)child.AddComponent(typeof(T));
            return field;
        }
    }
}
