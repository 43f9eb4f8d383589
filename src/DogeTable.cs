/*
 * Wraps a keyed table of DogeData rows with one getter per field. For an unknown id, a getter
 * returns an empty string, 0 or P1_1 instead of throwing. ListID, the base table's id list, is
 * searched in order to find ids by stage and level. Next and ShopUnlock hold other ids, so the
 * linked row's name or level is read by passing one getter's result into another. Rate helpers
 * divide Profit by Speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DogeTable : TableBase<DogeData>
{
    public List<string> ListStageDogeID(int stage)
    {
        // FindAll keeps ListID order; a stage with no rows gives an empty list.
        return ListID.FindAll(id => Stage(id) == stage);
    }
    public string LevelToID(int stage, int level)
    {
        // Find returns the first match in ListID order, or null when nothing matches.
        return ListID.Find(id => Stage(id) == stage && Level(id) == level);
    }
    public string Level1Doge(int stage)
    {
        return ListID.Find(id => Stage(id) == stage && Level(id) == 1);
    }

    #region Get
    public string Name(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        return TableData[id].Name;
    }

    public string LocalName(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        // The stored LocalName is a key that LocalizationTable turns into display text.
        return TableStation.Load<LocalizationTable>().LocalizationText(TableData[id].LocalName);
    }

    public string LocalInfo(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        return TableData[id].LocalInfo;
    }

    public byte Stage(string id)
    {

        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Stage;
    }

    public int Level(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Level;
    }

    public byte Type(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Type;
    }

    public string Next(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        return TableData[id].Next;
    }

    public string ShopUnlock(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        return TableData[id].ShopUnlock;
    }

    public string ShopFree(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        return TableData[id].ShopFree;
    }

    public string Shop10Per(string id)
    {
        if (!TableData.ContainsKey(id))
            return string.Empty;
        return TableData[id].Shop10Per;
    }

    public float Speed(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Speed;
    }

    public long Exp(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Exp;
    }

    public long Profit(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].Profit;
    }

    public long BaseCost(string id)
    {
        if (!TableData.ContainsKey(id))
            return 0;
        return TableData[id].BaseCost;
    }

    public long MoneyPerSec(string id)
    {
        long profit = Profit(id);
        float speed = Speed(id);
        // Profit is divided by a float and rounded, then the cast to long drops the fraction:
        // profit 10 and speed 4 give 2.5, which returns 2.
        return (long)System.Math.Round(profit / speed, 2);
    }
    public ShareBackground ShareBackground(string id)
    {
        // The method shares its name with the enum, so global:: is needed to reach the type.
        if (!TableData.ContainsKey(id))
            return global::ShareBackground.P1_1;
        return TableData[id].ShareBackground;
    }
    /// <summary>
    /// Each helper resolves the linked id first, and an unknown link passes through the fallbacks:
    /// an empty name, or level "0".
    /// </summary>
    public string ShopUnLockName(string id) => Name(ShopUnlock(id));
    public string ShopUnlockLevel(string id) => Level(ShopUnlock(id)).ToString();
    public string NextName(string id) => Name(Next(id));

    public string NextLocalName(string id) => LocalName(Next(id));

    public double ProfitPerUnit(string id)
    {
        double profit = Profit(id);
        float speed = Speed(id);
        // Same division as MoneyPerSec but keeps two decimals: profit 10 and speed 4 return 2.5.
        return System.Math.Round(profit / speed, 2);
    }

    public bool IsNewMaxDogeID(string maxId, string newId)
    {
        // Only a strictly higher level counts, so equal levels give false; an unknown id counts as
        // level 0.
        int maxLevel = Level(maxId);
        int newLevel = Level(newId);
        if (newLevel <= maxLevel)
        {
            return false;
        }
        return true;
    }

    public bool IsNextMoreThanMaxID(string maxId, string newId)
    {
        int maxLevel = Level(maxId);
        int newLevel = Level(newId);
        return newLevel > maxLevel;
    }

    /// <summary>
    /// "None" is a literal marker in the data; an unknown id yields an empty string, so these
    /// return false for it.
    /// </summary>
    public bool IsNoNext(string id) => Next(id) == "None";
    public bool IsNoneShopUnlock(string id) => ShopUnlock(id) == "None";

    #endregion

}
