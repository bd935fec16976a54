using System;

/// <summary>
/// A game saved on pause: score, continue state and the weight of every cell.
/// </summary>
[Serializable]
public class SavedSession
{
    public int CurrentScore;
    public bool isFirstUsegeContinueInCurrentSession;
    public int continuePrice;
    public int[] mapWeightList;
}
