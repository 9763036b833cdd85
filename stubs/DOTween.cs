// Stand-in for DOTween (DG.Tweening): tweens that EngineHost advances each frame, moving their values linearly (the ease is ignored) and completing once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease
    {
        OutBack,
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd,
    }

    public class Tween
    {
        internal object target;
        internal float duration;
        internal double elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool finished;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            // The start value is read here, when the tween is made. DOTween reads it when the
            // tween starts playing.
            float from = getter();
            return Add(null, duration, t => setter(from + (endValue - from) * t));
        }

        internal static Tweener Add(object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Advance(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.finished)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.finished = true;
                    continue;
                }
                t.elapsed += dt;
                if (t.elapsed >= t.duration - 1e-6)
                {
                    Complete(t);
                }
                else
                {
                    Run(() => t.apply((float)(t.elapsed / t.duration)));
                }
            }
            tweens.RemoveAll(t => t.finished);
        }

        internal static int Kill(Transform target, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.finished && (ReferenceEquals(t.target, target) || ReferenceEquals(t.target, target.gameObject)))
                {
                    killed++;
                    if (complete)
                    {
                        Complete(t);
                    }
                    t.finished = true;
                }
            }
            tweens.RemoveAll(t => t.finished);
            return killed;
        }

        internal static void Clear() => tweens.Clear();

        private static void Complete(Tween t)
        {
            t.finished = true;
            Run(() => t.apply(1f));
            if (t.onComplete != null)
            {
                Run(() => t.onComplete());
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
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
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Euler angles are interpolated component by component, so Fast mode does not take the
            // shortest way round as DOTween's Fast mode does. A turn from 350 to 10 degrees passes
            // back through 180 instead of crossing 0.
            Vector3 from = target.localEulerAngles;
            Vector3 to = mode == RotateMode.LocalAxisAdd ? from + endValue : endValue;
            return DOTween.Add(target, duration, t => target.localEulerAngles = from + (to - from) * t);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add(target, duration, t => target.localScale = from + (endValue - from) * t);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float from = target.anchoredPosition.y;
            return DOTween.Add(target, duration, t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, from + (endValue - from) * t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return DOTween.Add(target, duration, t => target.alpha = from + (endValue - from) * t);
        }

        public static int DOKill(this Transform target, bool complete = false) => DOTween.Kill(target, complete);
    }

    // The inspector-made animation itself is not modelled: only whether it plays or was rewound.
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool isPlaying;

        public void DORestart()
        {
            isPlaying = true;
        }

        public void DORewind()
        {
            isPlaying = false;
        }
    }
}
