/// <summary>
/// Wrapper struct that holds a single int Exp value.
/// </summary>
public struct ExpData
{
    public int Exp;
}
