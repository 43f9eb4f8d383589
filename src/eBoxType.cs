/// <summary>
/// Four box variants; Blue is 0, which makes it the default.
/// </summary>
public enum eBoxType
{
    Blue,
    Orange,
    Gold,
    Pink,
}
