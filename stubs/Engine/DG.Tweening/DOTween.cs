// Stand-in for DOTween (DG.Tweening plug-in): tweens advanced by the host's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InQuint }
    /// <summary>
    /// LoopType has no Incremental here, unlike DOTween, which has it.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    public enum AxisConstraint { None = 0, Y = 4 }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public static class DOTween
    {
        static readonly List<Tween> all = new List<Tween>();
        static DOTween() { Host.AddTicker(Update); Host.AddResetter(all.Clear); }

        internal static T Add<T>(T t) where T : Tween { all.Add(t); return t; }
        internal static void Remove(Tween t) => all.Remove(t);
        internal static int Kill(object target)
        {
            var killed = all.FindAll(t => t.active && t.target == target);
            killed.ForEach(t => t.active = false);
            return killed.Count;
        }

        static void Update(float dt)
        {
            foreach (var t in all.ToArray())
            {
                if (!t.active) continue;
                try { t.Tick(dt); }
                catch (Exception e) { t.active = false; Debug.LogWarning("DOTween: a tween was killed after an error: " + e); }
            }
            all.RemoveAll(t => !t.active);
        }

        public static Sequence Sequence() => Add(new DG.Tweening.Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make<float>(null, () => getter(), x => setter(x), (a, p) => a + (endValue - a) * p, duration);

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, Func<T, float, T> at, float duration)
        {
            T from = default;
            return Add(new Tweener { target = target, duration = duration, start = () => from = get(), apply = p => set(at(from, p)) });
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, pos;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;
        internal bool active = true, playing = true, started;

        internal abstract void Startup();
        internal abstract void Set(float p);
        internal float Duration => delay + (loops < 0 ? 1 : loops) * duration;

        internal void Tick(float dt)
        {
            if (!playing) return;
            pos += dt;
            if (pos >= delay) Goto(pos - delay);
        }

        internal void Goto(float t)
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            if (!started) { started = true; Startup(); }
            int n = loops < 1 ? 1 : loops;
            bool end = duration <= 0 || loops >= 0 && t >= n * duration;
            int loop = end ? n - 1 : (int)(t / duration);
            float p = end ? duration : t - loop * duration;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) p = duration - p;
            Set(p);
            onUpdate?.Invoke();
            if (end) { active = false; onComplete?.Invoke(); }
        }

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InQuint: return t * t * t * t * t;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action start;
        internal Action<float> apply;
        internal override void Startup() => start();
        internal override void Set(float p) => apply(duration > 0 ? Eval(ease, p / duration) : 1);
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> items = new List<Item>();

        internal Sequence() { ease = Ease.Linear; }
        internal override void Startup() { }

        internal override void Set(float p)
        {
            foreach (var it in items)
            {
                // Each item runs only once, since done is never reset, so a looping Sequence plays
                // its callbacks and nested tweens on the first loop only, whereas DOTween replays
                // them on every loop.
                if (it.done || p < it.at) continue;
                if (it.callback != null) { it.done = true; it.callback(); continue; }
                float t = p - it.at - it.tween.delay;
                if (t < 0) continue;
                it.tween.Goto(t);
                it.done = !it.tween.active;
            }
        }

        internal void Put(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null) { DOTween.Remove(tween); if (tween.loops < 0) tween.loops = 1; }
            items.Insert(items.FindLastIndex(x => x.at <= at) + 1, new Item { at = at, tween = tween, callback = callback });
            duration = Math.Max(duration, at + (tween?.Duration ?? 0));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { s.Put(s.duration, t, null); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Put(atPosition, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static void PlayForward(this Tween t) => t.playing = true;
    }
}
