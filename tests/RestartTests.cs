/*
 * Runs the pause menu's restart during a defence on a blank Main scene. It checks that the restart
 * resets the challenge's wave, lives, gold and first-wave time, moves the camera to the first
 * point of its path, closes the pause menu and leaves the engine started, with no error logged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>The pause menu's restart, on a blank Main scene.</summary>
    public class RestartTests
    {
        [Fact]
        public void DefenceRestartResetsTheDefenceChallengeAndPutsTheCameraAtItsRealmsStart()
        {
            Player player = TestGame.FreshWithPlayer();
            List<string> errors = new List<string>();
            // Collects only error and exception messages; the lock is there because the threaded
            // log callback may run off the test's thread.
            Application.LogCallback onLog = (message, stackTrace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    lock (errors) errors.Add(message);
                }
            };
            Application.logMessageReceivedThreaded += onLog;
            try
            {
                TestGame.BlankMainScene();
                // UI.Start links the buttons' listeners.
                EngineLoop.RunFrame();

                // A defence as DefenseStartClick leaves it, with no attack challenge: the camera
                // path is the one the realm's template would give; the engine runs, and the pause
                // button pauses it; the defence is under way.
                RealmDefCha cha = RealmDefCha.GetRandomRealmDefChaForCurrentPlayer();
                // A two-point path; after the restart the camera must stand at its first point.
                cha.Realm.CameraPath = new[] { new Vector3(12f, 40f, -30f), new Vector3(0f, 40f, 0f) };
                player.CurrentRealmDefCha = cha;
                UI.Instance.FlowState = FlowStateEnum.InRealmDefMode;
                // Init, then StartEngine; after the restart the state must read Started again.
                Cache.GameRealmEngine.Init();
                Cache.GameRealmEngine.StartEngine();
                Cache.PauseButton.GetComponent<Button>().onClick.Invoke();
                Assert.True(Cache.PauseMenu.activeInHierarchy);
                // These four values are moved away from their starting values so that the
                // restart's reset can be seen.
                cha.WaveNumber = 3;
                cha.Lives = 2f;
                cha.Gold = 5f;
                cha.FirstWaveStartTime = 1f;

                Cache.Pause_Restart.onClick.Invoke();

                Assert.Empty(errors);
                Assert.Equal(new Vector3(12f, 40f, -30f), Cache.MainCamera.transform.position);
                Assert.Equal(0, cha.WaveNumber);
                Assert.Equal(AppConfig.Instance.RealmDefChaLives + player.AdditionalLives, cha.Lives);
                // AdditionalGoldPerc is a percentage: a value of 20 would make the gold 1.2 times
                // the initial gold.
                Assert.Equal(AppConfig.Instance.RealmDefChaInitialGold * (1 + player.AdditionalGoldPerc / 100f), cha.Gold);
                Assert.Null(cha.FirstWaveStartTime);
                Assert.False(Cache.PauseMenu.activeInHierarchy);
                Assert.Equal(RealmEngineStateEnum.Started, Cache.GameRealmEngine.State);
            }
            finally
            {
                // The handler is removed in finally so that a failed assertion still leaves no
                // handler holding this test's list.
                Application.logMessageReceivedThreaded -= onLog;
            }
        }
    }
}
