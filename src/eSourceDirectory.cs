/// <summary>
/// 圖集資料夾
/// </summary>
public enum eSourceDirectory
{
    /// <summary>
    /// None is 0, so an unset value maps to no directory.
    /// </summary>
    None,
    Album,
    Box,
    Doge,
    DogeRun,
    DogeSprite,
    Share,
    Sound,
    Json,
}
