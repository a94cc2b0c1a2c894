// Stands in for DOTween's shortcut and settings extensions (DG.Tweening): ShortcutExtensions on
// Transform and Component, ShortcutExtensions46 on uGUI Text and Image, TweenSettingsExtensions.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => Move(target, endValue, duration, () => target.position, v => target.position = v);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Move(target, endValue, duration, () => target.localPosition, v => target.localPosition = v);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Move(target, endValue, duration, () => target.localScale, v => target.localScale = v);

        /// <summary>Turns to the given local Euler angles. Fast: the short way round on each axis;
        /// FastBeyond360: through the whole difference; LocalAxisAdd: adds the angles about the
        /// object's own axes, keeping its current turn.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Make(target, duration, () =>
            {
                if (mode == RotateMode.LocalAxisAdd)
                {
                    Quaternion from = target.localRotation;
                    return (k => target.localRotation = from * Quaternion.Euler(endValue * k), endValue.magnitude);
                }
                Vector3 start = target.localEulerAngles;
                Vector3 change = endValue - start;
                if (mode == RotateMode.Fast) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                return (k => target.localEulerAngles = start + change * k, change.magnitude);
            });

        /// <summary>Turns the world rotation to endValue (a speed-based pace is in degrees per second).</summary>
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => Make(target, duration, () =>
            {
                Quaternion from = target.rotation;
                return (k => target.rotation = Quaternion.SlerpUnclamped(from, endValue, k), Quaternion.Angle(from, endValue));
            });

        /// <summary>Moves to endValue while arcing up by jumpPower, numJumps times.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
            => Jump(target, endValue, jumpPower, numJumps, duration, () => target.position, v => target.position = v);

        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
            => Jump(target, endValue, jumpPower, numJumps, duration, () => target.localPosition, v => target.localPosition = v);

        /// <summary>Kills every tween whose target (or id) is this component.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        internal static Tweener Make(object target, float duration, Func<(Action<float>, float)> begin)
            => DOTween.Add(new Tweener(target, duration, begin));

        static Tweener Move(object target, Vector3 end, float duration, Func<Vector3> get, Action<Vector3> set)
            => Make(target, duration, () =>
            {
                Vector3 from = get();
                return (k => set(Vector3.LerpUnclamped(from, end, k)), Vector3.Distance(from, end));
            });

        static Tweener Jump(object target, Vector3 end, float power, int jumps, float duration, Func<Vector3> get, Action<Vector3> set)
            => Make(target, duration, () =>
            {
                Vector3 from = get();
                return (k =>
                {
                    float hop = k * Math.Max(1, jumps);
                    hop -= (float)Math.Floor(hop);  // each hop is a parabola peaking at power
                    set(Vector3.LerpUnclamped(from, end, k) + Vector3.up * (power * 4f * hop * (1f - hop)));
                }, Vector3.Distance(from, end));
            });

        static float Shortest(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
            => Fade(target, endValue, duration, () => target.color, c => target.color = c);

        public static Tweener DOFade(this Text target, float endValue, float duration)
            => Fade(target, endValue, duration, () => target.color, c => target.color = c);

        public static Tweener DOColor(this Text target, Color endValue, float duration)
            => Tint(target, endValue, duration, () => target.color, c => target.color = c);

        /// <summary>Tweens the image's fillAmount (0 to 1).</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return ShortcutExtensions.Make(target, duration, () =>
            {
                float from = target.fillAmount;
                return (k => target.fillAmount = from + (endValue - from) * k, Math.Abs(endValue - from));
            });
        }

        static Tweener Fade(object target, float alpha, float duration, Func<Color> get, Action<Color> set)
            => ShortcutExtensions.Make(target, duration, () =>
            {
                float from = get().a;
                return (k => { Color c = get(); c.a = from + (alpha - from) * k; set(c); }, Math.Abs(alpha - from));
            });

        static Tweener Tint(object target, Color end, float duration, Func<Color> get, Action<Color> set)
            => ShortcutExtensions.Make(target, duration, () =>
            {
                Color from = get();
                return (k => set(Color.LerpUnclamped(from, end, k)),
                    (float)Math.Sqrt(Sq(end.r - from.r) + Sq(end.g - from.g) + Sq(end.b - from.b) + Sq(end.a - from.a)));
            });

        static float Sq(float f) => f * f;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }

        /// <summary>Eases by the curve's value over time 0..1.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }

        /// <summary>loops: how many times to play (-1 for ever).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < 0 ? -1 : Math.Max(1, loops); return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        /// <summary>The duration becomes a speed (units or degrees per second); the time is
        /// worked out from the distance when the tween starts.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }

        /// <summary>Sets the callback run once when the tween ends (replacing an earlier one).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
