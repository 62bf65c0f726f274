// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. A destroyed object
// compares equal to null, as in Unity; Instantiate deep-copies a GameObject tree with its components and
// their serialized fields, remapping references inside the copied tree to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);

        // As in Unity, the object goes at the end of the frame.
        public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// An empty body in this stub; in Unity it keeps the object's root from being destroyed
        /// when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                // Anything that is neither a GameObject nor a component gets a shallow
                // MemberwiseClone here, so its arrays, lists and nested objects are shared with
                // the original; Unity's Instantiate gives the clone its own copies of serialized
                // data.
                var asset = (Object)original.MemberwiseClone();
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component c) { CopyFields(c, pair.Value, map, 0); Serializer.FillDefaults(pair.Value); }
            root.name = src.name + "(Clone)";
            Transform t = root.transform, st = src.transform;
            if (parent != null) t.Attach(parent);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null) { t.position = st.position; t.rotation = st.rotation; }
            Engine.SyncTree(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.SetActiveRaw(src.activeSelf);
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            for (int i = 1; i < src.components.Count; i++)
            {
                var c = src.components[i];
                map[c] = go.AddComponentRaw(c.GetType());
            }
            foreach (var child in src.transform.children)
                CopyTree(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Serializer.Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map, depth));
                    return list;
            }
            if (v.GetType().IsValueType) return v;
            if (depth > 7) return null;
            var copy = Serializer.New(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    // Which fields Unity's serializer keeps (public or [SerializeField], of a serializable type), and the
    // values it gives them when a component is made: "" for strings, empty arrays and lists, new objects
    // of [Serializable] classes.
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType))
                            list.Add(f);
                return cache[type] = list.ToArray();
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void FillDefaults(object o, int depth = 0)
        {
            foreach (var f in Fields(o.GetType()))
            {
                var ft = f.FieldType;
                var v = f.GetValue(o);
                if (v != null || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
                if (ft == typeof(string)) f.SetValue(o, "");
                else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (depth < 7) { v = New(ft); if (!(v is IList)) FillDefaults(v, depth + 1); f.SetValue(o, v); }
            }
        }
    }
}
