/*
 * Looks up localized strings, loaded by TableBase, by text id. LocalizationText returns the column
 * for the current language, and the Text methods return a fixed column. It also keeps a list of
 * registered TextLocalization components so that all of them can be re-applied in one pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationTable : TableBase<LocalizationData>
{
    List<TextLocalization> ListTextLocalization = new List<TextLocalization>();

    public LocalizationTable()
    {
    }

    public string LocalizationText(string id)
    {
        // An unknown id gives an empty string rather than throwing.
        if (!TableData.ContainsKey(id))
        {
            return string.Empty;
        }
        switch (PlayerPrefsSystem.NowLanguage)
        {
            case Language.EN:
                // Each column turns the table's "[r]" markers into line breaks, so "Hi[r]there"
                // becomes two lines.
                return TableData[id].EN.Replace("[r]", "\n");
            case Language.ZH_TW:
                return TableData[id].ZH_TW.Replace("[r]", "\n");
            case Language.ZH_CH:
                return TableData[id].ZH_CH.Replace("[r]", "\n");
            case Language.JP:
                return TableData[id].JP.Replace("[r]", "\n");
            // A language outside these four falls back to English.
            default:
                return TableData[id].EN.Replace("[r]", "\n");
        }

    }
    public string TextEN(string id)
    {
        if (!TableData.ContainsKey(id))
        {
            return string.Empty;
        }
        return TableData[id].EN.Replace("[r]", "\n");
    }
    public string TextZH_TW(string id)
    {
        if (!TableData.ContainsKey(id))
        {
            return string.Empty;
        }
        return TableData[id].ZH_TW.Replace("[r]", "\n");
    }
    public string TextZH_CH(string id)
    {
        if (!TableData.ContainsKey(id))
        {
            return string.Empty;
        }
        return TableData[id].ZH_CH.Replace("[r]", "\n");
    }
    public string TextJP(string id)
    {
        if (!TableData.ContainsKey(id))
        {
            return string.Empty;
        }
        return TableData[id].JP.Replace("[r]", "\n");
    }

    public void AddTextLocalization(TextLocalization textLocalization)
    {
        // Duplicates are ignored so a component is not refreshed twice in one pass.
        if (ListTextLocalization.Contains(textLocalization))
        {
            return;
        }
        ListTextLocalization.Add(textLocalization);
    }
    public void SetAllTextLocalization()
    {
        for (int j = 0; j < ListTextLocalization.Count; j++)
        {
            // Entries are never removed from the list, so null entries are skipped here.
            if (ListTextLocalization[j] != null)
            {
                ListTextLocalization[j].SetLocalization();
            }
        }
    }
}
