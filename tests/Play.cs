// Test helper: starts the game the way example/ does, on a save folder of the test's own, and types
// the same commands a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "escape-tests", Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", SaveFolder);
        Environment.SetEnvironmentVariable("GAME_NETWORK", null);
        UnityEngine.Purchasing.IAPButton.IAPButtonStoreManager.Instance.Clear();
        Start();
    }

    /// <summary>Starts (or restarts) the game: the world is closed and NovelScene loaded anew.</summary>
    protected void Start()
    {
        Loop.Output.Clear();
        Scenes.Boot();
    }

    /// <summary>Types lines as at the start's prompt; returns what they printed.</summary>
    protected string[] Type(params string[] lines)
    {
        int from = Loop.Output.Count;
        foreach (var line in lines) Commands.Run(line);
        return Loop.Output.Skip(from).ToArray();
    }

    /// <summary>From a fresh save: first tap, start, and the scenario's LoadGameScene n.</summary>
    protected string[] EnterRoom(int n) => Type("Title OnTapFirst", "Title OnTapContinue", "wait 2", "UtageResieveMessage LoadGameScene " + n, "wait 2");

    /// <summary>A room's hint through the reward video: the lines shown, after the hint's replay.</summary>
    protected string[] Hint(string room) => Type(room + " OnTapHintBtn", "Dialog2Button OnTapButton2", "wait 1");

    protected static string[] Times(int count, string line) => Enumerable.Repeat(line, count).ToArray();

    /// <summary>The room handed back to the novel: its scene unloaded, the label started, its flags
    /// (when given) and the bag cleared.</summary>
    protected static void AssertLeft(string[] shown, int n, string label = null, bool[] flags = null)
    {
        Assert.Contains(string.Format("scene unloaded: GameScene{0:00}", n), shown);
        Assert.Contains("scenario: " + (label ?? "Ep" + n + ".NextNovelTitle"), shown);
        Assert.All(flags ?? new bool[0], flag => Assert.False(flag));
        Assert.All(Save.HaveItemSaveData, item => Assert.Equal(CustomSaveData.HAVE_ITEM.NONE, item));
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static CustomSaveData Save => SaveManager.Instance.GetSaveData();

    public void Dispose()
    {
        Loop.Quit();
        try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
    }
}
