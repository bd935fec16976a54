// Stand-in for Google Mobile Ads: rewarded video and interstitial ads that load and show at once.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            // Loads at once and ignores its arguments; the SDK loads asynchronously and reports
            // through OnAdLoaded or OnAdFailedToLoad.
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            UnityEngine.Debug.Log("[Ads] Rewarded video");
            loaded = false;
            // Rewards and closes at once with a fixed reward, where the SDK waits for the viewer.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal static void Reset()
        {
            instance = new RewardBasedVideoAd();
        }
    }

    public class InterstitialAd
    {
        public static int ShownCount;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            UnityEngine.Debug.Log("[Ads] Interstitial");
            ShownCount++;
            loaded = false;
        }
    }

    internal static class AdsStandIn
    {
        internal static void Reset()
        {
            RewardBasedVideoAd.Reset();
            InterstitialAd.ShownCount = 0;
        }
    }
}
