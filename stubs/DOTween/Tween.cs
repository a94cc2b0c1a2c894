// Stands in for DOTween's core (DG.Tweening): Tween, Tweener, the DOTween static class, its enums
// and the hidden [DOTween] object that ticks every tween in its Update.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, OutCubic, InExpo, OutBack, InOutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>A running animation. Start values are read when it starts (after its delay); then
    /// each frame sets its target from the eased fraction of the time gone.</summary>
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float duration, delay;
        internal int loops = 1;                 // -1: for ever
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;      // DOTween's default ease
        internal AnimationCurve curve;
        internal bool speedBased;
        internal TweenCallback onComplete;
        internal bool killed;

        float delayGone, position;              // position: time played since the start, all loops
        Action<float> apply;                    // set once started: eased fraction -> target

        /// <summary>Reads the start values; returns how to apply an eased fraction and the
        /// distance to cover (for speed-based tweens).</summary>
        internal abstract (Action<float> apply, float distance) Begin();

        /// <summary>True when the target is a destroyed engine object (Unity null rules).</summary>
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal void Advance(float dt)
        {
            if (delayGone < delay)
            {
                delayGone += dt;
                if (delayGone < delay) return;
                dt = delayGone - delay;
            }
            Startup();
            position += dt;
            if (loops >= 0 && position >= duration * loops) { Finish(); return; }
            int loop = duration > 0 ? (int)(position / duration) : 0;
            float t = duration > 0 ? position / duration - loop : 1f;
            apply(Eased(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t));
        }

        void Startup()
        {
            if (apply != null) return;
            (apply, float distance) = Begin();
            if (speedBased) duration = duration > 0 ? distance / duration : 0f;
        }

        /// <summary>Sets the end value, removes the tween, then runs OnComplete.</summary>
        internal void Finish()
        {
            apply(Eased(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f));
            DOTween.Remove(this);
            onComplete?.Invoke();
        }

        float Eased(float t) => curve != null ? curve.Evaluate(t) : EaseFunctions.Evaluate(ease, t);
    }

    /// <summary>A tween of one value of one target (every shortcut returns one).</summary>
    public class Tweener : Tween
    {
        readonly Func<(Action<float>, float)> begin;

        internal Tweener(object target, float duration, Func<(Action<float>, float)> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override (Action<float> apply, float distance) Begin() => begin();
    }

    /// <summary>The library's static entry: the list of live tweens and the kills.</summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent ticker;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (ticker == null)
            {
                tweens.Clear();  // the old ticker was destroyed (Host.Reset): its tweens are gone
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                ticker = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.killed = true;
            tweens.Remove(tween);
        }

        /// <summary>Kills the tweens whose id or target is <paramref name="targetOrId"/>, where they
        /// stand (the scripts pass complete false or leave it out). Returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || !(Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))) continue;
                count++;
                Remove(t);
            }
            return count;
        }

        internal static void Update(float dt)
        {
            ExceptionDispatchInfo error = null;
            foreach (var t in tweens.ToArray())   // callbacks may add, kill or destroy
            {
                if (t.killed) continue;
                if (t.TargetGone) { Remove(t); continue; }  // dies silently, as in safe mode
                try { t.Advance(dt); }
                catch (Exception e) { Remove(t); error ??= ExceptionDispatchInfo.Capture(e); }
            }
            error?.Throw();  // a script's callback failed: the engine reports it; the other tweens ran
        }

        internal static void Dropped(DOTweenComponent component)
        {
            if (ticker != component) return;
            foreach (var t in tweens) t.killed = true;
            tweens.Clear();
            ticker = null;
        }
    }

    /// <summary>The [DOTween] object's behaviour: ticks every tween once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
        void OnDestroy() => DOTween.Dropped(this);
    }

    static class EaseFunctions
    {
        const float HalfPi = (float)(Math.PI / 2);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutBack: const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
