using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game keeps its state in statics and the engine stand-in runs one player loop: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarvaNo.Tests
{
    /// <summary>
    /// Shared set-up of the game's tests: a fresh engine, PlayerPrefs folder, app config and player,
    /// and frames run until the game is done.
    /// </summary>
    public static class TestGame
    {
        public static void Fresh()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "garvano-tests", Guid.NewGuid().ToString("N")));
            AppConfig.SetInstance(new AppConfig());
            Player.Current = null;
            // Reset destroyed the object that AWSInit attaches only once, and that runs the cloud's
            // callbacks on the main thread.
            Amazon.UnityInitializer.AttachToGameObject(new GameObject("AWSInitGO"));
        }

        /// <summary>Fresh(), then a new player with a unique id as the current player.</summary>
        public static Player FreshWithPlayer()
        {
            Fresh();
            Player.Current = new Player { UniqueID = "test-" + Guid.NewGuid().ToString("N") };
            return Player.Current;
        }

        /// <summary>The manager object that LoadMainScene creates: the cloud's read and write queues.</summary>
        public static void StartManagers()
        {
            GameObject managerGO = new GameObject("_Manager0");
            managerGO.AddComponent<AWSLoadManager>();
            managerGO.AddComponent<AWSSaveManager>();
        }

        /// <summary>
        /// Saves the player as the game does (local disk now, the cloud save postponed) and loads
        /// it back as the start does (the local copy wins); null when nothing was read.
        /// </summary>
        public static Player SaveAndLoad(Player player)
        {
            player.SaveCurrentPlayer(false);
            Player loaded = null;
            DataAccess.LoadPlayer(player.UniqueID, null, obj => loaded = (Player)obj);
            return loaded;
        }

        public static void RunFramesUntil(Func<bool> done, double timeoutSecs = 30)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(stopwatch.Elapsed.TotalSeconds < timeoutSecs, "timed out running frames");
                EngineLoop.RunFrame();
                Thread.Sleep(1);
            }
        }
    }
}
