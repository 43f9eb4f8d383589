/*
 * Declares banner placement and size options plus callback signatures; the internal callbacks add
 * an int uniqueId before any error text.
 */
namespace AudienceNetwork
{
    /// <summary>
    /// CUSTOM is 0, which makes it the default.
    /// </summary>
    public enum AdPosition
    {
        CUSTOM,
        TOP,
        BOTTOM,
    }

    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250,
    }

    public delegate void FBAdViewBridgeCallback();
    public delegate void FBAdViewBridgeErrorCallback(string error);
    internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
    internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);
}
