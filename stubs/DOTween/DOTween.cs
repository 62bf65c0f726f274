// Stand-in for DOTween (DG.Tweening): tweens move their value over their duration on the engine's frames
// (Engine.OnFrame), then set the end value and run OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only five eases, unlike DOTween, which offers many more, such as InOutQuad and
    /// the Elastic curves.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad, OutBack, OutBounce }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, active = true, unscaled;
        internal TweenCallback onComplete;
        internal Action startup;
        internal Action<float> apply;

        /// <summary>Stops the tween; with complete it first jumps to the end and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            active = false;
        }
        internal void Complete()
        {
            if (!active) return;
            if (!started) { started = true; startup?.Invoke(); }
            apply?.Invoke(1);
            active = false;
            onComplete?.Invoke();
        }

        internal void Update()
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay) return;
            if (!started) { started = true; startup?.Invoke(); }
            float p = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            if (p < 1) apply?.Invoke(Evaluate(ease, p));
            else Complete();
        }

        static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action from;
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.OnFrame += () =>
            {
                foreach (var t in tweens.ToArray())
                {
                    try { if (t.active) t.Update(); }
                    catch (Exception e) { t.active = false; Debug.LogException(e); }
                }
                tweens.RemoveAll(t => !t.active);
            };
            Engine.OnReset += () => tweens.Clear();
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        // A tween from the getter's value (read when it starts) to end.
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            bool fixedStart = false;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => { if (!fixedStart) start = get(); };
            t.apply = p => set(lerp(start, end, p));
            t.from = () => { fixedStart = true; start = end; end = get(); set(start); };
            return Add(t);
        }

        /// <summary>Kills the tweens of that target; with complete they first jump to their end.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Add(new Tweener { delay = delay, onComplete = callback, unscaled = ignoreTimeScale });
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>Swaps the ends: the target jumps to the given value and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener { t.from?.Invoke(); return t; }
    }
}
