using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// Defence challenges and the attack match, read from the shipped calibration table (every
    /// entry one monster at internal level 1).
    /// </summary>
    public class ChallengeTests
    {
        private static readonly MonsterType BigSpider = BalanceParams.MONSTER_TYPE_BIG_SPIDER;
        private static readonly MonsterType HugeSpider = BalanceParams.MONSTER_TYPE_HUGE_SPIDER;

        /// <summary>A player as the game makes a new one, with the lives and gold upgrades bought.</summary>
        private static Player NewPlayer()
        {
            Player player = TestGame.FreshWithPlayer();
            player.AdditionalLives = 3;
            player.AdditionalGoldPerc = 10;
            return player;
        }

        [Fact]
        public void DefenceChallengeHasWavesMonstersLivesGoldAndCalibratedWaves()
        {
            NewPlayer();

            RealmDefCha cha = RealmDefCha.GetRandomRealmDefChaForCurrentPlayer();

            // A level 1 player with no victories yet meets difficulty 1 only.
            Assert.Equal(1, cha.Difficulty);
            Assert.InRange(cha.NumberOfWaves, 7, 13);
            Assert.True(cha.Realm.MonsterTypes.Length >= 2);
            Assert.Equal(cha.Realm.MonsterTypes.Length, cha.Realm.MonsterTypes.Distinct().Count());
            Assert.True(RealmCalibration.AtLeastOneMonsterCanAttackInWaveOne(cha.Realm.MonsterTypes, AppConfig.Instance.RealmDefChaInitialGold, cha.Realm.BestTowerPositions));
            Assert.Equal(20 + 3, cha.Lives);
            Assert.Equal(80 * 1.1f, cha.Gold, 3);
            Assert.Equal(0, cha.WaveNumber);

            Wave wave = cha.GetWaveByDefenseGold(cha.Gold);
            Assert.Contains(wave.MonsterType, cha.Realm.MonsterTypes);
            Assert.Equal(1 + RealmCalibration.GetAdditionalMonsterLevels(1), wave.InternalLevel);
            Assert.Equal(1, wave.Number);
        }

        [Fact]
        public void RealmForAttackHasCalibratedWavesAndItsMana()
        {
            // A new player has big spiders and demon bats at internal level 13, huge spiders at 8.
            Player player = NewPlayer();
            // Difficulty 13 adds 12 levels to the table's level 1: the big spiders match.
            Realm realm = new Realm { PPK = "calib-test", RealmIndex = 1, PlayerLevel = 13, ExpectedAreaCoverage = 300, MonsterTypes = new[] { BigSpider, HugeSpider } };

            PlayerRealmAttackCalib calib = player.GetPlayerRealmAttackCalib(realm);

            Assert.True(calib.PlayerCanAttackRealm);
            Assert.Equal(new[] { BigSpider, HugeSpider }, calib.PlayerAvailableMonsterTypes);
            Assert.Equal(new[] { BigSpider }, calib.PlayerMatchingMonsters.Select(w => w.MonsterType));
            Assert.Equal(new[] { BigSpider, HugeSpider }, calib.WavesCalibratedForRealmAttack.Select(w => w.MonsterType));
            Assert.All(calib.WavesCalibratedForRealmAttack, w => Assert.Equal(13, w.InternalLevel));
            Assert.All(calib.WavesCalibratedForRealmAttack, w => Assert.Equal(1, w.Number));

            // The cheapest way to plunder 100 crystals: big spiders (12 mana, 3 crystals each),
            // 34 of them, 408 mana, rounded up to 410.
            Assert.Equal(410u, calib.CalculateMinManaToPlunderCrystals(100));
            // The monster shop offers a full group of each available monster, its mana rounded
            // to a multiple of 60: 5 big spiders cost 60, a huge spider's 62 gives 60.
            Wave[] shopWaves = calib.PlayerAvailMonsters.Select(w => { Wave g = w.GetClone(); g.Number = g.MonsterType.MonstersInAGroup; return g; }).ToArray();
            Assert.Equal(new uint[] { 60, 60 }, shopWaves.Select(w => w.ManaCostRounded));
        }

        [Fact]
        public void RealmWithoutEnoughMatchingMonstersCannotBeAttacked()
        {
            Player player = NewPlayer();

            // Level 16 waves: both kinds usable (at most one level above), none matching.
            Realm tooStrong = new Realm { PPK = "calib-test", PlayerLevel = 20, MonsterTypes = new[] { BigSpider, HugeSpider } };
            PlayerRealmAttackCalib calib = player.GetPlayerRealmAttackCalib(tooStrong);
            Assert.Equal(2, calib.PlayerAvailMonsters.Count);
            Assert.Empty(calib.PlayerMatchingMonsters);
            Assert.False(calib.PlayerCanAttackRealm);

            // Cobras are not the player's: one available kind is too few.
            Realm oneKind = new Realm { PPK = "calib-test", PlayerLevel = 13, MonsterTypes = new[] { BigSpider, BalanceParams.MONSTER_TYPE_COBRA } };
            calib = player.GetPlayerRealmAttackCalib(oneKind);
            Assert.Single(calib.PlayerMatchingMonsters);
            Assert.False(calib.PlayerCanAttackRealm);

            // Level 1 waves: the player's monsters are too strong to be used at all.
            Realm tooWeak = new Realm { PPK = "calib-test", PlayerLevel = 1, MonsterTypes = new[] { BigSpider, BalanceParams.MONSTER_TYPE_DEMON_BAT } };
            calib = player.GetPlayerRealmAttackCalib(tooWeak);
            Assert.Empty(calib.PlayerAvailMonsters);
            Assert.False(calib.PlayerCanAttackRealm);
            // With no calibrated wave no mana is enough.
            Assert.Equal(uint.MaxValue, calib.CalculateMinManaToPlunderCrystals(100));
        }

        [Fact]
        public void RealmTemplateWithTwoPathsAndNoUsefulTowerPlaceLoadsAsTheDefenceLoadsIt()
        {
            TestGame.FreshWithPlayer();
            TestGame.BlankMainScene();
            string dir = Path.Combine(Path.GetTempPath(), "garvano-tests", Guid.NewGuid().ToString("N"));
            string templates = Path.Combine(dir, "Assets", "Resources", "RealmTemplates");
            Directory.CreateDirectory(templates);
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                // Bounds 0 to 6 on both axes, a 3 by 3 grid, and a camera path of one point.
                bw.Write(0f); bw.Write(6f); bw.Write(0f); bw.Write(6f);
                bw.Write((ushort)1); bw.Write(1f); bw.Write(40f); bw.Write(-3f);
                // No cell reaches the coverage of a useful tower place.
                for (int i = 0; i < 9; i++) bw.Write((ushort)(RealmTemplate.MIN_TOWER_POSITION_COVERAGE - 1));
                // Two enemy paths, and then no group of objects.
                bw.Write(2);
                bw.Write(4);
                for (int i = 0; i < 4; i++) { bw.Write(i * 2f); bw.Write(1f); }
                bw.Write(2);
                for (int i = 0; i < 2; i++) { bw.Write(1f); bw.Write(i * 2f); }
                File.WriteAllText(Path.Combine(templates, "Two Paths.txt"), Convert.ToBase64String(ms.ToArray()));
            }
            string currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                RealmTemplate template = new RealmTemplate { RealmTemplateName = "Two Paths" };

                Assert.True(RealmSerialization.LoadRealmTemplate(template, true));

                Assert.Equal(new Vector3(1f, 40f, -3f), template.CameraPath[0]);
                Assert.Equal(new[] { new Vector2(0f, 1f), new Vector2(2f, 1f), new Vector2(4f, 1f), new Vector2(6f, 1f) }, Cache.Instance.PathArray);
                Assert.All(template.BestTowerPositions, coverage => Assert.Equal(0, coverage));
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        [Fact]
        public void AMonsterPlundersTheWholeCrystalsOfItsPowerAndTheFractionByChance()
        {
            TestGame.Fresh();
            // A demon bat's power of 378 is 1.512 crystals: 1, or 2 about half the time.
            int[] plundered = Enumerable.Range(0, 200).Select(i => BalanceParams.MONSTER_TYPE_DEMON_BAT.CrystalsItCanPlunder).ToArray();
            Assert.Equal(new[] { 1, 2 }, plundered.Distinct().OrderBy(c => c));
        }

        [Fact]
        public void AttackSpawningWaitsAFrameAtATimeForTheAttackAndStopsWithoutOne()
        {
            TestGame.FreshWithPlayer();
            RealmAttSpawnManager manager = new RealmAttSpawnManager(null);
            IEnumerator loop = manager.Loop();

            // No attack challenge is set: the step ends, to be run again next frame.
            Task<bool> step = Task.Run(() => loop.MoveNext());
            Assert.True(step.Wait(5000), "the spawn loop does not yield without an attack");
            Assert.True(step.Result);
            Assert.True(manager.IsDuringSpawn);

            manager.StopSpawning();
            Assert.True(loop.MoveNext());
            Assert.True(manager.SpawnCompleted);
            Assert.False(loop.MoveNext());
        }

        [Fact]
        public void ARoadAtTheTerrainsBorderIsPaintedUpToIt()
        {
            TestGame.Fresh();
            TerrainData terrainData = new TerrainData();
            new GameObject("Terrain").AddComponent<Terrain>().terrainData = terrainData;
            TerrainUtils.ResetTerrain();
            GameObject road = new GameObject("Road");
            foreach (float x in new[] { 240f, 248f })
            {
                GameObject point = new GameObject("RoadPoint");
                point.transform.SetParent(road.transform);
                point.transform.position = new Vector3(x, 0f, 0f);
            }

            TerrainUtils.DrawRoads(new[] { road });

            float[,,] alphas = terrainData.GetAlphamaps(0, 0, terrainData.alphamapWidth, terrainData.alphamapHeight);
            // World x 250 is the last column; z 0 is row 256.
            Assert.Equal(1f, alphas[256, 511, 1]);
            Assert.Equal(0f, alphas[256, 511, 0]);
            Assert.Equal(1f, alphas[256, 100, 0]);
        }
    }
}
