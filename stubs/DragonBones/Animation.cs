// Stand-in for DragonBones' Animation: a play of N times ends after N nominal seconds / timeScale (on Engine.OnFrame); otherwise it loops.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class Animation
    {
        /// <summary>
        /// Nominal length of one play of any animation, in seconds at timeScale 1 (no animation data).
        /// </summary>
        public const float NominalLength = 1f;

        // Plays that end, advanced each frame.
        private static readonly List<Animation> Timed = new List<Animation>();
        private static int SubscribedGeneration = int.MinValue;

        private readonly UnityArmatureComponent Armature;
        private string LastAnimationName;
        private int PlayTimes;
        private float PlayedTime;

        public float timeScale = 1f;

        public bool isPlaying { get; private set; }

        public string lastAnimationName => LastAnimationName;

        public List<string> animationNames
        {
            get { return Armature.AnimationNames; }
        }

        internal Animation(UnityArmatureComponent armature)
        {
            Armature = armature;
        }

        /// <summary>
        /// Plays the named animation (null: the last one, else the first) playTimes times; 0 or less loops.
        /// </summary>
        public void Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                animationName = LastAnimationName ?? (animationNames.Count > 0 ? animationNames[0] : null);
            }
            LastAnimationName = animationName;
            PlayTimes = playTimes;
            PlayedTime = 0f;
            isPlaying = true;
            CheckGeneration();
            Timed.Remove(this);
            if (playTimes > 0)
            {
                Timed.Add(this);
            }
        }

        public void Stop(string animationName = null)
        {
            isPlaying = false;
            Timed.Remove(this);
        }

        public void GotoAndStopByTime(string animationName, float time = 0f)
        {
            LastAnimationName = animationName;
            PlayedTime = time;
            isPlaying = false;
            Timed.Remove(this);
        }

        private static void CheckGeneration()
        {
            if (SubscribedGeneration == Engine.Generation)
            {
                return;
            }
            Timed.Clear();
            Engine.OnFrame -= Advance;
            Engine.OnFrame += Advance;
            SubscribedGeneration = Engine.Generation;
        }

        private static void Advance(float deltaTime)
        {
            foreach (var animation in Timed.ToArray())
            {
                if (animation.Armature == null)
                {
                    // The armature was destroyed.
                    Timed.Remove(animation);
                    continue;
                }
                animation.PlayedTime += deltaTime * animation.timeScale;
                if (animation.PlayedTime >= animation.PlayTimes * NominalLength - 0.0001f)
                {
                    animation.isPlaying = false;
                    Timed.Remove(animation);
                }
            }
        }
    }
}
