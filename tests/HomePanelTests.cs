/*
 * Drives the home scene with EngineHost taps, presses, releases and waits. Results are checked on
 * the live hierarchy, the UIManager panel stack, PlayerPrefs and the RabbitHome.txt JSON in the
 * game's folder. TestGame.Start returns that folder, and calling it again with the same folder
 * restarts the game so persisted state can be checked. StartHome takes a callback that edits the
 * RabbitHomeData, then key and value pairs to preset in PlayerPrefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomePanelTests
{
    /// <summary>
    /// True only when EngineHost.Find resolves the path; the tests read a null result as hidden or
    /// destroyed.
    /// </summary>
    static bool Shown(string path) => EngineHost.Find(path) != null;
    /// <summary>
    /// Reads the SpriteRenderer sprite name, which is how world furniture shows its current skin,
    /// unlike the UI Image checks elsewhere.
    /// </summary>
    static string Sprite(string path) => TestGame.Find(path).GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void FirstRunPlotThenGuidanceRingsPlayAndTappingPlaySavesBoth()
    {
        var folder = TestGame.Start();
        TestGame.ToMenu();
        Assert.Equal("欢迎来到兔子之家！", TestGame.Text("Dialogue/content/Text"));
        // While the first-run dialogue is up, a tap on the task button behind it leaves the main
        // menu on top of the stack.
        EngineHost.Tap("GradeAndStar/Task");
        Assert.IsType<MainMenuPanel>(UIManager.Instance.panelStack.Peek());
        EngineHost.Tap("Dialogue/Skip");
        Assert.False(Shown("GuidanceCanvas/Dialogue"));
        // Skipping records MainPlot at once, and the guidance step takes over with its own text.
        Assert.True(PlayerPrefs.HasKey("MainPlot"));
        Assert.Equal("点击开始，去寻找物品赚取星星", TestGame.Text("Guidance/Dialogue/Text"));
        // The guidance aperture sits on the Play button.
        TestGame.Near(TestGame.Find("MainMenuPanel(Clone)/Play").transform.position, TestGame.Find("Guidance/Aperture").transform.position);

        // During guidance the settings button does nothing; only the ringed Play responds.
        EngineHost.Tap("TopUI/Set");
        Assert.False(Shown("SetingPanel(Clone)"));
        EngineHost.Tap("MainMenuPanel(Clone)/Play");
        Assert.True(Shown("LoadingPanel(Clone)"));
        Assert.False(Shown("GuidanceCanvas/Guidance"));
        // One tap on Play opens loading, hides guidance and records MainGuidance.
        Assert.True(PlayerPrefs.HasKey("MainGuidance"));

        // A restart on the same folder finds both keys, so neither the plot nor the guidance shows
        // again.
        TestGame.Start(folder);
        TestGame.ToMenu();
        Assert.False(Shown("GuidanceCanvas/Dialogue"));
        Assert.False(Shown("GuidanceCanvas/Guidance"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void DialogueTypesEachLineSwitchesSpeakerAndEndsPastTheLastLine()
    {
        TestGame.Start();
        TestGame.ToMenu();
        // A tap while a line is typing does not complete it straight away; the full line is only
        // there after the one-second wait.
        EngineHost.Tap("content/Text");
        Assert.NotEqual("这里好乱啊……", TestGame.Text("content/Text"));
        EngineHost.Wait(1);
        Assert.Equal("这里好乱啊……", TestGame.Text("content/Text"));
        // The first line shows the rabbit portrait without a name label. The next tap swaps to the
        // named speaker and hides the portrait.
        Assert.True(Shown("content/PetRabbit") && !Shown("content/RoleName"));
        EngineHost.Tap("content/Text");
        Assert.True(Shown("content/RoleName") && !Shown("content/PetRabbit"));
        // MainPlot is written only when the dialogue ends, not while lines remain.
        Assert.False(PlayerPrefs.HasKey("MainPlot"));
        // A tap past the last line closes the dialogue and opens the guidance.
        EngineHost.Tap("content/Text");
        Assert.False(Shown("GuidanceCanvas/Dialogue"));
        Assert.True(Shown("GuidanceCanvas/Guidance"));
    }

    [Fact]
    public void PlotStepsFadeTheirImagesShowTheLetterAndSweepTheRubbish()
    {
        TestGame.Start();
        TestGame.ToMenu();
        EngineHost.Tap("Dialogue/Skip");
        var plot = GuidanceManager.Instance.PlotManager;
        // PlotPlay fades PlotBg: it is still partly opaque at 1.9 s, and by 2.1 s the plot object
        // and its background are both inactive.
        plot.PlotPlay();
        EngineHost.Wait(1.9f);
        Assert.True(plot.PlotBg.color.a < 1);
        EngineHost.Wait(0.2f);
        Assert.False(plot.gameObject.activeSelf);
        Assert.False(plot.PlotBg.gameObject.activeSelf);
        var guidance = GuidanceManager.Instance;
        // When the plot ends, the dialogue controller gets the current guidance step, and its
        // lines joined with "-" equal that step's Content string.
        Assert.Equal(guidance.GuidanceList[guidance.GuidanceNum].Content, string.Join("-", guidance.DialogueController.Content));
        Assert.True(Shown("GuidanceCanvas/Dialogue"));

        // The plot object is turned on again by hand so that Sweep can run its coroutines on it.
        plot.gameObject.SetActive(true);
        plot.Sweep();
        // Sweep spawns exactly one broom; by 3.1 s the broom and the home's rubbish are both gone.
        Assert.Single(TestGame.Find("Canvas/Broom").transform.Cast<Transform>());
        EngineHost.Wait(3.1f);
        Assert.False(Shown("Canvas/Broom"));
        Assert.False(Shown("Home/Rubbish"));
        EngineHost.Wait(1.8f);
        // At 4.9 s after Sweep, BlackBg covers the view and the letter is still hidden. By 8.2 s
        // the black is fully clear and the letter is shown.
        Assert.True(plot.BlackBg.color.a > 0.5f);
        Assert.False(plot.letter.gameObject.activeSelf);
        EngineHost.Wait(3.3f);
        Assert.Equal(0, plot.BlackBg.color.a);
        Assert.True(plot.letter.gameObject.activeSelf);

        plot.PlotBg.gameObject.SetActive(true);
        // DirigibleFinish is checked from a fully opaque PlotBg, which must reach alpha 0 and turn
        // the plot off within 3.1 s.
        plot.PlotBg.color = Color.white;
        plot.DirigibleFinish();
        EngineHost.Wait(3.1f);
        Assert.Equal(0, plot.PlotBg.color.a);
        Assert.False(plot.gameObject.activeSelf);
        TestGame.NoExceptions();
    }

    [Fact]
    public void UpgradeWithEnoughExperienceRaisesTheGradeAndGrantsItsAwards()
    {
        // Experience 12 against the grade 1 requirement of 10 allows one upgrade, with 2 left
        // over.
        var folder = TestGame.StartHome(h => { h.Experience = 12; h.Gold = 10; });
        EngineHost.Tap("GradeAndStar/Grade");
        Assert.Equal("12/10", TestGame.Text("GradeSlider/slider/Text"));
        // The slider text shows 12/10, but the fill stops at 1 because Image.fillAmount is limited
        // to 0 to 1.
        Assert.Equal(1, TestGame.Find("GradeSlider/slider/Filled").GetComponent<Image>().fillAmount);
        Assert.Equal("1000", TestGame.Text("Awards/Gold/Text"));
        EngineHost.Tap("GradeUi/Bottom/Upgrade");
        // After the upgrade the grade is 2 and the leftover 2 is shown against the next
        // requirement of 6. The award preview moves from 1000 to 1500, the grade 3 sofa style is
        // unlocked and two stars fly.
        Assert.Equal("2", TestGame.Text("GradeSlider/Bg/Text"));
        Assert.Equal("2/6", TestGame.Text("GradeSlider/slider/Text"));
        Assert.Equal("1500", TestGame.Text("Awards/Gold/Text"));
        Assert.Equal("true", PlayerPrefs.GetString("Unlock_sofa_3"));
        Assert.Equal(2, Object.FindObjectsOfType(typeof(GameObject)).Count(g => g.name == "FlyStar(Clone)"));
        var saved = JsonUtility.FromJson<RabbitHomeData>(File.ReadAllText(Path.Combine(folder, "RabbitHome.txt")));
        // Saved gold is 10 + 1000 = 1010, together with 5 diamonds and the leftover 2 experience.
        Assert.Equal((2, 1010, 5, 2), (saved.Grade, saved.Gold, saved.Diamond, saved.Experience));

        EngineHost.Tap("GradeUi/Bottom/Upgrade");
        // With 2 of 6 experience the second upgrade shows the not-enough tip and leaves grade and
        // gold unchanged.
        Assert.Equal("经验不足", TestGame.Text("GradePanel(Clone)/Tips(Clone)/Text"));
        Assert.Equal((2, 1010), (HomeManager.Instance.rabbitHome.Grade, HomeManager.Instance.GetGold()));
        EngineHost.Tap("GradeUi/Back");
        TestGame.Top<MainMenuPanel>();
        // The menu's carrot counter shows the gold, refreshed to 1010 on the way back.
        Assert.Equal("1010", TestGame.Text("TopUI/carrot/num"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void TaskTabListsTheCurrentTasksOnceAndTheAchievementTabTheUnfinishedOnes()
    {
        // Three stars for the header, and one preset PlayerPrefs key that keeps that entry out of
        // the unfinished achievements.
        TestGame.StartHome(h => h.Star = 3, "焕然一新", "true");
        EngineHost.Tap("GradeAndStar/Task");
        Assert.Equal("3", TestGame.Text("TaskUi/Top/StarBg/Text"));
        EngineHost.Tap("TaskUi/Task");
        var list = TestGame.Find("TaskUi/Right/TaskList(Clone)/View/List").transform;
        // Each current task appears once, with its button number and, for the first task, the sofa
        // image.
        Assert.Equal(new[] { "打扫客厅", "整理卧室" }, list.Cast<Transform>().Select(t => t.Find("Task_Describe/Task_name").GetComponent<Text>().text));
        Assert.Equal(new[] { "2", "3" }, list.Cast<Transform>().Select(t => t.Find("Task_Button/num").GetComponent<Text>().text));
        Assert.Equal("sofa", list.GetChild(0).Find("TaskImage/Image").GetComponent<Image>().sprite.name);

        EngineHost.Tap("TaskUi/Achievement");
        // Switching tabs replaces the list rather than adding a second one under Right.
        Assert.Single(TestGame.Find("TaskUi/Right").transform.Cast<Transform>());
        list = TestGame.Find("TaskUi/Right/TaskList(Clone)/View/List").transform;
        Assert.Equal(new[] { "初次整理" }, list.Cast<Transform>().Select(t => t.Find("Task_Describe/Task_name").GetComponent<Text>().text));

        EngineHost.Tap("TaskUi/Task");
        // A task's button closes the panel and moves the camera onto the bed within 2 s. z is left
        // out of the check because the camera keeps its own depth.
        EngineHost.Tap("TaskItem(Clone)/Task_Button");
        Assert.False(Shown("TaskPanel(Clone)"));
        var bed = TestGame.Find("Home/bed").transform.position;
        EngineHost.Wait(2);
        var camera = TestGame.Find("Main Camera").transform.position;
        TestGame.Near(new Vector3(bed.x, bed.y, 0), new Vector3(camera.x, camera.y, 0));
        TestGame.NoExceptions();
    }

    [Fact]
    public void SwitchesFlipLabelSpriteMixerAndPrefsAndTheSoundControllerAgreesAfterARestart()
    {
        var folder = TestGame.StartHome();
        EngineHost.Tap("TopUI/Set");
        // On the default settings the label reads OFF. After the taps it reads ON with the
        // music_off icon, and the test fixes that pairing.
        Assert.Equal("OFF", TestGame.Text("Music/MusicSwitchButton/Text"));
        EngineHost.Tap("Music/MusicSwitchButton");
        EngineHost.Tap("SoundEffect/MusicSwitchButton");
        Assert.Equal("ON", TestGame.Text("Music/MusicSwitchButton/Text"));
        Assert.Equal("switch_on", TestGame.Find("Music/MusicSwitchButton").GetComponent<Image>().sprite.name);
        Assert.Equal("music_off", TestGame.Find("Music/MusicSwitchButton/Image").GetComponent<Image>().sprite.name);
        // Both switches save 0 and mute their mixer groups to -80 dB.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt(PlayerPrefsKeys.Music_on), PlayerPrefs.GetInt(PlayerPrefsKeys.Sound_on)));
        SoundController.Instance.audioMixer.GetFloat("MusicVolume", out float music);
        SoundController.Instance.audioMixer.GetFloat("SfxVolume", out float sfx);
        Assert.Equal((-80f, -80f), (music, sfx));

        EngineHost.Tap("ENbutton");
        // The language check mark moves to English and leaves Chinese.
        Assert.True(Shown("ENbutton/Check") && !Shown("CNbutton/Check"));
        EngineHost.Tap("SetingUi/Back");
        TestGame.Top<MainMenuPanel>();

        // After a restart SoundController reads the saved zeros and applies -80 to the mixer
        // again.
        TestGame.Start(folder);
        TestGame.ToMenu();
        Assert.False(SoundController.Instance.IsMusic || SoundController.Instance.IsSoundEffect);
        SoundController.Instance.audioMixer.GetFloat("MusicVolume", out music);
        Assert.Equal(-80f, music);
        TestGame.NoExceptions();
    }

    [Fact]
    public void FreeGiftsWithoutAnAdGrantNothingThenAnAdGrantsOnceAndNotAfterThePanelCloses()
    {
        TestGame.StartHome();
        // GiftPanel.num is static, so it is set before the panel opens; with 2 the commodity list
        // opens at y 564.
        GiftPanel.num = 2;
        EngineHost.Tap("TopUI/Goldencarrots");
        TestGame.Top<GiftPanel>();
        Assert.Equal(564, TestGame.Find("GiftUi/View/CommodityList").GetComponent<RectTransform>().anchoredPosition.y);
        // With no reward ad loaded, Get logs the not-ready message, grants nothing and leaves the
        // gift panel on top.
        EngineHost.Tap("FreeGold/Get");
        EngineHost.Wait(0.5f);
        Assert.Contains("广告未准备好 ---- ", EngineHost.Log);
        Assert.Equal(0, HomeManager.Instance.GetGold());
        TestGame.Top<GiftPanel>();

        Android.ADsManager.MakeRewardAdAvailable();
        EngineHost.Tap("FreeGold/Get");
        EngineHost.Wait(0.5f);
        // With an ad ready the same tap grants 100 gold.
        Assert.Equal(100, HomeManager.Instance.GetGold());
        EngineHost.Tap("AwardUi/Back");
        EngineHost.Wait(0.5f);

        // Closed before its ad ends: the ad's end no longer reaches the panel.
        EngineHost.Tap("TopUI/Goldencarrots");
        var gift = TestGame.Top<GiftPanel>();
        Android.ADsManager.MakeRewardAdAvailable();
        // Award1 starts the ad and Back pops the panel before the 0.5 s wait ends, so gold stays
        // at 100.
        gift.Award1();
        gift.Back();
        EngineHost.Wait(0.5f);
        Assert.Equal(100, HomeManager.Instance.GetGold());
        TestGame.Top<MainMenuPanel>();
        TestGame.NoExceptions();
    }

    [Fact]
    public void FreeGiftsWithACompletedAdGrantGoldOrDiamondsAndShowTheAward()
    {
        var folder = TestGame.StartHome();
        EngineHost.Tap("GradeAndStar/Gift");
        Android.ADsManager.MakeRewardAdAvailable();
        EngineHost.Tap("FreeGold/Get");
        EngineHost.Wait(0.5f);
        // The award panel names the amount and shows the gold sprite, and the file already holds
        // the 100.
        Assert.Equal("金币X100", TestGame.Text("AwardUi/Text"));
        Assert.Equal("gold", TestGame.Find("AwardUi/Image").GetComponent<Image>().sprite.name);
        Assert.Equal(100, JsonUtility.FromJson<RabbitHomeData>(File.ReadAllText(Path.Combine(folder, "RabbitHome.txt"))).Gold);
        EngineHost.Tap("AwardUi/Back");
        EngineHost.Wait(0.5f);
        Assert.False(Shown("AwardPanel(Clone)"));
        TestGame.Top<MainMenuPanel>();

        // The carrot counter opens the same gift panel; the diamond gift adds 5 and leaves gold at
        // 100.
        EngineHost.Tap("TopUI/carrot");
        Android.ADsManager.MakeRewardAdAvailable();
        EngineHost.Tap("FreeDiamond/Get");
        EngineHost.Wait(0.5f);
        Assert.Equal("钻石X5", TestGame.Text("AwardUi/Text"));
        Assert.Equal((100, 5), (HomeManager.Instance.GetGold(), HomeManager.Instance.GetDianmond()));
        TestGame.NoExceptions();
    }

    [Fact]
    public void TappingABadgeOffersPlayWithTooFewStarsAndBackRestoresCameraAndMenu()
    {
        TestGame.StartHome(h => h.Star = 1);
        var zoom = TestGame.Find("Main Camera").GetComponent<CameraMoveOut>();
        // MinimumZoom is lowered to 8, and after 3 s the camera size is kept as the zoom to
        // restore.
        zoom.MinimumZoom = 8;
        EngineHost.Wait(3);
        float size = zoom.GetComponent<Camera>().orthographicSize;
        EngineHost.Tap("sofa/Star");
        EngineHost.Wait(0.5f);
        Assert.Equal("sofa", TestGame.Find("limit/Furniture").GetComponent<Image>().sprite.name);
        Assert.Equal(("沙发", "经验+5", "金币+100"), (TestGame.Text("Top/FurnitureName"), TestGame.Text("Awardexp/Text"), TestGame.Text("Awardgold/Text")));
        // One star is too few to unlock, so the badge panel offers Play instead of Unlock.
        Assert.True(Shown("Bottom/PlayUI") && !Shown("FurnitureUnlockUi/Bottom/Unlock"));
        // Opening the badge sets MinimumZoom to 5, and Back restores the earlier size to one
        // decimal place.
        Assert.Equal(5, zoom.MinimumZoom);
        EngineHost.Tap("FurnitureUnlockUi/Back");
        Assert.Equal(size, zoom.MinimumZoom, 1);
        TestGame.Top<MainMenuPanel>();

        EngineHost.Tap("sofa/Star");
        EngineHost.Wait(0.5f);
        // Play from the badge panel goes straight to loading.
        EngineHost.Tap("PlayUI/Play");
        TestGame.Top<LoadingPanel>();
    }

    [Fact]
    public void UnlockSpendsStarsGrantsRewardsMovesTheBadgesAndOpensTheHomePanel()
    {
        TestGame.StartHome(h => { h.Star = 5; h.Gold = 10; });
        EngineHost.Tap("sofa/Star");
        EngineHost.Wait(0.5f);
        EngineHost.Tap("FurnitureUnlockUi/Bottom/Unlock");
        EngineHost.Wait(1);
        var home = HomeManager.Instance.rabbitHome;
        // The unlock turns 5 stars into 3, gold 10 into 110 with the 100 award, and experience 0
        // into 5.
        Assert.Equal((3, 110, 5), (home.Star, home.Gold, home.Experience));
        Assert.False(Shown("sofa/Star"));
        Assert.True(Shown("bed/Star") && Shown("table/Star"));
        // The sofa takes its first unlocked skin and marks its task done in PlayerPrefs. The other
        // badges stay, and the HomePanel opens with the sofa's three style options.
        Assert.Equal("sofa_1", Sprite("Home/sofa"));
        Assert.True(TestGame.Find("Home/sofa").GetComponent<FurnitureData>().IsUnlock);
        Assert.Equal("true", PlayerPrefs.GetString("打扫客厅"));
        TestGame.Top<HomePanel>();
        Assert.Equal(3, TestGame.Find("Window/Options").transform.childCount);
        TestGame.NoExceptions();
    }

    [Fact]
    public void LongPressLiftsAPieceAndNotarizeKeepsTheChosenSkinAfterARestart()
    {
        // Presets an unlocked sofa using sofa_1 with that style owned, plus 300 gold.
        var folder = TestGame.StartHome(h => h.Gold = 300, "IsUnlocksofa", "true", "furniture_sofa", "sofa_1", "Unlock_sofa_1", "true");
        float y = TestGame.Find("Home/sofa").transform.position.y;
        EngineHost.Press("Home/sofa");
        EngineHost.Wait(0.5f);
        // The hold animation shows after 0.5 s of pressing; at 2 s the release opens HomePanel
        // with the sofa raised by 0.2.
        Assert.True(Shown("MainAnimation/Hold"));
        EngineHost.Wait(1.5f);
        EngineHost.Release("Home/sofa");
        EngineHost.Wait(0.5f);
        TestGame.Top<HomePanel>();
        Assert.Equal(y + 0.2f, TestGame.Find("Home/sofa").transform.position.y, 2);
        var options = TestGame.Find("Window/Options").transform;
        // The first option is in use, the second costs 200 gold, and the third is locked behind a
        // grade.
        Assert.True(options.GetChild(0).Find("Bottom/InUse").gameObject.activeSelf);
        Assert.Equal("X200", options.GetChild(1).Find("Bottom/GoldPurchase/Text").GetComponent<Text>().text);
        Assert.True(options.GetChild(2).Find("Bottom/Grade").gameObject.activeSelf);

        EngineHost.Tap("Bottom/GoldPurchase");
        // Tapping a purchase only previews sofa_2. Notarize then pays 300 - 200 = 100 and sets the
        // sofa back down.
        Assert.Equal("sofa_2", Sprite("Home/sofa"));
        EngineHost.Wait(0.5f);
        EngineHost.Tap("Bottom/Notarize");
        EngineHost.Wait(1);
        Assert.Equal(100, HomeManager.Instance.GetGold());
        Assert.Equal(y, TestGame.Find("Home/sofa").transform.position.y, 2);
        TestGame.Top<MainMenuPanel>();
        // The piece's jelly on a tap comes back to the height it dropped to.
        EngineHost.Tap("Home/sofa");
        EngineHost.Wait(1);
        Assert.Equal(y, TestGame.Find("Home/sofa").transform.position.y, 2);

        // The bought skin is still worn after a restart.
        TestGame.Start(folder);
        TestGame.ToMenu();
        Assert.Equal("sofa_2", Sprite("Home/sofa"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void PurchasesWithTooLittleMoneyShowTheirTipAndCancelPutsTheOldSkinBack()
    {
        TestGame.StartHome(h => h.Gold = 150, "IsUnlocksofa", "true", "furniture_sofa", "sofa_1", "Unlock_sofa_1", "true",
            "IsUnlockbed", "true", "furniture_bed", "bed_1", "Unlock_bed_1", "true", "IsUnlocktable", "true");
        // The sofa's gold style costs more than the 150 gold, and the bed's diamond style cannot
        // be paid with 0 diamonds.
        foreach (var (piece, option, tip) in new[] { ("sofa", "GoldPurchase", "金币不足!!"), ("bed", "DiamondPurchase", "钻石不足!!") })
        {
            EngineHost.Press("Home/" + piece);
            EngineHost.Wait(2);
            EngineHost.Release("Home/" + piece);
            EngineHost.Wait(0.5f);
            EngineHost.Tap("Bottom/" + option);
            Assert.Equal(piece + "_2", Sprite("Home/" + piece));
            EngineHost.Tap("Bottom/Notarize");
            Assert.Equal(tip, TestGame.Text("HomePanel(Clone)/Tips(Clone)/Text"));
            Assert.Equal((150, 0), (HomeManager.Instance.GetGold(), HomeManager.Instance.GetDianmond()));
            // Back closes the panel and puts the previous skin back, and neither balance changes.
            EngineHost.Tap("HomePanel(Clone)/Bottom/Back");
            EngineHost.Wait(1);
            Assert.Equal(piece + "_1", Sprite("Home/" + piece));
            Assert.False(Shown("HomePanel(Clone)"));
        }

        // No saved style and no option tapped: Notarize keeps the piece's own skin.
        EngineHost.Press("Home/table");
        // The table is unlocked but has no saved furniture_ key.
        EngineHost.Wait(2);
        EngineHost.Release("Home/table");
        EngineHost.Wait(0.5f);
        EngineHost.Tap("Bottom/Notarize");
        EngineHost.Wait(1);
        Assert.Equal("table", Sprite("Home/table"));
        TestGame.Top<MainMenuPanel>();
        TestGame.NoExceptions();
    }

    [Fact]
    public void OtherPanelsReturnToTheMenuOrMoveOn()
    {
        TestGame.StartHome();
        // Each of these three panels' back button returns to the main menu.
        var ui = UIManager.Instance;
        foreach (var (panel, button) in new[] { (UIPanelType.MainHint, "TipsUi/Back"), (UIPanelType.Shop, "ShopingUi/Back"),
            (UIPanelType.NetworkError, "NetworkUi/Back") })
        {
            ui.PushPanel(panel);
            EngineHost.Wait(0.5f);
            EngineHost.Tap(button);
            TestGame.Top<MainMenuPanel>();
        }
        ui.PushPanel(UIPanelType.Exit);
        EngineHost.Tap("ExitUI/Back_Button");
        // Exit's back button closes only the exit panel.
        Assert.False(Shown("ExitPanel(Clone)"));
        ui.PushPanel(UIPanelType.MainHint);
        EngineHost.Tap("tips_Text/Play");
        TestGame.Top<LoadingPanel>();

        ui.PopPanel();
        TestGame.StartHome();
        UIManager.Instance.PushPanel(UIPanelType.Exit);
        // Held before the tap; comparing it with == null relies on UnityEngine.Object equality,
        // which is true once the object is destroyed.
        var canvas = GameObject.Find("Canvas");
        EngineHost.Tap("ExitUI/Exit_Button");
        Assert.True(canvas == null);
        TestGame.NoExceptions();
    }
}
