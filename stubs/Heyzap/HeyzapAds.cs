// Stand-in for the Heyzap ads SDK (HeyzapAds, HZInterstitialAd, HZIncentivizedAd, HZVideoAd): logs what it is asked, shows no ads.
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>
        /// Only logs here, as do the Fetch methods below; the real Heyzap SDK starts itself and
        /// fetches ads.
        /// </summary>
        public static void Start(string publisherId, int options)
        {
            Debug.Log("[Heyzap stand-in] start " + publisherId + " options " + options);
        }
    }

    public class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static void Fetch()
        {
            Debug.Log("[Heyzap stand-in] fetch interstitial");
        }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static void Fetch()
        {
            Debug.Log("[Heyzap stand-in] fetch incentivized");
        }
    }

    public class HZVideoAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static void Fetch()
        {
            Debug.Log("[Heyzap stand-in] fetch video");
        }
    }
}
