/// <summary>
/// States of GameManager's state machine. One-shot states are replaced by Busy before their
/// handler runs.
/// </summary>
public enum GameState
{
    Menu,
    Initializing,
    Building,
    Processing,
    Busy,
    GamersTurn,
    GamersBoosterTurnHammer,
    GamersBoosterTurnShuffle,
    GamersBoosterTurn8888,
    CheckMoreSteps,
    Merging,
    WaitingBeforeMergingNext,
    GameOver,
    Win
}
