/*
 * Maps each saved setting or progress value to a static property over PlayerPrefs, whose getter
 * gives the default used while its key has never been written. Booleans go through GetBool and
 * SetBool, which store them as the ints 1 and 0. Booster tutorial flags use one key per booster
 * type number. Reads and writes go straight to PlayerPrefs with nothing cached here, so a read
 * returns the last value set under that key.
 */
using UnityEngine;

/// <summary>
/// The game's settings and progress, kept in PlayerPrefs.
/// </summary>
public static class Prefs
{
    public static int selectedFigure
    {
        get { return PlayerPrefs.GetInt("selected_figure", 0); }
        set { PlayerPrefs.SetInt("selected_figure", value); }
    }

    public static int dailyRewardDays
    {
        get { return PlayerPrefs.GetInt("daily_reward_days", 0); }
        set { PlayerPrefs.SetInt("daily_reward_days", value); }
    }

    public static string dailyRewardLastDate
    {
        get { return PlayerPrefs.GetString("daily_reward_last_date", string.Empty); }
        set { PlayerPrefs.SetString("daily_reward_last_date", value); }
    }

    public static bool isNightMode
    {
        get { return GetBool("is_night_mode", false); }
        set { SetBool("is_night_mode", value); }
    }

    public static int maxWeightOnMapReported
    {
        get { return PlayerPrefs.GetInt("max_weight_on_map_reported", 0); }
        set { PlayerPrefs.SetInt("max_weight_on_map_reported", value); }
    }

    /// <summary>
    /// Defaults to true, unlike the other flags, so an install with no saved key reads as a first
    /// start until this is set false.
    /// </summary>
    public static bool isNowFirstStartApplication
    {
        get { return GetBool("is_now_first_start_application", true); }
        set { SetBool("is_now_first_start_application", value); }
    }

    public static int countGameSession
    {
        get { return PlayerPrefs.GetInt("count_game_session", 0); }
        set { PlayerPrefs.SetInt("count_game_session", value); }
    }

    public static bool firstTutorialPanelState
    {
        get { return GetBool("first_tutorial_panel_state", false); }
        set { SetBool("first_tutorial_panel_state", value); }
    }

    public static bool firstTutorialPanelRunningState
    {
        get { return GetBool("first_tutorial_panel_running_state", false); }
        set { SetBool("first_tutorial_panel_running_state", value); }
    }

    public static int selectedBoosterId
    {
        get { return PlayerPrefs.GetInt("selected_booster_id", 0); }
        set { PlayerPrefs.SetInt("selected_booster_id", value); }
    }

    public static bool ratePanelState
    {
        get { return GetBool("rate_panel_state", false); }
        set { SetBool("rate_panel_state", value); }
    }

    public static bool GetBoosterTutorialStateByType(BoosterType boosterType)
    {
        // The key ends in the enum's integer value, so a booster type numbered 2 uses
        // booster_tutorial_state_2; renumbering the enum would point saved flags at other
        // boosters.
        return GetBool("booster_tutorial_state_" + (int)boosterType, false);
    }

    public static void SetBoosterTutorialStateByType(BoosterType boosterType, bool value)
    {
        SetBool("booster_tutorial_state_" + (int)boosterType, value);
    }

    static bool GetBool(string key, bool defaultValue)
    {
        // Only a stored 1 reads as true, so a stored 2 gives false; the default goes in as 1 or 0
        // so that an unset key returns the given bool.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
