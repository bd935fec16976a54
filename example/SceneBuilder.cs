// The host's part: builds in code what the main Unity scene and its prefabs hold.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Program.Start registers Build as scene 0, so SceneManager.LoadScene(0) runs it; each helper
/// below makes a plain GameObject at the scene root unless a parent is passed.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Coins each day of the daily reward gives, one cell a day.
    /// </summary>
    public static readonly int[] DailyPrices = { 10, 20, 30, 40, 60, 80, 100 };

    /// <summary>
    /// rubyFly is made before BuildGame and BuildDialogs because MapManager.rubyFly and
    /// DailyRewardDialog.rubyFly both keep this one object.
    /// </summary>
    public static void Build()
    {
        Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        Make("DonotDestroyOnLoad").AddComponent<DonotDestroyOnLoad>();

        // These values go on the ConfigController's config object; CUtils.RateGame later builds
        // the store link from androidPackageID.
        var config = Make("ConfigController").AddComponent<ConfigController>();
        config.config.adPeriod = 120;
        config.config.rewardedVideoPeriod = 180;
        config.config.rewardedVideoAmount = 20;
        config.config.androidPackageID = "com.example.dropmerge";

        GameObject rubyBalance = Make("RubyBalance", null, "RubyBalance");
        // With no rotation or scaling, the Ruby child ends up at world (1.5, 6, 0): the parent's
        // (2, 6, 0) plus its local -0.5 on x.
        rubyBalance.transform.position = new Vector3(2f, 6f, 0);
        Make("Ruby", rubyBalance.transform).transform.localPosition = new Vector3(-0.5f, 0, 0);

        GameObject rubyFly = Make("RubyFly");
        rubyFly.AddComponent<RubyFly>();
        // The flying ruby gets a blank sprite and an empty Title text before it is handed to
        // Engine.MakePrefab as the template the map and the daily reward dialog keep.
        rubyFly.AddComponent<SpriteRenderer>().sprite = Blank("ruby");
        MakeText("Title", rubyFly.transform);
        Engine.MakePrefab(rubyFly);

        BuildGame(rubyFly);
        BuildDialogs(rubyFly);

        Make("DailyRewardController").AddComponent<DailyRewardController>();
        Make("RateController").AddComponent<RateController>();

        var sound = Make("Sound").AddComponent<Sound>();
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.othersClips = new[] { new AudioClip { name = "win" } };

        var admob = Make("AdmobController").AddComponent<AdmobController>();
        // These are the ids AdmobController passes when it requests the rewarded video and the
        // interstitial.
        admob.rewardedVideoAdUnitId = "rewarded-video";
        admob.interstitialAdUnitId = "interstitial";

        var purchaser = Make("Purchaser").AddComponent<Purchaser>();
        // Five products in all; remove_ads gives no coins (value 0), in line with item 0 being the
        // one that removes ads, and the coin packs give 500 to 6500.
        purchaser.iapItems = new[]
        {
            Item("remove_ads", "1.99", 0),
            Item("coins_500", "0.99", 500),
            Item("coins_1200", "1.99", 1200),
            Item("coins_2500", "3.99", 2500),
            Item("coins_6500", "7.99", 6500),
        };

        var main = Make("MainController").AddComponent<MainController>();
        main.musicByWorld = new[] { Music.Type.MainMusic };
    }

    static void BuildGame(GameObject rubyFly)
    {
        var game = Make("GameManager").AddComponent<GameManager>();
        Transform ui = Make("GamePlayScreen").transform;
        game.UIBoosterTutorialQuestionImage1 = Make("QuestionHammer", ui);
        game.UIBoosterTutorialQuestionImage2 = Make("QuestionShuffle", ui);
        game.UIBoosterTutorialQuestionImage3 = Make("Question8888", ui);
        game.HammerButtonGO = Make("HammerButton", ui);
        game.ShuffleButtonGO = Make("ShuffleButton", ui);
        game.Booster8888ButtonGO = Make("8888Button", ui);
        // Each booster button gets its own child named Price, bound to the matching price text
        // field of GameManager.
        game.hammerPriceText = MakeText("Price", game.HammerButtonGO.transform);
        game.shufflePriceText = MakeText("Price", game.ShuffleButtonGO.transform);
        game.booster8888PriceText = MakeText("Price", game.Booster8888ButtonGO.transform);
        game.CanvasCongratWord = Make("CanvasCongratWord", ui);
        game.CongratWordText = MakeText("CongratWord", game.CanvasCongratWord.transform);
        game.CongratWordAnimator = game.CanvasCongratWord.AddComponent<Animator>();
        // CanvasCongratWord keeps its text and Animator but starts inactive, so the word stays
        // hidden until the canvas is activated.
        game.CanvasCongratWord.SetActive(false);
        game.GamePlay_Bg_Image = Make("Bg", ui).AddComponent<Image>();
        game.GamePlay_StrokeLine_Image = Make("StrokeLine", ui).AddComponent<Image>();
        // The same GamePlayScreen object that parents every game UI object above is also the
        // booster buttons panel.
        game.UIBoosterButtonsPanelScreen = ui.gameObject;

        // The tile template carries the MapTile tag and a 1x1 BoxCollider2D, the size of a Blank
        // sprite (100 pixels at 100 per unit), so Program.TapCell, which aims the mouse at a
        // tile's position, lands on its collider.
        GameObject tile = Make("MapTile", null, "MapTile");
        var mapTile = tile.AddComponent<MapTile>();
        tile.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        mapTile.figureSprite = Make("FigureSprite", tile.transform).AddComponent<SpriteRenderer>();
        mapTile.weightText = MakeText("Text", tile.transform);
        mapTile.substrate = Make("Substrate", tile.transform);
        // The substrate starts inactive, as HideSubstrate leaves it.
        mapTile.substrate.AddComponent<SpriteRenderer>().sprite = Blank("substrate");
        mapTile.substrate.SetActive(false);
        // Skins go in the order MapTile.UpdateSkin indexes with Prefs.selectedFigure: 0 circle, 1
        // square, 2 hex; the settings toggles and the pause dialog's skin slots are three as well.
        mapTile.skins = new[] { Blank("circle"), Blank("square"), Blank("hex") };
        mapTile.figureSprite.sprite = mapTile.skins[0];
        Engine.MakePrefab(tile);

        GameObject map = Make("MapManager");
        // The board's origin is (-2.6, -3, 0) and it is 5 by 5; Program.Screen prints xSize
        // columns per row and ySize rows, top row first.
        map.transform.position = new Vector3(-2.6f, -3f, 0);
        var mapManager = map.AddComponent<MapManager>();
        // MapManager gets the tile template, not a live tile, plus the shared rubyFly and a
        // FlyCanvas transform.
        mapManager.tile = tile;
        mapManager.xSize = 5;
        mapManager.ySize = 5;
        mapManager.rubyFly = rubyFly;
        mapManager.rubyFlyCanvasTr = Make("FlyCanvas").transform;
    }

    static void BuildDialogs(GameObject rubyFly)
    {
        var dialogs = Make("DialogController").AddComponent<DialogController>();
        // The array has one slot per DialogType value, 13 here, and Prefab fills slot (int)type;
        // the calls below cover all 13, and the closing loop dereferences every slot, so a new
        // DialogType needs its own Prefab call or that loop throws a NullReferenceException.
        dialogs.baseDialogs = new Dialog[Enum.GetValues(typeof(DialogType)).Length];

        // Win and Win2048 share one layout, but each gets its own prefab object and slot.
        foreach (DialogType type in new[] { DialogType.Win, DialogType.Win2048 })
        {
            var win = Prefab<WinDialog>(dialogs, type);
            win.ScoreText = MakeText("Score", win.transform);
            win.ContinuePriceText = MakeText("ContinuePrice", win.transform);
            win.HighScoreGO = Make("HighScore", win.transform);
            Make("RewardedButton", win.transform).AddComponent<RewardedButton>();
        }

        var shop = Prefab<ShopDialog>(dialogs, DialogType.Shop);
        // Item 0 is labelled Remove Ads and the others start with empty text; items 0 to 2 form
        // the default store list, 3 and 4 the all-offers list.
        shop.ShopItemGOList = new GameObject[5];
        for (int i = 0; i < shop.ShopItemGOList.Length; i++)
        {
            GameObject item = Make("ShopItem" + i, shop.transform);
            MakeText("Text", item.transform, i == 0 ? "Remove Ads" : string.Empty);
            MakeText("Price", item.transform);
            shop.ShopItemGOList[i] = item;
        }
        // ShopItemRemoveAds is the first item itself, not a sixth object.
        shop.ShopItemRemoveAds = shop.ShopItemGOList[0];
        shop.StoreDefaultShopItems = new[] { shop.ShopItemGOList[0], shop.ShopItemGOList[1], shop.ShopItemGOList[2] };
        shop.StoreAllOffersShopItems = new[] { shop.ShopItemGOList[3], shop.ShopItemGOList[4] };
        shop.ShopItemRestore = Make("Restore", shop.transform);
        shop.StoreAllOffersButton = Make("AllOffers", shop.transform);
        shop.LineImage = Make("Line", shop.transform);

        var pause = Prefab<PauseDialog>(dialogs, DialogType.Pause);
        pause.Bg_Image = Make("Bg", pause.transform).AddComponent<Image>();
        pause.skinsArray = new Transform[3];
        // Three skin slots, one per MapTile skin, each shrunk to 0.7 of full size.
        for (int i = 0; i < 3; i++)
        {
            pause.skinsArray[i] = Make("Skin" + i, pause.transform).transform;
            pause.skinsArray[i].localScale = Vector3.one * 0.7f;
        }

        Prefab<Dialog>(dialogs, DialogType.HowtoPlay);
        Prefab<Dialog>(dialogs, DialogType.BoosterExplanation);

        var daily = Prefab<DailyRewardDialog>(dialogs, DialogType.DailyReward);
        daily.claimButton = Make("Claim", daily.transform);
        daily.rubyFly = rubyFly;
        // Prices is the same array as DailyPrices, not a copy, so a change to one shows in the
        // other.
        daily.Prices = DailyPrices;
        daily.cellDailyRewardList = new System.Collections.Generic.List<CellDailyReward>();
        // One cell per DailyPrices entry, seven days; x = -3 + i spaces them one unit apart from
        // -3 (day 0) to 3 (day 6), centred on the dialog.
        for (int i = 0; i < DailyPrices.Length; i++)
        {
            GameObject cellGO = Make("Cell" + i, daily.transform);
            cellGO.transform.localPosition = new Vector3(-3f + i, 0, 0);
            var cell = cellGO.AddComponent<CellDailyReward>();
            cell.CenterPointTr = Make("CenterPoint", cellGO.transform).transform;
            cell.dayText = MakeText("Day", cellGO.transform);
            cell.starsText = MakeText("Stars", cellGO.transform);
            cell.claimedGO = Make("Claimed", cellGO.transform);
            cell.todayGO = Make("Today", cellGO.transform);
            daily.cellDailyRewardList.Add(cell);
        }

        var rate = Prefab<RateDialog>(dialogs, DialogType.Rate);
        rate.listStartGO = new GameObject[5];
        // Five star objects; subPanel2 and the rate button start inactive, so only subPanel1 shows
        // at first.
        for (int i = 0; i < 5; i++)
        {
            rate.listStartGO[i] = Make("Star" + i, rate.transform);
        }
        rate.starsSlider = Make("StarsSlider", rate.transform).AddComponent<Slider>();
        rate.subPanel1 = Make("SubPanel1", rate.transform);
        rate.subPanel2 = Make("SubPanel2", rate.transform);
        rate.subPanel2.SetActive(false);
        rate.rateButtonGO = Make("RateButton", rate.transform);
        rate.rateButtonGO.SetActive(false);
        rate.plus100StarsGO = Make("Plus100Stars", rate.transform);
        rate.plus100StarsGO.AddComponent<RubyFly>();

        var settings = Prefab<SettingsDialog>(dialogs, DialogType.Settings);
        // One toggle per skin, in the circle, square, hex order of MapTile.skins.
        settings.toggleCircle = Make("Circle", settings.transform).AddComponent<Toggle>();
        settings.toggleSquare = Make("Square", settings.transform).AddComponent<Toggle>();
        settings.toggleHex = Make("Hex", settings.transform).AddComponent<Toggle>();

        Prefab<QuitDialog>(dialogs, DialogType.Quit);
        Prefab<QuitGameDialog>(dialogs, DialogType.QuitGame);

        var video = Prefab<RewardedVideoDialog>(dialogs, DialogType.RewardedVideo);
        // The message keeps a {0} slot for the coin amount; the amount text starts at 0.
        video.amountText = MakeText("Amount", video.transform, "0");
        video.messageText = MakeText("Message", video.transform, "Watch a video and get {0} coins");

        var bonus = Prefab<BonusDialog>(dialogs, DialogType.Bonus);
        // The bonus dialog has its own flying ruby child with a Blank sprite rather than the
        // shared rubyFly.
        bonus.flyGameObject = Make("BonusFly", bonus.transform);
        bonus.flyGameObject.AddComponent<RubyFly>();
        bonus.flyGameObject.AddComponent<SpriteRenderer>().sprite = Blank("ruby");

        // Each dialog object is handed to Engine.MakePrefab only after all its fields and children
        // are in place.
        foreach (Dialog dialog in dialogs.baseDialogs)
        {
            Engine.MakePrefab(dialog.gameObject);
        }
    }

    static T Prefab<T>(DialogController dialogs, DialogType type) where T : Dialog
    {
        // The object is named after the type, e.g. DialogType.Shop gives ShopDialog; a second call
        // for one type overwrites its slot, and dialogType is left for ShowDialog to set on each
        // copy.
        GameObject go = Make(type + "Dialog");
        T dialog = go.AddComponent<T>();
        dialogs.baseDialogs[(int)type] = dialog;
        return dialog;
    }

    static IAPItem Item(string productID, string price, int value)
    {
        return new IAPItem { productID = productID, price = price, value = value };
    }

    static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        // The tag is set only when given; SetParent with worldPositionStays false keeps the zero
        // local position, so a new child starts exactly at its parent's position.
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static Text MakeText(string name, Transform parent, string text = "")
    {
        // The text defaults to empty, so only callers that pass text show any.
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Missing art: a blank 100x100 picture, one world unit wide.
    /// </summary>
    static Sprite Blank(string name)
    {
        // The pivot (0.5, 0.5) centres the picture on its object's position, in line with the
        // centred 1x1 collider of the tile template.
        Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
        sprite.name = name;
        return sprite;
    }
}
