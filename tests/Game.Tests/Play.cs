// The tests' way into the game, the same as the host's: its own save folder and a fresh
// game-server stand-in for each test, scenes built by host/Scenes.cs, frames run by StandIn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    public readonly string SaveDir = Directory.CreateTempSubdirectory("game-test-").FullName;
    public readonly GameServer.Server Server = GameServer.Server.Start();
    public readonly List<string> Log = new List<string>();

    public Play()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Scenes.Register();
        StandIn.Output = Log.Add;
        StandIn.Reset();
    }

    /// Starts the game as the host does: SceneIntro, then as many seconds as given.
    public Play Start(float seconds = 8f)
    {
        Load(ManagerGame.SCENE_INTRO);
        Run(seconds);
        return this;
    }

    /// A new launch on the same device: everything goes, the saved game stays.
    public void Restart(float seconds = 8f)
    {
        StandIn.Reset();
        Start(seconds);
    }

    public void Load(string scene)
    {
        StandIn.LoadScene(scene);
        if (ServerApiMN.instance != null) ServerApiMN.instance._ServerApiUrl = Server.Url;
    }

    public void Run(float seconds) => StandIn.Run(seconds);

    /// Runs a second at a time until the object is active, at most the seconds given.
    public void RunUntilActive(GameObject go, float seconds)
    {
        for (float t = 0; t < seconds && !go.activeSelf; t++) Run(1);
    }

    public string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public T Get<T>(int n = 1) where T : Component => UnityEngine.Object.FindObjectsOfType(typeof(T), true).Cast<T>().ElementAt(n - 1);

    /// The text an active Text of that name shows (the newest one), or null.
    public string Text(string name) => UnityEngine.Object.FindObjectsOfType<Text>().LastOrDefault(t => t.name == name)?.text;

    /// Clicks the newest active Button of that name, as `tap` does.
    public void Tap(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == name);
        Assert.True(button != null, "no active button " + name);
        button.onClick.Invoke();
    }

    /// The message of the newest open dialog, or null.
    public string Dialog => UnityEngine.Object.FindObjectsOfType<DialogOk>().Select(d => d._TxtMessage.text)
        .Concat(UnityEngine.Object.FindObjectsOfType<DialogYesNoQuit>().Select(d => d._TxtMessage.text)).LastOrDefault();

    public static string Term(string key) => I2.Loc.LocalizationManager.GetTermTranslation(key);

    public void NoErrors() => Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));

    public void Dispose()
    {
        StandIn.Reset();
        Server.Stop();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
