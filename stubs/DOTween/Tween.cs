// A replacement for DOTween written from the game's calls: the tween types, eases and loop timing.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InOutSine, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear }

    public enum PathMode { Full3D }

    /// <summary>
    /// One running tween. Its id is one slot holding a string or an object; a later SetId replaces
    /// the earlier one.
    /// </summary>
    public abstract class Tween
    {
        const double Eps = 1e-5;

        public float timeScale = 1f;
        internal object id, target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, active = true, playing = true, started;
        internal TweenCallback onComplete;
        double delayElapsed, elapsed;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) DOTween.Complete(this);
            else active = false;
        }

        internal float EndPosition => loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f;

        /// <summary>Moves the tween on by dt seconds; true when it reached its end this step.</summary>
        internal bool Advance(double dt)
        {
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Eps) return false;
                dt = Math.Max(0, delayElapsed - delay);
                started = true;
                Begin();
            }
            elapsed += dt;
            if (loops >= 0 && (duration <= 0 || elapsed >= (double)duration * loops - Eps))
            {
                Apply(EndPosition);
                return true;
            }
            if (duration <= 0)
            {
                Apply(1f);
                return false;
            }
            long loop = (long)(elapsed / duration);
            float t = (float)((elapsed - loop * (double)duration) / duration);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Evaluate(ease, t));
            return false;
        }

        /// <summary>The standard Penner curves of the eases the game uses.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                default: return -t * (t - 2f);
            }
        }
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of a value read by a getter at its start and written by a setter each step.</summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue;
        internal T2 endValue;
        internal Func<T1, T2, float, T1> lerp;
        internal Action<float> afterApply;

        internal override void Begin() => startValue = getter();

        internal override void Apply(float t)
        {
            setter(lerp(startValue, endValue, t));
            afterApply?.Invoke(t);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct NoOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct PathOptions { }
}
