/// <summary>
/// Three booster kinds: HAMMER, SHUFFLE and SAME_NUMBER.
/// </summary>
public enum BoosterType
{
    HAMMER,
    SHUFFLE,
    SAME_NUMBER
}
