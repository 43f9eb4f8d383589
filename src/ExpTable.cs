/*
 * Maps a key to its experience threshold, giving 0 when the key is absent.
 */
using UnityEngine;

public class ExpTable : TableBase<ExpData>
{
    public int Exp(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Exp;
    }
}
