/// <summary>
/// 遊戲內UI(請依字母排序)
/// </summary>
public enum eUI
{
    /// <summary>
    /// Each member carries an aUI attribute that names a type; None maps to object, not to a UI
    /// type.
    /// </summary>
    [aUI(typeof(object))]
    None,

    [aUI(typeof(PopupAlbum))]                 //相簿視窗
    Album,

    [aUI(typeof(PopupIAP))]                     //各項內購
    IAP,

    [aUI(typeof(PopupNoSpace))]                 //場上沒有空間
    NoSpace,

    [aUI(typeof(PopupOption))]                  //選項
    Option,

    [aUI(typeof(PopupQuit))]                    //退出醃萃
    Quit,

    [aUI(typeof(PopupRate))]                 //評分
    Rate,

    [aUI(typeof(PopupShare))]                 //分享
    Share,

    [aUI(typeof(PopupShop))]                 //小精靈商城
    Shop,

    [aUI(typeof(TipsAdsUpgrade))]                 //點擊升級
    TipsAdsUpgrade,

    [aUI(typeof(TipsNewDoge))]                  //解鎖新狗
    TipsNewDoge,

    [aUI(typeof(TipsOffline))]                  //離線
    TipsOffline,

    /// <summary>
    /// Here member names and attribute types differ: LevelUp maps to TipsLevelUp and NewStage to
    /// TipsNewStage.
    /// </summary>
    [aUI(typeof(TipsLevelUp))]                  //等級提升
    LevelUp,
    
    [aUI(typeof(TipsNewStage))]               //新外圍區
    NewStage,

    /// <summary>
    /// Values are implicit and follow declaration order, so inserting a member shifts every later
    /// number wherever those numbers are stored.
    /// </summary>
    [aUI(typeof(PopupSpeedUp))]               //加速
    SpeedUp,
}
