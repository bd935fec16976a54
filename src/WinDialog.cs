/*
 * Win dialog offering continue or restart; one second after opening it asks RateController to try
 * showing the rate panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinDialog : Dialog
{
    public Text ScoreText;
    public Text ContinuePriceText;
    public GameObject HighScoreGO;

    protected override void Start()
    {
        base.Start();
        Timer.Schedule(this, 1.0f, () =>
        {
            if(RateController.Instance != null)
            {
                RateController.Instance.TryShowRatePanel();
            }
        });
    }

    public void OnContinueButtonClick()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnContinueButtonClick();
        }
        Close();
    }

    public void OnRestartClick()
    {
        // Reloads scene 0, closes this dialog, then shows a level-complete interstitial.
        CUtils.LoadScene(0, true);
        Close();
        CUtils.ShowInterstitialAd(AdmobController.InterstitialType.LevelComplete);
    }
}
