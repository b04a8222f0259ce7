// Base of the tests: every test starts on a fresh engine with its own persistent data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataDir);
        EngineSettings.PersistentDataPath = DataDir;
        EngineLoop.Reset();
        Scenes.RegisterAll();
        // The game's static state: the profile from this test's preferences, no items or features
        // of an earlier level, the score per item a cut-short tutorial leaves at 0.
        PlayerData.Load();
        LevelController.ActiveItems.Clear();
        ScriptFeature.Features.Clear();
        ScriptScorebar.ScorePerItem = 10;
        GameController.HZOnScreen = false;
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
