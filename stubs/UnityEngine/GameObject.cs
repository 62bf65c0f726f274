// Stand-in for the Unity engine: GameObject, a named node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_IsActive = true;

        /// <summary>
        /// Any string is taken as a tag here, and CompareTag just compares text; Unity throws when
        /// an undefined tag is assigned and reports an error when CompareTag is given one.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        // Every object gets a RectTransform, so that UI and world objects alike have one.
        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform, so a test such as transform is
            // RectTransform succeeds here where it fails in Unity.
            components.Add(new RectTransform { _go = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_IsActive;
        public bool activeInHierarchy => m_IsActive && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            m_IsActive = value;
            Engine.SyncTree(this);
        }
        internal void SetActiveRaw(bool value) => m_IsActive = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            if (type.IsAbstract || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component))
            {
                Debug.LogError("Cannot add component of abstract type " + type.Name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            // Unity refuses a second component of a type marked DisallowMultipleComponent; this
            // stub adds it without a check.
            var c = AddComponentRaw(type);
            Serializer.FillDefaults(c);
            if (c is MonoBehaviour mb) Engine.Sync(mb);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Serializer.New(type);
            c._go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public Component[] GetComponents(Type type) => components.FindAll(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t) list.Add(t);
            foreach (var ch in go.transform.children.ToArray()) Collect(ch.gameObject, list, includeInactive);
        }

        // Calls the named method (private ones included) on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                var m = Engine.FindMethod(mb.GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(mb.GetType(), methodName, value == null ? 1 : 0);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                Engine.Call(mb, m, ps.Length == 0 ? null : new[] { ConvertArg(value, ps[0].ParameterType) });
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static object ConvertArg(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum && value is string s) return Enum.Parse(type, s, true);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        // Finds an active object by name, or by a path "parent/child" from a root.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in Engine.objects.ToArray())
                    if (!go.destroyed && go.transform.parent is null && go.name == parts[0])
                    {
                        var t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
