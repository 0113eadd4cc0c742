using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game through the example's host, with a fresh engine and its own data folder.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string DataPath;
    GameHost host;

    public Play(string editorScene = null, string dataPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "voxeltime-tests", Guid.NewGuid().ToString("N"));
        Start(editorScene);
    }

    public void Start(string editorScene = null)
    {
        EngineHost.Output = Log.Add;
        host = new GameHost(DataPath, editorScene);
    }

    public Play Do(params string[] commands)
    {
        foreach (string command in commands)
            host.Execute(command);
        return this;
    }

    // The intro has played and the menu is up.
    public Play ToMenu()
    {
        return Do("wait 8");
    }

    // From the menu: the level select, then a click on the centred level, and the level's intro.
    public Play ToLevel(string arrows = null)
    {
        Do("call MenuCanvas CampaignButtonPressed", "wait 3");
        if (arrows != null)
            Do("call LevelSelectVisuals " + arrows);
        return Do("point 960 540", "key Mouse0", "wait 10");
    }

    public GameObject Find(string path)
    {
        return GameHost.Find(path);
    }

    public T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", was " + actual);
    }

    public bool Logged(string text)
    {
        return Log.Exists(l => l.Contains(text));
    }

    public void Dispose()
    {
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }
}
