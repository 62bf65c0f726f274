// Stand-in for the Unity engine's scene loading, for the host: fills a component's empty inspector fields
// of engine types with new objects, as a loaded scene would have them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SceneLoader
    {
        /// <summary>
        /// For each empty serialized field (public or [SerializeField]) of an engine type (GameObject, Transform,
        /// a built-in or UI component, Sprite, AudioClip...) makes a child object named after the field under
        /// c's transform with that component (assets get a blank one); an empty array or list gets
        /// arraySizes[field] (default 0) elements, each a child "field_i". Fields of the game's own script
        /// types are left for the host to wire.
        /// </summary>
        public static void Fill(Component c, Dictionary<string, int> arraySizes = null)
        {
            foreach (var f in Serializer.Fields(c.GetType()))
            {
                var ft = f.FieldType;
                var v = f.GetValue(c);
                if (IsEngineType(ft))
                {
                    if ((Object)v == null) f.SetValue(c, Make(c.transform, f.Name, ft));
                    continue;
                }
                var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : null;
                if (et == null || !IsEngineType(et) || (v is ICollection col && col.Count > 0)) continue;
                int n = arraySizes != null && arraySizes.TryGetValue(f.Name, out var size) ? size : 0;
                IList list = ft.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < n; i++)
                {
                    var item = Make(c.transform, f.Name + "_" + i, et);
                    if (ft.IsArray) list[i] = item; else list.Add(item);
                }
                f.SetValue(c, list);
            }
        }

        static bool IsEngineType(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract
            && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);

        static Object Make(Transform parent, string name, Type t)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
            {
                var asset = (Object)Serializer.New(t);
                asset.name = name;
                return asset;
            }
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return t == typeof(GameObject) ? go : go.AddComponent(t);
        }
    }
}
