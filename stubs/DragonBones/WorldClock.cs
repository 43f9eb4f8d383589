// Stand-in for DragonBones' WorldClock: only the type that src/DragonBones/IAnimatable.cs names (nothing runs on it here).
namespace DragonBones
{
    public class WorldClock
    {
    }
}
