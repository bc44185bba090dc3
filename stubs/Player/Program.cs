// The start (stubs/Player): dotnet run --project stubs/Player -- <domain config url>
// Builds LobbyScene and runs the frame loop; reads commands from standard input, one a line
// (click NAME, type NAME TEXT, set NAME VALUE, key KEY, wait SECONDS, screen, quit), and
// answers each on standard output. Debug.Log lines go to standard error.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        /// <summary>Points the game at its domain config (the code's own address when null) and
        /// builds the first scene; the tests start the game the same way.</summary>
        public static void Start(string configUrl)
        {
            if (configUrl != null) GameManager.GameConfigUrl = configUrl;
            Application.version = "1.0.0.0";
            SceneManager.Builder = SceneTable.Build;
            SceneManager.LoadScene("LobbyScene");
        }

        public static void Main(string[] args)
        {
            var quit = false;
            Application.quitting += () => quit = true;

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            Start(args.Length > 0 ? args[0] : null);
            while (!quit)
            {
                if (lines.TryTake(out var line))
                {
                    foreach (var answer in Host.Run(line)) Console.WriteLine(answer);
                }
                EngineLoop.Run(0);
            }
        }
    }
}
