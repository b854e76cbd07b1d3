// A replacement for DOTween written from the game's calls: tween settings and the Transform/CanvasGroup shortcuts.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Replaces any earlier id, string or object.</summary>
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        /// <summary>true: the tween runs on unscaled time, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        /// <summary>Turns the moved transform to face the point lookAhead (a fraction of the path) further on.</summary>
        public static TweenerCore<Vector3, Vector3[], PathOptions> SetLookAt(this TweenerCore<Vector3, Vector3[], PathOptions> t, float lookAhead)
        {
            var tr = (Transform)t.target;
            t.afterApply = u =>
            {
                float a = Math.Min(u, 1f - lookAhead);
                Vector3 dir = ShortcutExtensions.PathPoint(t.startValue, t.endValue, a + lookAhead) - ShortcutExtensions.PathPoint(t.startValue, t.endValue, a);
                if (dir == Vector3.zero) return;
                tr.rotation = Quaternion.LookRotation(tr.parent != null ? tr.parent.TransformDirection(dir) : dir);
            };
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<float, float, FloatOptions> Axis(Component target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => DOTween.Make<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, target);

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => DOTween.Make<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, target);

        /// <summary>
        /// Unlike DOTween's shortcuts, these take no snapping argument, so values always move
        /// smoothly, never rounded to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
            => Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration)
            => Axis(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
            => Axis(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
            => Axis(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => Axis(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        /// <summary>Moves from the current local position through the points in straight lines, time spread by length.</summary>
        public static TweenerCore<Vector3, Vector3[], PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
            => DOTween.Make<Vector3, Vector3[], PathOptions>(() => target.localPosition, v => target.localPosition = v, (Vector3[])path.Clone(), duration, PathPoint, target);

        internal static Vector3 PathPoint(Vector3 start, Vector3[] points, float t)
        {
            float total = 0f;
            Vector3 prev = start;
            foreach (var p in points) { total += Vector3.Distance(prev, p); prev = p; }
            if (t >= 1f || total <= 0f) return prev;
            float want = total * Math.Max(0f, t);
            prev = start;
            foreach (var p in points)
            {
                float d = Vector3.Distance(prev, p);
                if (d > 0f && want <= d) return prev + (p - prev) * (want / d);
                want -= d;
                prev = p;
            }
            return prev;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
