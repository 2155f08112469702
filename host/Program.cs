using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. It registers a builder for each scene, loads the first
    /// one and runs frames in real time while it carries out the commands typed on standard input,
    /// one a line, between frames.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = Options.Parse(args);
            Scenes.Register(options);
            Player.InstallContext();
            SceneManager.LoadNow(options.Scene);

            var input = new LineReader();
            var commands = new Commands();
            var clock = Stopwatch.StartNew();
            double last = 0;
            double waitUntil = 0;
            bool awaitingLine = false;

            while (!Player.QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Player.Frame((float)Math.Min(now - last, 0.1));
                last = now;

                if (now >= waitUntil)
                {
                    if (!awaitingLine)
                    {
                        input.RequestNext();
                        awaitingLine = true;
                    }
                    if (input.TryTake(out string line))
                    {
                        awaitingLine = false;
                        if (line == null)
                        {
                            break;
                        }
                        waitUntil = clock.Elapsed.TotalSeconds + commands.Execute(line);
                        Player.ProcessDestroyQueue();
                    }
                }
                Thread.Sleep(10);
            }
            Scenes.Shutdown();
            return 0;
        }

        /// <summary>
        /// Reads standard input one line at a time, only when asked, so that a command which itself
        /// reads standard input (the folder prompt) gets the lines that follow it.
        /// </summary>
        sealed class LineReader
        {
            readonly SemaphoreSlim requested = new SemaphoreSlim(0);
            readonly object gate = new object();
            bool hasLine;
            string line;

            public LineReader()
            {
                new Thread(() =>
                {
                    while (true)
                    {
                        requested.Wait();
                        string read = Console.ReadLine();
                        lock (gate)
                        {
                            line = read;
                            hasLine = true;
                        }
                        if (read == null) return;
                    }
                }) { IsBackground = true }.Start();
            }

            public void RequestNext() => requested.Release();

            public bool TryTake(out string taken)
            {
                lock (gate)
                {
                    taken = line;
                    if (!hasLine) return false;
                    hasLine = false;
                    return true;
                }
            }
        }
    }

    public class Options
    {
        public string Scene = "SPLASH";
        public bool SdkSensor;
        public bool NoServer;

        public static Options Parse(string[] args)
        {
            var options = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene": options.Scene = args[++i].ToUpperInvariant(); break;
                    case "--sensor": options.SdkSensor = args[++i] == "sdk"; break;
                    case "--no-server": options.NoServer = true; break;
                    default: throw new ArgumentException("Unknown argument " + args[i] + "; use --scene NAME, --sensor sdk, --no-server");
                }
            }
            return options;
        }
    }
}
