using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    /// <summary>
    /// The program as the README starts it, in the test process: the server stand-in on its
    /// shipped loopback ports, and the game booted by the host's scene setup, driven frame by frame.
    /// </summary>
    public static class GameRun
    {
        /// <summary>The main screen's player name.</summary>
        public const string PlayerName = "UIRoot/BottomUICanvas/MainEntry/MainView/TopLeft/PlayerName";

        private static bool s_server;
        private static bool s_booted;

        /// <summary>The repository, two folders above this file's folder.</summary>
        public static string Repo([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        /// <summary>
        /// Quits a game booted before, then boots a new one signed in as user, with its own
        /// persistent data folder unless one is given (a second start of the same player).
        /// </summary>
        public static string Boot(string user, string persistentDataPath = null)
        {
            if (!s_server)
            {
                string config = Path.Combine(Repo(), "src", "Resource", "Assets", "AssetBundle", "Standalone", "config");
                Thread server = new Thread(() => GameServer.Program.Main(new[] { "18080", "18081", "18082", config }));
                server.IsBackground = true;
                server.Start();
                s_server = true;
                Thread.Sleep(300);
            }
            Quit();
            persistentDataPath ??= Path.Combine(Path.GetTempPath(), "cellwar-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("CELLWAR_USER", user);
            CellWar.Host.Program.Start(Path.Combine(Repo(), "src", "Game", "Assets"), persistentDataPath);
            s_booted = true;
            return persistentDataPath;
        }

        /// <summary>
        /// Ends the running game as Unity does on exit, clears the engine stand-in and drops the
        /// game's singletons, so the next boot starts as a new process would.
        /// </summary>
        public static void Quit()
        {
            if (s_booted)
            {
                PlayerLoop.SendApplicationQuit();
                s_booted = false;
            }
            PlayerLoop.Reset();
            foreach (Type type in typeof(CellWar.AppSetting).Assembly.GetTypes())
            {
                Type singleton = typeof(BelriLix.Singleton<>);
                if (type.IsGenericTypeDefinition || type.IsAbstract) continue;
                for (Type b = type.BaseType; b != null; b = b.BaseType)
                {
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == singleton && b.GetGenericArguments()[0] == type)
                        b.GetMethod("Despose").Invoke(null, null);
                }
            }
        }

        /// <summary>Runs frames until done holds, or fails after that many seconds of real time.</summary>
        public static void Until(Func<bool> done, float seconds = 20f)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end) throw new TimeoutException("the game did not get there in " + seconds + " s:\n" + CellWar.Host.Program.Show(null));
                PlayerLoop.Frame(1f / 30f);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Runs frames until the main screen shows the player's name and the scene transition
        /// has given input back.
        /// </summary>
        public static void AtMainScreen()
        {
            Until(() => Find(PlayerName)?.GetComponent<Text>().text.Length > 0 && EventSystem.current.isActiveAndEnabled);
        }

        /// <summary>
        /// Runs frames of 0.1 s as the game does without the host (NetManager.Update after the
        /// engine frame) until done holds, or fails after 30 s.
        /// </summary>
        public static void UntilNet(Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 30, "not reached in 30 s");
                PlayerLoop.Frame(0.1f);
                BelriLix.Singleton<Network.NetManager>.Instance.Update();
                Thread.Sleep(10);
            }
        }

        /// <summary>The text of the Text at that hierarchy path, or null.</summary>
        public static string Text(string path)
        {
            return Find(path)?.GetComponent<Text>().text;
        }

        /// <summary>The active object at that hierarchy path, or null.</summary>
        public static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }
    }
}
