/*
 * Boots the game on a temporary data folder and checks what the player sees at startup: the
 * loading bar, the menu values, the home layout and the music. Some tests pass the same folder
 * back to TestGame.Start, so edits made to RabbitHome.txt or PlayerPrefs before that call are read
 * by the next boot. Most tests end by asserting that no engine exceptions were logged.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Looked up again on each use, so after a scene reload it reads the current objects.
    /// </summary>
    static AudioSource Music => TestGame.Find("SoundController/Music").GetComponent<AudioSource>();

    [Fact]
    public void LoadingBarFillsThenTheMenuShowsTheSavedNumbersAndTheMainMusicPlays()
    {
        var folder = TestGame.Start();
        var bar = TestGame.Find("MainLoadingPanel(Clone)/Bottom/slider/Image").GetComponent<Image>();
        // After half a second the bar should be about half full, and the range allows for frame
        // timing.
        EngineHost.Wait(0.5f);
        Assert.InRange(bar.fillAmount, 0.4f, 0.6f);
        TestGame.ToMenu();
        // EngineHost.Find returns null for a missing object, whereas TestGame.Find would throw.
        Assert.Null(EngineHost.Find("MainLoadingPanel(Clone)"));
        Assert.Equal("0", TestGame.Text("TopUI/carrot/num"));
        Assert.Equal("1", TestGame.Text("GradeAndStar/Grade/Text"));
        Assert.Equal("MainBackgroundMusic", Music.clip.name);
        Assert.True(Music.isPlaying);
        var saved = JsonUtility.FromJson<RabbitHomeData>(File.ReadAllText(Path.Combine(folder, "RabbitHome.txt")));
        // These are the first-run defaults that the boot writes to the save file.
        Assert.Equal((1, 1, 10, 2, 0), (saved.level, saved.Grade, saved.MaxExperience, saved.PropNum, saved.Gold));
        TestGame.NoExceptions();

        // The saved file is edited and the game restarted on the same folder, so the menu must
        // show these values.
        saved.Gold = 120;
        saved.Diamond = 7;
        saved.Experience = 5;
        File.WriteAllText(Path.Combine(folder, "RabbitHome.txt"), JsonUtility.ToJson(saved));
        TestGame.Start(folder);
        TestGame.ToMenu();
        Assert.Equal("120", TestGame.Text("TopUI/carrot/num"));
        Assert.Equal("7", TestGame.Text("TopUI/Goldencarrots/num"));
        // Experience 5 out of MaxExperience 10 gives a fill of 5 / 10 = 0.5.
        Assert.Equal(0.5f, TestGame.Find("GradeAndStar/Grade/Fill").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void HomeStandsAtItsPositionsWithSavedOrOwnSkinsRubbishBoundsAndTheNextTwoTasks()
    {
        var folder = TestGame.Start();
        // Set before the restart so the boot reads them; the unknown "table_9" leaves the table on
        // its own sprite.
        PlayerPrefs.SetString("furniture_bed", "bed_2");
        PlayerPrefs.SetString("furniture_table", "table_9");
        TestGame.Start(folder);
        TestGame.ToMenu();
        var sofa = TestGame.Find("Home/sofa");
        // Screen (300, 700) through the home camera at (0, 0) with orthographic size 1920 / 200.
        TestGame.Near(new Vector3(-2.4f, -2.6f, 0), sofa.transform.position);
        Assert.Equal("sofa", sofa.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("bed_2", TestGame.Find("Home/bed").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("table", TestGame.Find("Home/table").GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(TestGame.Find("Home/Rubbish/del_paper"));
        TestGame.Near(new Vector3(11, 19, 5), SceneBounds.Instance._sceneBounds.extents);

        Assert.Equal("X2", TestGame.Find("sofa/Star/Num").GetComponent<TMPro.TextMeshPro>().text);
        Assert.Equal("X3", TestGame.Find("bed/Star/Num").GetComponent<TMPro.TextMeshPro>().text);
        Assert.Null(EngineHost.Find("table/Star"));
        // Marking the first two tasks done in prefs makes InitTaskList move on to the table.
        Assert.Equal(new[] { "sofa", "bed" }, CreateHomeScence.Instance.TaskFurniture.Select(t => t.taskItemChange));
        PlayerPrefs.SetString("打扫客厅", "true");
        PlayerPrefs.SetString("整理卧室", "true");
        CreateHomeScence.Instance.InitTaskList();
        Assert.Equal(new[] { "table" }, CreateHomeScence.Instance.TaskFurniture.Select(t => t.taskItemChange));

        var camera = TestGame.Find("Main Camera").GetComponent<Camera>();
        // The camera is pushed far out, and after the wait its centre should sit one unit inside
        // 12 and 20, less its half-width and half-height.
        camera.GetComponent<CameraMoveOut>().CameraMove(new Vector3(-100, -100, 0));
        EngineHost.Wait(3);
        Assert.Equal(12 - 1 - camera.orthographicSize * camera.aspect, camera.transform.position.x, 2);
        Assert.Equal(20 - 1 - camera.orthographicSize, camera.transform.position.y, 2);
        TestGame.NoExceptions();
    }

    [Fact]
    public void LoadingTheMainSceneAgainKeepsTheFirstHomeManagerAndShowsTheMenuOnTheNewCanvas()
    {
        TestGame.Start();
        TestGame.ToMenu();
        var first = HomeManager.Instance;
        first.SetGold(50);
        Music.Stop();
        var oldCanvas = GameObject.Find("Canvas");
        SceneManager.LoadScene("main");
        EngineHost.Wait(0.1f);
        // Unity's null comparison is true for the destroyed canvas.
        Assert.True(oldCanvas == null);
        Assert.Same(first, HomeManager.Instance);
        // The reload must not create a second HomeManager, and its gold of 50 is kept.
        Assert.Single(Object.FindObjectsOfType(typeof(HomeManager)));
        var menu = UIManager.Instance.panelDict[UIPanelType.MainMenu];
        Assert.Same(GameObject.Find("Canvas").transform, menu.transform.parent);
        Assert.Equal("50", TestGame.Text("TopUI/carrot/num"));
        // The music was stopped before the reload, so it must have been started again.
        Assert.True(Music.isPlaying);
        TestGame.NoExceptions();
    }

    [Fact]
    public void GameRootOpensTheMainMenuAtItsStart()
    {
        TestGame.Start();
        TestGame.ToMenu();
        // The menu is popped to empty the stack, so only the new GameRoot's start can push
        // MainMenu again.
        UIManager.Instance.PopPanel();
        Assert.Empty(UIManager.Instance.panelStack);
        new GameObject("GameRoot").AddComponent<GameRoot>();
        EngineHost.Wait(0.1f);
        Assert.IsType<MainMenuPanel>(UIManager.Instance.panelStack.Peek());
    }
}
