// Stand-in for DOTween (DG.Tweening): plain tweens advanced each frame on UnityEngine.Engine.OnFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public static class DOTween
    {
        // Tweens alive in this engine generation, in creation order.
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static int SubscribedGeneration = int.MinValue;

        /// <summary>
        /// Counts a long from the getter's value (read when the tween starts) to endValue; the end is
        /// set exactly.
        /// </summary>
        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            // A lambda that only uses 'this' is bound to that object, which stands for the tween's
            // owner: when it is destroyed the tween dies with it.
            var owner = setter.Target as UnityEngine.Object;
            return Add(new ValueTweener<long>(null, owner, () => getter(), x => setter(x), endValue, duration, LerpLong));
        }

        /// <summary>
        /// True while a tween on that target is alive (waiting for its delay or running).
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            CheckGeneration();
            foreach (var tween in Tweens)
            {
                if (tween.IsAlive && tween.Target != null && tween.Target.Equals(targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        internal static int Kill(object target, bool complete)
        {
            CheckGeneration();
            int count = 0;
            foreach (var tween in Tweens.ToArray())
            {
                if (tween.IsAlive && tween.Target != null && tween.Target.Equals(target))
                {
                    count++;
                    if (complete)
                    {
                        tween.Complete();
                    }
                    else
                    {
                        tween.IsAlive = false;
                        Tweens.Remove(tween);
                    }
                }
            }
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            CheckGeneration();
            Tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            Tweens.Remove(tween);
        }

        /// <summary>
        /// Engine.Reset drops every OnFrame subscriber and every object: tweens of an older generation
        /// are dropped and the update re-subscribed.
        /// </summary>
        private static void CheckGeneration()
        {
            if (SubscribedGeneration == Engine.Generation)
            {
                return;
            }
            Tweens.Clear();
            Engine.OnFrame -= Update;
            Engine.OnFrame += Update;
            SubscribedGeneration = Engine.Generation;
        }

        private static void Update(float deltaTime)
        {
            // Tweens made during this update (in a callback) start on the next frame.
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.IsAlive)
                {
                    continue;
                }
                if (tween.IsOwnerDestroyed())
                {
                    // Killed silently, as DOTween's safe mode does for a destroyed target.
                    tween.IsAlive = false;
                    Tweens.Remove(tween);
                    continue;
                }
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    tween.IsAlive = false;
                    Tweens.Remove(tween);
                    Debug.LogError("[DOTween stand-in] tween error: " + e);
                }
            }
        }

        internal static long LerpLong(long from, long to, float t)
        {
            if (t == 1f)
            {
                return to;
            }
            // decimal keeps every digit of a long, so the count never drifts.
            decimal value = Math.Round(from + ((decimal)to - from) * (decimal)t);
            if (value > long.MaxValue) return long.MaxValue;
            if (value < long.MinValue) return long.MinValue;
            return (long)value;
        }
    }

    /// <summary>
    /// A running tween: waits its delay, reads its start value, then moves to the end over its
    /// duration; at the end it sets the end value exactly, dies and calls OnComplete once.
    /// </summary>
    public abstract class Tween
    {
        internal object Target;
        internal UnityEngine.Object Owner;
        internal bool IsAlive = true;
        internal float Delay;
        internal float Duration;
        internal AnimationCurve EaseCurve;
        internal bool HasEaseCurve;
        internal TweenCallback OnCompleteCallback;
        private float Elapsed;
        private bool Started;

        // Frame times add up in float (5 x 0.02 is a hair under 0.1): this much short counts as reached.
        private const float Epsilon = 0.0001f;

        internal bool IsOwnerDestroyed()
        {
            return !ReferenceEquals(Owner, null) && Owner == null;
        }

        internal void Advance(float deltaTime)
        {
            Elapsed += deltaTime;
            if (Elapsed < Delay - Epsilon)
            {
                return;
            }
            if (!Started)
            {
                Started = true;
                Begin();
            }
            float position = Duration > 0f ? Math.Max(0f, Elapsed - Delay) / Duration : 1f;
            if (position >= 1f || Elapsed - Delay >= Duration - Epsilon)
            {
                Complete();
            }
            else
            {
                Apply(Ease(position));
            }
        }

        internal void Complete()
        {
            if (!Started)
            {
                Started = true;
                Begin();
            }
            IsAlive = false;
            DOTween.Remove(this);
            End();
            if (OnCompleteCallback != null)
            {
                OnCompleteCallback();
            }
        }

        private float Ease(float position)
        {
            if (HasEaseCurve)
            {
                // An empty (or missing) curve eases linearly.
                if (EaseCurve == null || EaseCurve.length == 0)
                {
                    return position;
                }
                return EaseCurve.Evaluate(position);
            }
            // DOTween's default ease, OutQuad.
            return position * (2f - position);
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);
        internal abstract void End();
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> Getter;
        private readonly Action<T> Setter;
        private readonly T EndValue;
        private readonly Func<T, T, float, T> Lerp;
        private T StartValue;

        public ValueTweener(object target, UnityEngine.Object owner, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            Target = target;
            Owner = owner;
            Getter = getter;
            Setter = setter;
            EndValue = endValue;
            Duration = duration;
            Lerp = lerp;
        }

        internal override void Begin() { StartValue = Getter(); }
        internal override void Apply(float t) { Setter(Lerp(StartValue, EndValue, t)); }
        internal override void End() { Setter(EndValue); }
    }

    /// <summary>
    /// Shakes a local position around where it started and puts it back there at the end.
    /// </summary>
    internal sealed class ShakeTweener : Tweener
    {
        private static readonly System.Random Random = new System.Random(1);
        private readonly Transform TransformTarget;
        private readonly Vector3 Strength;
        private readonly int Vibrato;
        private readonly bool Snapping;
        private readonly bool FadeOut;
        private Vector3 StartValue;
        private int LastStep = -1;

        public ShakeTweener(Transform target, float duration, Vector3 strength, int vibrato, bool snapping, bool fadeOut)
        {
            Target = target;
            Owner = target;
            TransformTarget = target;
            Duration = duration;
            Strength = strength;
            Vibrato = vibrato;
            Snapping = snapping;
            FadeOut = fadeOut;
        }

        internal override void Begin() { StartValue = TransformTarget.localPosition; }

        internal override void Apply(float t)
        {
            // A new random offset 'vibrato' times a second.
            int step = (int)(t * Duration * Math.Max(1, Vibrato));
            if (step == LastStep)
            {
                return;
            }
            LastStep = step;
            float power = FadeOut ? 1f - t : 1f;
            var offset = new Vector3(
                Strength.x * power * (float)(Random.NextDouble() * 2 - 1),
                Strength.y * power * (float)(Random.NextDouble() * 2 - 1),
                Strength.z * power * (float)(Random.NextDouble() * 2 - 1));
            var position = StartValue + offset;
            if (Snapping)
            {
                position = new Vector3((float)Math.Round(position.x), (float)Math.Round(position.y), (float)Math.Round(position.z));
            }
            TransformTarget.localPosition = position;
        }

        internal override void End() { TransformTarget.localPosition = StartValue; }
    }
}
