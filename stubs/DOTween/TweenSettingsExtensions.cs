// Stand-in for DOTween's TweenSettingsExtensions: SetDelay, SetEase(AnimationCurve), SetTarget, OnComplete.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        /// <summary>
        /// The curve maps elapsed fraction to progress; an empty or missing curve eases linearly.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.EaseCurve = animCurve;
            t.HasEaseCurve = true;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.Target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }
    }
}
