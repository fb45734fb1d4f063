// Stand-in for DG.Tweening (DOTween): tweens and sequences that run over game time each frame.
// A tween takes its start value when it starts (after its delay), eases toward its end value,
// loops (Restart or Yoyo, -1 for ever), and calls onComplete when it ends. As in DOTween's safe mode,
// it is killed without onComplete by DOKill on its target, when its target is destroyed or its setter
// throws, and a Sequence is killed whole when it reaches a tween whose target is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, OutCubic, OutQuart, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started, killed;

        /// <summary>Sets the value for an eased progress from 0 to 1; the first call takes the start value.</summary>
        internal abstract void Apply(float eased);

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Moves to this time within one loop pass; at the end of the last loop the tween completes.</summary>
        internal void Goto(float time)
        {
            if (!started) { started = true; Start(); }
            float t = duration <= 0 ? 1 : Math.Min(1, time / duration);
            Apply(Evaluate(ease, t));
        }

        internal virtual void Start() { }

        /// <summary>Advances by dt; true once the tween has finished.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0) return false;
            if (duration <= 0) { Goto(0); return true; }
            int pass = (int)(t / duration);
            if (loops >= 0 && pass >= loops) { Goto(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : duration); return true; }
            float within = t - pass * duration;
            if (pass > 0 && loopType == LoopType.Restart) started = started && !(this is Sequence);
            Goto(loopType == LoopType.Yoyo && pass % 2 == 1 ? duration - within : within);
            return false;
        }
    }

    public sealed class Tweener<T> : Tween
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        internal Tweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
        }

        internal override void Start() => startValue = getter();
        internal override void Apply(float eased) => setter(lerp(startValue, endValue, eased));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { Add(duration, t); return this; }
        public Sequence Join(Tween t) { Add(lastStart, t); return this; }

        void Add(float at, Tween t)
        {
            DOTween.active.Remove(t);
            lastStart = at;
            items.Add((at, t));
            duration = Math.Max(duration, at + t.delay + t.duration);
        }

        internal override void Apply(float eased)
        {
            float time = eased * duration;
            foreach (var (at, t) in items)
            {
                if (t.killed || time < at + t.delay) continue;
                if (t.target is UnityEngine.Object o && o == null) { killed = true; return; }
                t.Goto(time - at - t.delay);
                t.killed = time >= at + t.delay + t.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { active.Add(t); return t; }
        internal static void Reset() => active.Clear();

        /// <summary>Runs every tween one frame; finished ones call onComplete and go.</summary>
        internal static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { Kill(t); continue; }
                bool done = false;
                try { done = t.Advance(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); Kill(t); continue; }
                if (t.killed) { Kill(t); continue; }
                if (!done) continue;
                Kill(t);
                if (t.onComplete != null)
                {
                    var callback = t.onComplete;
                    try { callback(); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        static void Kill(Tween t) { t.killed = true; active.Remove(t); }

        internal static int KillTarget(object target) =>
            active.Where(t => ReferenceEquals(t.target, target)).ToList().Count(t => { Kill(t); return true; });

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            ShortcutExtensions.Float(null, getter, setter, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    /// <summary>The DO... shortcuts on Transform, RectTransform and the coloured components.</summary>
    public static class ShortcutExtensions
    {
        internal static Tweener<float> Float(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            DOTween.Add(new Tweener<float>(target, get, set, end, duration, (a, b, e) => a + (b - a) * e));

        static Tweener<Vector3> Vector(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
            DOTween.Add(new Tweener<Vector3>(target, get, set, end, duration, Vector3.Lerp));

        static Tweener<Color> Colour(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration) =>
            DOTween.Add(new Tweener<Color>(target, get, set, end, duration, Color.Lerp));

        /// <summary>
        /// The complete argument is ignored in this stub: matching tweens are only killed, without
        /// reaching their end or calling onComplete, whereas DOTween with complete set to true
        /// completes them first. The number killed is returned, as in DOTween.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target);

        public static Tweener<Vector3> DOScale(this Transform t, Vector3 end, float duration) => Vector(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static Tweener<Vector3> DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);
        public static Tweener<float> DOScaleX(this Transform t, float end, float duration) =>
            Float(t, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), end, duration);
        public static Tweener<float> DOScaleY(this Transform t, float end, float duration) =>
            Float(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), end, duration);
        public static Tweener<Vector3> DOMove(this Transform t, Vector3 end, float duration) => Vector(t, () => t.position, v => t.position = v, end, duration);
        public static Tweener<float> DOLocalMoveY(this Transform t, float end, float duration) =>
            Float(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), end, duration);

        /// <summary>Rotates by tweening the Euler angles themselves, so FastBeyond360 can turn past a full circle.</summary>
        public static Tweener<Vector3> DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Vector(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration);
        /// <summary>
        /// The mode argument is ignored here and in DOLocalRotate above: Euler angles are lerped as
        /// a plain vector. So with Fast, a turn from 350 to 10 degrees goes 340 degrees the long
        /// way, where DOTween's Fast takes the shortest way round.
        /// </summary>
        public static Tweener<Vector3> DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration);

        /// <summary>Moves in straight segments from the current position through each waypoint, at an even speed.</summary>
        public static Tweener<float> DOPath(this Transform t, Vector3[] path, float duration)
        {
            Vector3[] points = null;
            return Float(t, () => { points = new[] { t.position }.Concat(path).ToArray(); return 0; }, v =>
            {
                float total = 0;
                for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
                float along = v * total;
                for (int i = 1; i < points.Length; i++)
                {
                    float seg = Vector3.Distance(points[i - 1], points[i]);
                    if (along <= seg || i == points.Length - 1) { t.position = Vector3.Lerp(points[i - 1], points[i], seg <= 0 ? 1 : Math.Min(1, along / seg)); return; }
                    along -= seg;
                }
            }, 1, duration);
        }

        public static Tweener<Vector3> DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            Vector(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration);
        public static Tweener<float> DOAnchorPosX(this RectTransform t, float end, float duration) =>
            Float(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end, duration);
        public static Tweener<float> DOAnchorPosY(this RectTransform t, float end, float duration) =>
            Float(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration);

        public static Tweener<Color> DOColor(this Graphic g, Color end, float duration) => Colour(g, () => g.color, c => g.color = c, end, duration);
        public static Tweener<Color> DOColor(this SpriteRenderer r, Color end, float duration) => Colour(r, () => r.color, c => r.color = c, end, duration);
    }
}
