/*
 * Sends Unity Analytics custom events for tutorial progress, player level, highest doge, optional
 * boosts and rating prompts. Every public method first calls Init, which sets the analytics user
 * ID once per process. It then builds an event name and, in most methods, a one-entry parameter
 * dictionary before calling Analytics.CustomEvent. MaxDoge and LevelUp fold the current stage from
 * GameSystem into the event name, and in some branches they read PlayerDataSystem, so those
 * singletons must be available when these two are called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// 事件記錄
/// </summary>
public class AnalyticsSystem
{
    /// <summary>
    /// Static guard, so SetUserId runs only on the first call to any public method; nothing resets
    /// it while the process lives.
    /// </summary>
    static bool IsInit = false;
    static void Init()
    {
        if (IsInit == false)
        {
            // The device unique identifier becomes the analytics user, so all events sent from
            // this device share one user ID.
            Analytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
            IsInit = true;
        }
    }

    /// <summary>
    /// 每個新手任務完成
    /// </summary>
    public static void FinishStep(eToturialStep step)
    {
        Init();
        var evName = string.Empty;

        // Maps each listed tutorial step to an event name of the form FinishStep_<step>; e.g.
        // s3_Fuse sends "FinishStep_s3_Fuse" with no parameters.
        switch (step)
        {
            case eToturialStep.s1_Buy_1stDog:
                evName = "FinishStep_s1_Buy_1stDog";
                break;
            case eToturialStep.s2_Buy_2ndDog:
                evName = "FinishStep_s2_Buy_2ndDog";
                break;
            case eToturialStep.s3_Fuse:
                evName = "FinishStep_s3_Fuse";
                break;
            case eToturialStep.s4_DragDogToRace:
                evName = "FinishStep_s4_DragDogToRace";
                break;
            case eToturialStep.s5_WaitToGetMoney:
                evName = "FinishStep_s5_WaitToGetMoney";
                break;
            case eToturialStep.s6_RecallDog:
                evName = "FinishStep_s6_RecallDog";
                break;
            case eToturialStep.s7_NewBox:
                evName = "FinishStep_s7_NewBox";
                break;
            case eToturialStep.s8_BoxClick:
                evName = "FinishStep_s8_BoxClick";
                break;
            case eToturialStep.s9_Fuse:
                evName = "FinishStep_s9_Fuse";
                break;
            case eToturialStep.s10_DragDogToRace:
                evName = "FinishStep_s10_DragDogToRace";
                break;
            case eToturialStep.Finish_One_Stage:
                evName = "FinishStep_Finish_One_Stage";
                break;
            case eToturialStep.s12_OpenShop:
                evName = "FinishStep_s12_OpenShop";
                break;
            case eToturialStep.s13_RatePopup:
                evName = "FinishStep_s13_RatePopup";
                break;
            case eToturialStep.s14_OpenStage2:
                evName = "FinishStep_s14_OpenStage2";
                break;
            case eToturialStep.Finish_All:
                evName = "FinishStep_Finish_All";
                break;
        }
        Analytics.CustomEvent(evName);
    }

    /// <summary>
    /// 記錄玩到的DOGE：等級10以下記DOGE編號，11以上記玩家等級，並附上目前關卡
    /// </summary>
    public static void MaxDoge(string dogeID)
    {
        Init();
        // The doge's table level picks the event shape. For example, level 12 at stage 3 sends
        // "MaxDoge12_Stage3" with PlayerLevel. Any level up to 10 at stage 3 shares
        // "MaxDoge_Stage3" and is told apart only by the DogeID parameter.
        var dogeLevel = TableStation.Load<DogeTable>().Level(dogeID);
        string stage = "_Stage" + SingletonMono<GameSystem>.Instance.NowStage;
        string evName;
        if (dogeLevel <= 10)
        {
            evName = "MaxDoge" + stage;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("DogeID", dogeID);
           
            Analytics.CustomEvent(evName, parameters);
        }
        else if (dogeLevel >= 11)
        {
            evName = "MaxDoge" + dogeLevel + stage;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("PlayerLevel", Singleton<PlayerDataSystem>.Instance.GetLevel());

            
            Analytics.CustomEvent(evName, parameters);
        }  
    }

    /// <summary>
    /// 玩家升級：10以下、11到40、41以上分別記錄
    /// </summary>
    public static void LevelUp(int level)
    {
        Init();
        string stage = "_Stage" + SingletonMono<GameSystem>.Instance.NowStage;
        string evName;
        // Three bands. Levels up to 10 share "LevelUp_Stage<n>" with a Level parameter. From 11 to
        // 40 each level gets its own name; e.g. 25 at stage 2 gives "LevelUp25_Stage2" with the
        // player's max doge ID. Levels 41 and above share "LevelUpMore40_Stage<n>" with Level.
        // Since level is an int, every value falls in exactly one band.
        if (level <= 10)
        {
            evName = "LevelUp" + stage;

            Dictionary<string, object> parameters = new Dictionary<string, object>();                    
            parameters.Add("Level", level);               
            
            Analytics.CustomEvent(evName, parameters);
        }
        else if (level >= 11 && level <= 40)
        {
            evName = "LevelUp" + level + stage;

            Dictionary<string, object> parameters = new Dictionary<string, object>();            
            parameters.Add("MaxDoge", Singleton<PlayerDataSystem>.Instance.GetMaxDogeID());       
            
            Analytics.CustomEvent(evName, parameters);
        }
        else if (level >= 41)
        {
            evName = "LevelUpMore40" + stage;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Level", level);
            
            Analytics.CustomEvent(evName, parameters);
        }
    }

    /// <summary>
    /// 使用加速幾次
    /// </summary>
    public static void UseSpeedUp()
    {
        // Sent with no parameters. FinishUseSpeedUp is a separate event, and neither method checks
        // whether the other was called, so the two counts are independent.
        Init();
        Analytics.CustomEvent("UseSpeedUp");
    }

    public static void FinishUseSpeedUp()
    {
        Init();
        Analytics.CustomEvent("FinishUseSpeedUp");
    }
    /// <summary>
    /// 使用離線雙倍幾次
    /// </summary>
    public static void UseOfflineDouble()
    {
        // As with the speed-up pair, start and finish are separate parameterless events.
        Init();
        Analytics.CustomEvent("UseOfflineDouble");
    }

    public static void FinishUseOfflineDouble()
    {
        Init();
        Analytics.CustomEvent("FinishUseOfflineDouble");
    }

    /// <summary>
    /// 幾次20%按鈕 依狗的編號
    /// </summary>
    public static void Use20Per(string dogeID)
    {
        // Each Use method and its FinishUse counterpart send the same parameter key, so both
        // events can be grouped by the same doge ID.
        Init();
        string evName = "Use20Per";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("DogeID", dogeID);
        Analytics.CustomEvent(evName, parameters);
    }

    public static void FinishUse20Per(string dogeID)
    {
        Init();
        string evName = "FinishUse20Per";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("DogeID", dogeID);
        Analytics.CustomEvent(evName, parameters);
    }
    /// <summary>
    /// 幾次免費生幾次 依狗的編號
    /// </summary>
    public static void UseFree(string dogeID)
    {
        Init();
        string evName = "UseFree";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("DogeID", dogeID);
        Analytics.CustomEvent(evName, parameters);
    }

    public static void FinishUseFree(string dogeID)
    {
        Init();
        string evName = "FinishUseFree";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("DogeID", dogeID);
        Analytics.CustomEvent(evName, parameters);
    }

    /// <summary>
    /// 新增廣告強化按鈕幾次(在ADSUPGRADE看廣告) 依前一個狗的編號
    /// </summary>
    public static void UseAdsUpgrade(string beforeUpgradeID)
    {
        Init();
        string evName = "UseAdsUpgrade";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The key holds the ID passed in as the pre-upgrade doge, not the upgraded result.
        parameters.Add("BeforeUpgradeID", beforeUpgradeID);
        Analytics.CustomEvent(evName, parameters);
    }


    public static void FinishUseAdsUpgrade(string beforeUpgradeID)
    {
        Init();
        string evName = "FinishUseAdsUpgrade";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("BeforeUpgradeID", beforeUpgradeID);
        Analytics.CustomEvent(evName, parameters);
    }

    public static void Rate1(bool isRate)
    {
        Init();
        string evName = "Rate1";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Rate1, Rate2 and Rate3 differ only in event name; IsRate carries the passed bool
        // unchanged.
        parameters.Add("IsRate", isRate);
        Analytics.CustomEvent(evName, parameters);
    }

    public static void Rate2(bool isRate)
    {
        Init();
        string evName = "Rate2";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("IsRate", isRate);
        Analytics.CustomEvent(evName, parameters);
    }

    public static void Rate3(bool isRate)
    {
        Init();
        string evName = "Rate3";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("IsRate", isRate);
        Analytics.CustomEvent(evName, parameters);
    }
}
