/*
 * Anything that moves forward by elapsed time and can be attached to a WorldClock.
 */
namespace DragonBones
{
    public interface IAnimatable
    {
        void AdvanceTime(float passedTime);

        WorldClock clock
        {
            get;
            set;
        }
    }
}
