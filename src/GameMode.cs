/// <summary>
/// Nothing sets GameManager.CurrentMode, so its default, MODE_8, is the game's mode. NONE is the
/// board of the largest tile.
/// </summary>
public enum GameMode
{
    MODE_8 = 0,
    NONE
}
