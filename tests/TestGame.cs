using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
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

        /// <summary>
        /// The Main scene in its plainest form: Cache with every slot a blank object (a GameObject
        /// slot a blank UI button, Image and Button, as UI reads most of them as buttons or UI
        /// objects), the engine beside it and UI; besides, what the path reads: the effects'
        /// AudioSource, the tower shop's layout group and the main camera with its CameraControl.
        /// </summary>
        public static void BlankMainScene()
        {
            GameObject main = new GameObject("Main");
            Cache cache = main.AddComponent<Cache>();
            main.AddComponent<GameRealmEngine>();
            main.AddComponent<UI>();
            MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent");
            foreach (FieldInfo field in typeof(Cache).GetFields())
            {
                if (field.FieldType == typeof(GameObject))
                {
                    GameObject blank = new GameObject(field.Name);
                    blank.AddComponent<Image>();
                    field.SetValue(cache, blank.AddComponent<Button>().gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(cache, addComponent.MakeGenericMethod(field.FieldType).Invoke(new GameObject(field.Name), null));
                }
            }
            cache.effectsAudioSourceGameObject.AddComponent<AudioSource>();
            new GameObject("TowerShopPanel").AddComponent<HorizontalLayoutGroup>().transform.SetParent(cache.towerShop.transform);
            // Made after UI, whose Start turns the camera off before the camera's own Start.
            new GameObject("MainCamera").AddComponent<Camera>().gameObject.AddComponent<CameraControl>();
        }
    }
}
