/*
 * Xunit tests that run the game's components on the simulated engine. Each test starts a game with
 * TestGame.Start, either directly, through StartHome or through HomeCamera, and usually goes to
 * the menu. It then drives the game with EngineHost touches, taps, scrolls and Wait calls that
 * advance simulated time, and checks positions, colours, the log, the UIManager panel stack and
 * saved PlayerPrefs. Components whose fields must be set before they run are built deactivated by
 * Inactive and switched on after setup. TestGame.Start returns a save folder, and passing it back
 * restarts on the same saved data, which is how persistence is checked. Most tests finish with
 * TestGame.NoExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Runs an action in each frame's Update, as a script of the game that calls it would.</summary>
class EveryFrame : MonoBehaviour
{
    /// <summary>
    /// Assigned after AddComponent; while it is null, Update does nothing.
    /// </summary>
    public Action Run;
    void Update() => Run?.Invoke();
}

public class ComponentTests
{
    /// <summary>
    /// The empty Touch call ends the contact, so this is a press and a release at one point with no
    /// movement between them; the drag cases call EngineHost.Touch themselves with several
    /// positions before releasing.
    /// </summary>
    static void TapAt(float x, float y)
    {
        EngineHost.Touch(new Vector2(x, y));
        EngineHost.Touch();
    }

    /// <summary>An inactive object with these components, to be set as the inspector would before it wakes.</summary>
    static GameObject Inactive(string name, params Type[] components)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        foreach (var c in components) g.AddComponent(c);
        return g;
    }

    /// <summary>The main scene's camera follower, on the menu.</summary>
    static CameraMoveOut HomeCamera()
    {
        // Starting afresh and going to the menu first means each caller gets a camera follower in
        // a newly started game.
        TestGame.Start();
        TestGame.ToMenu();
        return TestGame.Find("Main Camera").GetComponent<CameraMoveOut>();
    }

    /// <summary>
    /// Matches exact names only; objects made by Instantiate carry the "(Clone)" suffix, hence
    /// "Spark(Clone)".
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == name);

    [Fact]
    public void ClickParticleLeavesAParticleOnTheHomePlaneAtEachTapWhileNeedShow()
    {
        TestGame.Start();
        TestGame.ToMenu();
        var clicks = new GameObject("Clicks").AddComponent<ClickParticle>();
        clicks.ClickParticlePrefeb = new GameObject("Spark");
        // needShow is still false here, so this tap must leave no spark.
        TapAt(270, 480);
        Assert.Equal(0, Count("Spark(Clone)"));
        clicks.needShow = true;
        // The tap point projected 10 units in front of the home camera; only its x and y are
        // compared, with z flattened to 0 because the spark lies on the home plane.
        var expected = CreateHomeScence.Instance.MainCamera.ScreenToWorldPoint(new Vector3(270, 480, 10));
        TapAt(270, 480);
        TestGame.Near(new Vector3(expected.x, expected.y, 0), EngineHost.Find("Spark(Clone)").transform.position);
        // A press moved to a second point before release adds just one spark, so the total is 2:
        // one from the earlier tap and one from this drag.
        EngineHost.Touch(new Vector2(800, 1500));
        EngineHost.Touch(new Vector2(700, 1400));
        EngineHost.Touch();
        Assert.Equal(2, Count("Spark(Clone)"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void TagMoveGoesToEachNewTapAtItsOwnDepthButNotAlongADrag()
    {
        TestGame.Start();
        TestGame.ToMenu();
        var tag = new GameObject("Tag").AddComponent<TagMove>();
        // Computed before any touch, at depth 10 from the main camera.
        var first = Camera.main.ScreenToWorldPoint(new Vector3(270, 480, 10));
        EngineHost.Touch(new Vector2(270, 480));
        // Moving the held touch to a far point must leave the tag at the first press, so a drag
        // does not move it.
        EngineHost.Touch(new Vector2(900, 1700));
        TestGame.Near(first, tag.transform.position);
        EngineHost.Touch();
        // After the release, a fresh tap at that same far point does move the tag there.
        TapAt(900, 1700);
        TestGame.Near(Camera.main.ScreenToWorldPoint(new Vector3(900, 1700, 10)), tag.transform.position);
    }

    [Fact]
    public void PrivateButtonOpensItsPageUnderTheSitesHtmlFolder()
    {
        TestGame.Start();
        // Built inactive so that URL is set before the button's own setup runs on activation.
        var page = Inactive("Privacy", typeof(Button), typeof(PriavteButton));
        page.GetComponent<PriavteButton>().URL = "privacy.html";
        page.SetActive(true);
        // A tenth of a second lets the newly active button finish its setup before it is tapped.
        EngineHost.Wait(0.1f);
        EngineHost.Tap("Privacy");
        // The logged OpenURL is the html folder under the resource root, followed by the URL
        // field.
        Assert.Contains("OpenURL: http://cdn.example/resource/RabbitHome/html/privacy.html", EngineHost.Log);
        TestGame.NoExceptions();
    }

    [Fact]
    public void SearchLightDrawsWithAStencilTestThatPassesOnlyOutsideTheMask()
    {
        TestGame.Start();
        var light = new GameObject("Light").AddComponent<SearchLight>();
        // The material used for drawing carries a NotEqual stencil test while the base material
        // keeps 0, so the test is set on a separate copy; reading it twice gives the same
        // instance, so that copy is made once and reused.
        var material = light.materialForRendering;
        Assert.Equal((int)UnityEngine.Rendering.CompareFunction.NotEqual, material.GetInt("_StencilComp"));
        Assert.Equal(0, light.material.GetInt("_StencilComp"));
        Assert.Same(material, light.materialForRendering);
    }

    [Fact]
    public void GuidanceMaskLetsTapsThroughOnlyInsideTheHighlightedAreaAndALaterStepShowsItsTextOverTheMenu()
    {
        TestGame.StartHome();
        var clicked = new List<string>();
        // Clones the Broom prefab under the canvas with instantiateInWorldSpace false, so
        // anchoredPosition is relative to the canvas; x −300 and +300 put the two buttons on
        // opposite sides of the centre.
        RectTransform Make(string name, float x)
        {
            var g = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Broom"), GameObject.Find("Canvas").transform, false);
            g.name = name;
            g.AddComponent<Button>().onClick.AddListener(() => clicked.Add(name));
            var rt = (RectTransform)g.transform;
            rt.anchoredPosition = new Vector2(x, 0);
            return rt;
        }
        var inside = Make("Inside", -300);
        Make("Outside", 300);
        GuidanceManager.Instance.Prop(inside);
        // One second lets the highlight aperture settle around the Inside button before any taps.
        EngineHost.Wait(1);
        // The mask swallows the tap on Outside, so only Inside's listener records a click.
        EngineHost.Tap("Outside");
        EngineHost.Tap("Inside");
        Assert.Equal(new[] { "Inside" }, clicked);
        // The aperture settles at 1.5 times the 120-pixel button, around its centre at x 240.
        var mask = TestGame.Find("Guidance/Mask").GetComponent<ModifyBlockRaycast>();
        // 1.5 × 120 = 180, so the hole spans x 150 to 330 around 240; the point at x 320 lies
        // inside it and the mask reports false, letting the ray through, while x 340 lies past 330
        // and the mask keeps the ray.
        Assert.False(mask.IsRaycastLocationValid(new Vector2(320, 1040), null));
        Assert.True(mask.IsRaycastLocationValid(new Vector2(340, 960), null));

        // A later step with text shows it, and the menu stays open under it.
        GuidanceManager.Instance.MainScenesGuidance("next");
        Assert.Equal("next", TestGame.Text("Guidance/Dialogue/Text"));
        TestGame.Top<MainMenuPanel>();
        TestGame.NoExceptions();
    }

    [Fact]
    public void FpsDisplaySamplesEachPeriodAndDrawsItsWindowOnlyWhenAsked()
    {
        TestGame.Start();
        var fps = new GameObject("Fps").AddComponent<FpsDisplay>();
        // While DisplayOnGUI is false, no label is drawn.
        EngineHost.Wait(0.1f);
        Assert.Empty(EngineHost.GuiLabels);
        fps.DisplayOnGUI = true;
        EngineHost.Wait(0.5f);
        // The window draws one fixed label, so the frame rate is read from GUI.color rather than
        // from any text.
        Assert.Equal(new[] { "示例工作室-2022.3.11-测试专用" }, EngineHost.GuiLabels);
        // The first sample has no frames counted yet, the lowest rate; the next, a second later, counts 60 a second.
        Assert.Equal(Color.red, GUI.color);
        EngineHost.Wait(0.5f);
        Assert.Equal(Color.green, GUI.color);
        TestGame.NoExceptions();
    }

    [Fact]
    public void EnemyAIRepathsEveryHalfSecondAndIsPushedAlongThePathFacingItsWay()
    {
        TestGame.Start();
        var target = new GameObject("Carrot").transform;
        target.position = new Vector3(5, 0, 0);
        // Built inactive so that target, speed and waypoint distance are in place before it asks
        // for its first path.
        var enemy = Inactive("Enemy", typeof(Seeker), typeof(Rigidbody2D), typeof(EnemyAI));
        var ai = enemy.GetComponent<EnemyAI>();
        ai.target = target;
        ai.speed = 100;
        ai.nextWayPointDistance = 0.5f;
        enemy.SetActive(true);
        var body = enemy.GetComponent<Rigidbody2D>();
        // Paths are asked for at 0.02 s and every half second after, and arrive a frame later.
        EngineHost.Wait(1.2f);
        Assert.InRange(body.position.x, 1, 2);
        Assert.Equal(0, body.position.y, 3);
        // A positive x scale of 0.1 means it faces right, toward the target at x 5.
        Assert.Equal(new Vector3(0.1f, 0.1f, 0.1f), enemy.transform.localScale);
        // The flip waits for a new path: with requests at 1.02 s and 1.52 s, it still faces right
        // at 1.45 s and has turned left by 1.6 s, once the 1.52 s path has arrived.
        target.position = new Vector3(-20, 0, 0);
        EngineHost.Wait(0.25f);
        Assert.Equal(0.1f, enemy.transform.localScale.x);
        EngineHost.Wait(0.15f);
        Assert.Equal(-0.1f, enemy.transform.localScale.x);
        TestGame.NoExceptions();
    }

    [Fact]
    public void MainAnimationPlaysTheLongPressAtThePointerAndTheReplaceAtThePieceThenHandlesTheirEnd()
    {
        TestGame.Start();
        TestGame.ToMenu();
        var play = MainAnimationPlay.Instance;
        TapAt(600, 900);
        play.SetMousePosition();
        var upgrade = TestGame.Find("MainAnimation/UpgradeAnim");
        // The tap at (600, 900) lies 60 right of and 60 below the screen centre (540, 960), and
        // the animation sits 150 above that point.
        TestGame.Near(new Vector3(60, -60 + 150, 0), upgrade.transform.localPosition);
        // isUpgradeAnim turns true between 0.9 s and 1.1 s, when the long-press animation ends.
        EngineHost.Wait(0.9f);
        Assert.False(play.isUpgradeAnim);
        EngineHost.Wait(0.2f);
        Assert.True(play.isUpgradeAnim);

        // Popping the menu first lets the replace sequence be followed on an empty panel stack.
        UIManager.Instance.PopPanel();
        var sofa = TestGame.Find("Home/sofa").transform.position;
        var screen = play.MainCamera.WorldToScreenPoint(sofa);
        play.ReplaceFu(sofa);
        // Called twice, yet only one menu panel returns, and it is still alone 2 s later.
        play.ReplaceFu(sofa);
        var replace = TestGame.Find("MainAnimation/ReplaceAnim").GetComponent<RectTransform>();
        // The piece's screen point relative to the centre (540, 960), lowered by a further 100.
        TestGame.Near(new Vector3(screen.x - 540, screen.y - 1060, 0), replace.anchoredPosition);
        EngineHost.Wait(1.4f);
        // At 1.4 s no panel is open; by 1.6 s the menu is back and the animation object is gone.
        Assert.Empty(UIManager.Instance.panelStack);
        EngineHost.Wait(0.2f);
        Assert.IsType<MainMenuPanel>(Assert.Single(UIManager.Instance.panelStack));
        Assert.Null(EngineHost.Find("MainAnimation/ReplaceAnim"));
        EngineHost.Wait(2);
        Assert.Single(UIManager.Instance.panelStack);
        TestGame.NoExceptions();
    }

    [Fact]
    public void HomeLightsTheSecondFloorOnceUnlockedAndShowsTheReplaceEffectAtAPieceForTwoSeconds()
    {
        var folder = TestGame.Start();
        TestGame.ToMenu();
        var home = CreateHomeScence.Instance;
        var stairs = TestGame.Find("Home/2lou_stairs").GetComponent<SpriteRenderer>();
        // While the second floor is locked, its stairs are tinted grey at 92 out of 255.
        Assert.Equal((Color)new Color32(92, 92, 92, 255), stairs.color);
        home.FloorUnlock(2);
        Assert.Equal(Color.white, stairs.color);
        Assert.Equal(Color.white, TestGame.Find("Home/sofa").GetComponent<SpriteRenderer>().color);

        var sofa = TestGame.Find("Home/sofa").GetComponent<FurnitureData>();
        var screen = home.MainCamera.WorldToScreenPoint(sofa.furnitureItem.localPostion);
        home.ReplaceFu(sofa);
        // Placed from a 1920 x 1280 reference, not from the screen's size.
        TestGame.Near(new Vector3(screen.x - 960, screen.y - 640, 0), TestGame.Find("Canvas/ReplaceAnimation").GetComponent<RectTransform>().anchoredPosition);
        // The effect is still present at 1.9 s and gone by 2.1 s.
        EngineHost.Wait(1.9f);
        Assert.NotNull(EngineHost.Find("Canvas/ReplaceAnimation"));
        EngineHost.Wait(0.2f);
        Assert.Null(EngineHost.Find("Canvas/ReplaceAnimation"));
        TestGame.NoExceptions();

        // Restarting from the same save folder shows that the unlock was kept.
        TestGame.Start(folder);
        TestGame.ToMenu();
        Assert.Equal(Color.white, TestGame.Find("Home/2lou_stairs").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void CameraFollowsItsTargetLookingAheadUpAndDownWithinTheBoundsAndShakes()
    {
        var follow = HomeCamera();
        var camera = follow.GetComponent<Camera>();
        var target = follow.Target;
        target.position = new Vector3(2, 1, 0);
        // One frame after the target moves to (2, 1), the camera sits 3 to its right as
        // look-ahead; LookUp and LookDown shift the camera 3 up or 3 down, and z stays at −10.
        EngineHost.Wait(1 / 60f);
        follow.TeleportCameraToTarget();
        TestGame.Near(new Vector3(5, 1, -10), camera.transform.position);
        follow.LookUp();
        follow.TeleportCameraToTarget();
        TestGame.Near(new Vector3(5, 4, -10), camera.transform.position);
        follow.LookDown();
        follow.TeleportCameraToTarget();
        TestGame.Near(new Vector3(5, -2, -10), camera.transform.position);
        follow.ResetLookUpDown();
        // A second after the reset, the look-ahead has shrunk from 3 to 2.5.
        EngineHost.Wait(1);
        follow.TeleportCameraToTarget();
        TestGame.Near(new Vector3(4.5f, 1, -10), camera.transform.position);

        target.position = new Vector3(100, 100, 0);
        EngineHost.Wait(3);
        // The view is held inside the scene bounds, whose upper edges here are at x 11 and y 19:
        // the centre stops half a view width (orthographicSize × aspect) and half a view height
        // (orthographicSize) short of them.
        TestGame.Near(new Vector3(11 - camera.orthographicSize * camera.aspect, 19 - camera.orthographicSize, -10), camera.transform.position);

        // Back at the centre, once the look-ahead of that jump has worn off.
        target.position = Vector3.zero;
        EngineHost.Wait(7);
        var rest = camera.transform.position;
        // Within 20 frames the shake must move the camera more than 0.05 from rest, and 3 s later
        // it must be back at rest.
        follow.OnCameraShakeEvent(0.5f, 1, 1, 0, 0, 0, false, 0, false);
        float furthest = 0;
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Wait(1 / 60f);
            furthest = Math.Max(furthest, Vector3.Distance(rest, camera.transform.position));
        }
        Assert.True(furthest > 0.05f);
        EngineHost.Wait(3);
        TestGame.Near(rest, camera.transform.position);
        TestGame.NoExceptions();
    }

    [Fact]
    public void CameraMovesByTouchWhileAllowedByMouseThroughInputMoveAndGoesToAPlaceAndBack()
    {
        var follow = HomeCamera();
        var camera = follow.GetComponent<Camera>();
        var move = CameraMove.Instance;
        void Drag()
        {
            EngineHost.Touch(new Vector2(500, 900));
            EngineHost.Touch(new Vector2(600, 950));
            EngineHost.Touch();
        }
        Assert.False(CameraMove.IsMove);
        // While IsMove is false, a drag leaves the offset at zero.
        Drag();
        TestGame.Near(Vector3.zero, follow.CameraOffset);
        CameraMove.IsMove = true;
        Drag();
        // The drag of 100 pixels right and 50 up moves the offset 1 left and 0.5 down, opposite to
        // the drag at 100 pixels per unit.
        TestGame.Near(new Vector3(-1, -0.5f, 0), follow.CameraOffset);
        // A pinch from 280 to 180 pixels apart sets MinimumZoom to 6.
        EngineHost.Touch(new Vector2(400, 960), new Vector2(680, 960));
        EngineHost.Touch(new Vector2(450, 960), new Vector2(630, 960));
        EngineHost.Touch();
        Assert.Equal(6, follow.MinimumZoom, 3);

        CameraMove.IsMove = false;
        // With IsMove off, InputMove is called each frame and takes over: the same drag adds
        // another (−1, −0.5) and a scroll of −1 raises the zoom to 7.
        camera.gameObject.AddComponent<EveryFrame>().Run = move.InputMove;
        Drag();
        TestGame.Near(new Vector3(-2, -1, 0), follow.CameraOffset);
        EngineHost.Scroll(-1);
        Assert.Equal(7, follow.MinimumZoom, 3);
        EngineHost.Wait(3);
        float size = camera.orthographicSize;
        Assert.InRange(size, 5.5f, 7);

        bool arrived = false;
        // VoluntarilyMove sets zoom 5 and offset (2, 3) at once; its callback fires between 0.2 s
        // and 0.3 s, and the camera reaches (2, 3) within 3 s.
        move.VoluntarilyMove(new Vector3(2, 3, 0), () => arrived = true);
        Assert.Equal(5, follow.MinimumZoom);
        TestGame.Near(new Vector3(2, 3, -10), follow.CameraOffset);
        EngineHost.Wait(0.2f);
        Assert.False(arrived);
        EngineHost.Wait(0.1f);
        Assert.True(arrived);
        EngineHost.Wait(3);
        Assert.Equal(2, camera.transform.position.x, 2);
        Assert.Equal(3, camera.transform.position.y, 2);
        // Restore brings back the zoom that was in effect before the move.
        move.Restore();
        Assert.Equal(size, follow.MinimumZoom);

        // Bounds away from the origin limit the drag around the target.
        follow._sceneBounds = new Bounds(new Vector3(20, 0, 0), new Vector3(20, 40, 10));
        follow.Target.position = new Vector3(20, 0, 0);
        follow.CameraOffset = Vector3.zero;
        Drag();
        TestGame.Near(new Vector3(-1, -0.5f, 0), follow.CameraOffset);
        TestGame.NoExceptions();
    }

    [Fact]
    public void CompletedAchievementsAndTasksAreSavedAndReadBackAndToEquenceListsTheSkinsOfClickablePieces()
    {
        var folder = TestGame.Start();
        TestGame.ToMenu();
        // Both lookups go by display name, and the returned entry is marked unlocked at once.
        var achievement = AchievementManager.Instance.CompleteAchievement("初次整理");
        Assert.True(achievement.IsUnlock);
        Assert.Equal("sofa", achievement.taskItemChange);
        var task = TaskManager.Instance.FulfilTask("整理卧室");
        Assert.True(task.IsUnlock);
        Assert.Equal(("false", "false"), (PlayerPrefs.GetString("初次整理"), PlayerPrefs.GetString("整理卧室")));
        // An unknown name throws KeyNotFoundException, and the next assertion shows that a pref
        // under that name exists afterwards.
        Assert.Throws<KeyNotFoundException>(() => AchievementManager.Instance.CompleteAchievement("nope"));
        Assert.Throws<KeyNotFoundException>(() => TaskManager.Instance.FulfilTask("none"));
        Assert.True(PlayerPrefs.HasKey("nope") && PlayerPrefs.HasKey("none"));

        TestGame.Start(folder);
        TestGame.ToMenu();
        // After a restart on the same folder, the unlock flags come back in list order: the first
        // of two achievements and the second of three tasks.
        Assert.Equal(new[] { true, false }, AchievementManager.Instance.AchievementList.Values.Select(a => a.IsUnlock));
        Assert.Equal(new[] { false, true, false }, TaskManager.Instance.TaskList.Values.Select(t => t.IsUnlock));

        var home = HomeManager.Instance;
        // On the already filled replacementData ToEquence throws; once it is cleared, ToEquence
        // fills it again, with bed listing its three skins, and the log holds an Error line with
        // the JSON of all three pieces.
        Assert.Throws<ArgumentException>(() => home.ToEquence());
        home.replacementData.Clear();
        home.ToEquence();
        Assert.Equal(new[] { "bed_1", "bed_2", "bed_3" }, home.replacementData["bed"]);
        Assert.Contains("Error: {\"sofa\":[\"sofa_1\",\"sofa_2\",\"sofa_3\"],\"bed\":[\"bed_1\",\"bed_2\",\"bed_3\"],\"table\":[\"table_1\",\"table_2\",\"table_3\"]}", EngineHost.Log);
    }
}
