// Stand-in for DOTween (DG.Tweening): DOTween.To and the DO* shortcuts the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Only float and Color overloads exist in this stub, while DOTween's To also has overloads
        /// for int, Vector2, Vector3, Quaternion and other value types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration, Lerp.Float);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(null, getter, setter, endValue, duration, Lerp.Color);
        }
    }

    /// <summary>
    /// Transform shortcuts. Snapping (false at every call site) is not applied.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Lerp.Vector3);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.Vector3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, Lerp.Float);
        }

        /// <summary>
        /// DOTween's DORotate takes an optional RotateMode and tweens Euler angles, but this stub
        /// has no mode parameter and slerps unclamped between the start and end quaternions, so
        /// OutBack overshoots past the end rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Quaternion>(target, () => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped);
        }

        /// <summary>
        /// Like DORotate in this stub, it has no RotateMode parameter, which DOTween's
        /// DOLocalRotate has.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Quaternion>(target, () => target.localRotation, q => target.localRotation = q, Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vector3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration, Lerp.Float);
        }
    }

    /// <summary>
    /// RectTransform and UI graphic shortcuts. Snapping (never asked for) is not applied.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp.Vector2);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, Lerp.Float);
        }

        /// <summary>
        /// The colour of an Image or a Text.
        /// </summary>
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, c => target.color = c, endValue, duration, Lerp.Color);
        }

        /// <summary>
        /// The alpha of an Image or a Text.
        /// </summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp.Float);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        /// <summary>
        /// loops -1 repeats for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loops = loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween; with complete it first jumps to its end value and completes. A null
        /// tween is let be, as DOTween does.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.KillTween(complete);
        }
    }

    internal static class Lerp
    {
        public static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector2 Vector2(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector3 Vector3(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        public static Color Color(Color a, Color b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
