/*
 * Manual test routines for storage, encryption, hashing, GUID shortening, monster level math and
 * realm upload, plus builders for a sample realm. Most routines only compute results into locals
 * or write a log line, so their outcome is read in a debugger or the log rather than asserted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace GarvaNo
{
    public class Tests
    {
        /// <summary>
        /// GUID-formatted string passed as the second argument when loading a realm.
        /// </summary>
        static string testRSK = "12345678-1234-1234-1234-12345678912a";

        public static void DoTests()
        {
        }

        static void TestEncryption2()
        {
            // Round-trips a value through LocalDiskDA player prefs under the key "test".
            LocalDiskDA.SetPlayerPref("test", "mama are mere. eu am mere.");
            string test = LocalDiskDA.GetPlayerPref("test");
        }

        static void TestGetCalibratedWave()
        {
        }

        static void TestEncryptionSpeed()
        {
            // Elapsed time is the difference of two NTP.DateTimeUtc readings taken around 1000
            // encrypt and decrypt pairs, logged as total milliseconds.
            var dateTimeStart = NTP.DateTimeUtc;

            int count = 1000;
            for (int i = 0; i < count; i++)
            {
                string encrypted = CryptoUtils.Encrypt("Mama are mere. Ana are mere.", "password password");
                string decrypted = CryptoUtils.Decrypt(encrypted, "password password");
            }

            var timeSpan = NTP.DateTimeUtc - dateTimeStart;
            var timeTaken = timeSpan.TotalMilliseconds;

            Debug1.Log(string.Format("{0} encrypt/decrypt took (ms):{1}", count, timeTaken));
        }

        static void TestGetAdditionalMonsterLevels()
        {
            for (int i = 0; i < 20; i++)
            {
                // Samples the calibration for inputs 0 through 19.
                int additionalLevels = RealmCalibration.GetAdditionalMonsterLevels(i);
            }
        }

        static void TestSavingAndLoading()
        {
            for (int i = 0; i < 200; i++)
            {
                DataAccess.QueryAttacks(Player.Current.UniqueID, 10, null, null);
                // Each pass runs a query and then saves an attack dated i hours after now, so the
                // 200 saved attacks get timestamps one hour apart.
                TestSaveAttack(NTP.DateTimeUtc.AddHours(i));
            }
        }

        static void TestHash()
        {
            var testDict = new Dictionary<ushort, int>();
            int testCount = 5000;

            for (int i = 0; i < testCount; i++)
            {
                // Hashes the strings "0" to "4999" into 16-bit values; the first index for each
                // hash is kept, so a testDict.Count below 5000 shows how many strings collided.
                ushort hash = RealmRow.CalculateUInt16Hash(i.ToString());

                if (!testDict.ContainsKey(hash))
                {
                    testDict.Add(hash, i);
                }
            }
        }

        public static void TestSaveAttack(System.DateTime dateTimeUtc)
        {
            // Attacker and attacked are both the current player, and a new Guid makes every call
            // store a separate attack.
            var attack = new Attack
            {
                AttackerUniqueId = Player.Current.UniqueID,
                AttackedUniqueId = Player.Current.UniqueID,
                DateTimeUtc = dateTimeUtc,
                plundered = 10,
                RealmIndex = 1,
                UniqueId = System.Guid.NewGuid()
            };
            DataAccess.SaveAttack(attack);
        }

        static void TestGuidShortening()
        {
            int testFailedCount = 0;
            // One million random GUIDs are shortened and restored; testFailedCount counts those
            // whose string form changed, so 0 means every round trip matched.
            for (int i = 0; i < 1000000; i++)
            {
                var guid = System.Guid.NewGuid();
                var shortGuid = GuidUtils.GuidToString(guid);
                var deShortGuid = GuidUtils.StringToGuid(shortGuid);
                var sg = guid.ToString();
                var dsg = deShortGuid.ToString();

                if (sg != dsg)
                {
                    testFailedCount++;
                }
            }
        }

        static void TestFindRealmsToAttack()
        {
            var callbWhenLoaded = new FuncVoidObject(obj => {
                // The loaded realms arrive as an object and are cast to an array before their
                // count is logged.
                var realms = obj as Realm[];
                Debug1.Log("Loaded realms " + realms.Length);
            });

            DataAccess.FindRealmsToAttack(0, 10, Player.Current.UniqueID, null, callbWhenLoaded);
        }

        static void TestMonsterLevelAndExp()
        {
            // Total experience of 2000 is split into the level reached, the experience within that
            // level and the amount still needed for the next one.
            uint expFromStart = 2000;
            ushort level = MonsterType.GetMonsterLevel(expFromStart);
            uint expThisLevel = MonsterType.GetMonsterExpThisLevel(expFromStart);
            uint expToNextLevel = MonsterType.GetMonsterExpToNextLevel(expFromStart);
        }

        static void TestSaveToAWS()
        {
            var realm = GetTestRealm();
            // Converts the sample realm into a storage row owned by the current player and saves
            // it with an empty completion callback.
            var realmRow = RealmRow.GetRealmRowFromRealm(realm, Player.Current.UniqueID);

            AWSDA.SaveRealm(realmRow, null, () => { });
        }

        static void TestLoadFromAWS()
        {
            // Loads using the hash of "0" and the fixed testRSK string.
            AWSDA.LoadRealm(RealmRow.CalculateUInt16Hash(0.ToString()), testRSK, null, ((obj) =>
            {
                var realmLoaded = (Realm)obj;
            }));
        }

        /// <summary>
        /// This should be used for tests that are called rarelly.
        /// </summary>
        public static void DoOtherTests()
        {
        }

        public static Realm GetTestRealm()
        {
            var realm = new Realm
                {
                    RealmIndex = 1,
                    RealmTowers = GetTestRealmTowerArray(),
                    Level = 1,
                    PlayerLevel = 1,
                    ExpectedAreaCoverage = 608,
                    PPK = Player.Current.UniqueID,
                    Building = new Building
                    {
                        BuildingType = BalanceParams.BuildingTypeGreenCrystalMine,
                        Level = 3,
                        LastCollectUtc = NTP.DateTimeUtc,
                        QuantityAvailableAtLastCollect = 3
                    }
                };
            // The back-reference is set after construction because the object initializer cannot
            // refer to the realm it is building.
            realm.Building.Realm = realm;

            return realm;
        }

        public static RealmTower[] GetTestRealmTowerArray()
        {
            var towerArray = new RealmTower[2];

            for (int i = 0; i < towerArray.Length; i++)
            {
                // Tower i gets type i + 1 at (3(i+1), 9(i+1)): type 1 at (3, 9) and type 2 at (6,
                // 18), both level 5.
                towerArray[i] = new RealmTower
                {
                    TowerTypeId = (ushort)(i + 1),
                    TowerLevel = 5,
                    PosX = (short)((i + 1) * 3),
                    PosZ = (short)((i + 1) * 9)
                };
            }
            return towerArray;
        }
    }
}
