/*
 * Keeps the current game's score in one static int and notifies listeners: SetBalance raises only
 * onBalanceChanged, while CreditBalance raises onBalanceChanged and then onBallanceIncreased with
 * the amount added.
 */
using System;

//controller for the score of the current game
public class ScoreController
{
    public static Action onBalanceChanged = null;
    public static Action<int> onBallanceIncreased = null;

    static int balance;

    public static int GetBalance()
    {
        return balance;
    }

    public static void SetBalance(int value)
    {
        balance = value;

        if (onBalanceChanged != null)
            onBalanceChanged();
    }

    public static void CreditBalance(int value)
    {
        balance += value;

        if (onBalanceChanged != null)
            onBalanceChanged();

        if (onBallanceIncreased != null)
            onBallanceIncreased(value);
    }
}
