// A replacement for DOTween written from the game's calls: the static DOTween API and the hidden per-frame updater.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;

        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater updater;

        /// <summary>
        /// Only float, int, Vector3 and Color values can be tweened here, while DOTween also offers
        /// To overloads for other types such as Vector2, Quaternion and string.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, Color, ColorOptions>(getter, setter, endValue, duration, Color.LerpUnclamped);

        internal static TweenerCore<T1, T2, TO> Make<T1, T2, TO>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> lerp, object target = null) where TO : struct
        {
            var t = new TweenerCore<T1, T2, TO> { getter = getter, setter = setter, endValue = endValue, duration = duration, lerp = lerp, target = target };
            if (updater == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// A string matches only string ids (by value); any other key matches object ids (Equals)
        /// and, unless idOnly, targets.
        /// </summary>
        static bool Match(Tween t, object key, bool idOnly = false)
        {
            if (!t.active || key == null) return false;
            if (key is string s) return t.id is string ts && ts == s;
            return (t.id != null && !(t.id is string) && Equals(t.id, key)) || (!idOnly && t.target != null && Equals(t.target, key));
        }

        static int ForEach(object key, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (Match(t, key)) { action(t); n++; }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false) => ForEach(targetOrId, t => t.Kill(complete));

        public static int Pause(object targetOrId) => ForEach(targetOrId, t => t.playing = false);

        public static int Play(object targetOrId) => ForEach(targetOrId, t => t.playing = true);

        public static bool IsTweening(object targetOrId) => tweens.Exists(t => Match(t, targetOrId));

        public static List<Tween> TweensById(object id)
        {
            var list = tweens.FindAll(t => Match(t, id, true));
            return list.Count > 0 ? list : null;
        }

        /// <summary>Sets the end value, then calls OnComplete once; a destroyed target or failing setter just kills it.</summary>
        internal static void Complete(Tween t)
        {
            t.active = false;
            try
            {
                if (!t.started) { t.started = true; t.Begin(); }
                t.Apply(t.loops < 0 ? 1f : t.EndPosition);
            }
            catch (Exception)
            {
                return;
            }
            Call(t);
        }

        static void Call(Tween t)
        {
            try { t.onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Update(DOTweenUpdater from)
        {
            if (!ReferenceEquals(from, updater)) return;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                // A destroyed target (or object id) stands for Unity's throwing setter, which DOTween's safe mode kills.
                if ((t.target is UnityEngine.Object o && o == null) || (t.id is UnityEngine.Object i && i == null))
                {
                    t.active = false;
                    continue;
                }
                double dt = (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * (double)timeScale * t.timeScale;
                bool done;
                try { done = t.Advance(dt); }
                catch (Exception)
                {
                    t.active = false;
                    continue;
                }
                if (done)
                {
                    t.active = false;
                    Call(t);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Detach(DOTweenUpdater from)
        {
            if (!ReferenceEquals(from, updater)) return;
            tweens.Clear();
            updater = null;
        }
    }

    /// <summary>The hidden object that advances every tween once a frame.</summary>
    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        void Update() => DOTween.Update(this);

        void OnDestroy() => DOTween.Detach(this);
    }
}
