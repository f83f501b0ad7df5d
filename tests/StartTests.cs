using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>The start, from the loading scene's LoadMainScene until Main is loaded.</summary>
    public class StartTests : IDisposable
    {
        readonly List<string> log = new List<string>();
        readonly Application.LogCallback onLog;

        public StartTests()
        {
            TestGame.Fresh();
            onLog = (message, stackTrace, type) => { lock (log) log.Add(message); };
            Application.logMessageReceivedThreaded += onLog;
        }

        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= onLog;
        }

        [Fact]
        public void FirstStartSavesANewPlayerWithTheStartingCrystalsTheSecondLoadsIt()
        {
            Image loadingBar = StartUntilMainIsLoaded();

            Player player = Player.Current;
            Assert.Contains("New player with UniqueId " + player.UniqueID, log);
            Assert.Equal(1f, loadingBar.fillAmount);
            Player local = null;
            // The local record answers at once.
            DataAccess.LoadPlayer(player.UniqueID, null, obj => local = (Player)obj);
            Assert.NotNull(local);
            foreach (InventoryItemType crystal in new[] { BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL,
                BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL })
            {
                Assert.Equal(AppConfig.Instance.InitialCrystalsQuantity, player.GetInventoryItemQuantity(crystal.Id));
                Assert.Equal(AppConfig.Instance.InitialCrystalsQuantity, local.GetInventoryItemQuantity(crystal.Id));
            }

            // Main's Init sends the postponed save. A game minute passes each second, so a save
            // interval begun by an earlier test of this process (Time restarts at zero) ends soon.
            new GameObject("Init").AddComponent<Init>();
            Time.timeScale = 60;
            TestGame.RunFramesUntil(() => { lock (log) return log.Contains("Player_" + player.UniqueID + " saved to AWS"); });
            Assert.True(InPlayersTable(player.UniqueID));

            // Second start on this device: the same player, from the local disk.
            EngineLoop.Reset();
            Player.Current = null;
            Amazon.UnityInitializer.AttachToGameObject(new GameObject("AWSInitGO"));
            log.Clear();
            StartUntilMainIsLoaded();
            Assert.Equal(player.UniqueID, Player.Current.UniqueID);
            Assert.DoesNotContain(log, message => message.StartsWith("New player"));
        }

        static bool InPlayersTable(string uniqueId)
        {
            var db = new AmazonDynamoDBClient(new BasicAWSCredentials("local", "local"), Amazon.RegionEndpoint.EUWest1);
            return db.GetItemAsync("Players", new Dictionary<string, AttributeValue>
                { { "ppk", new AttributeValue(uniqueId) } }).Result.IsItemSet;
        }

        /// <summary>
        /// Unity's part, as the example does it: the loading scene; frames until the load of Main
        /// has swapped it out.
        /// </summary>
        static Image StartUntilMainIsLoaded()
        {
            LoadMainScene loadMainScene = Example.Program.CreateLoadingScene();
            GameObject loader = loadMainScene.gameObject;
            TestGame.RunFramesUntil(() => SceneManager.LastRequestedScene == "Main" && loader == null);
            return loadMainScene.loadingBarFull;
        }
    }
}
