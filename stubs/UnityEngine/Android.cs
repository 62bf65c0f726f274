// Stand-in for the Android device behind Unity's Java bridge: AndroidJavaClass / AndroidJavaObject calls
// go to C# handlers that the host registers per Java class name (AndroidDevice.Register); a handler may call
// back into an AndroidJavaProxy by method name, as Java does. Permission answers from AndroidDevice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        static readonly Dictionary<string, Func<string, object[], object>> handlers = new Dictionary<string, Func<string, object[], object>>();

        /// <summary>Permissions the player has granted.</summary>
        public static HashSet<string> GrantedPermissions { get; set; } = new HashSet<string>();
        /// <summary>Permissions the player grants when asked (Permission.RequestUserPermission).</summary>
        public static HashSet<string> PlayerGrants { get; set; } = new HashSet<string>();

        /// <summary>Answers every call (method name or static field name, arguments) on that Java class.</summary>
        public static void Register(string javaClassName, Func<string, object[], object> handler)
        {
            lock (handlers) handlers[javaClassName] = handler;
        }

        internal static T Call<T>(string className, string method, object[] args)
        {
            Func<string, object[], object> h;
            lock (handlers) handlers.TryGetValue(className, out h);
            if (h == null)
            {
                Debug.LogWarning("AndroidJavaClass " + className + ": no handler for " + method);
                return default;
            }
            object v = h(method, args ?? new object[0]);
            if (v == null || v is T) return (T)v;
            return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) => AndroidDevice.Call<object>(className, methodName, args);
        public T Call<T>(string methodName, params object[] args) => AndroidDevice.Call<T>(className, methodName, args);
        public void CallStatic(string methodName, params object[] args) => AndroidDevice.Call<object>(className, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => AndroidDevice.Call<T>(className, methodName, args);
        public T GetStatic<T>(string fieldName) => AndroidDevice.Call<T>(className, fieldName, null);
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Java calling the interface: by default calls the C# method of that name and argument count.</summary>
        public virtual object Invoke(string methodName, object[] args)
        {
            args ??= new object[0];
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                    return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            Debug.LogWarning("AndroidJavaProxy " + javaInterface + ": no method " + methodName);
            return null;
        }
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
        public static bool HasUserAuthorizedPermission(string permission) => AndroidDevice.GrantedPermissions.Contains(permission);
        public static void RequestUserPermission(string permission)
        {
            if (AndroidDevice.PlayerGrants.Contains(permission)) AndroidDevice.GrantedPermissions.Add(permission);
        }
    }
}
