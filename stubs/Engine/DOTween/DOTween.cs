// Stand-in for DOTween (DG.Tweening): tweens that interpolate over the engine's frame clock.
// Each Engine.Updating tick advances every live tween by Time.deltaTime, sets the eased value,
// calls OnUpdate, and at the end OnComplete. A tween whose target was destroyed is dropped.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool active = true;

        // Reads the start value; DOTween does this on the tween's first update.
        internal abstract void Begin();

        internal abstract void Apply(float eased);

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object unityObject && unityObject == null; }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return TweenRunner.Add(null, duration, () => getter(), x => setter(x), endValue,
                (a, b, k) => (long)Math.Round(a + (b - a) * (double)k));
        }

        // A virtual tween: the setter gets the values from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return TweenRunner.Add(null, duration, () => startValue, x => setter(x), endValue, TweenRunner.Lerp);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () => target.localScale, x => target.localScale = x, endValue, TweenRunner.Lerp);
        }

        /// <summary>
        /// The snapping argument is ignored here and in DOLocalMoveX, DOLocalMoveY and DOMoveY,
        /// unlike DOTween, where true rounds every value set to a whole number.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, duration, () => target.localPosition, x => target.localPosition = x, endValue, TweenRunner.Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, duration, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, TweenRunner.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, duration, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, TweenRunner.Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, duration, () => target.position.y,
                y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, TweenRunner.Lerp);
        }

        // Kills the tweens started on this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete argument is ignored, so the tweens stop where they are; DOTween with
            // complete true first sends them to their end values and calls their OnComplete.
            return TweenRunner.KillTarget(target);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () => target.alpha, x => target.alpha = x, endValue, TweenRunner.Lerp);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () => target.color.a,
                a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, TweenRunner.Lerp);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () => target.color, x => target.color = x, endValue, TweenRunner.Lerp);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            // The complete argument is ignored here as well, unlike DOTween, where true jumps the
            // tween to its end and calls OnComplete before killing it.
            TweenRunner.Kill(t);
        }

        // Something a coroutine can yield to wait until the tween has run its time.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            // The wait is the time left at this call and stays fixed, so a later Kill does not end
            // it early, unlike DOTween, whose instruction waits until the tween completes or is
            // killed; for example, duration 1 and elapsed 0.25 give WaitForSeconds(0.75).
            return new WaitForSeconds(t.active ? Math.Max(0f, t.duration - t.elapsed) : 0f);
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            startValue = getter();
        }

        internal override void Apply(float eased)
        {
            setter(eased == 1f ? endValue : lerp(startValue, endValue, eased));
        }
    }

    // The list of live tweens, advanced once a frame from Engine.Updating.
    internal static class TweenRunner
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add<T>(object target, float duration, Func<T> getter, Action<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            ValueTweener<T> tween = new ValueTweener<T>(getter, setter, endValue, lerp);
            tween.target = target;
            tween.duration = duration;
            tweens.Add(tween);
            Engine.Updating -= Tick;
            Engine.Updating += Tick;
            return tween;
        }

        // Drops every tween without calling anything (for Engine.Reset).
        internal static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.active = false;
            }
            tweens.Clear();
        }

        // Stops the tween where it is (the game never kills one with complete).
        internal static void Kill(Tween tween)
        {
            tween.active = false;
            tweens.Remove(tween);
        }

        internal static int KillTarget(object target)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    Kill(tween);
                    count++;
                }
            }
            return count;
        }

        private static void Tick()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.active = false;
                    tweens.Remove(tween);
                    continue;
                }
                try
                {
                    if (!tween.started)
                    {
                        tween.started = true;
                        tween.Begin();
                    }
                    tween.elapsed = Math.Min(tween.elapsed + Time.deltaTime, tween.duration);
                    float k = tween.duration > 0f ? tween.elapsed / tween.duration : 1f;
                    tween.Apply(k >= 1f ? 1f : Evaluate(tween.ease, k));
                    if (tween.onUpdate != null)
                    {
                        tween.onUpdate();
                    }
                    if (k >= 1f)
                    {
                        Finish(tween);
                    }
                }
                catch (Exception e)
                {
                    // DOTween's safe mode logs a failing tween or callback and goes on.
                    Debug.LogError("DOTween: " + e);
                    tween.active = false;
                    tweens.Remove(tween);
                }
            }
        }

        private static void Finish(Tween tween)
        {
            tween.active = false;
            tweens.Remove(tween);
            if (tween.onComplete != null)
            {
                tween.onComplete();
            }
        }

        private static float Evaluate(Ease ease, float k)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return k;
                case Ease.InBack:
                    return k * k * ((back + 1f) * k - back);
                case Ease.OutBack:
                    k -= 1f;
                    return k * k * ((back + 1f) * k + back) + 1f;
                default:
                    return -k * (k - 2f);
            }
        }

        internal static float Lerp(float a, float b, float k)
        {
            return a + (b - a) * k;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
        }

        internal static Color Lerp(Color a, Color b, float k)
        {
            return new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));
        }
    }
}
