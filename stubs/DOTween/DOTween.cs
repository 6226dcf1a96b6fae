// Stand-in for the DOTween animation package (DG.Tweening): tweens and sequences that change their values over the stand-in engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        /// <summary>
        /// Incremental plays like Restart in this stub, with each cycle starting again from the
        /// start value. DOTween instead adds each cycle's change onto the last.
        /// </summary>
        Incremental
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool nested;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        private float elapsed;
        public TweenCallback onComplete;
        public TweenCallback onStepComplete;

        protected Tween() => DOTween.Register(this);

        internal abstract void Begin();

        internal abstract void Apply(float position, float time);

        /// <summary>The whole length with its loops; infinite loops count as one for placing.</summary>
        internal float Length => duration * Math.Max(loops, 1);

        /// <summary>Shows the tween at a time from its start, looping and easing as set.</summary>
        internal void Seek(float time)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            int cycle = duration <= 0 ? 0 : (int)Math.Floor(time / duration);
            if (loops >= 0 && cycle >= Math.Max(loops, 1)) cycle = Math.Max(loops, 1) - 1;
            float local = duration <= 0 ? duration : time - cycle * duration;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(local / duration);
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) t = 1 - t;
            Apply(Evaluate(ease, t), local);
        }

        /// <summary>Moves a playing tween on by delta seconds; true once it has finished.</summary>
        internal bool Advance(float delta)
        {
            if (!active) return true;
            float before = elapsed;
            elapsed += delta;
            if (loops >= 0 && elapsed >= Length) elapsed = Length;
            Seek(elapsed);
            int crossed = duration <= 0 ? 1 : (int)Math.Floor(elapsed / duration) - (int)Math.Floor(before / duration);
            for (int i = 0; i < crossed && active; i++) onStepComplete?.Invoke();
            if (!active || loops < 0 || elapsed < Length) return !active;
            active = false;
            onComplete?.Invoke();
            return true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
                    return n * (t -= 2.625f / d) * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    /// <summary>A tween of one value from its start to an end value.</summary>
    public sealed class Tweener : Tween
    {
        private readonly Func<object> getter;
        private readonly Action<object> setter;
        private readonly Func<object, object, float, object> lerp;
        private readonly object end;
        private object start;
        private bool fromSet;

        internal Tweener(object target, Func<object> getter, Action<object> setter, object end, float duration, Func<object, object, float, object> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            if (!fromSet) start = getter();
        }

        internal override void Apply(float position, float time)
        {
            if (target is Object o && !o) return;
            setter(lerp(start, end, position));
        }

        internal void SetFrom(object value)
        {
            start = value;
            fromSet = true;
            setter(value);
        }
    }

    /// <summary>Tweens, intervals and callbacks placed on a timeline and played as one.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        private float lastAppendAt;
        private float previous = -1;

        public Sequence()
        {
            ease = Ease.Linear;
        }

        private Sequence Place(float at, Tween tween)
        {
            tween.nested = true;
            items.Add((at, tween));
            duration = Math.Max(duration, at + tween.Length);
            return this;
        }

        public Sequence Append(Tween tween)
        {
            lastAppendAt = duration;
            return Place(duration, tween);
        }

        public Sequence Join(Tween tween) => Place(lastAppendAt, tween);

        public Sequence Insert(float atPosition, Tween tween) => Place(atPosition, tween);

        public Sequence AppendInterval(float interval)
        {
            lastAppendAt = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add((duration, callback));
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float position, float time)
        {
            float now = position * duration;
            foreach (var (at, tween) in items)
            {
                if (now >= at && tween.active) tween.Seek(Math.Min(now - at, tween.Length));
            }
            foreach (var (at, callback) in callbacks)
            {
                if (at > previous && at <= now) callback();
            }
            previous = now >= duration ? -1 : now;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Runner runner;

        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in tweens.ToList())
                {
                    if (!tween.active || tween.nested) tweens.Remove(tween);
                    else if (tween.playing && tween.Advance(Time.deltaTime)) tweens.Remove(tween);
                }
            }
        }

        internal static void Register(Tween tween)
        {
            if (!runner)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<Runner>();
                Object.DontDestroyOnLoad(runner.gameObject);
            }
            tweens.Add(tween);
        }

        public static Sequence Sequence() => new Sequence();

        internal static void KillTarget(object target)
        {
            foreach (Tween tween in tweens.Where(t => t.target == target).ToList()) tween.active = false;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T tween) where T : Tween
        {
            if (tween != null) tween.playing = true;
            return tween;
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            if (tween != null) tween.playing = false;
            return tween;
        }

        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null) return;
            // Here completing only jumps to the end value and does not call onComplete. In
            // DOTween, Kill(true) completes the tween, which fires its OnComplete.
            if (complete && tween.active) tween.Seek(tween.Length);
            tween.active = false;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T OnStepComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onStepComplete = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static Tweener From(this Tweener tween, float fromValue)
        {
            tween.SetFrom(fromValue);
            return tween;
        }

        public static Tweener From(this Tweener tween, Vector3 fromValue)
        {
            tween.SetFrom(fromValue);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        private static object LerpFloat(object a, object b, float t) => Mathf.LerpUnclamped((float)a, (float)b, t);

        private static object LerpVector(object a, object b, float t) => Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);

        private static Tweener Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
            new Tweener(target, () => get().a, a => { Color c = get(); c.a = (float)a; set(c); }, endValue, duration, LerpFloat);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = (Vector3)v, endValue, duration, LerpVector);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.localPosition.x, x => target.localPosition = new Vector3((float)x, target.localPosition.y, target.localPosition.z), endValue, duration, LerpFloat);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            new Tweener(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2((float)x, target.anchoredPosition.y), endValue, duration, LerpFloat);

        /// <summary>
        /// This stub ignores the complete flag and always returns 0. DOTween completes the tweens
        /// when asked and returns how many it killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            DOTween.KillTarget(target);
            return 0;
        }
    }
}
