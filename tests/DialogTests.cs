/*
 * xUnit tests that drive the dialog layer in a freshly started scene. They cover stacking and
 * replacing dialogs, the pause menu, the rate, quit, reward and bonus dialogs, and the win flow.
 * Every test begins with Play.Start. It then issues Play commands or calls DialogController and
 * the dialogs directly, and lets time pass with Engine.Run or Program.Settle before asserting.
 * Open() reports what is left on screen as a comma-joined list of dialog types, so an empty string
 * means no dialog is open.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class DialogTests
{
    static DialogController DC => DialogController.instance;

    /// <summary>
    /// Each open dialog contributes its dialogType name. When no dialog exists the result is the
    /// empty string, which several tests assert after a close.
    /// </summary>
    static string Open() => string.Join(",", Object.FindObjectsOfType<Dialog>().Select(d => d.dialogType));

    /// <summary>
    /// The bool returned by TryParseHtmlString is dropped. Only well-formed hex colours such as
    /// #1a0025 are passed in.
    /// </summary>
    static Color Html(string s) { ColorUtility.TryParseHtmlString(s, out Color c); return c; }

    [Fact]
    public void DialogsStackReplaceAndBlockTheBoard()
    {
        Play.Start();
        Play.Do("show Pause");
        Play.Do("show Settings");
        Assert.Equal(DialogType.Settings, DC.GetCurrentDialog().dialogType);
        // Settings is the top dialog here, so REPLACE_CURRENT swaps it for Quit while Pause stays
        // beneath.
        DC.ShowDialog(DialogType.Quit, DialogShow.REPLACE_CURRENT);
        // Dialogs are already open, so this Shop request is dropped. The "Pause,Quit" check after
        // Settle shows that neither Settings nor Shop remains.
        DC.ShowDialog(DialogType.Shop, DialogShow.DONT_SHOW_IF_OTHERS_SHOWING);
        Program.Settle();
        Assert.Equal("Pause,Quit", Open());
        // While dialogs are open, a tap and a drop on column 2 must leave all five rows at zero
        // weight.
        Play.Do("tap");
        Play.Do("drop 2");
        Assert.All(Enumerable.Range(0, 5), y => Assert.Equal(new int[5], Play.Row(y)));
        var pause = Play.Dialog<PauseDialog>();
        DC.CloseDialog(DialogType.Pause);
        Program.Settle();
        // Unity's overloaded == reports a destroyed object as null, which a plain reference check
        // like Assert.Null would not see.
        Assert.True(pause == null);
        Assert.Equal(DialogType.Quit, DC.GetCurrentDialog().dialogType);
        DC.CloseDialog(DialogType.Quit);
        Program.Settle();
        Assert.False(DC.IsDialogShowing());
        // Once no dialog is open, the same drop lands on the bottom cell of column 2.
        Play.Do("drop 2");
        Assert.NotEqual(0, Play.Map.mapTiles[2, 0].weight);
    }

    [Fact]
    public void PauseContinuesHowToPlayDayNightSkinsAndLeaderboard()
    {
        Play.Start();
        Play.Do("key Escape");
        Play.Do("click PauseDialog OnContinueClick");
        Assert.Equal("", Open());
        Play.Do("key Escape");
        // How to Play takes the place of the pause menu rather than stacking on it.
        Play.Do("click PauseDialog OnHowToPlayClick");
        Assert.Equal("HowtoPlay", Open());
        DC.CloseDialog(DialogType.HowtoPlay);
        Play.Do("key Escape");
        var p = Play.Dialog<PauseDialog>();
        var game = GameManager.Instance;
        // Night mode recolours both the game background and the pause panel and fades the stroke
        // line to alpha 0.3. The second click restores the day colour and full alpha.
        Play.Do("click PauseDialog OnDayNightClick");
        Assert.True(Prefs.isNightMode);
        Assert.Equal(Html("#1a0025"), game.GamePlay_Bg_Image.color);
        Assert.Equal(Html("#1a0025"), p.Bg_Image.color);
        Assert.Equal(0.3f, game.GamePlay_StrokeLine_Image.color.a);
        Play.Do("click PauseDialog OnDayNightClick");
        Assert.False(Prefs.isNightMode);
        Assert.Equal(Html("#fbf8f0"), p.Bg_Image.color);
        Assert.Equal(1f, game.GamePlay_StrokeLine_Image.color.a);
        // Picking figure 2 sets its preview to scale 1 and shrinks the other previews to 0.7. It
        // also stores the choice and switches every board tile to skins[2].
        Play.Do("click PauseDialog OnSelectFigureClick 2");
        Assert.Equal(Vector3.one, p.skinsArray[2].localScale);
        Assert.Equal(Vector3.one * 0.7f, p.skinsArray[0].localScale);
        Assert.Equal(2, Prefs.selectedFigure);
        Assert.All(Object.FindObjectsOfType<MapTile>(), t => Assert.Same(t.skins[2], t.figureSprite.sprite));
        Play.Do("click PauseDialog OnUILeaderBoard");
        Assert.Equal(1, PlayGamesPlatform.LeaderboardShownCount);
    }

    [Fact]
    public void EscapeOpensNoPauseOverAnotherDialog()
    {
        Play.Start();
        Play.Do("show Shop");
        // Escape opens the pause menu only when nothing else is open, so Shop stays the sole
        // dialog.
        Play.Do("key Escape");
        Assert.Equal("Shop", Open());
    }

    [Fact]
    public void SettingsShowsAndStoresTheFigure()
    {
        // Figure 1, stored before start, must show as the second toggle of circle, square, hex.
        Play.Start(() => Prefs.selectedFigure = 1);
        Play.Do("show Settings");
        var s = Play.Dialog<SettingsDialog>();
        Assert.Equal(new[] { false, true, false }, new[] { s.toggleCircle.isOn, s.toggleSquare.isOn, s.toggleHex.isOn });
        Play.Do("click SettingsDialog OnSelectFigureClick 2");
        Assert.Equal(2, Prefs.selectedFigure);
    }

    [Fact]
    public void WinShowsRateAndFiveStarsOpenTheStore()
    {
        Play.Start();
        DC.ShowDialog(DialogType.Win, DialogShow.STACK);
        // The rate dialog follows Win after a delay between 0.9 s and 1.1 s: it is absent at 0.9 s
        // and present at 1.1 s.
        Engine.Run(0.9f);
        Assert.Null(Play.Dialog<RateDialog>());
        Engine.Run(0.2f);
        var r = Play.Dialog<RateDialog>();
        // A full slider lights five stars and shows the rate button.
        r.starsSlider.value = 1f;
        r.OnValueChangedStarsSlider();
        Assert.Equal(5, r.listStartGO.Count(g => g.activeSelf));
        Assert.True(r.rateButtonGO.activeSelf);
        r.OnRate();
        // With five stars the store URL opens between 0.7 s and 0.9 s after OnRate, and the
        // follow-up panel appears at the same moment.
        Engine.Run(0.7f);
        Assert.Empty(Engine.OpenedUrls);
        Assert.False(r.subPanel2.activeSelf);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "market://details?id=" + ConfigController.Config.androidPackageID }, Engine.OpenedUrls);
        Assert.True(r.subPanel2.activeSelf);
        Assert.True(Prefs.ratePanelState);
        int coins = CurrencyController.GetBalance();
        // Claiming twice credits 100 coins only once and closes the rate dialog, leaving Win open.
        r.Claim();
        r.Claim();
        Program.Settle();
        Assert.Equal("Win", Open());
        Assert.Equal(coins + 100, CurrencyController.GetBalance());
    }

    [Theory]
    [InlineData(0.06f, 0)]
    [InlineData(0.1f, 1)]
    [InlineData(0.6f, 3)]
    [InlineData(0.7f, 4)]
    public void StarsFromTheSliderAndOnlyFourOrMoreOpenTheStore(float value, int stars)
    {
        // The cases trace the slider mapping: 0.06 gives no star, 0.1 one, 0.6 three, 0.7 four.
        Play.Start();
        Play.Do("show Rate");
        var r = Play.Dialog<RateDialog>();
        r.starsSlider.value = value;
        r.OnValueChangedStarsSlider();
        Assert.Equal(stars, r.listStartGO.Count(g => g.activeSelf));
        Assert.Equal(stars > 0, r.rateButtonGO.activeSelf);
        r.OnRate();
        // Below four stars the follow-up panel opens at once and no URL follows. At four or more
        // it opens only with the delayed store URL, so after 1 s it is active in every case.
        Assert.Equal(stars < 4, r.subPanel2.activeSelf);
        Engine.Run(1f);
        Assert.Equal(stars < 4 ? 0 : 1, Engine.OpenedUrls.Count);
        Assert.True(r.subPanel2.activeSelf);
    }

    [Fact]
    public void RateIsNotShownOnceRated()
    {
        Play.Start(() => Prefs.ratePanelState = true);
        // With the rating already stored, Win stays alone even after 2 s, past the 1.1 s at which
        // the rate dialog otherwise shows.
        Play.Do("show Win");
        Engine.Run(2f);
        Assert.Equal("Win", Open());
    }

    [Theory]
    [InlineData("Quit", true)]
    [InlineData("Quit", false)]
    [InlineData("QuitGame", true)]
    [InlineData("QuitGame", false)]
    public void QuitDialogsQuitOnYesOnly(string type, bool yes)
    {
        Play.Start();
        Play.Do("show " + type);
        // The button name is built from the type, for example "click QuitGameDialog OnNoClick".
        // Either answer closes the dialog, but only Yes requests a quit.
        Play.Do("click " + type + "Dialog On" + (yes ? "Yes" : "No") + "Click");
        Assert.Equal(yes, Engine.QuitRequested);
        Assert.Equal("", Open());
    }

    [Fact]
    public void RewardedVideoDialogShowsAndPaysTheAmount()
    {
        Play.Start();
        Play.Do("show RewardedVideo");
        var v = Play.Dialog<RewardedVideoDialog>();
        // A fresh start holds zero coins, so the balance is the sum of the claims: 20 after one,
        // 40 after a second showing.
        Assert.Equal("20", v.amountText.text);
        Assert.Equal("Watch a video and get 20 coins", v.messageText.text);
        Play.Do("click RewardedVideoDialog Claim");
        Assert.Equal("", Open());
        Assert.Equal(20, CurrencyController.GetBalance());
        Play.Do("show RewardedVideo");
        Play.Do("click RewardedVideoDialog Claim");
        Assert.Equal(40, CurrencyController.GetBalance());
    }

    [Fact]
    public void BonusFliesCreditsClosesAndRestartsServices()
    {
        Play.Start();
        // Sign-in is declined only after start, so the "declined" line checked at the end can only
        // come from the services object that is recreated after the claim.
        PlayGamesPlatform.DeclineSignIn = true;
        var services = GoogleGameServices.instance;
        Play.Do("show Bonus");
        var fly = Play.Dialog<BonusDialog>().flyGameObject;
        Engine.TakeLog();
        Program.Click("BonusDialog", "Claim", new object[0]);
        Engine.Run(0.32f);
        Assert.True(fly.transform.position == GameObject.FindWithTag("RubyBalance").transform.position);
        // By 0.32 s the fly sits on the object tagged RubyBalance. By about 1.42 s the 5 coins are
        // credited and the dialog is closed.
        Engine.Run(1.1f);
        Assert.Equal(5, CurrencyController.GetBalance());
        Assert.Equal("", Open());
        // Services restart after the credit: the instance is unchanged at 1.42 s and replaced 0.2
        // s later.
        Assert.Same(services, GoogleGameServices.instance);
        Engine.Run(0.2f);
        Assert.NotSame(services, GoogleGameServices.instance);
        Assert.Contains("[PlayGames] Sign-in declined", Engine.LogLines);
    }

    [Fact]
    public void CompleteShowsWinOnceWithItsSound()
    {
        Play.Start();
        Play.Do("show Pause");
        // The second OnComplete must not queue another Win. Pause stays until a point between 0.9
        // s and 1.1 s, then Win replaces it, and only one "win" sound plays.
        MainController.instance.OnComplete();
        MainController.instance.OnComplete();
        Engine.Run(0.9f);
        Assert.Equal("Pause", Open());
        Engine.Run(0.2f);
        Assert.Equal("Win", Open());
        Engine.Run(3f);
        Assert.Equal(new[] { "win" }, Engine.PlayedSounds);
    }
}
