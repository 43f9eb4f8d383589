/*
 * Pairs a SoundName with a Unity AudioClip; the enum names each effect and keeps None as 0.
 */
using UnityEngine;


/// <summary>
/// Sound data.
/// </summary>
[System.Serializable]
public struct SoundData
{
    public SoundName Name;
    public AudioClip AudioClip;
}


/// <summary>
/// Sound name.
/// </summary>
public enum SoundName
{
    /// <summary>
    /// A default SoundData therefore names no sound.
    /// </summary>
    None = 0,
    ButtonYes,
    ButtonNo,
    Fuse,
    LevelUp,
    NewDpge,
    Offline,
    OpenBox,
    AddMoney,
    RabbitActive,
    Doge_S_1,
    Doge_S_2,
    Doge_M_1,
    Doge_M_2,
    Doge_L_1,
    Doge_L_2,
    LevelUpTipsIcon,
    ShopMoneyBuy,
    DogeRunGoEnd,
    AdsFinish,
    Rate,
}
