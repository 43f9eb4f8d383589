/*
 * Wraps named PlayerPrefs keys as static properties whose getters supply a default when the key is
 * absent. On a fresh install, GoToStage reads 1, NowLanguage reads English, the int counters read
 * 0, every bool reads false and Version reads empty. Setters write through to PlayerPrefs at once.
 * Nothing here calls PlayerPrefs.Save, so when writes reach disk is left to PlayerPrefs or to
 * callers. Every bool property goes through GetBool and SetBool, so they all share one encoding.
 */
using UnityEngine;

/// <summary>
/// Settings and save strings kept in PlayerPrefs. Bools are stored as int 0 or 1.
/// IsLoaded is not stored: it tells that this run has loaded the save.
/// </summary>
public static class PlayerPrefsSystem
{
    /// <summary>
    /// A plain static field rather than a stored key, so it starts false on every launch and
    /// nothing in this class sets it.
    /// </summary>
    public static bool IsLoaded = false;

    /// <summary>
    /// Marks a string that was never stored; PlayerDataSystem.Load reads it as no save.
    /// </summary>
    internal const string NO_DATA = "aaa";

    public static int GoToStage
    {
        get => PlayerPrefs.GetInt("GoToStage", 1);
        set => PlayerPrefs.SetInt("GoToStage", value);
    }

    public static Language NowLanguage
    {
        // The enum goes through its int value; a stored int that matches no Language member still
        // casts without error and yields an unnamed enum value.
        get => (Language)PlayerPrefs.GetInt("NowLanguage", (int)Language.EN);
        set => PlayerPrefs.SetInt("NowLanguage", (int)value);
    }

    public static bool IsDelete
    {
        get => GetBool("IsDelete");
        set => SetBool("IsDelete", value);
    }

    public static string Version
    {
        get => PlayerPrefs.GetString("Version", string.Empty);
        set => PlayerPrefs.SetString("Version", value);
    }

    /// <summary>
    /// 0 reads the main copy first, 1 the backup.
    /// </summary>
    public static int ReadSaveType
    {
        get => PlayerPrefs.GetInt("ReadSaveType", 0);
        set => PlayerPrefs.SetInt("ReadSaveType", value);
    }

    public static string SaveDataString
    {
        // A missing key returns NO_DATA instead of an empty string, so an absent save can be told
        // apart from one stored as empty.
        get => PlayerPrefs.GetString("SaveDataString", NO_DATA);
        set => PlayerPrefs.SetString("SaveDataString", value);
    }

    public static string SaveDataStringBackUp
    {
        // The backup copy uses the same NO_DATA default, so each copy can be checked for absence
        // on its own.
        get => PlayerPrefs.GetString("SaveDataStringBackUp", NO_DATA);
        set => PlayerPrefs.SetString("SaveDataStringBackUp", value);
    }

    public static bool IsNewData
    {
        get => GetBool("IsNewData");
        set => SetBool("IsNewData", value);
    }

    /// <summary>
    /// Offline minutes held back while a tip was showing.
    /// </summary>
    public static int OfflineSaveMin
    {
        get => PlayerPrefs.GetInt("OfflineSaveMin", 0);
        set => PlayerPrefs.SetInt("OfflineSaveMin", value);
    }

    public static bool Is2TimesProfit
    {
        get => GetBool("Is2TimesProfit");
        set => SetBool("Is2TimesProfit", value);
    }

    public static bool Is4TimesProfit
    {
        get => GetBool("Is4TimesProfit");
        set => SetBool("Is4TimesProfit", value);
    }

    public static bool Is8TimesProfit
    {
        get => GetBool("Is8TimesProfit");
        set => SetBool("Is8TimesProfit", value);
    }

    public static bool Is2TimesProfit_S2
    {
        get => GetBool("Is2TimesProfit_S2");
        set => SetBool("Is2TimesProfit_S2", value);
    }

    public static bool Is4TimesProfit_S2
    {
        get => GetBool("Is4TimesProfit_S2");
        set => SetBool("Is4TimesProfit_S2", value);
    }

    public static bool Is8TimesProfit_S2
    {
        get => GetBool("Is8TimesProfit_S2");
        set => SetBool("Is8TimesProfit_S2", value);
    }

    public static bool IsNoVideoAd
    {
        get => GetBool("IsNoVideoAd");
        set => SetBool("IsNoVideoAd", value);
    }

    public static bool HadDragTutorial
    {
        get => GetBool("HadDragTutorial");
        set => SetBool("HadDragTutorial", value);
    }

    public static bool IsMuteBGM
    {
        get => GetBool("IsMuteBGM");
        set => SetBool("IsMuteBGM", value);
    }

    public static bool IsMuteSound
    {
        get => GetBool("IsMuteSound");
        set => SetBool("IsMuteSound", value);
    }

    public static bool IsRate
    {
        get => GetBool("IsRate");
        set => SetBool("IsRate", value);
    }

    public static bool IsChangeStage
    {
        get => GetBool("IsChangeStage");
        set => SetBool("IsChangeStage", value);
    }

    private static bool GetBool(string key)
    {
        // Only a stored 1 reads true: a missing key gives the default 0, and values such as 2 or
        // -1 also read false.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        // Writes only 0 or 1, so a value set here reads back unchanged through GetBool.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
