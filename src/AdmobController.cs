/*
 * Loads and shows two kinds of Google Mobile Ads, a rewarded video and an interstitial, each
 * requested with the ad unit id set on the component. Awake stores the component in instance,
 * which CUtils.ShowInterstitialAd uses, hooks the video's close event and requests both ads. A
 * shown interstitial is replaced by a new request at once and a closed video by the close handler;
 * showing with nothing loaded does nothing.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobController : MonoBehaviour
{
    public enum InterstitialType { PauseQuit, LevelComplete }

    public static AdmobController instance;

    public string rewardedVideoAdUnitId;
    public string interstitialAdUnitId;

    public RewardBasedVideoAd rewardBasedVideo;
    InterstitialAd interstitial;

    void Awake()
    {
        instance = this;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // The next video is loaded as soon as one closes.
        rewardBasedVideo.OnAdClosed += (sender, args) => RequestRewardBasedVideo();
        RequestRewardBasedVideo();
        RequestInterstitial();
    }

    void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoAdUnitId);
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialAdUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}
