using UnityEngine;

public class RateController : MonoBehaviour
{
    public static RateController Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Opens the Rate dialog until the player has rated.
    /// </summary>
    public void TryShowRatePanel()
    {
        if (Prefs.ratePanelState) return;
        DialogController.instance.ShowDialog(DialogType.Rate, DialogShow.STACK);
    }
}
