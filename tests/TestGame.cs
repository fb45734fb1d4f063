using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player does, on a data folder of its own, and runs it.</summary>
static class TestGame
{
    public static string Start(string dataPath = null)
    {
        dataPath ??= Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Player.Boot();
        return dataPath;
    }

    /// <summary>Starts past the first-run plot and guidance, with saved values and prefs set before.</summary>
    public static string StartHome(Action<RabbitHomeData> setup = null, params string[] prefs)
    {
        var folder = Start();
        PlayerPrefs.SetString("MainPlot", "true");
        PlayerPrefs.SetString("MainGuidance", "true");
        for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
        var home = new RabbitHomeData();
        setup?.Invoke(home);
        File.WriteAllText(Path.Combine(folder, "RabbitHome.txt"), JsonUtility.ToJson(home));
        Start(folder);
        ToMenu();
        return folder;
    }

    public static T Top<T>() where T : BasePanel => Assert.IsType<T>(UIManager.Instance.panelStack.Peek());

    /// <summary>Runs until the main menu is up after the loading bar (and the offline downloads have failed).</summary>
    public static void ToMenu()
    {
        Assert.True(EngineHost.WaitUntil(() => LevelConfigAssets.instance.maxLevelNum > 0 && LanaguageManager.Instance.GetIsReady()
            && UIManager.Instance.panelDict.TryGet(UIPanelType.MainMenu) != null && CreateHomeScence.Instance.loadFinished));
        EngineHost.Wait(0.5f);
    }

    public static GameObject Find(string path) => EngineHost.Find(path) ?? throw new Xunit.Sdk.XunitException("no active object " + path);

    public static string Text(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;

    public static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, was {actual}");

    public static void NoExceptions() => Assert.Empty(EngineHost.Exceptions);
}
