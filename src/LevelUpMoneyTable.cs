/*
 * Maps a key to its money amount, giving 0 when the key is absent.
 */
using UnityEngine;

public class LevelUpMoneyTable : TableBase<LevelUpMoneyData>
{
    public long Money(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Money;
    }
}
