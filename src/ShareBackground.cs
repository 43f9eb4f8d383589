/// <summary>
/// Fifteen backgrounds in groups P1 to P3 of five each, backed by int values 0 to 14.
/// </summary>
public enum ShareBackground: int
{
    P1_1,
    P1_2,
    P1_3,
    P1_4,
    P1_5,
    P2_1,
    P2_2,
    P2_3,
    P2_4,
    P2_5,
    P3_1,
    P3_2,
    P3_3,
    P3_4,
    P3_5,
}
