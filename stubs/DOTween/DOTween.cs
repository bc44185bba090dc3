// Stand-in for DOTween (DG.Tweening): a tween moves its value to the end value over its duration
// on the engine stand-in's frame loop. Eases are linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InOutQuad,
        InBack,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }

    public class Tween
    {
        internal Action Begin;
        internal Action<float> Apply;
        internal float Duration;
        internal float Elapsed;
        internal bool Started;
        internal bool AutoKill = true;

        public bool active { get; internal set; } = true;

        public bool IsComplete { get; internal set; }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static Tweener To(Action begin, Action<float> apply, float duration)
        {
            var tween = new Tweener { Begin = begin, Apply = apply, Duration = duration };
            _tweens.Add(tween);
            return tween;
        }

        /// <summary>Moves every running tween on by the frame's time (called by the frame loop).</summary>
        internal static void Advance(float deltaTime)
        {
            foreach (var tween in _tweens.ToList())
            {
                if (!tween.active)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                EngineLoop.Guard(() =>
                {
                    if (!tween.Started)
                    {
                        tween.Started = true;
                        tween.Begin();
                    }
                    else
                    {
                        tween.Elapsed += deltaTime;
                    }
                    var t = tween.Duration <= 0 ? 1f : Mathf.Clamp01(tween.Elapsed / tween.Duration);
                    tween.Apply(t);
                    if (t >= 1f) Finish(tween);
                });
            }
        }

        private static void Finish(Tween tween)
        {
            tween.IsComplete = true;
            _tweens.Remove(tween);
            if (tween.AutoKill) tween.active = false;
        }

        /// <summary>
        /// The complete argument is ignored, and the tweens stop where they are; in DOTween,
        /// passing true first completes every tween before killing it.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            var count = _tweens.Count;
            foreach (var tween in _tweens) tween.active = false;
            _tweens.Clear();
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.AutoKill = autoKillOnCompletion;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null) t.active = false;
        }

        /// <summary>Waits in a coroutine until the tween is complete or killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitUntil(() => !t.active || t.IsComplete);
    }

    public static class ShortcutExtensions
    {
        private static Tweener Move(Transform target, Func<Vector3, Vector3, float, Vector3> at, Vector3 end, float duration)
        {
            var from = Vector3.zero;
            return DOTween.To(() => from = target.localPosition, t =>
            {
                if (target) target.localPosition = at(from, end, t);
            }, duration);
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other shortcuts; in DOTween, true
        /// rounds every value to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Move(target, Vector3.Lerp, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Move(target, (a, b, t) => new Vector3(a.x, Mathf.Lerp(a.y, endValue, t), a.z), Vector3.zero, duration);

        /// <summary>
        /// DOTween returns a Sequence from DOLocalJump, whereas this stub returns a plain Tweener.
        /// </summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Move(target, (a, b, t) => Vector3.Lerp(a, b, t) + Vector3.up * (jumpPower * (float)Math.Sin(Math.PI * numJumps * t)), endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return DOTween.To(() => from = target.localScale, t =>
            {
                if (target) target.localScale = Vector3.Lerp(from, endValue, t);
            }, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        private static Tweener Rotate(Transform target, Quaternion end, float duration)
        {
            var from = Quaternion.identity;
            return DOTween.To(() => from = target.localRotation, t =>
            {
                if (target) target.localRotation = Quaternion.Lerp(from, end, t);
            }, duration);
        }

        /// <summary>
        /// This stub sets localRotation, the same as DOLocalRotateQuaternion; in DOTween,
        /// DORotateQuaternion tweens the world rotation.
        /// </summary>
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) => Rotate(target, endValue, duration);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) => Rotate(target, endValue, duration);

        /// <summary>
        /// The mode is ignored, and the end value becomes a quaternion, so it takes the shortest
        /// turn; in DOTween, FastBeyond360 can turn the object past 360 degrees.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, Quaternion.Euler(endValue), duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            var from = 0f;
            return DOTween.To(() => from = target.fillAmount, t =>
            {
                if (target) target.fillAmount = Mathf.Lerp(from, endValue, t);
            }, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var from = Color.white;
            return DOTween.To(() => from = target.color, t =>
            {
                if (target) target.color = Color.Lerp(from, endValue, t);
            }, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var from = Color.white;
            return DOTween.To(() => from = target.color, t =>
            {
                if (!target) return;
                var c = from;
                c.a = Mathf.Lerp(from.a, endValue, t);
                target.color = c;
            }, duration);
        }
    }
}
