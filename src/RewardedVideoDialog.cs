/*
 * Shows a rewarded-video amount from config and credits that amount whenever the dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoDialog : Dialog
{
    public Text amountText;
    public Text messageText;

    protected override void Start()
    {
        base.Start();
        SetAmount(ConfigController.Config.rewardedVideoAmount);
    }

    public void SetAmount(int amount)
    {
        amountText.text = amount.ToString();
        // The text set in the scene is used as the format string, with {0} taking the amount.
        messageText.text = string.Format(messageText.text, amount);
    }

    public void Claim()
    {
        Close();
    }

    public override void Close()
    {
        base.Close();
        // The credited amount is parsed back from amountText, so it equals whatever SetAmount last
        // wrote.
        CurrencyController.CreditBalance(int.Parse(amountText.text));
    }
}
