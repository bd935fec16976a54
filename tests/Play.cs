using System;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the main scene as the example builds it, in a fresh world with empty PlayerPrefs.
/// </summary>
static class Play
{
    /// <summary>
    /// beforeStart sets PlayerPrefs as an earlier session left them; unless dailyReward, today's
    /// reward counts as taken, so no dialog opens over the board.
    /// </summary>
    public static GameManager Start(Action beforeStart = null, bool dailyReward = false)
    {
        Engine.Reset();
        typeof(GoogleGameServices).GetField("LoggedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        GameManager.PopUpPausedGame = false;
        Array.Clear(CGameState.friendAvatars);
        if (!dailyReward) Prefs.dailyRewardLastDate = Convert.ToString(DateTime.Now);
        beforeStart?.Invoke();
        Program.Start();
        return GameManager.Instance;
    }

    public static MapManager Map
    {
        get { return MapManager.instance; }
    }

    /// <summary>
    /// Sets the board from rows of weights, the top row first, as the screen shows it.
    /// </summary>
    public static void Board(params int[][] rows)
    {
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0; x < rows[r].Length; x++)
            {
                MapTile tile = Map.mapTiles[x, rows.Length - 1 - r];
                tile.weight = rows[r][x];
                tile.UpdateWeightAndColor();
            }
        }
    }

    public static int[] Row(int y)
    {
        var row = new int[Map.xSize];
        for (int x = 0; x < row.Length; x++) row[x] = Map.mapTiles[x, y].weight;
        return row;
    }

    public static void Do(string command)
    {
        Program.Command(command);
    }

    public static T Dialog<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
