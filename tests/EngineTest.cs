using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh player loop and its own data folder.
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> logs = new List<string>();

    protected EngineTest()
    {
        Directory.CreateDirectory(dataDir);
        PlayerLoop.Reset();
        Application.SetDataPath(dataDir);
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (logs)
        {
            logs.Add(condition);
        }
    }

    protected static void Frames(int count, float deltaTime = 1f / 30f)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.Step(deltaTime);
        }
    }

    protected bool Logged(string text)
    {
        lock (logs)
        {
            return logs.Exists(l => l.Contains(text));
        }
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        PlayerLoop.Reset();
        Directory.Delete(dataDir, true);
    }
}
