// Stand-in for the Unity engine: assets (Sprite, AudioClip) and where they come from. Resources.Load<T> and
// AssetBundle.LoadAsset<T> give a blank asset of the asked type; an untyped Resources.Load gives null;
// AssetBundle.LoadFromFile gives a bundle when the file exists.
using System;
using System.IO;

namespace UnityEngine
{
    // A blank placeholder of 100 x 100 pixels.
    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Rect rect => new Rect(0, 0, 100, 100);
    }

    public sealed class AudioClip : Object { }

    public static class Resources
    {
        public static Object Load(string path) => null;
        public static T Load<T>(string path) where T : Object => (T)Assets.Blank(typeof(T), path);
    }

    public sealed class AssetBundle : Object
    {
        AssetBundle() { }
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
        public T LoadAsset<T>(string name) where T : Object => (T)Assets.Blank(typeof(T), name);
    }

    internal static class Assets
    {
        static GameObject holder;

        // A blank asset of the type; a GameObject (or component) one sits under an inactive holder, as a prefab.
        internal static Object Blank(Type type, string path)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (holder == null) { holder = new GameObject("[Assets]"); holder.SetActive(false); }
                var go = new GameObject(name);
                go.transform.SetParent(holder.transform, false);
                return type == typeof(GameObject) ? go : go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type == typeof(Object) || type.IsAbstract) return null;
            var o = (Object)Serializer.New(type);
            o.name = name;
            return o;
        }
    }
}
