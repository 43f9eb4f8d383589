// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade, ...): each makes one tween on its target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float LerpFloat(float a, float b, float t) { return a + (b - a) * t; }
        private static Vector3 LerpVector3(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        private static Vector2 LerpVector2(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }

        private static Tweener Make<T>(Object target, System.Func<T> getter, System.Action<T> setter, T endValue, float duration, System.Func<T, T, float, T> lerp)
        {
            return DOTween.Add(new ValueTweener<T>(target, target, getter, setter, endValue, duration, lerp));
        }

        #region Transform
        /// <summary>
        /// In DOTween the move and anchor-position shortcuts also take an optional snapping flag
        /// that rounds values to whole numbers; this stub has no such parameter.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.position, x => target.position = x, endValue, duration, LerpVector3);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, LerpVector3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.x, x =>
            {
                var p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, x => target.localScale = x, endValue, duration, LerpVector3);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, y =>
            {
                var s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, LerpFloat);
        }

        /// <summary>
        /// The randomness argument is ignored in this stub. In DOTween it is an angle that sets how
        /// far the shake direction may turn between steps, and 0 shakes along a single direction.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return DOTween.Add(new ShakeTweener(target, duration, strength, vibrato, snapping, fadeOut));
        }
        #endregion

        #region RectTransform
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, LerpVector2);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make(target, () => target.anchoredPosition.y, y =>
            {
                var p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, LerpFloat);
        }
        #endregion

        #region Fade and value
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Make(target, () => target.volume, v => target.volume = v, endValue, duration, LerpFloat);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return Make(target, () => target.value, v => target.value = v, endValue, duration, LerpFloat);
        }
        #endregion

        /// <summary>
        /// Kills the target's tweens (with complete, sets their end values and calls OnComplete
        /// first); returns how many.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
