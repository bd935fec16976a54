/// <summary>
/// AdMob settings of GameConfig; the game reads none of them.
/// </summary>
[System.Serializable]
public class Admob
{
}
