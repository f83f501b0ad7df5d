using System;
using System.Diagnostics;
using System.Threading;
using GarvaNo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does Unity's part of starting the game and no more: the loading scene's object with
    /// LoadMainScene and the Image and Canvas its inspector fields name, then frames until the game
    /// has loaded the "Main" scene. Everything in between is the game's own code; it logs to stdout.
    /// </summary>
    public static class Program
    {
        private const double LOAD_TIME_LIMIT_SECS = 60;
        private const double MAIN_SCENE_SECS = 2;

        public static int Main()
        {
            LoadMainScene loadMainScene = CreateLoadingScene();
            GameObject loader = loadMainScene.gameObject;
            Image loadingBarFull = loadMainScene.loadingBarFull;

            // The load of Main is done when it has swapped out the loading scene's objects.
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (SceneManager.LastRequestedScene != "Main" || loader != null)
            {
                if (stopwatch.Elapsed.TotalSeconds > LOAD_TIME_LIMIT_SECS)
                {
                    Console.WriteLine("The Main scene was not loaded within " + LOAD_TIME_LIMIT_SECS + " s.");
                    return 1;
                }
                RunFrame();
            }
            Console.WriteLine("Player: " + Player.Current.UniqueID + ", loading bar: " + loadingBarFull.fillAmount);

            // The game goes on in the Main scene, whose Init object sends the postponed cloud save
            // of a new player. Scenes are not written; Init has no inspector fields, so it is made
            // here as Main would make it, and Main runs a short while.
            new GameObject("Init").AddComponent<Init>();
            stopwatch.Restart();
            while (stopwatch.Elapsed.TotalSeconds < MAIN_SCENE_SECS)
            {
                RunFrame();
            }
            Application.Quit();
            return 0;
        }

        /// <summary>
        /// The loading scene's object with LoadMainScene, and the Image and Canvas that its
        /// inspector fields name, set before Awake as Unity sets serialized fields.
        /// </summary>
        public static LoadMainScene CreateLoadingScene()
        {
            Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
            Image loadingBarFull = new GameObject("LoadingBarFull").AddComponent<Image>();
            loadingBarFull.transform.SetParent(canvas.transform);

            GameObject loader = new GameObject("LoadMainScene");
            loader.SetActive(false);
            LoadMainScene loadMainScene = loader.AddComponent<LoadMainScene>();
            loadMainScene.loadingBarFull = loadingBarFull;
            loadMainScene.canvas = canvas;
            loader.SetActive(true);
            return loadMainScene;
        }

        /// <summary>One frame at about 60 per second; network callbacks arrive meanwhile.</summary>
        private static void RunFrame()
        {
            EngineLoop.RunFrame();
            Thread.Sleep(16);
        }
    }
}
