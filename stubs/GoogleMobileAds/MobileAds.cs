// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): logs what it is asked; the game's ads go through UparpuAndroidBridge.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[AdMob stand-in] initialize " + appId);
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
            Debug.Log("[AdMob stand-in] iOS app pause on background " + pause);
        }
    }

    /// <summary>
    /// Only named by AdsSystem's fields: nothing loads or shows one.
    /// </summary>
    public class InterstitialAd
    {
    }

    /// <summary>
    /// Only named by AdsSystem's fields: nothing loads or shows one.
    /// </summary>
    public class RewardBasedVideoAd
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public class UnityAds
    {
        public static void SetGDPRConsentMetaData(bool consent)
        {
            Debug.Log("[AdMob stand-in] Unity Ads GDPR consent " + consent);
        }
    }
}
