// Stand-in for DragonBones' UnityArmatureComponent (no armature data here): a placeholder armature with a timed animation.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        /// <summary>
        /// The armature's animation names; serialized so an instance of a placeholder keeps them.
        /// The placeholder has one.
        /// </summary>
        [SerializeField]
        internal List<string> AnimationNames = new List<string> { "default" };

        [SerializeField]
        private int SortingOrder;

        private Animation _animation;

        public Animation animation
        {
            get
            {
                if (_animation == null)
                {
                    _animation = new Animation(this);
                }
                return _animation;
            }
        }

        public int sortingOrder
        {
            get { return SortingOrder; }
            set { SortingOrder = value; }
        }
    }
}
