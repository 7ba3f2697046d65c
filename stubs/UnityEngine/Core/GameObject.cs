// Stand-in for Unity's GameObject: a named node holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transform_;
        internal bool activeSelf_ = true;
        internal int sceneHandle;          // on roots: the scene that holds it (0 = an asset, outside every scene)
        internal bool placeholder;
        internal int placeholderDepth;
        string tag_ = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Any(t => t == typeof(RectTransform));
            Engine.InitGameObject(this, rect, Engine.ActiveSceneHandle);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, int sceneHandle)
        {
            this.name = name;
            Engine.InitGameObject(this, rect, sceneHandle);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelf_ && (transform_.parent_ == null || transform_.parent_.go.activeInHierarchy); } }
        /// <summary>
        /// Any int is kept as the layer, unlike Unity, which accepts only 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag and null becomes "Untagged", unlike Unity, where a tag
        /// not defined in the project's tag list is an error.
        /// </summary>
        public string tag { get { return tag_; } set { tag_ = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return tag_ == tag; }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        Component Own(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        internal Component OwnOrPlaceholder(Type type)
        {
            var c = Own(type);
            return c ?? (placeholder ? Placeholders.Add(this, type) : null);
        }

        public T GetComponent<T>() { return (T)(object)OwnOrPlaceholder(typeof(T)); }
        public Component GetComponent(Type type) { return OwnOrPlaceholder(type); }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)Own(typeof(T)); return component != null; }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var t in transform_.Walk())
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                var c = t.go.Own(type);
                if (c != null) return c;
            }
            return placeholder ? Placeholders.Add(this, type) : null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            // Inactive objects are searched too, unlike Unity, whose GetComponentInParent without
            // includeInactive returns only components on active objects.
            for (var t = transform_; t != null; t = t.parent_)
            {
                var c = t.go.Own(type);
                if (c != null) return c;
            }
            return placeholder ? Placeholders.Add(this, type) : null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            foreach (var t in transform_.Walk())
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.components.ToArray())
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = Messages.SendToObject(this, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Engine.Find(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.WorldObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.WorldObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
    }
}
