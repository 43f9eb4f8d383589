/*
 * Holds one long Money amount, wide enough for large currency values.
 */
using UnityEngine;

public struct LevelUpMoneyData
{
    public long Money;
}
