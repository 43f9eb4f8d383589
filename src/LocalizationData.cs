/// <summary>
/// One string per language, with fields named to match the Language enum members.
/// </summary>
public struct LocalizationData
{
    public string EN;
    public string ZH_TW;
    public string ZH_CH;
    public string JP;
}
