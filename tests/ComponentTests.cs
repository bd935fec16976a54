using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using UnityStandardAssets.Utility;
using Xunit;
using Object = UnityEngine.Object;

public class ComponentTests
{
    /// <summary>
    /// Tile at column x, row y, where row 0 is the bottom row.
    /// </summary>
    static MapTile T(int x, int y) => Play.Map.mapTiles[x, y];
    /// <summary>
    /// Counts tiles whose substrate object is active; the tests expect this count to equal the
    /// current chain length.
    /// </summary>
    static int Lit() => Play.Map.mapTiles.Cast<MapTile>().Count(t => t.substrate.activeSelf);
    static int Coins() => CurrencyController.GetBalance();
    static int Score() => ScoreController.GetBalance();
    /// <summary>
    /// Title of the RubyFly object, which the tests compare with the coins credited after settling.
    /// </summary>
    static string FlyTitle() => Object.FindObjectOfType<RubyFly>().transform.Find("Title").GetComponent<Text>().text;

    /// <summary>
    /// Position i belongs to tile (i / 5, i % 5), so a chain index is x * 5 + y: tile (1, 0) is 5
    /// and tile (2, 0) is 10. One Step runs before any drag.
    /// </summary>
    static LineDrawer Drawer()
    {
        Play.Start();
        var ld = new GameObject("Line", typeof(LineRenderer)).AddComponent<LineDrawer>();
        for (int i = 0; i < 25; i++) ld.mapTilePositions.Add(T(i / 5, i % 5).transform.position);
        Engine.Step();
        return ld;
    }

    // x, y pairs held a Step each
    static void Drag(LineDrawer ld, bool release, params int[] xy)
    {
        // With release set, one more frame lifts the button at the current mouse position, which
        // is the last dragged tile.
        for (int i = 0; i < xy.Length; i += 2) Frame(ld, T(xy[i], xy[i + 1]).transform.position, false);
        if (release) Frame(ld, Input.mousePosition, true);
    }

    /// <summary>
    /// The last two flags are !up and up, so each frame either holds the button or releases it.
    /// </summary>
    static void Frame(LineDrawer ld, Vector3 pos, bool up)
    {
        Engine.SetMouse(pos, false, !up, up);
        ld.UpdateLineDrawer();
        Engine.Step();
    }

    [Fact]
    public void DragBuildsChainStepBackUndoesAndReleaseExplodes()
    {
        var ld = Drawer();
        var line = ld.GetComponent<LineRenderer>();
        // Top row 0,3,0,0,0 over 3,3,3,3,1. The drag visits (0,0), (1,1), (1,0) and (2,0), yet
        // index 6 for (1,1) is absent from the expected chain 0, 5, 10, and the line's points
        // follow those three tiles.
        Play.Board(new[] { 0, 3, 0, 0, 0 }, new[] { 3, 3, 3, 3, 1 });
        Drag(ld, false, 0, 0, 1, 1, 1, 0, 2, 0);
        Assert.Equal(new[] { 0, 5, 10 }, ld.currentIndexes);
        Assert.Equal(3, Lit());
        Assert.Equal(new[] { 0, 5, 10 }.Select(i => ld.mapTilePositions[i]), line.positions);
        // Moving back onto tile 5, the one before the last, drops tile 10 from the chain and from
        // the highlight.
        Drag(ld, false, 1, 0);
        Assert.Equal(new[] { 0, 5 }, ld.currentIndexes);
        Assert.Equal(2, Lit());
        // Releasing after (2,0) and (3,0) gives a score of 12 = 4 × 3 at once, while coins stay 0
        // until Program.Settle credits the 1 shown as +1. The settled bottom row holds an 8 at x
        // 3, and the top 3 has fallen to x 1.
        Drag(ld, true, 2, 0, 3, 0);
        Assert.Equal(12, Score());
        Assert.Equal("+1", FlyTitle());
        Assert.Equal((0, 0, 0), (Coins(), Lit(), line.positionCount));
        Program.Settle();
        Assert.Equal(new[] { 0, 3, 0, 8, 1 }, Play.Row(0));
        Assert.Equal(1, Coins());
    }

    [Fact]
    public void EightTileChainShowsNiceAndFirstReachOf64PaysFiveOnce()
    {
        var ld = Drawer();
        // Eight 8s, the whole bottom row and the right three of the top row, are dragged in a U
        // ending at (2,1). Score 64 = 8 × 8, the 64 lands at x 2 of the bottom row, the top row's
        // 1 and 2 fall beneath, and coins reach 9, as +9 showed.
        Play.Board(new[] { 1, 2, 8, 8, 8 }, new[] { 8, 8, 8, 8, 8 });
        Drag(ld, true, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 4, 1, 3, 1, 2, 1);
        Assert.Equal("NICE!", GameManager.Instance.CongratWordText.text);
        Assert.Equal("+9", FlyTitle());
        Program.Settle();
        Assert.Equal(new[] { 1, 2, 64, 0, 0 }, Play.Row(0));
        Assert.Equal((64, 9), (Score(), Coins()));

        // Second round: four 16s add 64 for a score of 128, but coins rise only from 9 to 10.
        Play.Board(new[] { 16, 16, 16, 16, 0 });
        Drag(ld, true, 0, 0, 1, 0, 2, 0, 3, 0);
        Program.Settle();
        Assert.Equal((128, 10), (Score(), Coins()));
    }

    [Fact]
    public void CancelAndSingleTileReleaseExplodeNothing()
    {
        var ld = Drawer();
        // Cancelling mid-drag clears the highlight, points, indexes and line. A release with no
        // tiles and a release after one tile then leave both 2s and the score of 0 as they were.
        Play.Board(new[] { 2, 2, 0, 0, 0 });
        Drag(ld, false, 0, 0, 1, 0);
        ld.CancelChainConnection();
        Assert.Equal((0, 0, 0, 0), (Lit(), ld.points.Count, ld.currentIndexes.Count, ld.GetComponent<LineRenderer>().positionCount));
        Drag(ld, true);
        Drag(ld, true, 0, 0);
        Program.Settle();
        Assert.Equal(new[] { 2, 2, 0, 0, 0 }, Play.Row(0));
        Assert.Equal((0, 0), (Score(), Lit()));
    }

    [Fact]
    public void FriendAvatarsCentredPerLevelUseCacheOrLoadPhoto()
    {
        Engine.Reset();
        // CGameState.friendAvatars is static, so it is cleared first; slot 1 is then filled so
        // that it acts as a cached sprite.
        Array.Clear(CGameState.friendAvatars);
        string png = Path.GetTempPath() + "f4x2.png";
        var bytes = new byte[24];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.CopyTo(bytes, 0);
        bytes[19] = 4; bytes[23] = 2;
        File.WriteAllBytes(png, bytes);
        var cached = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        CGameState.friendAvatars[1] = cached;
        // Four friends split on |, the second pointing at a missing file, with levels 1, 1, 0 and
        // 2.
        FaceController.SetFriends($"file://{png}|file:///tmp/missing.png|file://{png}|file://{png}", "1|1|0|2");
        var levels = new GameObject("Levels").transform;
        new GameObject("L1").transform.SetParent(levels);
        new GameObject("L2").transform.SetParent(levels);
        levels.GetChild(1).position = Vector3.up;
        var prefab = new GameObject("Avatar");
        prefab.AddComponent<FriendAvatar>().image = prefab.AddComponent<Image>();
        Engine.MakePrefab(prefab);
        var friends = new GameObject("Friends").AddComponent<FriendAvatars>();
        friends.friendAvatarPrefab = prefab;
        friends.levelsTransform = levels;
        // Expected: three avatars and none for the level-0 friend. The two level-1 friends sit
        // 0.05 either side of L1 at the origin, and the level-2 friend sits on L2 at Vector3.up.
        // The second friend uses the cached sprite and the log stays empty. The others load the
        // written file as a 4 by 2 texture, and the first friend's sprite is stored back into slot
        // 0.
        Engine.Run(0.1f);

        var a = friends.GetComponentsInChildren<FriendAvatar>();
        Assert.Equal(new[] { new Vector3(-0.05f, 0, 0), new Vector3(0.05f, 0, 0), Vector3.up }, a.Select(f => f.transform.position));
        Assert.Same(cached, a[1].image.sprite);
        Assert.Equal((4, 2), (a[0].image.sprite.texture.width, a[2].image.sprite.texture.height));
        Assert.Same(a[0].image.sprite, CGameState.friendAvatars[0]);
        Assert.Empty(Engine.LogLines);
    }

    [Fact]
    public void ComplimentAndDelayStartAnimTriggerShow()
    {
        Engine.Reset();
        var c = new GameObject("C").AddComponent<Compliment>();
        c.anim = c.gameObject.AddComponent<Animator>();
        c.sRenderer = c.gameObject.AddComponent<SpriteRenderer>();
        c.sprites = Enumerable.Range(0, 5).Select(_ => new Sprite()).ToArray();
        // Fantastic is expected to pick the fifth sprite, index 4, and set the show trigger.
        c.Show(Compliment.Type.Fantastic);
        Assert.Same(c.sprites[4], c.sRenderer.sprite);
        Assert.Equal(new[] { "show" }, c.anim.triggers);

        // The component is added while the object is inactive and then enabled. No trigger fires
        // by 0.4 s; by 0.6 s, past the 0.5 s delay, two show triggers are recorded.
        var go = new GameObject("D");
        go.SetActive(false);
        var anim = go.AddComponent<Animator>();
        go.AddComponent<DelayStartAnim>().delayTime = 0.5f;
        go.SetActive(true);
        Engine.Run(0.4f);
        Assert.Empty(anim.triggers);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "show", "show" }, anim.triggers);
    }

    [Fact]
    public void ProgressWidthInitTransformAndFollowTarget2D()
    {
        Engine.Reset();
        var go = new GameObject("Bar");
        var rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(200, 10);
        // The width set before ExtraProgress is added, 200, acts as full width. A current of 30
        // against a target of 120 gives 200 × 0.25 = 50, and 300 against 120 is capped at 200.
        // Each set resizes at once, with no Step, and the height stays 10.
        var bar = go.AddComponent<ExtraProgress>();
        bar.target = 120;
        bar.current = 30;
        Assert.Equal(new Vector2(50, 10), rt.sizeDelta);
        bar.current = 300;
        Assert.Equal(new Vector2(200, 10), rt.sizeDelta);

        var t = new GameObject("I").transform;
        t.position = new Vector3(1, 2, 3);
        // The pose is recorded when InitTransform is added: position (1, 2, 3), scale one and no
        // rotation. UpdateTransformByInit restores all three after they are changed.
        var init = t.gameObject.AddComponent<InitTransform>();
        t.position = Vector3.zero;
        t.localScale = Vector3.one * 2;
        t.rotation = Quaternion.Euler(0, 0, 90);
        init.UpdateTransformByInit();
        Assert.Equal((new Vector3(1, 2, 3), Vector3.one, Quaternion.identity), (t.position, t.localScale, t.rotation));

        var target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 5);
        var f = new GameObject("F").AddComponent<FollowTarget2D>();
        f.transform.position = new Vector3(0, 0, -3);
        f.target = target;
        // After one Step the follower takes the target's x of 1, keeps its own z of -3 and sits at
        // y 9.5, which is 7.5 above the target's 2.
        Engine.Step();
        Assert.Equal(new Vector3(1, 9.5f, -3), f.transform.position);
    }

    [Fact]
    public void DonotDestroyOnLoadSurvivesAloneAndKeepsAndroidAwake()
    {
        // The setup puts the sleep timeout at the system setting, so the NeverSleep asserted next
        // was set while the game started on Android.
        Play.Start(() => { Engine.Platform = RuntimePlatform.Android; Screen.sleepTimeout = SleepTimeout.SystemSetting; });
        var first = Object.FindObjectOfType<DonotDestroyOnLoad>();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // Reloading scene 0 and stepping once must leave exactly one DonotDestroyOnLoad, and that
        // one must be the original.
        SceneManager.LoadScene(0);
        Engine.Step();
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<DonotDestroyOnLoad>()));
        var g = ConfigController.Config;
        Assert.Equal((120, 180, 20, "com.example.dropmerge"), (g.adPeriod, g.rewardedVideoPeriod, g.rewardedVideoAmount, g.androidPackageID));
    }

    [Fact]
    public void FigureColorsWrapAndFallBack()
    {
        // C parses a hex colour. Keys 3 and 23 share a colour, 20 has its own, and 0 and 40 share
        // another; false as the second argument gives a different colour for 3.
        Color C(string hex) { ColorUtility.TryParseHtmlString(hex, out Color c); return c; }
        Assert.Equal(C("#00deff"), FigureColors.GetColorByKey(3));
        Assert.Equal(C("#00deff"), FigureColors.GetColorByKey(23));
        Assert.Equal(C("#51f300"), FigureColors.GetColorByKey(20));
        Assert.Equal(C("#ffb545"), FigureColors.GetColorByKey(40));
        Assert.Equal(C("#ffb545"), FigureColors.GetColorByKey(0));
        Assert.Equal(C("#00d2e0"), FigureColors.GetColorByKey(3, false));
    }

    [Fact]
    public void BestScoreOnlyRisesButSetBalanceWritesLower()
    {
        Engine.Reset();
        // The best score is stored under BestScore0. Crediting 30 after 50 leaves 50, yet
        // SetBalance(20) lowers it to 20.
        BestScoreController.CreditBalance(50);
        BestScoreController.CreditBalance(30);
        Assert.Equal(50, PlayerPrefs.GetInt("BestScore0"));
        BestScoreController.SetBalance(20);
        Assert.Equal(20, BestScoreController.GetBalance());
    }
}
