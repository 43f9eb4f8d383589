/*
 * Bridges Google Mobile Ads reward-video events to game code. Each public handler matches an ad
 * event's (sender, args) signature, so it can be subscribed to that event. When the event fires,
 * the handler writes a Debug.Log line and then invokes the matching public delegate field if one
 * is assigned. Game code fills the delegate fields, and the ad events drive the handlers.
 */
using System;
using UnityEngine;

/// <summary>
/// 用來做事件綁定給GoogleAds
/// </summary>
public class AdsCallBackClass
{

    #region delegate
    public delegate void OnAdClosed();
    public delegate void OnAdFailedToLoad();
    public delegate void OnAdLeavingApplication();
    public delegate void OnAdLoad();
    public delegate void OnAdOpening();
    public delegate void OnAdRewarded();
    public delegate void OnAdStarted();
    #endregion

    #region callback
    /// <summary>
    /// Each field is null until assigned and is skipped while null. Assigning with = replaces
    /// earlier listeners, while += chains them, so every chained listener runs on one event.
    /// </summary>
    public OnAdLoad OnAdLoadCallBack;
    public OnAdFailedToLoad OnAdFailedToLoadCallBack;
    public OnAdOpening OnAdOpeningCallBack;
    public OnAdStarted OnAdStartedCallBack;
    public OnAdRewarded OnAdRewardedCallBack;
    public OnAdClosed OnAdClosedCallBack;
    public OnAdLeavingApplication OnAdLeavingApplicationCallBack;
    #endregion

    #region handler

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded event received");
        if (OnAdLoadCallBack != null) OnAdLoadCallBack();
    }
    /// <summary>
    /// The failure message only reaches the log, because OnAdFailedToLoadCallBack takes no
    /// arguments; listeners learn only that loading failed.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        if (OnAdFailedToLoadCallBack != null) OnAdFailedToLoadCallBack();
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoOpened event received");
        if (OnAdOpeningCallBack != null) OnAdOpeningCallBack();
    }
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoStarted event received");
        if (OnAdStartedCallBack != null) OnAdStartedCallBack();
    }
    /// <summary>
    /// Reward type and amount are only logged, because OnAdRewardedCallBack is invoked with no
    /// arguments; listeners receive no reward data from this handler.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;        
        Debug.Log(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        if (OnAdRewardedCallBack != null) OnAdRewardedCallBack();
    }
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed event received");
        if (OnAdClosedCallBack != null) OnAdClosedCallBack();
    }
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLeftApplication event received");
        if (OnAdLeavingApplicationCallBack != null) OnAdLeavingApplicationCallBack();
    }
    #endregion
}
