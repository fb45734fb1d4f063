/*
 * Plays the hidden-object levels. Helpers bring a fresh or returning game to a built level, and
 * each test checks one part of it: loading and music, pieces and top strip, finds and misses,
 * finish rewards and ad-gated doubling, the magnifier, first-level guidance, pinch-zoom and pan,
 * and the in-level settings. A level counts as built once the loading panel is gone and
 * TopUIController has strip items. Saved reads RabbitHome.txt from the folder the start helpers
 * return, to check that rewards are stored as well as shown.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    // Level 1 lists these pieces in its JSON (the backdrop last); the strip shows them in reverse.
    static readonly string[] Strip1 = { "book", "clock", "key", "cup", "apple" };

    /// <summary>
    /// These properties search again on every read, so they find the new objects after a scene
    /// reload.
    /// </summary>
    static AudioSource Music => TestGame.Find("SoundController/Music").GetComponent<AudioSource>();
    static RectTransform Map => (RectTransform)TestGame.Find("GameView/Map").transform;
    static Transform Aperture => TestGame.Find("GuidanceCanvas/Guidance/Aperture").transform;
    static RabbitHomeData Saved(string folder) => JsonUtility.FromJson<RabbitHomeData>(File.ReadAllText(Path.Combine(folder, "RabbitHome.txt")));

    /// <summary>From the menu: past the first-run plot, Play, then until the level's pieces and strip are built.</summary>
    static void PlayLevel(bool zoomedIn = true)
    {
        // Skip is present only while the first-run plot is open.
        if (EngineHost.Find("Skip") != null) EngineHost.Tap("Skip");
        // Tap reports whether it hit the path, so a missing Play button fails here.
        Assert.True(EngineHost.Tap("MainMenuPanel(Clone)/Play"));
        WaitForLevel(zoomedIn);
    }

    static void WaitForLevel(bool zoomedIn = true)
    {
        Assert.True(EngineHost.WaitUntil(() => EngineHost.Find("LoadingPanel(Clone)") == null
            && TopUIController.instance != null && TopUIController.instance.topScrapListObj.Count > 0));
        // The map opens near scale 2 and eases to 1 in about 0.6 s; tests that measure map
        // positions need that finished.
        if (zoomedIn) EngineHost.Wait(0.6f);
    }

    /// <summary>A new game at the menu, as a player who has seen every guidance.</summary>
    static string ReturningPlayer() => TestGame.StartHome(null, "GameGuidance", "true");

    /// <summary>A new game in the first level, with or without its guidance.</summary>
    static string StartLevel(bool guidance = false)
    {
        // With guidance the game starts fresh and passes the plot; otherwise GameGuidance is
        // preset so the level opens without its ring.
        var folder = guidance ? TestGame.Start() : ReturningPlayer();
        if (guidance) TestGame.ToMenu();
        PlayLevel();
        return folder;
    }

    /// <summary>Opens the Finish panel as the last find does, lets it run, and gives the gold then.</summary>
    static int FinishNow(float seconds)
    {
        // Skips finding every piece; the caller picks how long the panel runs before gold is read.
        TopUIController.instance.GameFinish();
        EngineHost.Wait(seconds);
        return HomeManager.Instance.GetGold();
    }

    static void TapDouble()
    {
        EngineHost.Tap("FinishPanel/Window/Double");
        EngineHost.Wait(0.1f);
    }

    static void Find(string piece)
    {
        // The 2.4 s covers a find: about 0.75 s to enlarge, then two 0.8 s steps to scroll and fly
        // to the strip.
        Assert.True(EngineHost.Tap("Scraps/" + piece));
        EngineHost.Wait(2.4f);
    }

    [Fact]
    public void PlayOpensLoadingThatStopsTheMenuMusicThenTheLevelPlaysTheGameMusic()
    {
        TestGame.Start();
        TestGame.ToMenu();
        EngineHost.Tap("Skip");
        EngineHost.Tap("MainMenuPanel(Clone)/Play");
        var bar = TestGame.Find("LoadingPanel(Clone)/Bottom/slider/Image").GetComponent<Image>();
        // Loading stops the menu music at once, and its bar is near half at 0.5 s.
        Assert.False(Music.isPlaying);
        EngineHost.Wait(0.5f);
        Assert.InRange(bar.fillAmount, 0.4f, 0.6f);
        EngineHost.Wait(0.6f);
        // By 1.1 s loading is gone and the level plays GameBackgroundMusic.
        Assert.Null(EngineHost.Find("LoadingPanel(Clone)"));
        Assert.NotNull(TestGame.Find("Canvas/GameView/Map"));
        Assert.Equal("GameBackgroundMusic", Music.clip.name);
        Assert.True(Music.isPlaying);
        TestGame.NoExceptions();
    }

    [Fact]
    public void LevelLoadsItsPiecesStripAndCountersZoomsInAndCyclesTheBottomTips()
    {
        ReturningPlayer();
        var home = HomeManager.Instance.rabbitHome;
        (home.Gold, home.Diamond, home.Star, home.Grade, home.PropNum) = (120, 7, 3, 2, 2);
        // The values are set before Play so the top counters must show them.
        PlayLevel(zoomedIn: false);
        Assert.InRange(Map.localScale.x, 1.8f, 2f);
        EngineHost.Wait(0.6f);
        // The map starts at 1.8 to 2 and settles at 1 after 0.6 s.
        Assert.Equal(1, Map.localScale.x, 3);

        Assert.Equal(2, LevelConfigAssets.instance.maxLevelNum);
        // With no network config the two local levels are used and no asset bundle is loaded.
        Assert.Contains("netConfig is null , load local", EngineHost.Log);
        Assert.Null(LoadLevelData.instance.levelBundle);
        Assert.Equal(1, LoadLevelData.instance.currentLevel);
        var apple = TestGame.Find("Scraps/apple");
        // Apple is placed from level data at (-300, 420) with size 120 by 120.
        TestGame.Near(new Vector3(-300, 420, 0), apple.transform.localPosition);
        Assert.Equal("apple", apple.GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector2(120, 120), ((RectTransform)apple.transform).sizeDelta);
        // The backdrop is the first child, so it is drawn behind every piece.
        Assert.Equal("backdrop", TestGame.Find("Scraps").transform.GetChild(0).name);
        // Sorting layers fall from 13 to 8 in dictionary order.
        Assert.Equal(new[] { 13, 12, 11, 10, 9, 8 }, LoadLevelData.instance.levelDataDic.Values.Select(d => d.orderLayer));
        Assert.Equal(Strip1, TopUIController.instance.topScrapListObj.Select(o => o.GetComponent<TopScrapItem>().itemImage.sprite.name));
        Assert.Equal(new[] { "120", "7", "3", "2", "2" },
            new[] { "Gold/Num", "Diamond/Num", "Star/Num", "Grade/Num", "Prop/Num" }.Select(p => TestGame.Text("TopUI/" + p)));
        // With props in stock, the prop button shows no ad mark.
        Assert.Null(EngineHost.Find("TopUI/Prop/Ad"));

        var tips = new System.Collections.Generic.List<string> { TestGame.Text("Bottom/Tip") };
        Assert.Equal("使用道具可以快速找到物品", tips[0]);
        // The first rotation is skipped because the level start time is not measured. Each later
        // tip then lasts 8 to 8.1 s.
        Assert.True(EngineHost.WaitUntil(() => TestGame.Text("Bottom/Tip") != tips[0]));
        for (int i = 0; i < 8; i++)
        {
            float changed = Time.time;
            tips.Add(TestGame.Text("Bottom/Tip"));
            Assert.True(EngineHost.WaitUntil(() => TestGame.Text("Bottom/Tip") != tips.Last()));
            Assert.InRange(Time.time - changed, 8f, 8.1f);
        }
        // Nine readings give eight distinct tips and then wrap to the first.
        Assert.Equal(8, tips.Take(8).Distinct().Count());
        Assert.Equal(tips[0], tips[8]);
        TestGame.NoExceptions();
    }

    [Fact]
    public void FindingAPieceFliesItToItsStripItemOnceAndAMissBlocksTapsForASecond()
    {
        var folder = StartLevel();
        var strip = TopUIController.instance.topScrapListObj;
        var key = TestGame.Find("Scraps/key");
        EngineHost.Tap("Scraps/key");
        EngineHost.Wait(0.75f);
        // The first tap enlarges the key to about 2 by 0.75 s, and a second tap still lands on it.
        Assert.InRange(key.transform.localScale.x, 1.9f, 2f);
        Assert.True(EngineHost.Tap("Scraps/key"));
        EngineHost.Wait(0.8f);
        // The strip scrolls to 3/5 so the key's item is in view.
        Assert.Equal(3f / 5, TopUIController.instance.topScrollRect.horizontalNormalizedPosition, 3);
        EngineHost.Wait(0.8f);
        Assert.False(key.activeSelf);
        // The key ends hidden on the image of its strip item, which turns yellow while the others
        // stay white, with one correct-tap effect.
        TestGame.Near(strip[2].GetComponent<TopScrapItem>().itemImage.transform.position, key.transform.position);
        Assert.True(strip[2].GetComponent<Image>().color == Color.yellow);
        Assert.True(strip[0].GetComponent<Image>().color == Color.white);
        Assert.Single(TestGame.Find("GameView").transform.Cast<Transform>(), t => t.name == "ClickCorrect(Clone)");

        EngineHost.Tap("Scraps/backdrop");
        // A miss on the backdrop shows ClickFailed at (0, -100). Taps on pieces are ignored for a
        // second, and the apple counts again only once the marker is gone.
        var miss = TestGame.Find("GameView/ClickFailed(Clone)");
        TestGame.Near(new Vector3(0, -100, 0), miss.transform.localPosition);
        EngineHost.Tap("Scraps/apple");
        EngineHost.Wait(0.5f);
        Assert.False(TestGame.Find("Scraps/apple").GetComponent<ScrapItem>().isCompleted);
        EngineHost.Wait(0.5f);
        Assert.Null(EngineHost.Find("ClickFailed(Clone)"));
        EngineHost.Tap("Scraps/apple");
        Assert.True(TestGame.Find("Scraps/apple").GetComponent<ScrapItem>().isCompleted);

        EngineHost.Wait(3);
        int diamonds = HomeManager.Instance.GetDianmond();
        // GameGetDiamond adds 1 to 3 diamonds, then updates the counter and the save file to
        // match.
        TopUIController.instance.GameGetDiamond(Vector3.zero);
        EngineHost.Wait(1.5f);
        Assert.InRange(HomeManager.Instance.GetDianmond() - diamonds, 1, 3);
        Assert.Equal(HomeManager.Instance.GetDianmond().ToString(), TestGame.Text("TopUI/Diamond/Num"));
        Assert.Equal(HomeManager.Instance.GetDianmond(), Saved(folder).Diamond);
        Assert.Null(EngineHost.Find("Diamond(Clone)"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void FindingEveryPieceOpensFinishASecondLaterWithSavedRewardsThatFlyAndCountUp()
    {
        var folder = StartLevel();
        foreach (var piece in Strip1) Find(piece);
        EngineHost.Wait(0.7f);
        // The last find opens Finish between 0.7 and 0.9 s after the last wait, not at once.
        Assert.Null(EngineHost.Find("FinishPanel"));
        EngineHost.Wait(0.2f);
        TestGame.Find("Canvas/FinishPanel");
        var home = HomeManager.Instance.rabbitHome;
        // One win moves level 1 to 2 and adds 2 stars and 112 to 153 gold, all saved before the
        // counters move.
        Assert.Equal((2, 2), (home.level, home.Star));
        Assert.InRange(home.Gold, 112, 153);
        var saved = Saved(folder);
        Assert.Equal((2, 2, home.Gold), (saved.level, saved.Star, saved.Gold));
        Assert.Equal("X" + home.Gold, TestGame.Text("FinishPanel/Window/Gold/Num"));
        Assert.Equal("X2", TestGame.Text("FinishPanel/Window/Star/Num"));
        // The top gold counter stays at 0 until the coins arrive.
        Assert.Equal("0", TestGame.Text("TopUI/Gold/Num"));
        EngineHost.Wait(1.6f);
        var coin = TestGame.Find("TopUI/Gold").transform;
        Assert.Equal(3, coin.childCount);
        // At 1.6 s three coins are under TopUI/Gold and the first has reached the last. After 2.5
        // s more the counter shows the total.
        TestGame.Near(coin.GetChild(0).position, coin.GetChild(2).position);
        EngineHost.Wait(2.5f);
        Assert.Equal(home.Gold.ToString(), TestGame.Text("TopUI/Gold/Num"));
        Assert.Equal("2", TestGame.Text("TopUI/Star/Num"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void DoubleWithoutAnAdDoesNothingAndNextLevelLoadsTheNextLevelUpToTheLast()
    {
        var folder = StartLevel();
        int gold = FinishNow(1.6f);
        TapDouble();
        // Without an ad, Double logs the not-ready message and leaves gold and panels unchanged.
        Assert.Null(EngineHost.Find("AwardPanel(Clone)"));
        Assert.Equal(gold, HomeManager.Instance.GetGold());
        Assert.Contains("广告未准备好 ---- ", EngineHost.Log);

        EngineHost.Tap("FinishPanel/Window/Next");
        Assert.NotNull(TestGame.Find("LoadingPanel(Clone)"));
        WaitForLevel();
        Assert.Equal(2, LoadLevelData.instance.currentLevel);
        Assert.Equal("hat", TestGame.Find("Scraps/hat").GetComponent<Image>().sprite.name);
        FinishNow(0.5f);
        EngineHost.Tap("FinishPanel/Window/Next");
        WaitForLevel();
        // Finishing level 2 saves level 3, but with only two levels configured the loader stays on
        // level 2.
        Assert.Equal(3, Saved(folder).level);
        Assert.Equal(2, LoadLevelData.instance.currentLevel);
        // Each exit from a level adds 1 to inter_num, so two Nexts leave it at 2.
        Assert.Equal(2, PlayerPrefs.GetInt("inter_num"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void DoubleWithACompletedAdAddsTheGoldAgainAndBackReturnsHomeWithAnInterstitialEveryFourthExit()
    {
        var folder = StartLevel();
        int gold = FinishNow(4);
        Android.ADsManager.MakeRewardAdAvailable();
        TapDouble();
        // A completed ad adds the same gold again. 2 × gold is shown, stored, saved and written on
        // the Finish panel.
        Assert.Equal("金币X" + 2 * gold, TestGame.Text("AwardPanel(Clone)/AwardUi/Text"));
        Assert.Equal(2 * gold, HomeManager.Instance.GetGold());
        Assert.Equal(2 * gold, Saved(folder).Gold);
        Assert.Equal("X" + 2 * gold, TestGame.Text("FinishPanel/Window/Gold/Num"));
        Android.ADsManager.MakeRewardAdAvailable();
        // A second Double on the same finish grants nothing.
        TapDouble();
        Assert.Equal(2 * gold, HomeManager.Instance.GetGold());
        EngineHost.Tap("AwardPanel(Clone)/AwardUi/Back");
        EngineHost.Wait(2);
        Assert.Equal((2 * gold).ToString(), TestGame.Text("TopUI/Gold/Num"));

        // From 2, this Back makes 3 and shows no interstitial; the next exit makes 4 and opens
        // one.
        PlayerPrefs.SetInt("inter_num", 2);
        Android.ADsManager.MakeInterstitialAvailable();
        EngineHost.Tap("FinishPanel/Window/Back");
        Assert.NotNull(TestGame.Find("LoadingPanel(Clone)"));
        Assert.True(EngineHost.WaitUntil(() => EngineHost.Find("MainMenuPanel(Clone)") != null));
        Assert.DoesNotContain("插屏广告打开", EngineHost.Log);
        EngineHost.Wait(0.5f);
        Assert.Equal((2 * gold).ToString(), TestGame.Text("TopUI/carrot/num"));
        Assert.Equal(2, HomeManager.Instance.GetStar());

        PlayLevel();
        FinishNow(0.5f);
        EngineHost.Tap("FinishPanel/Window/Back");
        EngineHost.Wait(0.1f);
        Assert.Contains("插屏广告打开", EngineHost.Log);
        Assert.Equal(4, PlayerPrefs.GetInt("inter_num"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void MagnifierResetsTheMapSpendsAPropAndRingsTheFirstPieceNotFoundOrAsksForAnAd()
    {
        var folder = StartLevel();
        Find("book");
        EngineHost.Touch(new Vector2(440, 900), new Vector2(640, 900));
        EngineHost.Touch(new Vector2(340, 900), new Vector2(740, 900));
        EngineHost.Touch();
        // A pinch leaves the map at scale 2, and the prop button resets it to 1.
        Assert.Equal(2, Map.localScale.x, 3);
        EngineHost.Tap("TopUI/Prop");
        Assert.Equal(1, Map.localScale.x, 3);
        EngineHost.Wait(0.8f);
        // After 0.8 s the map is back at (0, -100); PropNum drops by one to 1, saved and shown.
        TestGame.Near(new Vector3(0, -100, 0), Map.localPosition);
        Assert.Equal(1, HomeManager.Instance.rabbitHome.PropNum);
        Assert.Equal(1, Saved(folder).PropNum);
        Assert.Equal("1", TestGame.Text("TopUI/Prop/Num"));
        // The ring goes to clock because book, the first strip piece, is already found; finding
        // clock removes the ring.
        TestGame.Near(TestGame.Find("Scraps/clock").transform.position, Aperture.position);
        EngineHost.Tap("Scraps/clock");
        Assert.Null(EngineHost.Find("GuidanceCanvas/Guidance"));

        HomeManager.Instance.rabbitHome.PropNum = 0;
        TopUIController.instance.InitStarsUI();
        // At zero props the count is replaced by the ad mark.
        Assert.Null(EngineHost.Find("TopUI/Prop/Num"));
        TestGame.Find("TopUI/Prop/Ad");
        Android.ADsManager.MakeRewardAdAvailable();
        EngineHost.Tap("TopUI/Prop");
        EngineHost.Wait(0.1f);
        // A completed ad grants one prop without using it, so no ring appears.
        Assert.Equal(1, Saved(folder).PropNum);
        Assert.Equal("1", TestGame.Text("TopUI/Prop/Num"));
        Assert.Null(EngineHost.Find("GuidanceCanvas/Guidance"));

        HomeManager.Instance.rabbitHome.PropNum = 0;
        EngineHost.Tap("TopUI/Prop");
        EngineHost.Wait(0.1f);
        Assert.Equal(0, HomeManager.Instance.rabbitHome.PropNum);
        // Without an ad the tap logs an error and PropNum stays 0. A later tap with the ad ready
        // grants the prop.
        Assert.Contains("Error: 道具广告", EngineHost.Log);
        EngineHost.Tap("TopUI/Prop");
        Android.ADsManager.MakeRewardAdAvailable();
        EngineHost.Tap("TopUI/Prop");
        EngineHost.Wait(0.1f);
        Assert.Equal(1, HomeManager.Instance.rabbitHome.PropNum);
        TestGame.NoExceptions();
    }

    [Fact]
    public void FirstLevelGuidanceRingsTheFirstStripItemThenThePropButtonOnTapsAndIsSavedOnce()
    {
        var folder = StartLevel(guidance: true);
        var strip = TopUIController.instance.topScrapListObj;
        // Guidance first rings the first strip item, and taps on pieces in the scene do nothing
        // until that item is tapped.
        TestGame.Near(strip[0].transform.position, Aperture.position);
        Assert.Equal("在画面中找到上方列出的物品", TestGame.Text("Guidance/Dialogue/Text"));
        EngineHost.Tap("Scraps/apple");
        Assert.False(TestGame.Find("Scraps/apple").GetComponent<ScrapItem>().isCompleted);

        EngineHost.Tap("TaskItem(Clone)#0");
        // The item tap moves the ring to the prop button. The prop tap then rings book, the first
        // strip piece.
        TestGame.Near(TestGame.Find("TopUI/Prop").transform.position, Aperture.position);
        Assert.Equal("找不到时可以使用放大镜", TestGame.Text("Guidance/Dialogue/Text"));
        EngineHost.Tap("TopUI/Prop");
        TestGame.Near(TestGame.Find("Scraps/book").transform.position, Aperture.position);
        // GameGuidance is written only when the ringed piece is found, ending the guidance.
        Assert.False(PlayerPrefs.HasKey("GameGuidance"));
        EngineHost.Tap("Scraps/book");
        Assert.Null(EngineHost.Find("GuidanceCanvas/Guidance"));
        Assert.True(PlayerPrefs.HasKey("GameGuidance"));

        TestGame.Start(folder);
        TestGame.ToMenu();
        PlayLevel();
        Assert.Null(EngineHost.Find("GuidanceCanvas/Guidance"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void TwoFingersZoomTheMapBetweenOneAndSixAndPanItAndADragAtNormalScaleSnapsBack()
    {
        StartLevel();
        EngineHost.Touch(new Vector2(440, 900), new Vector2(640, 900));
        EngineHost.Touch(new Vector2(340, 900), new Vector2(740, 900));
        // The point between the fingers, (0, 40) on the map, stays under them.
        Assert.Equal(2, Map.localScale.x, 3);
        TestGame.Near(new Vector3(0, -140, 0), Map.localPosition);
        EngineHost.Touch(new Vector2(340, 800), new Vector2(740, 800));
        Assert.Equal(2, Map.localScale.x, 3);
        // Moving both fingers down 100 pans the map by the same 100.
        TestGame.Near(new Vector3(0, -240, 0), Map.localPosition);
        EngineHost.Touch(new Vector2(-500, 800), new Vector2(1580, 800));
        // Spreading to 2080 apart would give 2 × 5.2 = 10.4, which is held at 6; closing to 80
        // apart is held at the minimum of 1.
        Assert.Equal(6, Map.localScale.x, 3);
        EngineHost.Touch(new Vector2(500, 800), new Vector2(580, 800));
        Assert.Equal(1, Map.localScale.x, 3);
        EngineHost.Touch();

        EngineHost.Drag("GameView/Map", 100, 50);
        EngineHost.Wait(0.2f);
        // At scale 1 a drag springs back to (0, -100) within 0.2 s.
        TestGame.Near(new Vector3(0, -100, 0), Map.localPosition);

        EngineHost.Touch(new Vector2(440, 860), new Vector2(640, 860));
        EngineHost.Touch(new Vector2(340, 860), new Vector2(740, 860));
        EngineHost.Touch();
        EngineHost.Drag("GameView/Map", 100, 50);
        EngineHost.Wait(0.2f);
        Assert.Equal(2, Map.localScale.x, 3);
        // At scale 2 the same drag stays, leaving the map at (100, -50).
        TestGame.Near(new Vector3(100, -50, 0), Map.localPosition);
        TestGame.NoExceptions();
    }

    [Fact]
    public void SettingButtonSlidesTheSwitchesWhichSaveAndSetTheSoundAndBothExitsReturnHome()
    {
        StartLevel();
        var options = new[] { "Music", "Sound", "Vibrate" }.Select(n => TestGame.Find("Setting/" + n).transform).ToArray();
        EngineHost.Tap("Setting/Button");
        EngineHost.Wait(0.3f);
        // The settings button slides the three switches out to -80, -160 and -240 in 0.3 s, fades
        // them in and fills the background. A second tap reverses all three.
        Assert.Equal(new[] { -80f, -160f, -240f }, options.Select(o => o.localPosition.y));
        Assert.All(options, o => Assert.True(o.GetComponent<Image>().color.a > 0.99f));
        Assert.Equal(1, TestGame.Find("Setting/Bg").GetComponent<Image>().fillAmount);
        EngineHost.Tap("Setting/Button");
        EngineHost.Wait(0.3f);
        Assert.All(options, o => Assert.Equal(0, o.localPosition.y));
        Assert.All(options, o => Assert.Equal(0, o.GetComponent<Image>().color.a));
        Assert.Equal(0, TestGame.Find("Setting/Bg").GetComponent<Image>().fillAmount);

        var sound = SoundController.Instance;
        EngineHost.Tap("Setting/Music");
        // Each switch tap saves its pref and updates SoundController, and music shows its Off
        // overlay while muted.
        Assert.Equal((0, false), (PlayerPrefs.GetInt("Music_on"), sound.IsMusic));
        TestGame.Find("Setting/Music/Off");
        EngineHost.Tap("Setting/Music");
        Assert.Equal((1, true), (PlayerPrefs.GetInt("Music_on"), sound.IsMusic));
        Assert.Null(EngineHost.Find("Setting/Music/Off"));
        EngineHost.Tap("Setting/Sound");
        Assert.Equal((0, false), (PlayerPrefs.GetInt("Sound_on"), sound.IsSoundEffect));
        EngineHost.Tap("Setting/Vibrate");
        Assert.Equal(1, PlayerPrefs.GetInt("Vibrate_on"));

        EngineHost.Tap("Setting/Exit");
        Assert.NotNull(TestGame.Find("LoadingPanel(Clone)"));
        Assert.True(EngineHost.WaitUntil(() => EngineHost.Find("MainMenuPanel(Clone)") != null));
        // Setting/Exit goes home through loading and keeps the muted sound setting.
        Assert.False(sound.IsSoundEffect);
        PlayLevel();
        EngineHost.Tap("Scraps/clock");
        EngineHost.Wait(0.5f);
        // The bottom Exit also returns home; by 3 s the game view is gone and the menu is shown.
        EngineHost.Tap("Bottom/Exit");
        EngineHost.Wait(3);
        Assert.Null(EngineHost.Find("Canvas/GameView"));
        TestGame.Find("MainMenuPanel(Clone)");
        TestGame.NoExceptions();
    }
}
