/*
 * DragonBones enumerations with explicit values, so reordering members never renumbers them;
 * several of them use -1 for None.
 */
namespace DragonBones
{
    public enum ActionType
    {
        Play = 0,
        /// <summary>
        /// Frame and Sound are 10 and 11, which leaves a gap after Play at 0.
        /// </summary>
        Frame = 10,
        Sound = 11,
    }

    public enum AnimationFadeOutMode
    {
        None = 0,
        SameLayer = 1,
        SameGroup = 2,
        SameLayerAndGroup = 3,
        All = 4,
        Single = 5,
    }

    public enum ArmatureType
    {
        None = -1,
        Armature = 0,
        MovieClip = 1,
        Stage = 2,
    }

    public enum BoundingBoxType
    {
        None = -1,
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
    }

    public enum DisplayType
    {
        None = -1,
        Image = 0,
        Armature = 1,
        Mesh = 2,
        BoundingBox = 3,
    }
}
