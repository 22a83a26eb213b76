// The start: plays the engine's part and no more. It sets where the game keeps its files, registers
// the scenes and blank art, loads scene 0 and runs the frame loop at 30 frames a second of wall time,
// applying the user's actions read from standard input (see Commands) between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        const int Fps = 30;

        // Everything the engine's build would hold: scenes 0 and 1, the intro and episode scenes, prefabs, art.
        public static void Register()
        {
            LoginScene.Register();
            MapScene.Register();
            EpisodeScenes.Register();
        }

        public static void Main(string[] args)
        {
            var data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA") ?? "userdata";
            Host.DataPath = Path.GetFullPath(data);
            Register();
            SceneManager.LoadScene(0);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            long frame = 0, resume = 0;
            while (true)
            {
                Host.Step(1f / Fps);
                frame++;
                if (Host.QuitRequested) break;
                if (frame >= resume)
                {
                    if (lines.TryTake(out var line))
                    {
                        var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (p.Length == 2 && p[0] == "wait" && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                            resume = frame + (long)(seconds * Fps);
                        else
                        {
                            var output = Commands.Run(line);
                            if (output != "") Console.WriteLine(output);
                        }
                    }
                    else if (lines.IsCompleted) Application.Quit();
                }
                var ahead = frame * 1000 / Fps - clock.ElapsedMilliseconds;
                if (ahead > 0) Thread.Sleep((int)ahead);
            }
        }
    }
}
