// Stand-in for the Unity engine: the frame loop that the host drives (Unity's player loop), and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class InvokeEntry { internal MonoBehaviour owner; internal string method; internal float due, rate; }

        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool inEndOfFrame;

        /// <summary>Set by Application.Quit(); RunFor stops when it is set.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Raised once a frame after the scripts' Update and coroutines (DOTween runs on it).</summary>
        public static event Action OnFrame;
        /// <summary>Raised by Reset after every object is destroyed.</summary>
        public static event Action OnReset;

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.NextFrame((float)clock.Elapsed.TotalSeconds);
            Input.NextFrame();
            foreach (var mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.destroyed && !mb.started)
                {
                    mb.started = true;
                    if (Message(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
                }
            // No FixedUpdate is sent in this stub, although fixedDeltaTime can be set; Unity calls
            // FixedUpdate on its fixed timestep before Update.
            foreach (var mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.destroyed && mb.started) Message(mb, "Update");
            foreach (var i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate < 0) invokes.Remove(i); else i.due += Math.Max(i.rate, 0.001f);
                var m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, m, null);
            }
            RunCoroutines(false);
            foreach (var mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.destroyed && mb.started) Message(mb, "LateUpdate");
            try { OnFrame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (var d in destroyQueue.ToArray()) DestroyNow(d);
            destroyQueue.Clear();
            PlayerPrefs.Flush();
        }

        /// <summary>Runs frames for that many real seconds, about 10 ms apart, until Application.Quit.</summary>
        public static void RunFor(float seconds)
        {
            var sw = Stopwatch.StartNew();
            do
            {
                Step();
                if (QuitRequested) return;
                Thread.Sleep(10);
            } while (sw.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>Destroys every object and clears timers, coroutines and tweens; PlayerPrefs are read from the file again.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent is null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            QuitRequested = false;
            PlayerPrefs.Unload();
            OnReset?.Invoke();
        }

        // Runs Awake, OnEnable and OnDisable so that a script's state follows its object's activity.
        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed || mb._go is null) return;
            if (mb._go.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            bool active = !mb.destroyed && mb._go.activeInHierarchy;
            bool should = active && mb.enabled;
            if (should && !mb.onEnabled) { mb.onEnabled = true; Message(mb, "OnEnable"); }
            else if (!should && mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
            if (!active) StopCoroutines(c => c.owner == mb);
        }

        internal static void SyncTree(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            CollectScripts(go, list);
            foreach (var mb in list) Sync(mb);
        }

        static void CollectScripts(GameObject go, List<MonoBehaviour> list)
        {
            foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (var ch in go.transform.children) CollectScripts(ch.gameObject, list);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var list = new List<MonoBehaviour>();
                CollectScripts(go, list);
                foreach (var mb in list)
                    if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                foreach (var mb in list)
                    if (mb.awoken) Message(mb, "OnDestroy");
                go.transform.Attach(null);
                MarkDestroyed(go);
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                    if (mb.awoken) Message(mb, "OnDestroy");
                    behaviours.Remove(mb);
                    Forget(mb);
                }
                c._go?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Forget(mb);
            }
            foreach (var ch in go.transform.children) MarkDestroyed(ch.gameObject);
        }

        static void Forget(MonoBehaviour mb)
        {
            invokes.RemoveAll(i => i.owner == mb);
            StopCoroutines(c => c.owner == mb);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + time, rate = rate });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
            if (mb._go is null || !mb._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines) if (match(c)) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        // Runs the coroutine up to its next yield.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount + (y is WaitForEndOfFrame && !inEndOfFrame ? 0 : 1);
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || Time.frameCount < co.waitFrame || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.wait is WaitForSeconds && Time.time < co.waitUntil) continue;
                if (co.wait is Coroutine other && !other.done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Finds a method by name and parameter count on the type or its bases, private ones included.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, args), out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) { found = m; break; }
                return methods[(type, name, args)] = found;
            }
        }

        /// <summary>Application.Quit: every script gets OnApplicationQuit, then the frame loop ends.</summary>
        internal static void Quit()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed) Message(mb, "OnApplicationQuit");
            // Unity then destroys the scene's objects, sending them OnDisable and OnDestroy; this
            // stub only sets the flag, and the scripts stay as they are until Reset.
            QuitRequested = true;
        }

        static object Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(mb, m, null);
        }

        // Calls a script's method; an exception is logged and the frame goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }
    }

    public static class Time
    {
        static float last = -1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Any value is accepted here; Unity logs an error for a time scale outside 0 to 100.
        /// </summary>
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)Engine.clock.Elapsed.TotalSeconds;

        internal static void NextFrame(float now)
        {
            unscaledDeltaTime = last < 0 ? 0 : now - last;
            last = now;
            unscaledTime += unscaledDeltaTime;
            // The frame's real gap passes into deltaTime with no upper bound here, unlike Unity,
            // which caps deltaTime at Time.maximumDeltaTime.
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
