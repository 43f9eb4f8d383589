/// <summary>
/// 語系
/// </summary>
public enum Language
{
    /// <summary>
    /// Member names match the LocalizationData fields, and EN is 0, the default.
    /// </summary>
    EN, //英文
    ZH_TW, //繁體中文
    ZH_CH, //簡體中文
    JP, //日文
}
