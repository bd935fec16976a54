/*
 * Runs the game through the Play and Program helpers to check what coins buy: the three boosters,
 * continuing from the Win dialog, restarting with or without interstitial ads, and the shop. Most
 * tests start through Start, which seeds the balance and marks the booster tutorials as seen, then
 * lay out a board with Play.Board. The expected boards show that its first row argument is the top
 * row and that Play.Row(0) is the bottom row. The tests read the prices as hammer 200, shuffle
 * 100, same-number 300 and continue 450, each doubling after a purchase.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class CoinsTests
{
    /// <summary>
    /// The setup runs inside Play.Start, and marking boosters 0 to 2 as tutored keeps a first press
    /// from opening the explanation dialog that FirstBoosterPressOnlyExplainsIt expects; more runs
    /// last, so a test can override these settings.
    /// </summary>
    static GameManager Start(int coins, System.Action more = null)
    {
        return Play.Start(() =>
        {
            CurrencyController.SetBalance(coins);
            for (int b = 0; b < 3; b++) Prefs.SetBoosterTutorialStateByType((BoosterType)b, true);
            Prefs.ratePanelState = true;
            more?.Invoke();
        });
    }

    static int[] R(params int[] w) => w;

    static readonly int[] Five = { 0, 1, 2, 3, 4 };

    /// <summary>
    /// Joins Play.Row(0) through Play.Row(4) into 25 weights, bottom row first, for whole-board
    /// comparisons.
    /// </summary>
    static int[] All() => Five.SelectMany(Play.Row).ToArray();

    /// <summary>
    /// Type names of every live Dialog, so an empty array means that no dialog is open.
    /// </summary>
    static string[] Dialogs() => Object.FindObjectsOfType<Dialog>().Select(d => d.dialogType.ToString()).ToArray();

    [Theory]
    [InlineData("OnHammerButtonClick", BoosterType.HAMMER)]
    [InlineData("OnShuffleButtonClick", BoosterType.SHUFFLE)]
    [InlineData("On8888ButtonClick", BoosterType.SAME_NUMBER)]
    public void FirstBoosterPressOnlyExplainsIt(string method, BoosterType type)
    {
        // Calls Play.Start directly, so no tutorial flag is set: the first press only opens the
        // explanation, records the flag and the selected booster, and charges none of the 1000
        // coins.
        GameManager game = Play.Start(() => CurrencyController.SetBalance(1000));
        Play.Do("click GameManager " + method);
        Assert.Equal(new[] { "BoosterExplanation" }, Dialogs());
        Assert.True(Prefs.GetBoosterTutorialStateByType(type));
        Assert.Equal((int)type, Prefs.selectedBoosterId);
        Assert.Equal(1000, CurrencyController.GetBalance());
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    [Fact]
    public void HammerRemovesTappedTileAndDoublesItsPrice()
    {
        GameManager game = Start(600);
        Play.Board(R(0, 1, 0, 0, 0), R(1, 2, 1, 0, 0));
        Play.Do("click GameManager OnHammerButtonClick");
        Assert.Equal(GameState.GamersBoosterTurnHammer, game.CurrentState);
        Assert.Equal(new Vector3(0.85f, 0.85f, 1f), game.HammerButtonGO.transform.localScale);
        // A second booster pressed while the hammer is armed is ignored, and both state and
        // balance stay as they were.
        Play.Do("click GameManager OnShuffleButtonClick");
        Assert.Equal(GameState.GamersBoosterTurnHammer, game.CurrentState);
        Assert.Equal(600, CurrencyController.GetBalance());

        // Tapping x 1, y 0 leaves only a 2 at x 1 in the bottom row. The board total falls from 5
        // to 2, matching the score of 3. The charge is 600 - 400 = 200, and the shown price
        // doubles to 400.
        Play.Do("tap 1 0");
        Assert.Equal(new[] { 0, 2, 0, 0, 0 }, Play.Row(0));
        Assert.Equal(new int[5], Play.Row(1));
        Assert.Equal(3, ScoreController.GetBalance());
        Assert.Equal(400, CurrencyController.GetBalance());
        Assert.Equal("400", game.hammerPriceText.text);
        Assert.Equal(Vector3.one, game.HammerButtonGO.transform.localScale);
        Assert.Equal(GameState.GamersTurn, game.CurrentState);

        // With 400 coins against a price of 400, the hammer arms again; a second press disarms it,
        // with no dialog and no charge.
        Play.Do("click GameManager OnHammerButtonClick");
        Assert.Equal(GameState.GamersBoosterTurnHammer, game.CurrentState);
        Play.Do("click GameManager OnHammerButtonClick");
        Assert.Empty(Dialogs());
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
        Assert.Equal(Vector3.one, game.HammerButtonGO.transform.localScale);
        Assert.Equal(400, CurrencyController.GetBalance());
    }

    [Theory]
    [InlineData("OnHammerButtonClick", 199)]
    [InlineData("OnShuffleButtonClick", 99)]
    [InlineData("On8888ButtonClick", 299)]
    public void BoosterShortOfCoinsOpensShop(string method, int coins)
    {
        // Each balance is one coin short of that booster's price (200, 100 and 300), so the shop
        // opens and nothing is charged.
        GameManager game = Start(coins);
        Play.Do("click GameManager " + method);
        Assert.Equal(new[] { "Shop" }, Dialogs());
        Assert.Equal(coins, CurrencyController.GetBalance());
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    [Fact]
    public void ShuffleMovesWeightsWithPopThenMerges()
    {
        GameManager game = Start(100);
        // Argument rows 0 and 1, the top two, are empty. 1 + x*y % 2 evaluates as 1 + (x*y) % 2,
        // giving rows of 1s at y 2 and 4 and 1,2,1,2,1 at y 3: 15 tiles, thirteen 1s and two 2s.
        Play.Board(Five.Select(y => Five.Select(x => y < 2 ? 0 : 1 + x * y % 2).ToArray()).ToArray());
        int[] before = All();
        // Program.Click is used and the board is read before Program.Settle, so the state right
        // after the click is checked: the same weights in a new order, every tile at scale 1.2,
        // all 100 coins spent and the price doubled to 200.
        Program.Click("GameManager", "OnShuffleButtonClick", new object[0]);
        Assert.NotEqual(before, All());
        Assert.Equal(before.OrderBy(w => w), All().OrderBy(w => w));
        Assert.All(Play.Map.mapTiles.Cast<MapTile>(), t => Assert.Equal(1.2f, t.transform.localScale.x, 3));
        Assert.Equal(0, CurrencyController.GetBalance());
        Assert.Equal("200", game.shufflePriceText.text);

        // Once settled, merges have scored and fewer than 15 tiles remain; the last check requires
        // every tile above Play.Row(0) to rest on a tile, so no column has a gap.
        Program.Settle();
        Assert.True(ScoreController.GetBalance() > 0);
        Assert.True(All().Count(w => w > 0) < 15);
        Assert.All(Five.Skip(1), y => Assert.All(Five, x => Assert.True(Play.Row(y)[x] == 0 || Play.Row(y - 1)[x] > 0)));
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    [Fact]
    public void SameNumberRemovesEveryTileOfTappedWeight()
    {
        GameManager game = Start(300);
        // Tapping x 0, y 1 picks a 2. Column 0 reads 1 over 2 over 3 from the top; removing the 2
        // leaves 3 at the bottom with 1 above it. All five 2s go, the top row empties, and 300
        // coins are spent.
        Play.Board(R(1, 0, 2, 0, 5), R(2, 1, 3, 0, 2), R(3, 2, 4, 2, 4));
        Play.Do("click GameManager On8888ButtonClick");
        Play.Do("tap 0 1");
        Assert.Equal(new[] { 3, 1, 4, 0, 4 }, Play.Row(0));
        Assert.Equal(new[] { 1, 0, 3, 0, 5 }, Play.Row(1));
        Assert.Equal(new int[5], Play.Row(2));
        Assert.Equal(0, CurrencyController.GetBalance());
        Assert.Equal("600", game.booster8888PriceText.text);
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    /// <summary>
    /// Shared setup for the continue tests: top row 2,0,1,0,0 over 1,2,7,3,1, a score of 50 and the
    /// Win dialog shown. Engine.TakeLog is called before returning, ahead of the callers' log
    /// assertions.
    /// </summary>
    static GameManager WinOverBoard(int coins)
    {
        GameManager game = Start(coins);
        Play.Board(R(2, 0, 1, 0, 0), R(1, 2, 7, 3, 1));
        ScoreController.SetBalance(50);
        Play.Do("show Win");
        Engine.TakeLog();
        return game;
    }

    [Fact]
    public void ContinueWithCoinsClearsSmallTilesAndChargesOnce()
    {
        GameManager game = WinOverBoard(1000);
        // Expected result: both 2s and the 3 are gone while the 1s and the 7 stay, with the top
        // row's 1 still on the 7 and the score unchanged. 1000 - 550 = 450 is charged, the
        // continue runs once, and the next price doubles to 900.
        Play.Do("click WinDialog OnContinueButtonClick");
        Assert.Equal(new[] { 1, 0, 7, 0, 1 }, Play.Row(0));
        Assert.Equal(new[] { 0, 0, 1, 0, 0 }, Play.Row(1));
        Assert.Equal(50, ScoreController.GetBalance());
        Assert.Equal(550, CurrencyController.GetBalance());
        Assert.Equal(900, game.continuePrice);
        Assert.Single(Engine.LogLines, "[ApplyContinueAlgorithm]");
        Assert.Empty(Dialogs());
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    [Fact]
    public void ContinueShortOfCoinsOpensShopAndChargesNothing()
    {
        // 449 is one short of the 450 price, so the shop opens, nothing is charged and the
        // continue never runs.
        GameManager game = WinOverBoard(449);
        Play.Do("click WinDialog OnContinueButtonClick");
        Assert.Equal(new[] { "Shop" }, Dialogs());
        Assert.Equal(449, CurrencyController.GetBalance());
        Assert.Equal(450, game.continuePrice);
        Assert.DoesNotContain("[ApplyContinueAlgorithm]", Engine.LogLines);
    }

    [Fact]
    public void ContinueByVideoClosesWinAndClearsSmallTilesHalfSecondLater()
    {
        GameManager game = WinOverBoard(0);
        // Time is advanced by hand: by 0.4 s the Win dialog is gone but the continue has not run,
        // and by 0.6 s it has. Starting with 0 coins shows that the video route costs nothing.
        Program.Click("RewardedButton", "OnRewardBasedVideoButtonClick", new object[0]);
        Engine.Run(0.4f);
        Assert.Empty(Dialogs());
        Assert.DoesNotContain("[ApplyContinueAlgorithm]", Engine.LogLines);
        Engine.Run(0.2f);
        Assert.Contains("[ApplyContinueAlgorithm]", Engine.LogLines);
        Program.Settle();
        Assert.Equal(new[] { 1, 0, 7, 0, 1 }, Play.Row(0));
        Assert.Equal(GameState.GamersTurn, game.CurrentState);
    }

    [Theory]
    [InlineData("Pause", false, 1)]
    [InlineData("Win", false, 1)]
    [InlineData("Pause", true, 0)]
    public void RestartStartsNewGameWithInterstitial(string dialog, bool adsRemoved, int shown)
    {
        // With ads on, restarting from Pause or from Win shows one interstitial; with ads removed
        // through CUtils.SetRemoveAds, none shows. Each case must build a new GameManager instance
        // with an empty board and a score of 0.
        GameManager game = Start(0, () => CUtils.SetRemoveAds(adsRemoved));
        Play.Board(R(1, 2, 3, 4, 5));
        ScoreController.SetBalance(50);
        if (dialog == "Pause") { Play.Do("pause"); Play.Do("resume"); }
        Play.Do("show " + dialog);
        Play.Do("click " + dialog + "Dialog OnRestartClick");
        Assert.NotSame(game, GameManager.Instance);
        Assert.Equal(new int[5], Play.Row(0));
        Assert.Equal(0, ScoreController.GetBalance());
        Assert.Equal(shown, InterstitialAd.ShownCount);
    }

    /// <summary>
    /// A property, so each use looks the dialog up again and reaches the current one after the shop
    /// is closed and reopened.
    /// </summary>
    static ShopDialog Shop => Play.Dialog<ShopDialog>();

    static bool Active(int item) => Shop.ShopItemGOList[item].activeSelf;

    /// <summary>
    /// Reads the Text of one named child of a shop item: "Text" for the title, "Price" for the
    /// price.
    /// </summary>
    static string Label(int item, string child) => Shop.ShopItemGOList[item].transform.Find(child).GetComponent<Text>().text;

    [Fact]
    public void ShopShowsOffersAndCreditsOnlyPaidPurchases()
    {
        Start(0);
        Play.Do("click GameManager OnClickStoreButton");
        // Item 0 is remove-ads and items 1 to 4 are coin packs. Only the first three show until
        // the all-offers button is pressed, which then hides the button itself.
        Assert.Equal(new[] { "Remove Ads", "500 Coins", "1200 Coins", "2500 Coins", "6500 Coins" }, Five.Select(i => Label(i, "Text")));
        Assert.Equal(new[] { "$1.99", "$0.99", "$1.99", "$3.99", "$7.99" }, Five.Select(i => Label(i, "Price")));
        Assert.Equal(new[] { true, true, true, false, false }, Five.Select(Active));
        Play.Do("click ShopDialog OnClickStoreAllOffersButton");
        Assert.All(Five, i => Assert.True(Active(i)));
        Assert.False(Shop.StoreAllOffersButton.activeSelf);

        // No product is paid yet, so buying coins, buying remove-ads and restoring all leave the
        // balance at 0 and ads on.
        Play.Do("click ShopDialog OnBuyProduct 2");
        Play.Do("click ShopDialog OnBuyProduct 0");
        Play.Do("click ShopDialog OnClickRestore");
        Assert.Equal(0, CurrencyController.GetBalance());
        Assert.False(CUtils.IsAdsRemoved());

        // coins_1200 and remove_ads belong to items 2 and 0, as the credited 1200 coins and the
        // hidden item 0 show.
        Billing.Store.SetPaid("coins_1200");
        Billing.Store.SetPaid("remove_ads");
        Play.Do("click ShopDialog OnBuyProduct 2");
        Assert.Equal(1200, CurrencyController.GetBalance());
        Play.Do("click ShopDialog OnBuyProduct 0");
        Assert.True(CUtils.IsAdsRemoved());
        Assert.False(Active(0));

        // With the flag cleared, restore is expected to set it again from the earlier paid
        // purchase, and a reopened shop still hides item 0.
        CUtils.SetRemoveAds(false);
        Play.Do("click ShopDialog OnClickRestore");
        Assert.True(CUtils.IsAdsRemoved());
        Play.Do("click ShopDialog OnClickStoreCloseButton");
        Play.Do("click GameManager OnClickStoreButton");
        Assert.False(Active(0));
    }
}
