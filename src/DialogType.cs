/// <summary>
/// One per dialog; the value is its slot in DialogController.baseDialogs.
/// </summary>
public enum DialogType
{
    Win,
    Win2048,
    Shop,
    Pause,
    HowtoPlay,
    DailyReward,
    BoosterExplanation,
    Rate,
    Settings,
    Quit,
    QuitGame,
    RewardedVideo,
    Bonus
}
