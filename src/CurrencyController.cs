using System;
using ZKWCryptoPlayerPrefs;

//controller for the coins in playerprefs
public class CurrencyController
{
    public const string PREFS_KEY = "Coins";

    public static Action onBalanceChanged = null;
    public static Action<int> onBallanceIncreased = null;

    public static int GetBalance()
    {
        return CPlayerPrefs.GetInt(PREFS_KEY);
    }

    public static void SetBalance(int value)
    {
        CPlayerPrefs.SetInt(PREFS_KEY, value);
        CPlayerPrefs.Save();

        if (onBalanceChanged != null)
            onBalanceChanged();
    }

    public static void CreditBalance(int value)
    {
        SetBalance(GetBalance() + value);

        if (onBallanceIncreased != null)
            onBallanceIncreased(value);
    }

    /// <summary>
    /// Takes value coins; returns false and changes nothing when the balance is short.
    /// </summary>
    public static bool DebitBalance(int value)
    {
        int balance = GetBalance();
        if (balance < value) return false;

        SetBalance(balance - value);
        return true;
    }
}
