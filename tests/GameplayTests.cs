/*
 * xUnit tests of the board rules: where the next figure drops, how equal neighbours merge and
 * chain, how tiles fall into gaps, when the game ends, and how the game is saved, resumed and
 * shuffled. Boards are built with Play.Board, top row first, or with Fill. They are read back with
 * Play.Row(y), where y 0 is the bottom row. Tests act through Play commands or MapManager and
 * GameManager calls, then let Program.Settle or Engine.Run finish the animations before reading
 * weights, states and stored prefs.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityStandIn;
using Xunit;
using ZKWCryptoPlayerPrefs;

public class GameplayTests
{
    static int[] R(params int[] w) => w;
    /// <summary>
    /// One column step changes the value by 1 and one row step by 2, both modulo 5, so neighbours
    /// never match: P(0,0)=1, P(1,0)=2, P(0,1)=3.
    /// </summary>
    static int P(int x, int y) => 1 + (x + 2 * y) % 5; // no equal neighbours

    static void Fill(Func<int, int, int> w)
    {
        // w receives the tile's row, then its column, which the lambdas name x and y.
        foreach (MapTile t in Play.Map.mapTiles) { t.weight = w(t.row, t.column); t.UpdateWeightAndColor(); }
    }

    static void Next(int w)
    {
        Play.Map.mapTileNextFigure.weight = w;
        Play.Map.mapTileNextFigure.UpdateWeightAndColor();
    }

    [Fact]
    public void NextFigureSwingsDropsOnItsColumnAndAFullColumnIgnoresTheTap()
    {
        GameManager game = Play.Start();
        MapTile next = Play.Map.mapTileNextFigure;
        // The bottom row is {1,0,3}, and column 0 is filled to the top with 1,2,1,2,1.
        Play.Board(R(1), R(2), R(1), R(2, 0, 4), R(1, 0, 3));
        // The next figure swings across waypoints, and at waypoint 3 it sits above column 3.
        Engine.RunUntil(() => next.indexWayPoint == 3, 5);
        Assert.Equal(Play.Map.mapTiles[3, 0].transform.position.x, next.transform.position.x);
        Next(5);
        // Column 2 holds 3 and 4, so the 5 lands on row 2. Its neighbours, 4 below and 1 to the
        // left, differ, so nothing merges.
        Play.Do("drop 2");
        Assert.Equal(new[] { 1, 0, 5, 0, 0 }, Play.Row(2));
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
        Assert.InRange(next.weight, 1, 4);
        int w = next.weight;
        // Column 0 is full, so this drop is ignored: row 4 keeps its lone 1 and the next figure
        // keeps its weight.
        Play.Do("drop 0");
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Play.Row(4));
        Assert.Equal(w, next.weight);
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    [Fact]
    public void MergeGoesIntoTheDroppedTileThenChainsIntoTheFallenTileAndScores()
    {
        Play.Start();
        Play.Board(R(0, 0, 3), R(0, 0, 6, 3));
        Next(6);
        // The 6 lands on row 0 beside the other 6, and they merge into it as 7. The 3 above then
        // falls beside the other 3, and they merge into the fallen tile as 4.
        Play.Do("drop 1");
        Assert.Equal(new[] { 0, 7, 4, 0, 0 }, Play.Row(0));
        Assert.Equal(new int[5], Play.Row(1));
        // 18 equals the sum of the merged weights, 6+6+3+3, and it is also stored as the best
        // score.
        Assert.Equal(18, ScoreController.GetBalance());
        Assert.Equal(18, CPlayerPrefs.GetInt("BestScore0"));
        Assert.Equal(5, MapTile.CURRENT_MAX_INIT_WEIGHT);
    }

    [Fact]
    public void EveryEqualNeighbourMergesIntoTheDroppedTileOneStepUp()
    {
        Play.Start();
        Play.Board(R(3, 0, 3), R(2, 3, 2));
        Next(3);
        // The dropped 3 lands on row 1 with a 3 to its left, its right and below it. All three
        // merge into it, it rises only one step to 4, and it falls to row 0. 12 equals four tiles
        // of 3.
        Play.Do("drop 1");
        Assert.Equal(new[] { 2, 4, 2, 0, 0 }, Play.Row(0));
        Assert.Equal(new int[5], Play.Row(1));
        Assert.Equal(12, ScoreController.GetBalance());
    }

    [Fact]
    public void SeparatePairsMergeEachIntoItsOwnFallenTile()
    {
        Play.Start();
        Play.Board(R(0, 5), R(0, 3, 5), R(3, 2, 1));
        // Removing the 2 drops column 1's 3 and 5 by one row. Each lands beside an equal tile, the
        // 3 on its left and the 5 on its right, giving 4 on row 0 and 6 on row 1.
        Play.Map.mapTiles[1, 0].ExplodeByHammerBooster();
        Play.Map.AnimExplode();
        Program.Settle();
        Assert.Equal(new[] { 0, 4, 1, 0, 0 }, Play.Row(0));
        Assert.Equal(new[] { 0, 6, 0, 0, 0 }, Play.Row(1));
        Assert.Equal(GameState.GamersTurn, GameManager.Instance.CurrentState);
    }

    [Fact]
    public void FullBoardWithoutMergeEndsTheGameOnTheMode8Board()
    {
        Play.Start();
        // The board is full except the top-right cell (4,4), with no equal neighbours.
        Fill((x, y) => x == 4 && y == 4 ? 0 : P(x, y));
        ScoreController.SetBalance(40);
        BestScoreController.SetBalance(40);
        // Pausing writes save0, as the save test shows, so the later check proves that game over
        // erases it.
        Play.Do("pause");
        Next(3);
        // The 3 lands at (4,4) beside P(3,4)=2 and P(4,3)=1, so nothing merges and the full board
        // ends the game.
        Play.Do("drop 4");
        Assert.All(Enumerable.Range(0, 5), y => Assert.Equal(new int[5], Play.Row(y)));
        Assert.Equal(0, Play.Map.mapTileNextFigure.weight);
        Assert.Equal("", CPlayerPrefs.GetString("save0"));
        Assert.Equal(DialogType.Win, Play.Dialog<WinDialog>().dialogType);
        Assert.Equal(GameMode.MODE_8, GameManager.CurrentMode);
        Assert.Equal(new long[] { 40 }, PlayGamesPlatform.Scores["LEADERBOARD_ID_MODE_8"]);
    }

    [Fact]
    public void PauseSavesTheGameTheNextStartResumesItAndRestartClearsIt()
    {
        // A unique temp file keeps this saved state apart from any other prefs file.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        GameManager game = Play.Start();
        Engine.UsePrefsFile(path);
        Play.Board(R(0, 5), R(3, 2, 0, 0, 1));
        ScoreController.SetBalance(30);
        game.continuePrice = 900;
        game.isFirstUsegeContinueInCurrentSession = true;
        Play.Do("pause");
        PlayerPrefs.Save();
        // The second Start loads from the same file, which is then deleted. The board, score,
        // continue price and flag all come back.
        game = Play.Start(() => Engine.UsePrefsFile(path));
        File.Delete(path);
        Assert.Equal(new[] { 0, 5, 0, 0, 0 }, Play.Row(1));
        Assert.Equal(new[] { 3, 2, 0, 0, 1 }, Play.Row(0));
        Assert.Equal(30, ScoreController.GetBalance());
        Assert.Equal(900, game.continuePrice);
        Assert.True(game.isFirstUsegeContinueInCurrentSession);
        Play.Do("show Pause");
        // Restart erases the save, empties the board and resets the score.
        Play.Do("click PauseDialog OnRestartClick");
        Assert.Equal("", CPlayerPrefs.GetString("save0"));
        Assert.Equal(new int[5], Play.Row(0));
        Assert.Equal(0, ScoreController.GetBalance());
    }

    [Fact]
    public void WinStateShowsWin2048ClearsTheSaveAndReports()
    {
        GameManager game = Play.Start();
        Play.Board(R(11, 3));
        Play.Do("pause");
        // Forcing the Win state with an 11 on the board shows the Win2048 variant and posts 11 as
        // the largest tile.
        game.ChangeState(GameState.Win);
        Program.Settle();
        Assert.Equal(DialogType.Win2048, Play.Dialog<WinDialog>().dialogType);
        Assert.Equal("", CPlayerPrefs.GetString("save0"));
        Assert.Equal(new long[] { 11 }, PlayGamesPlatform.Scores["LEADERBOARD_ID_MAX_WEIGHT"]);
    }

    [Theory]
    [InlineData(3, 4, 4, 4, 9, true)]
    [InlineData(0, 4, 1, 4, 9, true)]
    [InlineData(4, 2, 4, 3, 9, true)]
    [InlineData(1, 1, 2, 2, 9, false)]
    [InlineData(3, 4, 4, 4, 0, false)]
    public void CheckMoreStepsAndGameOverCoverTheLastRowAndColumn(int ax, int ay, int bx, int by, int w, bool moves)
    {
        Play.Start();
        // Only the two chosen cells get weight w. Adjacent pairs in row 4 or column 4 must count
        // as a move, while the diagonal pair (1,1)-(2,2) does not.
        Fill((x, y) => x == ax && y == ay || x == bx && y == by ? w : P(x, y));
        Assert.Equal(moves, Play.Map.CheckMoreSteps());
        // With w 0 both cells are empty: CheckMoreSteps finds no pair, yet CheckGameOver still
        // reports false.
        Assert.Equal(w != 0, Play.Map.CheckGameOver());
    }

    [Theory]
    [InlineData(1, 2, 1)]
    [InlineData(0, 2, 2)]
    public void TilesAboveFallOverSeveralGaps(int gap1, int gap2, int bottom)
    {
        GameManager game = Play.Start();
        // Column 0 holds 1 to 5 from the bottom up, and column 1 holds 7 under 6.
        Play.Board(R(5), R(4), R(3), R(2, 6), R(1, 7));
        MapTile[,] m = Play.Map.mapTiles;
        // Case (1,2) removes 2 and 3, leaving 1,4,5. Case (0,2) removes 1 and 3, leaving 2,4,5.
        m[0, gap1].ExplodeByHammerBooster();
        m[0, gap2].ExplodeByHammerBooster();
        m[1, 0].ExplodeByHammerBooster();
        game.ChangeState(GameState.Busy);
        Play.Map.AnimExplode();
        // Right after AnimExplode, the tiles that receive 4 and 5 start at the heights of rows 3
        // and 4, taken from column 1. The state stays Busy at 0.07 s.
        Assert.Equal(m[1, 3].transform.position.y, m[0, 1].transform.position.y, 3);
        Assert.Equal(m[1, 4].transform.position.y, m[0, 2].transform.position.y, 3);
        Engine.Run(0.07f);
        Assert.Equal(GameState.Busy, game.CurrentState);
        Program.Settle();
        Assert.Equal(new[] { bottom, 4, 5, 0, 0 }, Enumerable.Range(0, 5).Select(y => m[0, y].weight));
        Assert.Equal(6, m[1, 0].weight);
        // After settling, row 2 of column 0 is back at its grid height.
        Assert.Equal(m[1, 2].transform.position.y, m[0, 2].transform.position.y, 3);
    }

    [Fact]
    public void ShuffleKeepsABoardWithAMoveAndEndsTheGameWhenNoneIsFound()
    {
        Play.Start();
        Fill((x, y) => x < 2 && y == 0 ? 7 : P(x, y));
        // The two 7s form a move, so the board is kept as it was.
        Play.Map.CheckBoardAndShuffle(false, false);
        Program.Settle();
        Assert.Equal(new[] { 7, 7, 3, 4, 5 }, Play.Row(0));
        Assert.Equal(GameState.GamersTurn, GameManager.Instance.CurrentState);
        // All 25 weights differ, so no arrangement has a move. The shuffle therefore ends the game
        // and clears the board.
        Fill((x, y) => 1 + x + 5 * y);
        Play.Map.CheckBoardAndShuffle(false, false);
        Program.Settle();
        Assert.Equal(DialogType.Win, Play.Dialog<WinDialog>().dialogType);
        Assert.Equal(new int[5], Play.Row(0));
    }
}
