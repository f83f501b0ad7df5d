/*
 * Tests the game's cloud saving and loading by driving its own calls and reading back what they
 * leave in the tables, on local disk and in the log. Each test gets a new instance, so the
 * constructor resets the game, starts its managers and attaches a log hook. Saves and loads finish
 * on later frames, so tests run frames until a callback fires or a message turns up in the
 * collected log. A separate client reads and changes items directly, to check what the game wrote
 * or to set what it will read. PointGameAt moves the game to another endpoint and back by clearing
 * its cached clients.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// The game's cloud reads and writes against the local DynamoDB, with frames run through the
    /// engine stand-in, and the game's clock against the local NTP server.
    /// </summary>
    public class CloudTests : IDisposable
    {
        /// <summary>
        /// Port 1 on the loopback address, used where a test needs the game's requests to fail;
        /// those tests then wait for the " AWS error" log lines.
        /// </summary>
        const string DEAD_ENDPOINT = "http://127.0.0.1:1";
        /// <summary>
        /// The variable PointGameAt sets to move the game between the dead endpoint and the real
        /// one.
        /// </summary>
        const string ENDPOINT_SETTING = "AWS_ENDPOINT_URL_DYNAMODB";

        // The test's own look at the tables, beside the game's clients.
        static readonly AmazonDynamoDBClient db = new AmazonDynamoDBClient(new BasicAWSCredentials("local", "local"),
            new AmazonDynamoDBConfig { RegionEndpoint = Amazon.RegionEndpoint.EUWest1 });

        /// <summary>
        /// Messages can arrive on any thread, so every read and write of this list is done under
        /// lock(log).
        /// </summary>
        readonly List<string> log = new List<string>();
        /// <summary>
        /// Kept in a field so Dispose removes the same delegate the constructor added.
        /// </summary>
        readonly Application.LogCallback onLog;
        /// <summary>
        /// Read when the instance is built, before any test changes the variable, so PointGameAt
        /// can put the real endpoint back afterwards.
        /// </summary>
        readonly string endpoint = Environment.GetEnvironmentVariable(ENDPOINT_SETTING);

        public CloudTests()
        {
            TestGame.Fresh();
            TestGame.StartManagers();
            // The threaded event can be raised off the main thread, hence the lock around Add.
            onLog = (message, stackTrace, type) => { lock (log) log.Add(message); };
            Application.logMessageReceivedThreaded += onLog;
        }

        /// <summary>
        /// The log event is static, so without this each finished test's hook would go on
        /// collecting messages.
        /// </summary>
        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= onLog;
        }

        [Fact]
        public void AppConfigDefaultsAreSavedAndAChangedValueLoadsBack()
        {
            var key = new Dictionary<string, AttributeValue> { { "id", new AttributeValue { N = "1" } } };
            // Formatted with the invariant culture so the restore in finally writes a dot decimal,
            // whatever the thread culture is by then.
            string defaultValue = new AppConfig().TowerPauseAfterMovedSecs.ToString(CultureInfo.InvariantCulture);
            // A device whose locale writes decimals with a comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                AWSDA.SaveAppConfigDefaultsInAWS();
                // Waiting for the success line puts the defaults in the table before the single
                // value is changed below.
                RunUntilLogged("Save App Config Defaults In AWS was OK");
                // The assertion below ties the attribute tpams to TowerPauseAfterMovedSecs.
                SetAttribute("AppConfig", key, "tpams", "123.5");
                AppConfig loaded = null;
                DataAccess.LoadAppConfig(null, obj => loaded = (AppConfig)obj);
                TestGame.RunFramesUntil(() => loaded != null);

                Assert.Equal(123.5f, loaded.TowerPauseAfterMovedSecs);
                // Every value the loader reads was saved by the defaults.
                Assert.Empty(Logged("Could not read from AWS.AppConfig parameter"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                // Puts the shared AppConfig item back, so later tests and runs load the default.
                SetAttribute("AppConfig", key, "tpams", defaultValue);
            }
        }

        [Fact]
        public void ForcedPlayerSaveGoesAtOnceAndPostponedOneAfterTheInterval()
        {
            // A two-second interval, so the postponed save below is due within a few seconds of
            // frames.
            AppConfig.Instance.PlayerSaveToAwsIntervalSecs = 2;
            Player player = NewPlayer();
            string savedLog = "Player_" + player.UniqueID + " saved to AWS";
            float forcedSaveTime = Time.time;
            player.SaveCurrentPlayer(true);
            RunUntilLogged(savedLog);
            // sco holds the score: 0 after the forced save, 77 after the postponed one.
            Assert.Equal("0", PlayerItem(player.UniqueID)["sco"].N);

            player.Score = 77;
            player.SaveCurrentPlayer(false);
            // What Init.Update does every tenth frame.
            TestGame.RunFramesUntil(() =>
            {
                // Only every tenth frame gives the manager a chance to send the postponed save, as
                // the game does.
                if (Time.frameCount % 10 == 0) DataAccess.SaveCurrentPlayerIfPostponed(player);
                return Logged(savedLog).Count == 2;
            });

            // Time.time counts from the forced save, so anything over 2 seconds means the interval
            // was respected.
            Assert.True(Time.time - forcedSaveTime > 2, "the postponed save went before the interval");
            Assert.Equal("77", PlayerItem(player.UniqueID)["sco"].N);
        }

        [Fact]
        public void SaveMadeWhileTheServerIsDownIsSentAfterARestart()
        {
            Player player = NewPlayer();
            string key = "Player_" + player.UniqueID;
            PointGameAt(DEAD_ENDPOINT);
            try
            {
                player.SaveCurrentPlayer(true);
                RunUntilLogged("Save " + key + " AWS error");
            }
            finally
            {
                // In finally, so a timed-out wait does not leave every later test pointed at the
                // dead endpoint.
                PointGameAt(endpoint);
            }
            DateTime failedUtc = NTP.DateTimeUtc;

            // Restart: the objects and the cached device id are gone; the manager comes up before
            // the device id and the player are loaded, as in LoadMainScene.
            EngineLoop.Reset();
            Player.Current = null;
            // Clearing the cached device id makes LoadDeviceUniqueId read it again, as a fresh
            // start would.
            typeof(LocalDiskDA).GetField("duiCachedForEncryption", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Amazon.UnityInitializer.AttachToGameObject(new GameObject("AWSInitGO"));
            TestGame.StartManagers();
            RunFrames(30);
            LocalDiskDA.LoadDeviceUniqueId();
            DataAccess.LoadPlayer(player.UniqueID, null, obj => Player.Current = (Player)obj);

            // A 60-second limit instead of the default 30, since the send also waits out an
            // 18-second back-off.
            RunUntilLogged(key + " saved to AWS", 60);
            // Sent after the first back-off of 0.3 minutes.
            Assert.True(NTP.DateTimeUtc >= failedUtc.AddMinutes(0.3) - TimeSpan.FromSeconds(1));
            // The item keyed by the player's id exists, so the save that failed earlier did reach
            // the table.
            Assert.Equal(player.UniqueID, PlayerItem(player.UniqueID)["ppk"].S);
        }

        [Fact]
        public void PlayerLoadsFromTheLocalRecordElseFromTheCloudElseNull()
        {
            Player player = NewPlayer();
            player.Level = 5;
            player.AddInventoryItem(new InventoryItem { InventoryItemType = BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL, Quantity = 250 });
            player.SaveCurrentPlayer(true);
            RunUntilLogged("Player_" + player.UniqueID + " saved to AWS");

            // Under another device id the local record does not read back.
            LocalDiskDA.SaveDeviceUniqueId(Guid.NewGuid().ToString());
            // The local record is read under the device id, so a different id gives null instead
            // of the saved player.
            Assert.Null(LocalDiskDA.GetPlayerPref("Player_" + player.UniqueID));

            int mainThread = Thread.CurrentThread.ManagedThreadId;
            var events = new List<string>();
            Player fromCloud = null;
            // An id nobody saved, to see what the load returns when neither the disk nor the cloud
            // has the player.
            DataAccess.LoadPlayer(Guid.NewGuid().ToString(), () => events.Add("wait nobody"),
                obj => events.Add("nobody " + (obj == null) + (Thread.CurrentThread.ManagedThreadId == mainThread)));
            DataAccess.LoadPlayer(player.UniqueID, () => events.Add("wait player"), obj =>
            {
                fromCloud = (Player)obj;
                events.Add("player " + (Thread.CurrentThread.ManagedThreadId == mainThread));
            });
            TestGame.RunFramesUntil(() => events.Count == 4);

            // Each load's wait callback and result come before the next load's. "TrueTrue" means a
            // null result delivered on the main thread.
            Assert.Equal(new[] { "wait nobody", "nobody TrueTrue", "wait player", "player True" }, events);
            Assert.Equal(5, fromCloud.Level);
            Assert.Equal(250f, fromCloud.InventoryDict[BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL.Id]);

            // Under the right device id the local record answers at once, with no frame run.
            LocalDiskDA.SaveDeviceUniqueId(player.UniqueID);
            Player fromDisk = null;
            DataAccess.LoadPlayer(player.UniqueID, null, obj => fromDisk = (Player)obj);
            // No frame runs between the call and this check, so the callback must run inside
            // LoadPlayer when the disk has the record.
            Assert.Equal(5, fromDisk.Level);
        }

        [Fact]
        public void RealmNotOnDiskLoadsFromTheCloudAndIsKeptLocally()
        {
            Player player = NewPlayer();
            // A random level keeps this test's realms apart from those of other runs on the shared
            // server.
            ushort level = RandomLevel();
            DataAccess.SaveRealm(NewRealm(level, 7), player.UniqueID);
            string key = RunUntilSaved();
            Assert.NotNull(LocalDiskDA.GetPlayerPref(key));
            // Removing the local copy forces the load below to go to the cloud.
            PlayerPrefs.DeleteKey(key);

            Realm loaded = null;
            DataAccess.LoadRealm(level, player.UniqueID, 7, null, obj => loaded = (Realm)obj);
            TestGame.RunFramesUntil(() => loaded != null);

            // Object arrays let one assertion cover five fields. The ushort casts matter because
            // boxed ushort 7 and int 7 are not equal.
            Assert.Equal(new object[] { player.UniqueID, (ushort)7, level, 1, BalanceParams.MONSTER_TYPE_COBRA.Id },
                new object[] { loaded.PPK, loaded.RealmIndex, loaded.Level, loaded.RealmTowers.Length, loaded.MonsterTypes[0].Id });
            Assert.NotNull(LocalDiskDA.GetPlayerPref(key));

            // A realm stored nowhere loads as null, and nothing is kept.
            bool called = false;
            // A flag instead of loaded != null, since loaded already holds the realm from the
            // first load.
            DataAccess.LoadRealm(level, player.UniqueID, 8, null, obj => { called = true; loaded = (Realm)obj; });
            TestGame.RunFramesUntil(() => called);
            Assert.Null(loaded);
        }

        [Fact]
        public void AttacksOfTheLastHoursAreFound()
        {
            NewPlayer();
            string attacked = Guid.NewGuid().ToString();
            DateTime now = NTP.DateTimeUtc;
            DataAccess.SaveAttack(NewAttack(attacked, now.AddMinutes(-1), 10));
            DataAccess.SaveAttack(NewAttack(attacked, now.AddMinutes(-2), 20));
            DataAccess.SaveAttack(NewAttack(attacked, now.AddHours(-3), 30));
            // Three " saved to AWS" lines mean all three attacks reached the cloud; nothing else
            // is saved earlier in this test.
            TestGame.RunFramesUntil(() => Logged(" saved to AWS").Count == 3);

            Attack[] attacks = null;
            DataAccess.QueryAttacks(attacked, 2, null, obj => attacks = (Attack[])obj);
            TestGame.RunFramesUntil(() => attacks != null);

            // With 2 passed to QueryAttacks, the attacks one and two minutes old come back and the
            // one three hours old does not. Sorting keeps the check independent of query order.
            Assert.Equal(new ushort[] { 10, 20 }, attacks.Select(a => a.plundered).OrderBy(p => p));
            Assert.All(attacks, a => Assert.Equal(attacked, a.AttackedUniqueId));
            // Attack records are temporary: the local copy goes once the cloud has it.
            Assert.Null(LocalDiskDA.GetPlayerPref(AttackKey(attacked, now.AddMinutes(-1))));
        }

        [Fact]
        public void RealmsToAttackAreOtherPlayersRealmsOfTheLevel()
        {
            // The query reads one side of a random sort key: ids that sort below and above every
            // random key make each side hold one other player's realm; the attacker's own realm
            // sorts high.
            string attacker = "~A" + Guid.NewGuid(), lowOther = "!B" + Guid.NewGuid(), highOther = "~B" + Guid.NewGuid();
            NewPlayer();
            ushort level = RandomLevel();
            foreach (string owner in new[] { attacker, lowOther, highOther })
            {
                DataAccess.SaveRealm(NewRealm(level, 1), owner);
            }
            // A realm one level up for the same owner, which the level check below shows is never
            // returned.
            DataAccess.SaveRealm(NewRealm((ushort)(level + 1), 2), highOther);
            TestGame.RunFramesUntil(() => Logged(" saved to AWS").Count == 4);

            var seen = new HashSet<string>();
            // Stops as soon as the high-side owner has turned up, and gives up after 20 queries.
            for (int i = 0; i < 20 && !seen.Contains(highOther); i++)
            {
                Realm[] found = null;
                DataAccess.FindRealmsToAttack(level, 10, attacker, null, obj => found = (Realm[])obj);
                TestGame.RunFramesUntil(() => found != null);
                Assert.Single(found);
                Assert.Contains(found[0].PPK, new[] { lowOther, highOther });
                Assert.Equal(level, found[0].Level);
                seen.Add(found[0].PPK);
            }
            Assert.Contains(highOther, seen);
        }

        [Fact]
        public void NoPlayerRealmKeepsItsRewardThroughTheCloudAndLeavesNoLocalCopy()
        {
            NewPlayer();
            ushort level = RandomLevel();
            // An owner id of this form leaves no local record after the save, so the load below
            // can only come from the cloud.
            string noPlayer = "AB00_NOPLAYER_" + Guid.NewGuid().ToString("N");
            Realm realm = NewRealm(level, 0);
            realm.RealmTemplateName = "8 Jungle";
            realm.Building = new Building { BuildingType = BalanceParams.BuildingTypeGreenCrystalMine, QuantityAvailableAtLastCollect = 180 };
            DataAccess.SaveRealm(realm, noPlayer);
            Assert.Null(LocalDiskDA.GetPlayerPref(RunUntilSaved()));

            Realm loaded = null;
            DataAccess.LoadRealm(level, noPlayer, 0, null, obj => loaded = (Realm)obj);
            TestGame.RunFramesUntil(() => loaded != null);

            Assert.Equal(new object[] { "8 Jungle", BalanceParams.BuildingTypeGreenCrystalMine.Id, 180 },
                new object[] { loaded.RealmTemplateName, loaded.Building.BuildingType.Id, loaded.Building.QuantityAvailableAtLastCollect });
        }

        [Fact]
        public void FailedCloudSaveBacksOffAndIsDroppedAfterAnHour()
        {
            NewPlayer();
            string attacked = Guid.NewGuid().ToString();
            DateTime now = NTP.DateTimeUtc;
            // The key format keeps minutes only, so one and two minutes ago give two distinct
            // keys.
            string retried = AttackKey(attacked, now.AddMinutes(-1)), dropped = AttackKey(attacked, now.AddMinutes(-2));
            PointGameAt(DEAD_ENDPOINT);
            try
            {
                // An item whose local record is gone backs off too, and does not hold up the others.
                AWSSaveManager.EnsureSaveToAWS(AttackKey(attacked, now.AddMinutes(-3)));
                // An item whose back-off has already grown past an hour.
                AWSSaveManager.EnsureSaveToAWS(new EnsureSaveItem { Key = dropped, NextRetryUtc = DateTime.MinValue, NextPostponeMins = 61 });
                DataAccess.SaveAttack(NewAttack(attacked, now.AddMinutes(-1), 10));
                DataAccess.SaveAttack(NewAttack(attacked, now.AddMinutes(-2), 20));
                // Three errors, one per key: the missing-record item, retried and dropped.
                TestGame.RunFramesUntil(() => Logged(" AWS error").Count == 3);
                // A hundred more frames, to show the failed keys are not tried again inside their
                // back-off.
                RunFrames(100);
                // Each was tried once: the first then waits out its back-off.
                Assert.Single(Logged("Save " + retried + " AWS error"));
            }
            finally
            {
                PointGameAt(endpoint);
            }

            // The first stays scheduled, with its local record.
            lock (log) log.Clear();
            Assert.NotNull(LocalDiskDA.GetPlayerPref(retried));
            AWSSaveManager.EnsureSaveToAWS(retried);
            Assert.Single(Logged("Save is already scheduled for " + retried));
            // The other is given up: out of the list, and its temporary record removed.
            Assert.Null(LocalDiskDA.GetPlayerPref(dropped));
            AWSSaveManager.EnsureSaveToAWS(dropped);
            Assert.Empty(Logged("Save is already scheduled for " + dropped));
        }

        [Fact]
        public void NtpTimeComesFromTheServerAndAFailureKeepsTheClock()
        {
            string server = Environment.GetEnvironmentVariable("NTP_SERVER");
            // Port 1 on the loopback address, so Init gets no answer and must keep the machine's
            // clock.
            Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:1");
            try
            {
                NTP.Init();
            }
            finally
            {
                // Restored in finally, so the second Init below and later tests see the real
                // server.
                Environment.SetEnvironmentVariable("NTP_SERVER", server);
            }
            Assert.Single(Logged("NTP: no time from 127.0.0.1:1"));
            // After a failed Init, NTP.DateTimeUtc stays within a second of the system clock.
            Assert.InRange((NTP.DateTimeUtc - DateTime.UtcNow).TotalSeconds, -1, 1);

            NTP.Init();

            Assert.Single(Logged("NTP time from " + server));
            // The local server (chrony) serves this machine's clock.
            Assert.InRange((NTP.DateTimeUtc - DateTime.UtcNow).TotalSeconds, -1, 1);
        }

        /// <summary>
        /// Saving the player's id as the device id lets records saved under it be read back.
        /// NewAttack reads Player.Current, so this must run first.
        /// </summary>
        static Player NewPlayer()
        {
            string id = Guid.NewGuid().ToString();
            LocalDiskDA.SaveDeviceUniqueId(id);
            Player.Current = new Player { UniqueID = id };
            return Player.Current;
        }

        static Realm NewRealm(ushort level, ushort index)
        {
            return new Realm
            {
                Level = level,
                RealmIndex = index,
                PlayerLevel = 2,
                ExpectedAreaCoverage = 608,
                RealmTowers = new[] { new RealmTower { TowerTypeId = 1, TowerLevel = 5, PosX = 3, PosZ = 9 } },
                MonsterTypes = new[] { BalanceParams.MONSTER_TYPE_COBRA }
            };
        }

        static Attack NewAttack(string attacked, DateTime dateTimeUtc, ushort plundered)
        {
            return new Attack
            {
                AttackedUniqueId = attacked,
                DateTimeUtc = dateTimeUtc,
                UniqueId = Guid.NewGuid(),
                RealmIndex = 1,
                AttackerUniqueId = Player.Current.UniqueID,
                plundered = plundered
            };
        }

        static string AttackKey(string attacked, DateTime dateTimeUtc)
        {
            // The minute-precision stamp means two attacks on one player within the same minute
            // share a key.
            return "Attack_" + attacked + "_" + dateTimeUtc.ToString("yyyyMMddHHmm");
        }

        /// <summary>A level no one else uses on the shared server.</summary>
        static ushort RandomLevel()
        {
            // The range 20000 to 64999 fits in a ushort and leaves room for the level + 1 used in
            // one test.
            return (ushort)new System.Random().Next(20000, 65000);
        }

        /// <summary>
        /// AWSDA builds its clients once, from the endpoint setting of that moment: the cached ones
        /// are dropped so that the next call builds them for the new endpoint.
        /// </summary>
        static void PointGameAt(string url)
        {
            Environment.SetEnvironmentVariable(ENDPOINT_SETTING, url);
            foreach (string field in new[] { "clientForSave", "clientForLoad" })
            {
                typeof(AWSDA).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        static void RunFrames(int count)
        {
            // Runs a fixed count of frames, for waits that no event marks: start-up, or showing
            // that nothing happens.
            for (int i = 0; i < count; i++) EngineLoop.RunFrame();
        }

        List<string> Logged(string text)
        {
            // Matches substrings, so " saved to AWS" counts lines for every key. The copy lets
            // callers count while logging goes on.
            lock (log) return log.Where(m => m.Contains(text)).ToList();
        }

        string RunUntilLogged(string text, double timeoutSecs = 30)
        {
            TestGame.RunFramesUntil(() => Logged(text).Count > 0, timeoutSecs);
            // Returns the earliest matching line, which RunUntilSaved relies on when only one save
            // has been logged.
            return Logged(text)[0];
        }

        /// <summary>Runs frames until a record reaches the cloud; returns its local key.</summary>
        string RunUntilSaved()
        {
            string line = RunUntilLogged(" saved to AWS");
            // Strips the 13-character suffix, so a line "K saved to AWS" gives the key K.
            return line.Substring(0, line.Length - " saved to AWS".Length);
        }

        static Dictionary<string, AttributeValue> PlayerItem(string ppk)
        {
            return db.GetItemAsync(new GetItemRequest
            {
                TableName = "Players",
                Key = new Dictionary<string, AttributeValue> { { "ppk", new AttributeValue { S = ppk } } },
                ConsistentRead = true
            }).Result.Item;
        }

        static void SetAttribute(string table, Dictionary<string, AttributeValue> key, string name, string number)
        {
            db.UpdateItemAsync(new UpdateItemRequest
            {
                TableName = table,
                Key = key,
                UpdateExpression = "SET #n = :v",
                ExpressionAttributeNames = new Dictionary<string, string> { { "#n", name } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":v", new AttributeValue { N = number } } }
            }).Wait();
        }
    }
}
