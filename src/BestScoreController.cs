/*
 * Keeps a best score per game mode in CPlayerPrefs, always for GameManager.CurrentMode. SetBalance
 * overwrites it unconditionally, while CreditBalance writes only a higher score, firing
 * onBalanceChanged and then onBallanceIncreased.
 */
using UnityEngine;
using System;
using ZKWCryptoPlayerPrefs;

//contoller for interaction with best score in playerprefs
public class BestScoreController
{
    public const string PREFS_KEY = "BestScore";

    public static Action onBalanceChanged = null;
    public static Action<int> onBallanceIncreased = null;

    private static int GetBestScoreByMode(GameMode currentMode)
    {
        // The key is PREFS_KEY followed by the mode's integer value, so mode 2 reads "BestScore2".
        return CPlayerPrefs.GetInt(PREFS_KEY + (int)currentMode);
    }

    private static void SetBestScoreByMode(GameMode currentMode, int value)
    {
        CPlayerPrefs.SetInt(PREFS_KEY + (int)currentMode, value);
        CPlayerPrefs.Save();
    }

    public static int GetBalance()
    {
        return GetBestScoreByMode(GameManager.CurrentMode);
    }

    public static void SetBalance(int value)
    {
        SetBestScoreByMode(GameManager.CurrentMode, value);

        if (onBalanceChanged != null)
            onBalanceChanged();
    }

    public static void CreditBalance(int value)
    {
        int oldValue = GetBalance();
        // An equal or lower score leaves the stored value unchanged and fires no event.
        if (oldValue < value)
        {
            SetBestScoreByMode(GameManager.CurrentMode, value);

            if (onBalanceChanged != null)
                onBalanceChanged();

            if (onBallanceIncreased != null)
                onBallanceIncreased(value);
        }
    }
}
