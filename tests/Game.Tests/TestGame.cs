using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the program for a test: a fresh server stand-in on a free loopback port, a data
    /// folder of its own, the engine and the game's static state reset, and the log kept.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public readonly GameServer.Server Server;
        public readonly string DataPath;
        public readonly List<string> Log = new List<string>();

        public TestGame(int seed = 1, string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Server = new GameServer.Server(FreePort(), seed);
            var started = DateTime.UtcNow;
            Server.Clock = () => started.AddSeconds(Time.realtimeSinceStartup);
            Server.Start();
            Restart();
        }

        /// <summary>
        /// Ends the program and starts it again on the same data folder, as a new launch does.
        /// </summary>
        public void Restart()
        {
            Engine.Reset();
            Statics.Reset();
            Device.Phone.Login = "device-" + Path.GetFileName(DataPath);
            Engine.LogSink = line => { lock (Log) Log.Add(line); };
            Player.Host.Configure(DataPath, Server.BaseUrl);
            Engine.Reset();
        }

        public void Start()
        {
            Player.Host.Start();
        }

        public bool RunUntil(Func<bool> condition, float seconds = 60)
        {
            return Engine.RunUntil(condition, seconds);
        }

        public void Dispose()
        {
            Engine.Reset();
            Server.Stop();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// What a test does and reads on the player's screen, as a person would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Starts the program and waits for the hall: its carousel placed and its load chain
        /// done; with closePopups, its automatic popups closed and forgotten.
        /// </summary>
        public static void EnterHall(TestGame game, bool closePopups = false)
        {
            game.Start();
            Assert.True(game.RunUntil(() => Engine.ActiveScene == "Gamehall" && !string.IsNullOrEmpty(Text("SlotPosition"))
                && !PopupManager.IsPopupOpened("SystemPreloader")));
            Engine.Run(0.5f);
            if (closePopups)
            {
                PopupManager.CloseAllPopups();
                PopupManager.ClearPreviousList();
                Engine.Step();
            }
        }

        public static void Click(string path) => Assert.Null(Player.Commands.Click(path));

        public static string Text(string path) => Player.Commands.Find(path)?.GetComponent<UILabel>().text;

        public static bool Shown(string path) => Player.Commands.Find(path) != null;

        /// <summary>
        /// The names of the open popups.
        /// </summary>
        public static string[] Popups()
        {
            return PopupManager.Instance.transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray();
        }
    }

    /// <summary>
    /// Puts the static state of the game and its stand-ins back as it was when the process
    /// started: fields to their first values (those of generic bases such as singletons too),
    /// empty collections emptied or made anew, and the game state objects cleared. Loom keeps its
    /// own state across engine resets.
    /// </summary>
    internal static class Statics
    {
        private static List<Action> resets;

        public static void Reset()
        {
            if (resets == null)
            {
                resets = new List<Action>();
                foreach (var assembly in new[] { typeof(BaseController).Assembly, typeof(Device.Phone).Assembly })
                {
                    foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(Loom)))
                    {
                        Snapshot(type);
                        if (type.BaseType != null && type.BaseType.IsConstructedGenericType)
                        {
                            Snapshot(type.BaseType);
                        }
                    }
                }
            }
            resets.ForEach(reset => reset());
            typeof(Slots.Util.Singleton<Slots.Billing.IAPManager>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            UnitySlot.GameState.CurrentGame.Clear();
            UnitySlot.GameState.FreeGame.Clear();
            UnitySlot.GameState.BonusGame.Clear();
        }

        private static void Snapshot(Type type)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsLiteral)
                {
                    continue;
                }
                var value = field.GetValue(null);
                var clear = value is IEnumerable items && !(value is Array) && !items.GetEnumerator().MoveNext() ? value.GetType().GetMethod("Clear", Type.EmptyTypes) : null;
                if (field.IsInitOnly)
                {
                    if (clear != null)
                        resets.Add(() => clear.Invoke(value, null));
                }
                else if (clear != null)
                {
                    var collectionType = value.GetType();
                    resets.Add(() => field.SetValue(null, Activator.CreateInstance(collectionType)));
                }
                else
                {
                    resets.Add(() => field.SetValue(null, value));
                }
            }
        }
    }
}
