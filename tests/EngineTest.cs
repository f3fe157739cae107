/*
 * Base for every engine test. It gives each test a fresh player loop, a temporary data folder used
 * as Application's data path, and a record of every logged message. Frames steps the loop a fixed
 * number of times; Until steps it until a condition holds or ten seconds of wall-clock time pass.
 * FreePort finds a loopback port for local servers, and StartLua boots GameMain with a given
 * LuaStart script. Dispose undoes the constructor's setup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using XLua;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh player loop and its own data folder.
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// A GUID in "N" format makes each test's folder name unique.
    /// </summary>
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
        // OnLog and Logged both take this lock, so the list is never read while a message is being
        // appended.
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

    // Steps frames until done, failing after ten seconds.
    protected static void Until(Func<bool> done, float deltaTime = 1f / 30f)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            // The check comes before each step, so a condition that never holds fails after ten
            // seconds instead of hanging.
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
            PlayerLoop.Step(deltaTime);
            // The one-millisecond sleep gives background threads such as HTTP workers time to make
            // progress between frames.
            Thread.Sleep(1);
        }
    }

    protected static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // Binding to port 0 lets the OS pick a free port; it is read back and released for the
        // caller to bind.
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Starts the game with the script as its LuaStart; Dispose destroys the Lua module.
    protected LuaEnv StartLua(string script)
    {
        Directory.CreateDirectory(dataDir + "/ScriptsLua/XGame");
        // The script must exist before GameMain is added, since starting the game loads LuaStart.
        File.WriteAllText(dataDir + "/ScriptsLua/XGame/LuaStart.lua", script);
        new GameObject("GameRoot").AddComponent<GameMain>();
        return LuaModule.GetLuaEnv();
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
        // Only tests that started Lua have a module, hence the null check.
        LuaModule.Instance?.Destroy();
        Application.logMessageReceived -= OnLog;
        PlayerLoop.Reset();
        // Deletes the whole folder, including anything the test wrote into it.
        Directory.Delete(dataDir, true);
    }
}
