// Stand-in for DOTween (DG.Tweening): float tweens with delay, completion callback and kill, run
// by the stand-in's frame loop in scaled time with DOTween's default OutQuad ease.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public class Tween
    {
        internal DOGetter<float> getter;
        internal DOSetter<float> setter;
        internal float start;
        internal float end;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal bool begun;
        internal object target;
        internal TweenCallback onComplete;
        internal bool killed;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            Tweener t = new Tweener { getter = getter, setter = setter, end = endValue, duration = duration };
            tweens.Add(t);
            return t;
        }

        internal static void Reset() => tweens.Clear();

        internal static void Kill(object target) => tweens.ForEach(t => t.killed |= t.target == target);

        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || (t.target is Object o && o == null))
                {
                    tweens.Remove(t);
                    continue;
                }
                float step = dt;
                if (t.delay > 0f)
                {
                    t.delay -= dt;
                    if (t.delay > 0f)
                    {
                        continue;
                    }
                    step = -t.delay;
                }
                try
                {
                    if (!t.begun)
                    {
                        t.begun = true;
                        t.start = t.getter();
                    }
                    t.elapsed += step;
                    float p = t.duration > 0f ? Mathf.Clamp01(t.elapsed / t.duration) : 1f;
                    t.setter(Mathf.LerpUnclamped(t.start, t.end, p * (2f - p)));
                    if (p >= 1f)
                    {
                        tweens.Remove(t);
                        t.onComplete?.Invoke();
                    }
                }
                catch (System.Exception e)
                {
                    tweens.Remove(t);
                    Debug.LogWarning("DOTween safe mode caught: " + e.Message);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The complete argument is ignored, so tweens are dropped without jumping to their end
        /// value or calling onComplete, and 0 is returned where DOTween returns how many tweens
        /// were killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target);
            return 0;
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            Tweener t = DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration);
            t.target = target;
            return t;
        }
    }
}
