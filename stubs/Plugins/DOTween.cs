// Stand-in for DOTween (DG.Tweening, DG.Tweening.Plugins.Core.PathCore): tweens start on
// creation, advance on UnityEngine.Frame.Tick, apply their eased value each frame and run
// onComplete at their end. Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InCubic, OutCirc }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum PathType { CatmullRom }

    public delegate void TweenCallback();

    public class DOTween
    {
        // Root tweens and sequences; a tween appended to a sequence leaves this list.
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Frame.Tick += Update;
            Frame.Resetting += () =>
            {
                foreach (var t in active) t.killed = true;
                active.Clear();
            };
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        static void Update(float dt)
        {
            // Tweens made during this update (by an onComplete) start on the next one.
            foreach (var t in active.ToArray())
            {
                if (!t.killed && !t.paused) t.Run(dt);
            }
            active.RemoveAll(t => t.killed);
        }
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal bool killed, paused, started;
        internal float elapsed;

        // Runs dt seconds; returns the time left over when it ends there, else -1 (also when it
        // stops because its target was destroyed: killed without onComplete).
        internal abstract float Run(float dt);
        internal abstract bool Targets(object target);
        internal abstract float Length();

        internal void Complete()
        {
            killed = true;
            if (onComplete == null) return;
            try { onComplete(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Killing a sequence stops the tweens in it too: only the sequence runs them.
        public void Kill() { killed = true; }
        public void Pause() { paused = true; }
        public void Play() { paused = false; }
    }

    public class Tweener : Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal Action begin;           // reads the start value when the tween starts
        internal Action<float> apply;    // sets the eased value (0 = start, 1 = end)

        internal override bool Targets(object o) { return ReferenceEquals(target, o); }
        internal override float Length() { return loops < 0 ? float.PositiveInfinity : duration * loops; }

        internal override float Run(float dt)
        {
            if (killed) return -1;
            if (target is UnityEngine.Object o && o == null) { killed = true; return -1; }
            if (!started) { started = true; begin?.Invoke(); }
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops)
            {
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
                Complete();
                return elapsed - duration * loops;
            }
            int loop = (int)(elapsed / duration);
            float p = (elapsed - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Eased(p));
            return -1;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                default: return t;
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal override bool Targets(object o) { return items.Exists(t => t.Targets(o)); }
        internal override float Length() { float sum = 0; foreach (var t in items) sum += t.Length(); return sum; }

        // Chains t after the others while the sequence has not started; once it has, t is left to
        // play on its own.
        public Sequence Append(Tween t)
        {
            if (started || killed) return this;
            DOTween.active.Remove(t);
            items.Add(t);
            return this;
        }

        // A pause of that many seconds before what is appended next.
        public Sequence AppendInterval(float interval)
        {
            return Append(new Tweener { duration = interval, apply = k => { } });
        }

        internal override float Run(float dt)
        {
            started = true;
            elapsed += dt;
            while (index < items.Count)
            {
                float left = items[index].Run(dt);
                if (left < 0)
                {
                    if (items[index].killed) Kill();
                    return -1;
                }
                dt = left;
                index++;
            }
            elapsed -= dt;
            Complete();
            return dt;
        }
    }

    // A tween's state: alive, started, its whole length and the time it has run.
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && !t.killed; }
        public static bool IsInitialized(this Tween t) { return t.started; }
        public static float Duration(this Tween t) { return t.Length(); }
        public static float Elapsed(this Tween t) { return t.elapsed; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; return t; }

        // loops -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tweener
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static T Make<T>(T t, object target, float duration, Action begin, Action<float> apply) where T : Tweener
        {
            t.target = target;
            t.duration = duration;
            t.begin = begin;
            t.apply = apply;
            return DOTween.Add(t);
        }

        static Tweener To(object target, float duration, Action begin, Action<float> apply)
        {
            return Make(new Tweener(), target, duration, begin, apply);
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

        static float Angle(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.position, k => t.position = Lerp(from, to, k));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.localPosition, k => t.localPosition = Lerp(from, to, k));
        }

        public static Tweener DOLocalMoveZ(this Transform t, float to, float duration)
        {
            float from = 0;
            return To(t, duration, () => from = t.localPosition.z, k =>
            {
                Vector3 p = t.localPosition;
                p.z = from + (to - from) * k;
                t.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.localScale, k => t.localScale = Lerp(from, to, k));
        }

        // Fast mode: each angle takes the short way round.
        public static Tweener DORotate(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = Vector3.zero, by = Vector3.zero;
            return To(t, duration, () =>
            {
                from = t.eulerAngles;
                by = new Vector3(Angle(from.x, to.x), Angle(from.y, to.y), Angle(from.z, to.z));
            }, k => t.eulerAngles = from + by * k);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = Vector3.zero, by = Vector3.zero;
            return To(t, duration, () =>
            {
                from = t.localEulerAngles;
                by = new Vector3(Angle(from.x, to.x), Angle(from.y, to.y), Angle(from.z, to.z));
            }, k => t.localEulerAngles = from + by * k);
        }

        // Turns by the amount in steps, so other rotations made meanwhile add up with it.
        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 by, float duration, RotateMode mode)
        {
            Vector3 done = Vector3.zero;
            return To(t, duration, null, k =>
            {
                Vector3 step = by * k - done;
                done = by * k;
                if (mode == RotateMode.LocalAxisAdd) t.Rotate(step);
                else t.localEulerAngles += step;
            });
        }

        // numJumps hops of jumpPower height on the way to the end position.
        public static Sequence DOJump(this Transform t, Vector3 to, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = Vector3.zero;
            var move = To(t, duration, () => from = t.position, k =>
                t.position = Lerp(from, to, k) + Vector3.up * (jumpPower * Math.Abs((float)Math.Sin(k * numJumps * Math.PI))));
            move.ease = Ease.Linear;
            return DOTween.Sequence().Append(move);
        }

        // The path runs from the current position through the given points (CatmullRom, the one
        // type called).
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType)
        {
            Path p = null;
            return Make(new Tweener(), t, duration, () =>
            {
                var points = new Vector3[path.Length + 1];
                points[0] = t.position;
                path.CopyTo(points, 1);
                p = new Path(points);
            }, k => t.position = p.Point(k));
        }

        public static Tweener DOFade(this Material m, float to, float duration)
        {
            float from = 0;
            return To(m, duration, () => from = m.color.a, k =>
            {
                Color c = m.color;
                c.a = from + (to - from) * k;
                m.color = c;
            });
        }

        public static Tweener DOFade(this Image img, float to, float duration)
        {
            float from = 0;
            return To(img, duration, () => from = img.color.a, k =>
            {
                Color c = img.color;
                c.a = from + (to - from) * k;
                img.color = c;
            });
        }

        // Kills the tweens (and sequences holding tweens) of this target, without onComplete.
        public static void DOKill(this Component target)
        {
            foreach (var t in DOTween.active)
            {
                if (t.Targets(target)) t.Kill();
            }
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly Vector3[] points;

        internal Path(Vector3[] points)
        {
            this.points = points;
        }

        // Position at k (0..1, each segment an equal share of it).
        internal Vector3 Point(float k)
        {
            int n = points.Length - 1;
            int i = Math.Min((int)(k * n), n - 1);
            float u = k * n - i;
            // Catmull-Rom through the points, the end points standing in for their missing neighbours.
            Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, n)];
            return (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (u * u)
                + (p1 * 3 - p0 - p2 * 3 + p3) * (u * u * u)) * 0.5f;
        }
    }
}
