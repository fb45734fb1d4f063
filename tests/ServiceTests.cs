/*
 * These tests drive the game's service helpers through the test host: localization fallback and
 * loading, routing of ad SDK messages and reward-button subscriptions, analytics calls, downloads
 * and the progress bar, picture caching, and the CFunc and SAUtil utilities. Loopback is a local
 * HTTP server that serves byte arrays from its Files dictionary. It can hold back the second half
 * of every body, so a test can see a download while it is half done. Every test first calls
 * TestGame.Start, then uses EngineHost.Wait or WaitUntil so that coroutines, tweens and async
 * tasks move forward before its assertions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Serves files from a loopback port of its own; a held server sends each body's second half only once released.</summary>
sealed class Loopback : IDisposable
{
    /// <summary>
    /// The listener is bound to Url in the constructor and closed by Dispose; closing it is what
    /// ends the accept loop.
    /// </summary>
    readonly HttpListener listener = new HttpListener();
    /// <summary>
    /// The base address, ending in a slash, with the port picked by the probe socket. Tests append
    /// a file name to it.
    /// </summary>
    public readonly string Url;
    /// <summary>
    /// Keys are request paths without the leading slash, such as "level.zip". A path with no key
    /// gets a 404.
    /// </summary>
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    /// <summary>
    /// This starts set, so bodies are sent without a pause. After Reset, every response stops after
    /// its first half until Set is called or 10 seconds pass.
    /// </summary>
    public readonly ManualResetEventSlim Released = new ManualResetEventSlim(true);
    /// <summary>
    /// Counts every request, 404s included, so tests can check how many downloads reached the
    /// network.
    /// </summary>
    public int Requests;

    public Loopback()
    {
        // Binding port 0 lets the OS choose a free loopback port. The probe is stopped before
        // HttpListener takes that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        // HttpListener prefixes must end with a slash, which Url does.
        listener.Prefixes.Add(Url);
        listener.Start();
        // The accept loop runs on the thread pool. Each request gets its own task, so a held
        // response does not stop other requests from being served.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                // GetContextAsync throws once Dispose closes the listener, and the loop returns
                // there.
                try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
                _ = Task.Run(() => Answer(c));
            }
        });
    }

    void Answer(HttpListenerContext c)
    {
        // The count is taken before the lookup, so missing files count too.
        Interlocked.Increment(ref Requests);
        using var r = c.Response;
        // A request for "/level.zip" is looked up as "level.zip".
        if (!Files.TryGetValue(c.Request.Url.AbsolutePath.TrimStart('/'), out var body)) { r.StatusCode = 404; return; }
        // The full length is declared first, so the client knows the total size and can report a
        // fraction while only half the bytes have arrived.
        r.ContentLength64 = body.Length;
        // Integer half: a 200000-byte body sends 100000 bytes here, and a 5-byte body sends 2 here
        // and 3 after the wait.
        r.OutputStream.Write(body, 0, body.Length / 2);
        r.OutputStream.Flush();
        // Returns at once while Released is set. Otherwise it holds the rest of the body for up to
        // 10 seconds.
        Released.Wait(10000);
        r.OutputStream.Write(body, body.Length / 2, body.Length - body.Length / 2);
    }

    public void Dispose() => listener.Close();
}

public class ServiceTests
{
    /// <summary>
    /// Reads a fixture from the Resources folder next to the test assembly.
    /// </summary>
    static byte[] Res(string path) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", path));

    /// <summary>
    /// Fails the test if the task does not finish while EngineHost waits, so reading Result
    /// afterwards never blocks.
    /// </summary>
    static T Await<T>(Task<T> task)
    {
        Assert.True(EngineHost.WaitUntil(() => task.IsCompleted));
        return task.Result;
    }

    /// <summary>A label whose LocalizedText has its key before it is enabled, as a prefab's would.</summary>
    static Text Localized(string key)
    {
        var g = new GameObject(key);
        g.SetActive(false);
        var text = g.AddComponent<Text>();
        // A placeholder, so a test can see the component replaced it, as with "nope" becoming "".
        text.text = "old";
        g.AddComponent<LocalizedText>().key = key;
        // Activating the object runs the component's enable with the key already set.
        g.SetActive(true);
        return text;
    }

    [Fact]
    public void LanguageFallsBackToTheBundledChineseOrEnglishTableAndLocalizedTextShowsTheKeysValue()
    {
        // The UI culture is process-wide, so it is saved and put back in finally.
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // In both cultures the remote English table at cdn.example fails to load. Each culture
            // must then show its bundled "play" value, and both logs must show the English config
            // message.
            foreach (var (name, play) in new[] { ("zh-CN", "开始"), ("en-US", "Play") })
            {
                CultureInfo.CurrentUICulture = new CultureInfo(name);
                TestGame.Start();
                // Made before ToMenu, so it checks that a label created before the table arrives
                // is updated afterwards.
                var early = Localized("play");
                TestGame.ToMenu();
                Assert.Equal(play, TestGame.Text("Play/Text"));
                Assert.Equal(play, early.text);
                Assert.Contains("defaultConfigURL use English config ~~~", EngineHost.Log);
                Assert.Contains(EngineHost.Log, l => l.StartsWith("Download failed: http://cdn.example/resource/lang/language_English.json"));
            }
        }
        finally { CultureInfo.CurrentUICulture = culture; }

        // A reachable server now supplies a one-entry English table whose "play" value replaces
        // the bundled one.
        using var server = new Loopback();
        server.Files["language_English.json"] = System.Text.Encoding.UTF8.GetBytes("[{\"id\": \"play\", \"content\": \"Go\"}]");
        LanaguageManager.Instance.StartLoadConfigAsset(server.Url + "language_English.json");
        // Loading is asynchronous, so the test waits on the size of the manager's table before
        // creating a new label.
        Assert.True(EngineHost.WaitUntil(() => LanaguageManager.Instance.localizedText.Count == 2));
        Assert.Equal("Go", Localized("play").text);
        // An unknown key shows an empty string, not the key and not the old text.
        Assert.Equal("", Localized("nope").text);
        TestGame.NoExceptions();
    }

    /// <summary>
    /// Reads the private static backing field of an ADController event through reflection. The
    /// value is null when nothing is subscribed.
    /// </summary>
    static Delegate Handlers(string eventName) =>
        (Delegate)typeof(ADController).GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

    /// <summary>
    /// True only when the target is in the invocation lists of both reward events. Comparing to
    /// true turns a null list into false.
    /// </summary>
    static bool Subscribed(object target) =>
        new[] { "RewardedCompletedCallBack", "RewardedClosedCallBack" }.All(e => Handlers(e)?.GetInvocationList().Any(d => d.Target == target) == true);

    [Fact]
    public void AdMessagesFireTheirOwnEventsOnceAndARewardButtonIsSubscribedOnlyWhileItsAdRuns()
    {
        TestGame.Start();
        bool initialised = false;
        // Subscribed after Start but before ToMenu, so the init-succeeded event must be raised
        // while the menu loads.
        ADMananger.instance.onInitAdsSucceed += () => initialised = true;
        TestGame.ToMenu();
        Assert.True(initialised);

        // Each SDK message string is paired with the one ADMananger UnityAction field it must
        // raise. Field names are used exactly as declared.
        var events = new Dictionary<string, string>
        {
            ["INIT_SUCCEED"] = "onInitAdsSucceed", ["INIT_FAIL"] = "onInitAdsFailed", ["SPLASH_REQUEST"] = "onSplashRequest",
            ["SPLASH_LOADED"] = "onSplashLoaded", ["SPLASH_FAILED"] = "onSplashLoadedFailed", ["SPLASH_IMPRESSION"] = "onSplashImpression",
            ["BANNER_IMPRESSION"] = "onBannerImpression", ["BANNER_FAILED"] = "onBannerLoadedFailed", ["BANNER_CLICK"] = "onBannerClick",
            ["INTERSTITIAL_REQUESTING"] = "onInterstitialRequest", ["INTERSTITIAL_LOADED"] = "onInterstitialLoaded",
            ["INTERSTITIAL_FAILED"] = "onInterstitialLoadedFailed", ["INTERSTITIAL_OPEN"] = "onInterstitialOpen",
            ["INTERSTITIAL_CLICK"] = "onInterstitialClick", ["INTERSTITIAL_CLOSE"] = "onInterstitialClose",
            ["REWARD_REQUESTING"] = "onRewardRequest", ["REWARD_LOADED"] = "onRewardLoaded", ["REWARD_FAILED"] = "onRewardLoadFialed",
            ["REWARD_OPEN"] = "onRewardOpen", ["REWARD_PLAY_ERROR"] = "onRewardPlayError", ["REWARD_CLICK"] = "onRewardClick",
            ["REWARD_CLOSE"] = "onRewardInterrupt", ["REWARD_COMPLETE"] = "onRewardComplete",
        };
        var fired = new List<string>();
        // Each public UnityAction field on the manager gets a recorder that adds the field's name.
        // A message that raised a wrong field, or more than one field, would show up in the list.
        // Adding to a null field just stores the recorder.
        foreach (var f in typeof(ADMananger).GetFields().Where(f => f.FieldType == typeof(UnityEngine.Events.UnityAction)))
            f.SetValue(ADMananger.instance, (UnityEngine.Events.UnityAction)f.GetValue(ADMananger.instance) + (() => fired.Add(f.Name)));
        var callBack = TestGame.Find("AndroidCallBack").GetComponent<AndroidCallBack>();
        // The list is cleared before each message, so the assertion needs exactly one name per
        // message.
        foreach (var (message, name) in events)
        {
            fired.Clear();
            callBack.ADCallback(message);
            Assert.Equal(new[] { name }, fired);
        }
        fired.Clear();
        // An unrecognized message raises nothing.
        callBack.ADCallback("UNKNOWN");
        Assert.Empty(fired);

        var seen = new List<string>();
        ADController.RewardedCompletedCallBack += t => seen.Add("completed " + t);
        ADController.RewardedClosedCallBack += t => seen.Add("closed " + t);
        ADController.InterstitialClosedCallBack += t => seen.Add("interstitial " + t);
        // The second SetRewardType replaces the first, so both reward events report Double. The
        // interstitial close reports "none".
        ADController.Instance.SetRewardType(RewardType.Prop);
        ADController.Instance.SetRewardType(RewardType.Double);
        callBack.ADCallback("REWARD_COMPLETE");
        callBack.ADCallback("REWARD_CLOSE");
        callBack.ADCallback("INTERSTITIAL_CLOSE");
        Assert.Equal(new[] { "completed Double", "closed Double", "interstitial none" }, seen);

        // The main scene's controller of a reload passes nothing on a second time.
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        // Gives the reloaded scene time to start its objects before the next callback.
        EngineHost.Wait(0.1f);
        seen.Clear();
        callBack.ADCallback("REWARD_COMPLETE");
        // The reward type set before the reload is still reported, with one entry.
        Assert.Equal(new[] { "completed Double" }, seen);

        // No ad: the button logs it and does not subscribe.
        seen.Clear();
        // No reward ad has been made available yet, so this click finds none ready.
        var waiting = new GameObject("Waiting").AddComponent<TestButton>();
        waiting.Click();
        Assert.Contains("广告未准备好 ---- ", EngineHost.Log);
        EngineHost.Wait(0.1f);
        Assert.Empty(seen);
        // Checks both reward events, so a subscription to either one would fail here.
        Assert.False(Subscribed(waiting));

        // An ad: the SDK opens, completes and closes it on the game loop; the button, clicked twice, is subscribed
        // once and unsubscribes at completion.
        seen.Clear();
        // Two ads are made available, so each of the two clicks can play one.
        Android.ADsManager.MakeRewardAdAvailable();
        Android.ADsManager.MakeRewardAdAvailable();
        var free = new GameObject("Free").AddComponent<TestButton>();
        free.Click();
        free.Click();
        // Two clicks still leave the button in the completed list only once.
        Assert.Single(Handlers("RewardedCompletedCallBack").GetInvocationList(), d => d.Target == (object)free);
        EngineHost.Wait(0.1f);
        // The two ads run one after another, and each completes and closes with the FreeCoin type.
        Assert.Equal(new[] { "completed FreeCoin", "closed FreeCoin", "completed FreeCoin", "closed FreeCoin" }, seen);
        Assert.False(Subscribed(free));
        // Both ads were used up, so none is left.
        Assert.False(ADMananger.instance.IsAvailableRewardVideo());
        TestGame.NoExceptions();
    }

    [Fact]
    public void AnalyticsCallsReachTheSdkWithTheirNamesAndProperties()
    {
        TestGame.Start();
        // Calls must reach the SDK in call order. An event without properties passes "null".
        // TrackGuide becomes guide_finish with a step property. Cumulative, update and once
        // properties map to SetThinkUserAdd, SetThinkUser and SetThinkUserOnce.
        TGAEvent.TrackEvent("level_start", new Dictionary<string, object> { ["level"] = 3 });
        TGAEvent.TrackEvent("app_open");
        TGAEvent.TrackGuide(2);
        TGAEvent.TrackUserCumulativeProperty("coins", 5);
        TGAEvent.TrackUserUpdateProperty("grade", 4);
        TGAEvent.TrackUserUpdateProperty("skin", "bed_2");
        TGAEvent.TrackUserOnceProperty("first_day", "2026-08-01");
        Assert.Equal(new[]
        {
            "SetThinkTrackEvent level_start {\"level\":3}", "SetThinkTrackEvent app_open null", "SetThinkTrackEvent guide_finish {\"step\":2}",
            "SetThinkUserAdd {\"coins\":5}", "SetThinkUser {\"grade\":4}", "SetThinkUser {\"skin\":\"bed_2\"}", "SetThinkUserOnce {\"first_day\":\"2026-08-01\"}",
        }, KKSDK.Analytics.Calls);
    }

    [Fact]
    public void DownloadHandleGivesEachKindOfAssetOrNullAndTheProgressBarFollowsTheLoader()
    {
        TestGame.Start();
        using var server = new Loopback();
        // The archive is disposed before ToArray so its central directory is written. leaveOpen
        // keeps the memory stream usable afterwards.
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var w = new StreamWriter(archive.CreateEntry("Assets/level.json").Open())) w.Write("{}");
        server.Files["level.zip"] = zip.ToArray();
        server.Files["star.png"] = Res("Art/star.png");
        server.Files["click.wav"] = Res("Sound/click.wav");
        server.Files["table.json"] = System.Text.Encoding.UTF8.GetBytes("[1, 2]");
        var completed = new List<string>();
        var handle = DownloadHandle.Instance;
        // A local helper that points at the server and records the ResourceName given to each
        // completion callback.
        Task<object> Get(string file, downloadType type) => handle.StartAsyncResources(server.Url + file, type, (s, e) => completed.Add(e.ResourceName));

        Assert.Equal("{}", Await(Get("level.zip", downloadType.assetsBundle)) is AssetBundle b ? b.LoadAsset<TextAsset>("Assets/level.json").text : null);
        Assert.Equal(80, (Await(Get("star.png", downloadType.texture2D)) as Texture2D)?.width);
        Assert.Equal("[1, 2]", Await(Get("table.json", downloadType.handle)));
        Assert.Equal(0.2f, (Await(Get("click.wav", downloadType.audio)) as AudioClip).length, 2);
        // Only the four successful downloads call back, in the order they were awaited. The
        // missing, unreachable and invalid-type requests add nothing.
        Assert.Equal(new[] { "level.zip", "star.png", "table.json", "click.wav" }, completed);
        Assert.Null(Await(Get("missing.json", downloadType.handle)));
        Assert.Null(Await(handle.StartAsyncResources("http://cdn.example/resource/x.json", downloadType.handle, null)));
        Assert.Null(Await(Get("table.json", (downloadType)9)));
        // Five requests: the four assets plus missing.json. The cdn.example address and the
        // invalid type never reach this server.
        Assert.Equal(5, server.Requests);
        // The loader is shared through the singleton, not made again for each call.
        Assert.Same(handle.loader, DownloadHandle.Instance.loader);

        var bar = new GameObject("Bar").AddComponent<Image>();
        bar.fillAmount = 0;
        var progress = bar.gameObject.AddComponent<DownloadProgress>();
        progress.progressFill = bar;
        // 200000 zero bytes, with Released reset, so the download stops at 100000 bytes and the
        // bar should sit near 0.5.
        server.Files["big.zip"] = new byte[200000];
        server.Released.Reset();
        var task = progress.StartAsyncResources(server.Url + "big.zip");
        // First waits until half has arrived, then waits longer to show that the bar stays inside
        // the range while the response is held.
        Assert.True(EngineHost.WaitUntil(() => bar.fillAmount >= 0.4f));
        EngineHost.Wait(0.2f);
        Assert.InRange(bar.fillAmount, 0.4f, 0.6f);
        Assert.Contains(EngineHost.Log, l => l.StartsWith("Downloading......") && l.EndsWith("%"));
        // Releasing sends the rest. After that the result is null while the bar fills to 1 and
        // completion is logged.
        server.Released.Set();
        Assert.Null(Await(task));
        Assert.Equal(1, bar.fillAmount);
        Assert.Contains("Download completed.big.zip", EngineHost.Log);
        TestGame.NoExceptions();
    }

    [Fact]
    public void PicturesAreDownloadedOnceThenReadFromTheCachedPng()
    {
        var folder = TestGame.Start();
        using var server = new Loopback();
        server.Files["icon.png"] = Res("Art/star.png");
        var host = new GameObject("Host").AddComponent<RawImage>();
        int done = 0;
        // Two passes. The first downloads both images. The second must read the cached PNGs, so
        // the request count stays at 2 in both passes.
        foreach (var _ in new[] { "download", "cache" })
        {
            // Clearing the texture lets the wait detect a new assignment in each pass.
            host.texture = null;
            host.StartCoroutine(SAUtil.RequestTexture(server.Url + "icon.png", host, "shop"));
            Assert.True(EngineHost.WaitUntil(() => host.texture != null));
            Assert.Equal((80, 80), (host.texture.width, host.texture.height));
            var image = new GameObject("Icon").AddComponent<Image>();
            // The sprite is cached under its own folder, "gifts", so it needs its own download in
            // the first pass.
            host.StartCoroutine(SAUtil.RequestSprit(server.Url + "icon.png", image, "gifts", null, () => done++));
            Assert.True(EngineHost.WaitUntil(() => image.sprite != null));
            Assert.Equal(80, image.sprite.rect.width);
            Assert.Equal(2, server.Requests);
        }
        Assert.Equal(2, done);
        Assert.Equal(Res("Art/star.png"), File.ReadAllBytes(Path.Combine(folder, "thumbnail/shop/icon.png")));
        Assert.True(File.Exists(Path.Combine(folder, "thumbnail/gifts/icon.png")));

        host.texture = null;
        // none.png returns 404 for both requests. Each logs one error, and the sprite's completion
        // still runs, which takes done to 3.
        host.StartCoroutine(SAUtil.RequestTexture(server.Url + "none.png", host, "shop"));
        var missing = new GameObject("Missing").AddComponent<Image>();
        host.StartCoroutine(SAUtil.RequestSprit(server.Url + "none.png", missing, "shop", null, () => done++));
        Assert.True(EngineHost.WaitUntil(() => done == 3 && EngineHost.Log.Count(l => l == "RequestTexture Error") == 2));
        // The extra wait checks that no late texture, sprite or repeated log arrives.
        EngineHost.Wait(0.1f);
        Assert.Null(host.texture);
        Assert.Null(missing.sprite);
        Assert.Equal(2, EngineHost.Log.Count(l => l == "RequestTexture Error"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void CFuncConvertsEncodesHashesAndHandlesFilesAndTheSmallHelpersDoTheirPart()
    {
        var folder = TestGame.Start();
        // null becomes "" and other values use their string form.
        Assert.Equal(("", "12"), (CFunc.ObjToStr(null), CFunc.ObjToStr(12)));
        // "40000" is outside the Int16 range and, like null, gives 0.
        Assert.Equal((123, 0, 0), (CFunc.ObjToInt16("123"), CFunc.ObjToInt16("40000"), CFunc.ObjToInt16(null)));
        // Doubles round half to even, so 2.5 gives 2 and 3.5 gives 4. Unparsable text and NaN give
        // 0.
        Assert.Equal((77, 0, 2, 4, 0), (CFunc.ObjToInt32("77"), CFunc.ObjToInt32("x"), CFunc.ObjToInt32(2.5), CFunc.ObjToInt32(3.5), CFunc.ObjToInt32(double.NaN)));
        Assert.Equal((4L, 0L, 7.0, 0.0, 2f), (CFunc.ObjToInt64(3.6), CFunc.ObjToInt64("x"), CFunc.ObjToDouble(7), CFunc.ObjToDouble("x"), CFunc.ObjToFloat("2")));
        // Rounds down after scaling: 1.234 gives 123, -1.234 gives -124, and 1.5 with a factor of
        // 10 gives 15.
        Assert.Equal((123, -124, 15), (CFunc.FloatToInt100(1.234f), CFunc.FloatToInt100(-1.234f), CFunc.FloatToInt100(1.5f, 10)));
        // Encoding uses a changed alphabet with '_', '|' and '@', and DecodeBase64 reverses it.
        Assert.Equal("w78_w7|Dvw@@", CFunc.EncodeBase64("ÿ>ÿÿ"));
        Assert.Equal("ÿ>ÿÿ", CFunc.DecodeBase64("w78_w7|Dvw@@"));
        Assert.Equal("a+b", CFunc.DecodeBase64("a_b"));
        // The trailing digits are read as a number, and a name with none gives 0.
        Assert.Equal((12, 0), (CFunc.getLayerID("line12"), CFunc.getLayerID("blockx")));
        // CR and LF are removed.
        Assert.Equal("{}", CFunc.JsonFormat("{\r\n}"));
        // Lowercase hex MD5, "abc" being a standard test vector.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CFunc.CommonMD5("abc"));
        // Percent-encodes UTF-8 bytes. A space becomes %20, '~' is kept, and the four-byte rabbit
        // emoji becomes four escapes.
        Assert.Equal("a%20b%0A%C3%A9~%F0%9F%90%87", CFunc.WSQUrlEncode("a b\né~\U0001F407"));
        Assert.Equal((3, 2, 0), (CFunc.Get_EndNumber("ab12c3"), CFunc.Get_EndNumber("ab12c3", 2), CFunc.Get_EndNumber("abc")));
        // Six hex digits without '#'. 0x80/255 rounds to 0.502. A leading '#' throws
        // FormatException.
        var orange = CFunc.StrToColor("FF8000", 0.5f);
        Assert.Equal((1f, 0.502f, 0f, 0.5f), (orange.r, (float)Math.Round(orange.g, 3), orange.b, orange.a));
        Assert.Throws<FormatException>(() => CFunc.StrToColor("#FF8000", 1));
        // The upper bound is exclusive, so the range 4 to 5 can only give 4.
        Assert.Equal(4, CFunc.myRandom(4, 5));
        // A local time converts to Unix seconds, allowing two seconds of drift.
        Assert.InRange(CFunc.ConvertDateTimeInt(DateTime.Now) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);

        // Each ID is a 14-digit timestamp plus a 3-digit counter, 17 characters in all. The
        // counter runs 001 to 991 and then wraps, so index 990 is "991" and index 991 is "001"
        // again.
        var ids = Enumerable.Range(0, 992).Select(_ => CFunc.GetRecordID()).ToList();
        Assert.Equal(17, ids[0].Length);
        Assert.True(DateTime.TryParseExact(ids[0].Substring(0, 14), "yyyyMMddHHmmss", null, DateTimeStyles.None, out _));
        Assert.Equal(new[] { "001", "002", "991", "001" }, new[] { 0, 1, 990, 991 }.Select(i => ids[i].Substring(14)));

        // The file helpers accept paths with the filelink prefix, and StreamWriter creates the
        // missing notes/a folders.
        var file = CFunc.filelink + Path.Combine(folder, "notes/a/b.txt");
        CFunc.StreamWriter(file, "hi");
        Assert.True(CFunc.FileExists(file));
        // The directory is returned without the prefix.
        Assert.Equal(("hi", ".txt", Path.Combine(folder, "notes/a")), (CFunc.StreamReader(file), CFunc.FileGetExtension(file), CFunc.GetFileDirectory(file)));
        Assert.True(CFunc.FileCopy(file, Path.Combine(folder, "copy/b.txt")));
        Assert.Equal("hi", File.ReadAllText(Path.Combine(folder, "copy/b.txt")));
        CFunc.FileDelete(file);
        Assert.False(CFunc.FileExists(file));
        // Copying a missing file returns false, and reading one returns "".
        Assert.False(CFunc.FileCopy(file, Path.Combine(folder, "copy/c.txt")));
        Assert.Equal("", CFunc.StreamReader(file));
        CFunc.StreamWriter(Path.Combine(folder, "bin/d.dat"), new byte[] { 1, 2 });
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(folder, "bin/d.dat")));
        Assert.Equal("file://" + folder, CFunc.GetLocalPath);
        CFunc.PPSetString("nick", "bun");
        Assert.Equal(("bun", ""), (CFunc.PPGetString("nick"), CFunc.PPGetString("none")));
        var list = new GameObject("List");
        for (int i = 0; i < 3; i++) new GameObject("Item").transform.SetParent(list.transform);
        // The children are gone in the same frame, not only after the end of the frame.
        CFunc.ClearChildObejct(list);
        Assert.Equal(0, list.transform.childCount);

        // TryGet returns the default value for a missing key.
        Assert.Equal((1, 0), (new Dictionary<string, int> { ["a"] = 1 }.TryGet("a"), new Dictionary<string, int>().TryGet("b")));
        var mesh = new Mesh { vertices = new Vector3[3] };
        // One color is written for each vertex.
        mesh.ChangeVertexColor(Color.red);
        Assert.Equal(new[] { Color.red, Color.red, Color.red }, mesh.colors);
        DebugColor.LogYellow("y");
        DebugColor.LogRed("r");
        DebugColor.LogBlue("b");
        DebugColor.LogGreen("g");
        DebugColor.LogGray("-");
        // Each log is wrapped in a rich-text color tag. Yellow is given by name and the other
        // colors as hex.
        Assert.Equal(new[] { "<color=yellow>y</color>", "<color=#ff0000>r</color>", "<color=#0000FF>b</color>", "<color=#008000>g</color>", "<color=#808080>-</color>" },
            EngineHost.Log.Where(l => l.StartsWith("<color")));
    }

    [Fact]
    public void SAUtilMakesFoldersFormatsTimesAndItsTweensEndWhereTheyShouldThenCallTheirCompletion()
    {
        var folder = TestGame.Start();
        // Returns the folder under the persistent path and creates it.
        Assert.Equal(Path.Combine(folder, "cache/x"), SAUtil.GetFolderInPersist("cache/x"));
        Assert.True(Directory.Exists(Path.Combine(folder, "cache/x")));
        var temp = SAUtil.GetFolderInTemp("thumbs");
        Assert.True(Directory.Exists(temp) && temp.StartsWith(Application.temporaryCachePath));
        // Fractional seconds are dropped and hours do not wrap at 24: 3725.9 gives 01:02:05 and
        // 90000 gives 25:00:00.
        Assert.Equal(("01:02:05", "25:00:00"), (SAUtil.FormatTime(3725.9f), SAUtil.FormatTime(90000)));
        // Counts days since the target, so yesterday gives 1 and two days ahead gives -2.
        Assert.Equal((1, -2), (SAUtil.DaysToTargetDate(DateTime.Now.AddDays(-1).ToString()), SAUtil.DaysToTargetDate(DateTime.Now.AddDays(2).ToString())));
        Assert.False(SAUtil.isWidthSreen());

        var done = new List<string>();
        // The Broom prefab supplies a RectTransform with an Image, which the move, scale and color
        // tweens need.
        var broom = Resources.Load<GameObject>("Prefabs/Broom");
        RectTransform Ui() => (RectTransform)UnityEngine.Object.Instantiate(broom).transform;
        Transform Plain() => new GameObject("Flyer").transform;
        var (a, b, c, d, e, f) = (Ui(), Ui(), Ui(), Ui(), Ui(), Ui());
        var text = new GameObject("Text").AddComponent<Text>();
        var (g, h, i, j, k, l) = (Plain(), Plain(), Plain(), Plain(), Plain(), Plain());
        // h starts rotated, and after the fly-star tween it must be level again.
        h.eulerAngles = new Vector3(0, 0, 45);
        SAUtil.MoveY(a, -500, 100, 0.3f, () => done.Add("MoveY"));
        SAUtil.HideWindowMoveY(b, -800, 0.3f, () => done.Add("HideWindowMoveY"));
        SAUtil.MoveX(c, -200, 300, 0.3f, () => done.Add("MoveX"));
        SAUtil.MovePos(d, Vector2.zero, new Vector2(50, 60), 0.3f, () => done.Add("MovePos"));
        SAUtil.WindowScaleShow(e, 0.3f, () => done.Add("WindowScaleShow"));
        SAUtil.HideWindowScale(f, 0.3f, () => done.Add("HideWindowScale"));
        // The color tweens run on e and f at the same time as their scale tweens.
        SAUtil.ColorFill(e.GetComponent<Image>(), 0.3f, Color.red);
        SAUtil.ColorClear(f.GetComponent<Image>(), 0.3f);
        SAUtil.TextColorClear(text, 0.3f);
        SAUtil.doBezierMove(g, Vector3.zero, new Vector3(0, 4, 0), new Vector3(4, 0, 0), 0.3f, 8, DG.Tweening.Ease.OutCubic, () => done.Add("doBezierMove"), 0.5f);
        SAUtil.doBezierMoveFlyStar(h, Vector3.zero, new Vector3(0, 4, 0), new Vector3(4, 0, 0), 0.3f, 8, DG.Tweening.Ease.OutCubic, () => done.Add("FlyStar"));
        SAUtil.doBezier3MoveFlyStar(i, Vector3.zero, new Vector3(0, 4, 0), new Vector3(4, 4, 0), new Vector3(4, 0, 0), 0.3f, 8, DG.Tweening.Ease.OutCubic, () => done.Add("Bezier3"));
        SAUtil.doBezierMove2(j, Vector3.zero, new Vector3(0, 4, 0), new Vector3(4, 0, 0), 0.3f, 8, DG.Tweening.Ease.OutCubic, () => done.Add("doBezierMove2"), 2);
        SAUtil.DoRotate(k, 90, 0.3f);
        SAUtil.DoScale(l, Vector3.one * 2, 0.3f, () => done.Add("DoScale"));
        // One frame at 60 fps.
        EngineHost.Wait(1 / 60f);
        // MoveY snaps to its start first: one frame on from -500, not from 0.
        Assert.InRange(a.anchoredPosition.y, -500, -300);
        // Tracks g's peak height over 30 frames, half a second, which is longer than the
        // 0.3-second tweens. The quadratic curve with control point (0,4,0) has y = 8t(1-t), which
        // peaks at 2 when t = 0.5. With 8 segments the sampled peak falls between 1.5 and 2.1.
        float highest = 0;
        for (int n = 0; n < 30; n++)
        {
            EngineHost.Wait(1 / 60f);
            highest = Math.Max(highest, g.position.y);
        }
        Assert.InRange(highest, 1.5f, 2.1f);
        // Every completion runs once, in the order the tweens were started. DoRotate and the color
        // tweens take no callback.
        Assert.Equal(new[] { "MoveY", "HideWindowMoveY", "MoveX", "MovePos", "WindowScaleShow", "HideWindowScale", "doBezierMove", "FlyStar", "Bezier3", "doBezierMove2", "DoScale" }, done);
        // Moves end exactly on their targets.
        Assert.Equal((100f, -800f, 300f), (a.anchoredPosition.y, b.anchoredPosition.y, c.anchoredPosition.x));
        TestGame.Near(new Vector3(50, 60, 0), d.anchoredPosition);
        TestGame.Near(Vector3.one, e.localScale);
        TestGame.Near(Vector3.zero, f.localScale);
        Assert.Equal((Color.red, Color.clear, Color.clear), (e.GetComponent<Image>().color, f.GetComponent<Image>().color, text.color));
        // Each Bezier flyer ends at (4,0,0) with its end scale: g uses the 0.5 it was given, h and
        // i use 0.7, and j uses the 2 it was given.
        foreach (var (flyer, scale) in new[] { (g, 0.5f), (h, 0.7f), (i, 0.7f), (j, 2f) })
        {
            TestGame.Near(new Vector3(4, 0, 0), flyer.position);
            TestGame.Near(Vector3.one * scale, flyer.localScale);
        }
        Assert.Equal(216, g.localEulerAngles.z, 1);
        TestGame.Near(Vector3.right, h.rotation * Vector3.right);
        // DoRotate turns k to 90 degrees around z.
        Assert.Equal(90, k.localEulerAngles.z, 1);
        TestGame.Near(Vector3.one * 2, l.localScale);
        TestGame.NoExceptions();
    }
}
