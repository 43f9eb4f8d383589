/*
 * Shows ads for the game and keeps a shared cooldown between them. Start picks the network from
 * TestMode. With IsUseAdMob set, it initializes Mobile Ads and requests a rewarded video.
 * Otherwise, outside the editor, it starts Heyzap and fetches its interstitial, incentivized and
 * video ads. Each show method goes through UparpuAndroidBridge: a rewarded video if one is
 * available, otherwise an interstitial plus a new video request. DateTimeCanShowAds holds the
 * cooldown: SetAdsCDTarget moves it forward, and ShowVideoAds and ShowInterstitialAd return early
 * until it passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.UnityAds;
using Heyzap;
public class AdsSystem : SingletonMono<AdsSystem>
{
    public static string FAILED { get {return "failed"; }}
    public static string FETCH_FAILED { get {return "fetch_failed"; }}
    public static string AUDIO_FINISHED { get {return "audio_finished"; }}
    public static string HIDE { get {return "hide"; }}
    /// <summary>
    /// Set by ShowLoading and cleared by HideLoading, so it follows the overlay's on-screen state.
    /// </summary>
    public bool IsLoading { get; private set; }
    [SerializeField]
    private RectTransform RectTransformLoading;
    private InterstitialAd InterstitialAdGoogle;
    private RewardBasedVideoAd RewardBasedVideoAdGoogle;
    private AdsCallBackClass AdsCallBackClassOld;

    /// <summary>
    /// Left at default(DateTime) until SetAdsCDTarget first sets it; the two gated show methods
    /// check for that default.
    /// </summary>
    private System.DateTime DateTimeCanShowAds;

    private bool IsRewardBasedVideoLoading;

    /// <summary>
    /// Returns the test app ID whenever TestMode.IsTest is true, whatever IsUseAdMob is.
    /// </summary>
    private string AppID
    {
        get
        {
            if (SingletonMono<TestMode>.Instance.IsTest)
            {
                return AdMobAppIDTest;
            }
            else
            {
                return AdMobAppID;
            }
        }
    }
    private const string AdMobAppID = "YOUR_ADMOB_APP_ID";

    private const string AdMobAppIDTest = "ca-app-pub-3940256099942544~3347511713";

    private const string InterstitialAdTestId = "ca-app-pub-3940256099942544/1033173712";

    private const string InterstitialAdId = "YOUR_ADMOB_INTERSTITIAL_AD_ID";

    private const string RewardBasedVideoAdIdTest = "ca-app-pub-3940256099942544/5224354917";
    
    private const string RewardBasedVideoAdId = "YOUR_ADMOB_REWARDED_AD_ID";
    

    private void Start()
    {
        Debug.Log("AdsSystem Start");
        if (SingletonMono<TestMode>.Instance.IsUseAdMob)
        {
            // Called before MobileAds.Initialize, so the pause setting is in place before any ad
            // is requested.
            MobileAds.SetiOSAppPauseOnBackground(true);
            //Initial App ID
            MobileAds.Initialize(AppID);
            UnityAds.SetGDPRConsentMetaData(true);
            LoadRewardBasedVideo();
            LoadInterstitialAd();
        }
        else
        {
            if (!Application.isEditor)
            {
                HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
                HZInterstitialAd.Fetch();
                HZIncentivizedAd.Fetch();
                HZVideoAd.Fetch();
            }
        }
    }

    public void ShowLoading()
    {
        IsLoading = true;
        // The overlay is shown and hidden by moving it rather than deactivating it, so its
        // GameObject stays active.
        RectTransformLoading.anchoredPosition = Vector2.zero;
    }

    public void HideLoading()
    {
        IsLoading = false;
        // An offset of 10000 units to the right places the overlay far outside any normal screen.
        RectTransformLoading.anchoredPosition = Vector2.right * 10000;
    }

    public void SetAdsCDTarget()
    {
        // Until the whole tutorial is finished the target is left as it is, so ads shown during
        // the tutorial do not start a cooldown.
        if (!Singleton<PlayerDataSystem>.Instance.IsFinishTutorialAll)
        {
            return;
        }
        // Example: a call at 12:00:00 sets the target to 12:00:30, and ShowInterstitialAd at
        // 12:00:10 then returns without showing anything.
        DateTimeCanShowAds = System.DateTime.Now.AddSeconds(30);
    }
#region AdMob
    private void LoadInterstitialAd()
    {
        Debug.Log("AdsSystem LoadInterstitialAd");
    }

    public void ShowAdMobInterstitialAd()
    {
        Debug.Log("AdsSystem ShowAdMobInterstitialAd");
        StartCoroutine(RunAdMobInterstitialAd());
    }

    /// <summary>
    /// Loads the next interstitial, then restarts the cooldown so a new ad cannot follow straight
    /// away.
    /// </summary>
    private void HandleInterstitialAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialAdClosed event received");
        LoadInterstitialAd();
        SetAdsCDTarget();
    }


    IEnumerator RunAdMobInterstitialAd()
    {
        UparpuAndroidBridge.getInstance.showInterstitial();
        yield break;
    }

    /// <summary>
    /// Requests the next rewarded video and restarts the cooldown after the video closes.
    /// </summary>
    private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed event received Do Load");
        LoadRewardBasedVideo();
        SetAdsCDTarget();
    }

    private void LoadRewardBasedVideo()
    {
        UparpuAndroidBridge.getInstance.requestVideoAd();
    }

    public void CleanAdMobRewardBasedVideoCallBck()
    {
    }

    public void ShowAdMobRewardBasedVideo(AdsCallBackClass adsCallBackClass = null)
    {
        Debug.Log("AdsSystem ShowAdMobRewardBasedVideo");
        StartCoroutine(RunAdMobRewardBasedVideo());
        // The reward callback runs right after the coroutine starts, without waiting for the video
        // to close. A null argument or an unset callback skips it.
        if (adsCallBackClass != null && adsCallBackClass.OnAdRewardedCallBack != null)
        {
            adsCallBackClass.OnAdRewardedCallBack.Invoke();
        }
    }

    IEnumerator RunAdMobRewardBasedVideo()
    {
        // If no rewarded video is ready, an interstitial is shown instead and a new video is
        // requested for the next call.
        if(UparpuAndroidBridge.getInstance.isRewardedVideoAvailable())
        {
            UparpuAndroidBridge.getInstance.showRewardedVideo();
        }
        else
        {
            UparpuAndroidBridge.getInstance.showInterstitial();
            UparpuAndroidBridge.getInstance.requestVideoAd();
        }
        yield break;
    }

#endregion

#region Unity Ads


    /// <summary>
    /// Returns true in every case, so callers never see an ad as unavailable.
    /// </summary>
    public bool IsAvailable()
    {
        return true;
    }

    public bool IsHZVideoAdAvailable()
    {
        return true;
    }

    public bool IsHZInterstitialAdAvailable()
    {
        return true;
    }

    /// <summary>
    /// Shows ads through the same rewarded-or-interstitial path as ShowAdMobRewardBasedVideo, with
    /// no cooldown check.
    /// </summary>
    public void ShowAds(HZIncentivizedAd.AdDisplayListener adDisplayListener)
    {
        Debug.Log("AdsSystem ShowAds");
        StartCoroutine(RunAdMobRewardBasedVideo());
    }
    

    public void ShowVideoAds()
    {
        Debug.Log("AdsSystem ShowVideoAds");
        // On the first call the cooldown is set here. If the tutorial is not finished, the target
        // stays at DateTime.MinValue, so the check below passes and the ad is shown.
        if (DateTimeCanShowAds.Equals(default(System.DateTime)))
        {
            SetAdsCDTarget();
        }
        // A negative Compare means the current time is still before the target, so the cooldown
        // has not expired.
        if (System.DateTime.Compare(System.DateTime.Now, DateTimeCanShowAds) < 0)
        {
            return;
        }
        if (UparpuAndroidBridge.getInstance.isRewardedVideoAvailable())
        {
            UparpuAndroidBridge.getInstance.showRewardedVideo();
            return;
        }

        // Falls back to an interstitial and requests a new video so that a rewarded video may be
        // ready next time.
        UparpuAndroidBridge.getInstance.showInterstitial();
        UparpuAndroidBridge.getInstance.requestVideoAd();
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("AdsSystem ShowInterstitialAd");
        // Uses the same first-call and cooldown gate as ShowVideoAds, but shows only an
        // interstitial.
        if (DateTimeCanShowAds.Equals(default(System.DateTime)))
        {
            SetAdsCDTarget();
        }
        if (System.DateTime.Compare(System.DateTime.Now, DateTimeCanShowAds) < 0)
        {
            return;
        }
        UparpuAndroidBridge.getInstance.showInterstitial();
    }
    /// <summary>
    /// Builds a listener that logs each state and tag. Only the "hide" state restarts the cooldown.
    /// </summary>
    private HZVideoAd.AdDisplayListener HZVideoAdCallBack()
    {
        return new HZVideoAd.AdDisplayListener((adState, adTag) =>
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);

            if (adState.Equals(AdsSystem.FAILED))
            { }
            else if (adState.Equals(AdsSystem.FETCH_FAILED))
            { }
            if (adState.Equals(HIDE))
            {
                SetAdsCDTarget();
            }
        }
        );
    }

    /// <summary>
    /// Same handling as HZVideoAdCallBack, built for the Heyzap interstitial listener type.
    /// </summary>
    private HZInterstitialAd.AdDisplayListener HZInterstitialAdCallBack()
    {
        return new HZInterstitialAd.AdDisplayListener((adState, adTag) =>
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);

            if (adState.Equals(AdsSystem.FAILED))
            { }
            else if (adState.Equals(AdsSystem.FETCH_FAILED))
            { }
            if (adState.Equals(HIDE))
            {
                SetAdsCDTarget();
            }
        }
        );
    }

    #endregion
}
