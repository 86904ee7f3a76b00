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

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static CustomSaveData Save => SaveManager.Instance.GetSaveData();

    public void Dispose()
    {
        Loop.Quit();
        try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
    }
}
