// Stand-in for DOTween (DG.Tweening): DOTween.To, the shortcuts the game calls, eases computed for real,
// delay, relative, start and complete callbacks, Kill. Tweens are stepped once a frame by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases exist here, while DOTween has many more; Tweener defaults to OutQuad, as
    /// DOTween does.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutCubic, OutExpo, InCirc, OutBounce }

    public class Tweener
    {
        internal object target;
        private readonly float duration;
        private readonly Func<bool, Action<float>> begin;
        private Action<float> apply;
        private float delay, elapsed;
        private Ease ease = Ease.OutQuad;
        private bool relative;
        private Action onStart, onComplete;
        internal bool killed;

        /// <summary>begin takes the start values when the tween starts (after its delay) and gives the setter of progress.</summary>
        internal Tweener(object target, float duration, Func<bool, Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetRelative() { relative = true; return this; }
        public Tweener OnStart(Action action) { onStart = action; return this; }
        public Tweener OnComplete(Action action) { onComplete = action; return this; }

        public void Kill(bool complete = false)
        {
            if (killed)
                return;
            if (complete)
                Finish();
            killed = true;
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
                return;
            if (apply == null)
            {
                apply = begin(relative);
                onStart?.Invoke();
            }
            float progress = duration <= 0 ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            apply(Evaluate(ease, progress));
            if (progress >= 1f)
                Finish();
        }

        private void Finish()
        {
            (apply ?? begin(relative))(1f);
            killed = true;
            onComplete?.Invoke();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(object target, float duration, Func<bool, Action<float>> begin)
        {
            var tween = new Tweener(target, duration, begin);
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener Float(object target, Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(target, duration, relative =>
            {
                float from = getter(), to = relative ? from + endValue : endValue;
                return p => setter(from + (to - from) * p);
            });

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Float(null, getter, setter, endValue, duration);

        /// <summary>A tween whose target is destroyed is killed, as in safe mode.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Tweener tween in tweens.ToList())
            {
                bool targetGone = tween.target is UnityEngine.Object o && o == null;
                if (!tween.killed && !targetGone)
                {
                    try
                    {
                        tween.Step(deltaTime);
                    }
                    catch (Exception e)
                    {
                        tween.killed = true;
                        Debug.LogException(e);
                    }
                }
                if (tween.killed || targetGone)
                    tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, duration, relative =>
            {
                Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
                return p => target.localRotation = Quaternion.Slerp(from, to, p);
            });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.position.y,
                y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tweener DOFade(this TextMeshProUGUI target, float endValue, float duration) =>
            DOTween.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tweener> running = DOTween.tweens.Where(t => t.target == (object)target && !t.killed).ToList();
            running.ForEach(t => t.Kill(complete));
            return running.Count;
        }
    }
}
