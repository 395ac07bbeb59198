// Stand-in for DOTween (DG.Tweening) and its UI module: linear tweens advanced once per StandIn frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutBack, OutSine, InQuart }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { CatmullRom }

    public abstract class Tween
    {
        internal object target;
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool killed, done, inSequence;

        internal abstract float Duration { get; }
        internal float Total { get { return loops < 0 ? float.PositiveInfinity : delay + Duration * loops; } }
        internal virtual bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        // Moves to time t since the tween began (delay included); true once finished.
        internal bool Goto(float t)
        {
            if (killed || done) return done;
            if (t < delay) return false;
            Apply(t - delay);
            if (t >= Total)
            {
                done = true;
                onComplete?.Invoke();
            }
            return done;
        }

        internal abstract void Apply(float u);
    }

    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly float duration;
        internal T start, end;
        bool started;

        internal ValueTweener(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        internal override float Duration { get { return duration; } }

        internal override void Apply(float u)
        {
            if (!started) { started = true; start = get(); } // start value taken when the tween begins
            int cycle; float p;
            if (duration <= 0) { cycle = Math.Max(loops, 1) - 1; p = 1; }
            else if (loops < 0 || u < duration * loops) { cycle = (int)(u / duration); p = (u - cycle * duration) / duration; }
            else { cycle = loops - 1; p = 1; }
            float k = loopType == LoopType.Yoyo ? (cycle % 2 == 1 ? 1 - p : p) : loopType == LoopType.Incremental ? cycle + p : p;
            set(lerp(start, end, k));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { internal float at; internal Tween tween; internal TweenCallback callback; internal bool fired; }
        readonly List<Item> items = new List<Item>();
        float duration;

        internal override float Duration { get { return duration; } }
        internal override bool TargetGone { get { return items.Exists(i => i.tween != null && i.tween.TargetGone); } }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            items.Add(new Item { at = duration, tween = t });
            duration += t.Total;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        internal override void Apply(float u)
        {
            foreach (var i in items)
            {
                if (u < i.at) break;
                if (i.tween != null) i.tween.Goto(u - i.at);
                else if (!i.fired) { i.fired = true; i.callback(); }
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static DOTween() { StandIn.OnReset += active.Clear; }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            StandIn.OnFrame -= Tick;
            StandIn.OnFrame += Tick;
            return t;
        }

        internal static int KillTarget(object target)
        {
            int n = 0;
            foreach (var t in active)
                if (!t.killed && !t.inSequence && ReferenceEquals(t.target, target)) { t.killed = true; n++; }
            return n;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in active.ToArray())
            {
                if (t.inSequence || t.killed) { active.Remove(t); continue; }
                if (t.TargetGone) { t.killed = true; active.Remove(t); continue; }
                t.elapsed += dt;
                try { if (t.Goto(t.elapsed)) active.Remove(t); }
                catch (Exception e) { StandIn.Report(e, "tween callback"); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored in this stub, so every tween moves linearly; DOTween shapes progress
        /// by the chosen ease curve, and uses OutQuad when none is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// The snapping flag is ignored in this stub, so tweened values keep their fractions; in
        /// DOTween, snapping on rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener SetOptions(this Tweener t, bool snapping) { return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && t.loops >= 0) t.Goto(t.Total);
            t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        static float F(float a, float b, float k) { return a + (b - a) * k; }
        static Vector3 V3(Vector3 a, Vector3 b, float k) { return new Vector3(F(a.x, b.x, k), F(a.y, b.y, k), F(a.z, b.z, k)); }
        static Vector2 V2(Vector2 a, Vector2 b, float k) { return new Vector2(F(a.x, b.x, k), F(a.y, b.y, k)); }
        static Color C(Color a, Color b, float k) { return new Color(F(a.r, b.r, k), F(a.g, b.g, k), F(a.b, b.b, k), F(a.a, b.a, k)); }

        static Tweener V3Tween(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d)
        {
            return DOTween.Add(new ValueTweener<Vector3>(t, get, set, end, d, V3));
        }

        static Tweener FTween(object target, Func<float> get, Action<float> set, float end, float d)
        {
            return DOTween.Add(new ValueTweener<float>(target, get, set, end, d, F));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) { return V3Tween(t, () => t.position, v => t.position = v, endValue, duration); }
        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, where true rounds the
        /// position to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return V3Tween(t, () => t.localPosition, v => t.localPosition = v, endValue, duration); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) { return FTween(t, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) { return FTween(t, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) { return FTween(t, () => t.localPosition.z, v => { var p = t.localPosition; p.z = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return V3Tween(t, () => t.localScale, v => t.localScale = v, endValue, duration); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        // Fast turns the shortest way to the end angles; FastBeyond360 turns the full difference.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> tw = null;
            tw = new ValueTweener<Vector3>(t, () =>
            {
                var s = t.localEulerAngles;
                if (mode == RotateMode.Fast)
                    tw.end = new Vector3(s.x + Shortest(endValue.x - s.x), s.y + Shortest(endValue.y - s.y), s.z + Shortest(endValue.z - s.z));
                return s;
            }, v => t.localEulerAngles = v, endValue, duration, V3);
            return DOTween.Add(tw);
        }

        static float Shortest(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

        // Straight segments through the waypoints, equal time each (no curve).
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom)
        {
            var pts = new List<Vector3>();
            return FTween(t, () => { pts.Clear(); pts.Add(t.position); pts.AddRange(path); return 0f; }, k =>
            {
                int n = pts.Count - 1;
                if (n <= 0) return;
                float s = Math.Clamp(k, 0f, 1f) * n;
                int i = Math.Min((int)s, n - 1);
                t.position = V3(pts[i], pts[i + 1], s - i);
            }, 1f, duration);
        }

        public static int DOKill(this Component target) { return DOTween.KillTarget(target); }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, C));
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, where true rounds the
        /// anchored position to whole numbers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, V2));
        }

        /// <summary>
        /// The snapping argument is ignored in this stub as well, so the y value is not rounded as
        /// it would be in DOTween.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FTween(target, () => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration);
        }
    }
}
