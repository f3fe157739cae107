// The host's part of the player, a stand-in for the Unity player: sets the Application paths,
// creates the start object and runs the player loop until Application.Quit (or Ctrl+C).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public const string RootName = "GameRoot";

    public static int Main(string[] args)
    {
        Application.SetDataPath(Path.GetFullPath(args.Length > 0 ? args[0] : "data"));
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            Application.Quit();
        };
        if (!Console.IsInputRedirected)
        {
            var keys = new System.Threading.Thread(ReadKeys) { IsBackground = true };
            keys.Start();
        }
        new GameObject(RootName).AddComponent<GameMain>();
        return PlayerLoop.Run(1f / 30f);
    }

    static void ReadKeys()
    {
        while (true)
        {
            if (Console.ReadKey(true).Key == ConsoleKey.Escape)
            {
                Input.PressKey(KeyCode.Escape);
            }
        }
    }
}
