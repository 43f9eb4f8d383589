/*
 * Reads per-key Min and Max, both 1 for an unknown key, and draws a random level between them.
 */
using UnityEngine;

public class CloneTable : TableBase<CloneData>
{
    public int Min(string id)
    {
        if (!TableData.ContainsKey(id))
            return 1;
        return TableData[id].Min;
    }
    public int Max(string id)
    {
        if (!TableData.ContainsKey(id))
            return 1;
        return TableData[id].Max;
    }
    public int RandomCloneLevel(int maxLv)
    {
        int min = Min(maxLv.ToString());
        // Integer Random.Range excludes its top, so the +1 keeps Max reachable.
        int max = Max(maxLv.ToString()) + 1;

        return Random.Range(min, max);
    }

}
