// Stand-in for the DOTween library (DG.Tweening): the shortcuts and tween settings the game scripts use.
// Every shortcut returns a Tweener; a hidden "[DOTween]" object advances all tweens once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, OutCubic, OutQuart, InOutQuart, OutCirc, InBack, OutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// One running tween: owns the timing (delay, duration, ease, loops, update type, completion);
    /// subclasses say what value is read and written.
    /// </summary>
    public class Tweener
    {
        internal readonly UnityEngine.Object target;
        internal bool killed;
        readonly float duration;
        Ease ease = Ease.OutQuad;   // DOTween's default ease
        bool unscaled;
        float delay, waited, elapsed;
        int loops = 1, loop;
        LoopType loopType = LoopType.Restart;
        bool started;
        TweenCallback onComplete;

        internal Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTweenRunner.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>true: runs on real time (Time.unscaledDeltaTime), so it plays while timeScale is 0.</summary>
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }

        public Tweener SetDelay(float delay) { this.delay = delay; return this; }

        /// <summary>loops: number of plays, -1 = endless.</summary>
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        /// <summary>Jumps to the given value now and plays back to the current one.</summary>
        public Tweener From() { JumpFrom(); return this; }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        // What subclasses provide.
        protected virtual void Begin() { }          // read the start value
        protected virtual void Apply(float f) { }   // set the value at eased fraction f (0 = start, 1 = end)
        protected virtual void JumpFrom() { }
        protected virtual void Increment() { }      // LoopType.Incremental: shift start and end by one play

        /// <summary>Advances by the frame's time; false once the tween is over.</summary>
        internal bool Step(float scaledDt, float realDt)
        {
            if (killed) return false;
            if (target == null) { killed = true; return false; }   // target destroyed: stop silently
            float dt = unscaled ? realDt : scaledDt;
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return true;
                dt = waited - delay;
            }
            if (!started) { started = true; Begin(); }

            elapsed += dt;
            bool endless = loops < 0;
            int plays = Math.Max(loops, 1);
            if (duration > 0)
            {
                while (elapsed >= duration && (endless || loop < plays - 1))
                {
                    elapsed -= duration;
                    loop++;
                    if (loopType == LoopType.Incremental) Increment();
                }
            }
            bool done = (duration <= 0 || elapsed >= duration) && !endless && loop >= plays - 1;
            float u = done || duration <= 0 ? 1f : elapsed / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) u = 1f - u;   // odd plays run backwards
            Apply(Evaluate(ease, u));
            if (!done) return true;

            killed = true;
            onComplete?.Invoke();
            return false;
        }

        /// <summary>Ease curves; exact at 0 and 1 so a tween ends exactly on its target.</summary>
        static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float s = 1.70158f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - u * u;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.OutQuart: return 1f - u * u * u * u;
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u;
                case Ease.OutCirc: return (float)Math.Sqrt(1f - u * u);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: return 1f - u * u * ((s + 1f) * u - s);
                default: return t;
            }
        }
    }

    /// <summary>Tweens one value from its start (read when the tween starts) to an end value.</summary>
    internal class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;   // unclamped: f may leave 0..1 (Back eases, Incremental)
        T start, end;
        bool from;

        internal ValueTweener(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.get = get;
            this.set = set;
            this.end = end;
            this.lerp = lerp;
        }

        protected override void Begin() { if (!from) start = get(); }

        protected override void JumpFrom()
        {
            from = true;
            start = end;
            end = get();
            set(start);
        }

        protected override void Apply(float f) => set(f == 1f ? end : f == 0f ? start : lerp(start, end, f));

        protected override void Increment()
        {
            T oldStart = start;
            start = end;
            end = lerp(oldStart, end, 2f);
        }
    }

    /// <summary>Punch: oscillates around the start value with shrinking swings and returns to it.</summary>
    internal class PunchTweener : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 punch;
        readonly int vibrato;
        readonly float elasticity;
        Vector3 start;
        bool reversed;

        internal PunchTweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration,
            int vibrato, float elasticity) : base(target, duration)
        {
            this.get = get;
            this.set = set;
            this.punch = punch;
            this.vibrato = vibrato;
            this.elasticity = elasticity;
        }

        protected override void Begin() => start = get();

        // The punch starts and ends at rest, so From() plays the swings in reverse order.
        protected override void JumpFrom() => reversed = true;

        protected override void Apply(float f)
        {
            if (reversed) f = 1f - f;
            if (f <= 0f || f >= 1f) { set(start); return; }
            // vibrato half-swings, shrinking to nothing; swings against the punch are scaled by elasticity
            float swing = (float)Math.Sin(Math.PI * vibrato * f) * (1f - f);
            if (swing < 0f) swing *= elasticity;
            set(start + punch * swing);
        }
    }

    /// <summary>Moves from the current position through the path's points at constant speed (straight segments).</summary>
    internal class PathTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3[] path;
        Vector3[] points;
        float[] lengths;   // lengths[i]: path length from points[0] to points[i]

        internal PathTweener(Transform target, Vector3[] path, float duration) : base(target, duration)
        {
            transform = target;
            this.path = (Vector3[])path.Clone();
        }

        protected override void Begin()
        {
            points = new Vector3[path.Length + 1];
            points[0] = transform.position;
            path.CopyTo(points, 1);
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
                lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
        }

        protected override void Apply(float f)
        {
            if (f >= 1f) { transform.position = points[points.Length - 1]; return; }
            float distance = f * lengths[lengths.Length - 1];
            int i = 1;
            while (i < points.Length - 1 && lengths[i] < distance) i++;
            float segment = lengths[i] - lengths[i - 1];
            float k = segment > 0f ? (distance - lengths[i - 1]) / segment : 1f;
            transform.position = points[i - 1] + (points[i] - points[i - 1]) * k;
        }
    }

    /// <summary>Adds a move to the position over time, on top of whatever else moves it (several can stack).</summary>
    internal class BlendableMoveTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3 by;
        float applied;   // fraction of `by` added so far

        internal BlendableMoveTweener(Transform target, Vector3 by, float duration) : base(target, duration)
        {
            transform = target;
            this.by = by;
        }

        protected override void Apply(float f)
        {
            transform.position = transform.position + by * (f - applied);
            applied = f;
        }
    }

    /// <summary>The hidden object whose Update advances every tween.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner instance;
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int count = 0;
            foreach (var tween in tweens)
                if (!tween.killed && ReferenceEquals(tween.target, target)) { tween.killed = true; count++; }
            return count;
        }

        void Update()
        {
            // A copy: OnComplete callbacks start and kill tweens while we go.
            foreach (var tween in tweens.ToArray())
                if (!tween.Step(Time.deltaTime, Time.unscaledDeltaTime)) tweens.Remove(tween);
        }
    }

    /// <summary>The DO... shortcuts.</summary>
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) => a + (b - a) * f;
        static float Lerp(float a, float b, float f) => a + (b - a) * f;

        static Color Lerp(Color a, Color b, float f) =>
            new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));

        // Rotations take the shortest way round on each axis (DOTween's default RotateMode.Fast).
        static Vector3 LerpAngles(Vector3 a, Vector3 b, float f) =>
            new Vector3(a.x + Turn(a.x, b.x) * f, a.y + Turn(a.y, b.y) * f, a.z + Turn(a.z, b.z) * f);

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        static Tweener Vector(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            new ValueTweener<Vector3>(t, get, set, end, duration, Lerp);

        static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) =>
            new ValueTweener<float>(target, get, set, end, duration, Lerp);

        static Tweener Colour(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            new ValueTweener<Color>(target, get, set, end, duration, Lerp);

        // ---- Transform ----
        // `snapping` (rounding to whole numbers) is not supported: callers pass false or nothing.

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v,
                endValue, duration, LerpAngles);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                endValue, duration, LerpAngles);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f) =>
            new PunchTweener(target, () => target.localScale, v => target.localScale = v, punch, duration,
                vibrato, elasticity);

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f) =>
            new PunchTweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration,
                vibrato, elasticity);

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration) =>
            new PathTweener(target, path, duration);

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration,
            bool snapping = false) =>
            new BlendableMoveTweener(target, byValue, duration);

        /// <summary>Stops the target's tweens where they are (no OnComplete); returns how many.</summary>
        public static int DOKill(this Transform target) => DOTweenRunner.Kill(target);

        // ---- Colours ----

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            Colour(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Text target, Color endValue, float duration) =>
            Colour(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            Colour(target, () => target.color, c => target.color = c, endValue, duration);

        /// <summary>Tweens only the alpha.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
    }
}
