/*
 * Continues the game after a rewarded video. The reward event only sets a flag; the close event
 * then closes the Win dialog and, 0.5 s later, calls GameManager's continue, so closing an ad
 * without a reward does nothing.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class RewardedButton : MonoBehaviour
{
    private bool wasRewardedReceived;

    private void Start()
    {
        // Handlers are attached only if the video object exists at Start and are removed in
        // OnDestroy.
        if (AdmobController.instance.rewardBasedVideo != null)
        {
            AdmobController.instance.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            AdmobController.instance.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoRewardedOnAdClosed;
        }
    }

    private void OnDestroy()
    {
        if (AdmobController.instance.rewardBasedVideo != null)
        {
            AdmobController.instance.rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            AdmobController.instance.rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoRewardedOnAdClosed;
        }
    }

    public void OnRewardBasedVideoButtonClick()
    {
        AdmobController.instance.ShowRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        wasRewardedReceived = true;
    }

    public void HandleRewardBasedVideoRewardedOnAdClosed(object sender, System.EventArgs args)
    {
        if(wasRewardedReceived)
        {
            // The flag is cleared first so one reward drives only one continue.
            wasRewardedReceived = false;
            DialogController.instance.CloseDialog(DialogType.Win);
            Timer.Schedule(DonotDestroyOnLoad.instance, 0.5f, () =>
            {
                GameManager.Instance.ApplyContinueAlgorithm();
            });
        }
    }
}
