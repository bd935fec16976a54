/*
 * xUnit tests of the daily reward streak, Play Games sign-in, and score reporting at game over.
 * Play.Start begins with empty PlayerPrefs, so values an earlier session would leave, such as the
 * last reward date and streak, are set in its beforeStart callback. ClaimPays clicks Claim and
 * then checks both the number of flying coins and the final balance.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class RewardAndLeaderboardTests
{
    static void Yesterday(int streak)
    {
        // The last reward was exactly one day ago, so the next start continues the streak.
        Prefs.dailyRewardLastDate = Convert.ToString(DateTime.Now.AddDays(-1));
        Prefs.dailyRewardDays = streak;
    }

    static CellDailyReward[] Cells() => Play.Dialog<DailyRewardDialog>().cellDailyRewardList.ToArray();

    static void ClaimPays(int coins, int flies)
    {
        int before = CurrencyController.GetBalance();
        Program.Click("DailyRewardDialog", "Claim", new object[0]);
        // The flies are counted mid-flight at 0.65 s. The credit is checked only after Settle and
        // 2 more seconds.
        Engine.Run(0.65f);
        Assert.Equal(flies, UnityEngine.Object.FindObjectsOfType<RubyFly>().Length);
        Program.Settle();
        Engine.Run(2f);
        Assert.Equal(before + coins, CurrencyController.GetBalance());
        Assert.Null(Play.Dialog<DailyRewardDialog>());
    }

    [Fact]
    public void FirstStartShowsDailyRewardAndClaimPaysDayOne()
    {
        Play.Start(dailyReward: true);

        Assert.NotNull(Play.Dialog<DailyRewardDialog>());
        Assert.Equal(0, Prefs.dailyRewardDays);
        // The reward date is stamped from TimeProvider.LastReceovedDateTime as soon as the dialog
        // shows, before any claim.
        Assert.Equal(Convert.ToString(TimeProvider.LastReceovedDateTime), Prefs.dailyRewardLastDate);
        Assert.Equal(SceneBuilder.DailyPrices, Cells().Select(c => c.stars));
        Assert.Equal(SceneBuilder.DailyPrices.Select(p => p.ToString()), Cells().Select(c => c.starsText.text));
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Cells().Select(c => c.todayGO.activeSelf));
        Assert.All(Cells(), c => Assert.False(c.claimedGO.activeSelf));
        // Day one pays 10 coins in a single fly.
        ClaimPays(10, 1);
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 0)]
    [InlineData(0, -1)]
    public void StreakAdvancesOnlyAfterExactlyOneDay(int daysAgo, int streak)
    {
        Play.Start(() =>
        {
            Prefs.dailyRewardLastDate = Convert.ToString(DateTime.Now.AddDays(-daysAgo));
            Prefs.dailyRewardDays = 2;
        }, dailyReward: true);

        // One day ago advances streak 2 to 3, and two days ago resets it to 0. The same day shows
        // no dialog and leaves the streak at 2.
        if (streak < 0)
        {
            Assert.Null(Play.Dialog<DailyRewardDialog>());
            Assert.Equal(2, Prefs.dailyRewardDays);
            return;
        }
        Assert.Equal(streak, Prefs.dailyRewardDays);
        // The cell at the streak index is today's, and every earlier cell is marked claimed.
        Assert.Equal(Enumerable.Range(0, 7).Select(i => i == streak), Cells().Select(c => c.todayGO.activeSelf));
        Assert.Equal(Enumerable.Range(0, 7).Select(i => i < streak), Cells().Select(c => c.claimedGO.activeSelf));
    }

    [Fact]
    public void ClaimSplitsStarsOverFliesWithTheRemainderOnTheLast()
    {
        Play.Start(() => Yesterday(4), dailyReward: true);

        // Streak 4 advances to 5, and that cell pays 80 coins over six flies.
        ClaimPays(80, 6);
    }

    [Fact]
    public void PastTheTableLastCellGetsRandomStars()
    {
        Play.Start(() => Yesterday(6), dailyReward: true);

        // Streak 6 becomes 7, past the seven cells, so the last cell is reused with random stars
        // from 100 to 999, labelled Day 8, and paid in 7 flies.
        CellDailyReward last = Cells()[6];
        Assert.Equal(7, Prefs.dailyRewardDays);
        Assert.InRange(last.stars, 100, 999);
        Assert.Equal(last.stars.ToString(), last.starsText.text);
        Assert.Equal("Day 8", last.dayText.text);
        Assert.True(last.todayGO.activeSelf);
        Assert.All(Cells().Take(6), c => Assert.True(c.claimedGO.activeSelf));
        ClaimPays(last.stars, 7);
    }

    [Fact]
    public void SignInPausesTheGameForHalfASecond()
    {
        Play.Start();
        Assert.Contains("[PlayGames] Sign-in accepted", Engine.LogLines);
        Assert.False(GameManager.PopUpPausedGame);

        // A new services object pauses the game for between 0.4 s and 0.6 s, while the sign-in at
        // start left it unpaused.
        new GoogleGameServices();
        Assert.True(GameManager.PopUpPausedGame);
        Engine.Run(0.4f);
        Assert.True(GameManager.PopUpPausedGame);
        Engine.Run(0.2f);
        Assert.False(GameManager.PopUpPausedGame);
    }

    [Fact]
    public void DeclinedSignInIsRememberedAndSkippedNextStart()
    {
        Play.Start(() => PlayGamesPlatform.DeclineSignIn = true);
        Assert.Contains("[PlayGames] Sign-in declined", Engine.LogLines);
        Assert.Equal(1, PlayerPrefs.GetInt("declined_play_services"));

        // The first start stored declined_play_services=1. Setting that flag before this start
        // makes it skip sign-in altogether.
        Play.Start(() => PlayerPrefs.SetInt("declined_play_services", 1));
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("[PlayGames] Sign-in"));
    }

    [Theory]
    [InlineData(40, 5, new long[] { 40 }, new long[] { 7 })]
    [InlineData(90, 7, null, null)]
    public void GameOverReportsBestScoreAndNewLargestTile(int best, int reported, long[] scores, long[] maxWeights)
    {
        GameManager game = Play.Start(() => Prefs.maxWeightOnMapReported = reported);
        int[] a = { 1, 2, 1, 2, 1 }, b = { 2, 1, 2, 1, 2 };
        // A full board of alternating 1 and 2, with a 7 in the middle of the bottom row, so
        // CheckMoreSteps ends the game.
        Play.Board(a, b, a, b, new[] { 1, 2, 7, 2, 1 });
        ScoreController.SetBalance(40);
        BestScoreController.SetBalance(best);
        game.ChangeState(GameState.CheckMoreSteps);
        Program.Settle();

        Assert.NotNull(Play.Dialog<WinDialog>());
        PlayGamesPlatform.Scores.TryGetValue("LEADERBOARD_ID_MODE_8", out var s);
        PlayGamesPlatform.Scores.TryGetValue("LEADERBOARD_ID_MAX_WEIGHT", out var m);
        // Score 40 is posted when it reaches the best of 40 and skipped when below the best of 90.
        // The 7 is posted only when above the recorded 5, and both cases leave 7 recorded.
        Assert.Equal(scores, s);
        Assert.Equal(maxWeights, m);
        Assert.Equal(7, Prefs.maxWeightOnMapReported);
    }

    [Theory]
    [InlineData(false, false, 1, 0)]
    [InlineData(true, false, 1, 0)]
    [InlineData(true, true, 0, 1)]
    public void ShowLeaderboardSignsInFirstWhenDeclined(bool declineAtStart, bool declineAtShow, int shown, int declined)
    {
        // After a decline at start, the leaderboard click retries sign-in. Success clears
        // declined_play_services and shows the board; a second decline keeps the flag at 1 and
        // shows nothing.
        Play.Start(() => PlayGamesPlatform.DeclineSignIn = declineAtStart);
        PlayGamesPlatform.DeclineSignIn = declineAtShow;
        // TakeLog separates the sign-in lines from start from those the click produces. No new
        // attempt is logged when start already signed in.
        Engine.TakeLog();
        Play.Do("show Pause");
        Play.Do("click PauseDialog OnUILeaderBoard");

        Assert.Equal(shown, PlayGamesPlatform.LeaderboardShownCount);
        Assert.Equal(declined, PlayerPrefs.GetInt("declined_play_services"));
        Assert.Equal(declineAtStart, Engine.LogLines.Any(l => l.StartsWith("[PlayGames] Sign-in")));
    }
}
