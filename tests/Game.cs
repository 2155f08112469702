using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the program as the host does, in a fresh data folder, and drives it with the host's
    /// own commands on the player with simulated time.
    /// </summary>
    public static class Game
    {
        public static void Start(string scene, bool sdkSensor = false, bool noServer = false)
        {
            UnityEngine.Debug.Quiet = true;
            string dir = Path.Combine(Path.GetTempPath(), "golf-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("APP_DATA_DIR", dir);
            Lean.Localization.LeanLocalization.CurrentLanguage = "English";
            if (noServer) Scenes.Shutdown();
            Restart(scene, noServer, sdkSensor);
        }

        /// <summary>Starts again in the same data folder, as a second start of the program.</summary>
        public static void Restart(string scene, bool noServer = false, bool sdkSensor = false)
        {
            Player.Reset();
            Scenes.Register(new Options { Scene = scene, SdkSensor = sdkSensor, NoServer = noServer });
            Player.InstallContext();
            SceneManager.LoadNow(scene);
            Frames(0.1f);
        }

        public static void Frames(float seconds) => Player.Run(seconds);

        /// <summary>Runs frames until the condition holds, in real time, for answers from other threads.</summary>
        public static void Until(Func<bool> condition, float realSeconds = 10f)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < realSeconds, "timed out");
                Player.Frame(0.02f);
                Thread.Sleep(5);
            }
        }

        /// <summary>A typed command, as the host carries it out.</summary>
        public static void Do(string command, params string[] args)
        {
            Commands.Call(command, args.ToList());
            Player.ProcessDestroyQueue();
        }

        public static string Scene => SceneManager.GetActiveScene().name;

        public static List<string> Menus(int manager = -1) =>
            (manager < 0 ? MenuManager.Instances.Last() : MenuManager.Instances[manager]).getMenuStack().Reverse().Select(m => m.GetType().Name).ToList();

        /// <summary>What the screen command prints.</summary>
        public static string Screen()
        {
            var writer = new StringWriter();
            ScreenDump.Print(writer);
            return writer.ToString();
        }

        /// <summary>The screen line of the object at the end of the path.</summary>
        public static string Line(string pathEnd) =>
            Screen().Split('\n').FirstOrDefault(l => l.Contains(pathEnd + ": "))?.Split(new[] { ": " }, 2, StringSplitOptions.None)[1].Trim();
    }
}
