// Replacement for the DOTween tweening library (DG.Tweening): the static entry points, the
// settings extensions and the camera shortcut the game calls, and the script that advances the
// tweens every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        internal static void Add(Tween tween)
        {
            if (component == null || component.gameObject.destroyed)
            {
                // A new scene: the tweens of the old one went with it.
                tweens.Clear();
                component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        internal static void Update(float dt)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.nested || tween.killed || tween.complete)
                {
                    tweens.Remove(tween);
                }
                else if (tween.playing)
                {
                    tween.Advance(dt * tween.timeScale);
                }
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(() => getter(), v => setter(v), endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This stub ignores the ease on a Sequence, so sequences run linearly, whereas DOTween
        /// eases the whole sequence.
        /// </summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            if (tween is Tweener tweener)
            {
                tweener.ease = ease;
            }
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease, float amplitude, float period) where T : Tween
        {
            if (tween is Tweener tweener)
            {
                tweener.ease = ease;
                tweener.amplitude = amplitude;
                tweener.period = period;
            }
            return tween;
        }

        /// <summary>
        /// This stub sets the loops even on a tween that has already started, whereas DOTween
        /// leaves them unchanged.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.id = id;
            return tween;
        }

        public static T SetRelative<T>(this T tween, bool isRelative = true) where T : Tween
        {
            if (tween is Tweener tweener)
            {
                tweener.relative = isRelative;
            }
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return DOTween.To(() => target.fieldOfView, value => target.fieldOfView = value, endValue, duration);
        }
    }
}
