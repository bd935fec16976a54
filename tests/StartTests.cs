/*
 * Checks that a fresh start gives the player's turn on an empty 5-wide board, with a next figure
 * drawn from MapTile.INIT_WEIGHT.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheFirstTurnOnAnEmptyBoard()
    {
        GameManager game = Play.Start();

        Assert.Equal(GameState.GamersTurn, game.CurrentState);
        Assert.Equal(5, Play.Map.xSize);
        Assert.All(Enumerable.Range(0, 5), y => Assert.Equal(new int[5], Play.Row(y)));
        Assert.Contains(Play.Map.mapTileNextFigure.weight, MapTile.INIT_WEIGHT);
    }
}
