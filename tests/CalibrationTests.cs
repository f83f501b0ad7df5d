using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// The calibration engine run on the objects the calibration scene hands InitCalibration, the
    /// combat it runs, and the reading of the calibration table.
    /// </summary>
    public class CalibrationTests
    {
        private static readonly MonsterType BigSpider = BalanceParams.MONSTER_TYPE_BIG_SPIDER;

        /// <summary>
        /// The calibration scene: Cache with a straight path along x, and InitCalibration's
        /// virtual roots, MG tower (with its rotating part) and reference coverage point 8 units
        /// off the path; the path follower is made as InitCalibration makes it.
        /// </summary>
        private static CalibrationRealmEngine CalibrationScene()
        {
            TestGame.Fresh();
            Cache cache = new GameObject("Cache").AddComponent<Cache>();
            cache.path1 = new GameObject("Path1");
            foreach (float x in new[] { -60f, 0f, 60f })
            {
                GameObject point = new GameObject("PathPoint");
                point.transform.parent = cache.path1.transform;
                point.transform.position = new Vector3(x, 0f, 0f);
            }

            GameObject scene = new GameObject("Calibration");
            InitCalibration init = scene.AddComponent<InitCalibration>();
            init.VirtualTowersRoot = new GameObject("VirtualTowersRoot");
            init.VirtualMonstersRoot = new GameObject("VirtualMonstersRoot");
            init.MGTowerForCalibration = new GameObject("MGTower");
            GameObject rotatingPart = new GameObject("RotatingPart");
            rotatingPart.transform.parent = init.MGTowerForCalibration.transform;
            rotatingPart.AddComponent<RotatingPart>();
            init.RefCoveragePoint = new GameObject("RefCoveragePoint");
            init.RefCoveragePoint.transform.position = new Vector3(0f, 0f, 8f);

            Cache.Instance.LTSpline = PathUtils.InitPathFollower(Cache.Path1.transform, out Cache.Instance.PathTotalStraightDistance);
            return scene.AddComponent<CalibrationRealmEngine>();
        }

        [Fact]
        public void CalibrationRunGivesLevelsThatGrowWithCoverage()
        {
            CalibrationRealmEngine engine = CalibrationScene();
            Vector3 refPoint = InitCalibration.Instance.RefCoveragePoint.transform.position;

            // One tower's coverage, then ten towers', each step starting from the level before,
            // as the calibration run does.
            engine.Init(1, refPoint, BigSpider, RealmCalibration.MIN_COVERAGE, 1);
            Wave one = engine.RunEngineSync();

            Assert.Equal(BigSpider, one.MonsterType);
            Assert.InRange(one.Number, 0, BigSpider.MaxMonstersInWave - 1);
            Assert.Single(engine.Towers);
            // The tower turned to its targets and shot them; the monsters left walk the spline.
            Assert.NotEqual(InitCalibration.Instance.MGTowerForCalibration.GetComponentInChildren<RotatingPart>().transform.rotation.eulerAngles,
                engine.Towers[0].GetComponentInChildren<RotatingPart>().transform.rotation.eulerAngles);
            Assert.Contains(engine.Monsters, m => m.HP < m.MaxHP);
            Assert.All(engine.Monsters, m =>
            {
                Assert.Equal(-60f + 120f * m.PositionOnPath, m.transform.position.x, 3);
                Assert.Equal(0f, m.transform.position.z, 3);
            });

            engine.Init(1, refPoint, BigSpider, RealmCalibration.MIN_COVERAGE + 9 * RealmCalibration.COVERAGE_STEP, one.InternalLevel);
            Wave ten = engine.RunEngineSync();

            Assert.True(ten.InternalLevel >= one.InternalLevel, ten.Description + " after " + one.Description);
            Assert.InRange(ten.Number, 0, BigSpider.MaxMonstersInWave - 1);
            // Gold from the monsters killed bought more towers than the ten the coverage paid for.
            Assert.True(engine.Towers.Count > 10);
        }

        [Fact]
        public void MonstersTakeDamageByTypeLessResistanceAndDieOnce()
        {
            CalibrationRealmEngine engine = CalibrationScene();
            Monster chief = Spawn(engine, BalanceParams.MONSTER_TYPE_ORC_CHIEF);
            Monster bat = Spawn(engine, BalanceParams.MONSTER_TYPE_DEMON_BAT);
            bool killed;

            // Resistance 2 takes 2 off each hit.
            Assert.Equal(8f, chief.TakeDamage(10f, 0f, DamageType.GroundAndAir, out killed));
            Assert.Equal(chief.MaxHP - 8f, chief.HP);

            // Ground weapons do not reach a flying bat.
            Assert.Equal(0f, bat.TakeDamage(10f, 0f, DamageType.Ground, out killed));
            Assert.Equal(bat.MaxHP, bat.HP);

            // A killing hit counts only the health left; a dying monster takes nothing more.
            Assert.Equal(bat.MaxHP, bat.TakeDamage(100000f, 0f, DamageType.Air, out killed));
            Assert.True(killed);
            Assert.Equal(0f, bat.TakeDamage(10f, 0f, DamageType.Air, out killed));
            Assert.False(killed);
        }

        /// <summary>A virtual monster as the defence spawn manager makes one.</summary>
        private static Monster Spawn(CalibrationRealmEngine engine, MonsterType monsterType)
        {
            engine.Init(1, Vector3.zero, monsterType, RealmCalibration.MIN_COVERAGE, 1);
            GameObject virtualMonster = new GameObject("Virtual Monster");
            virtualMonster.transform.parent = engine.MonstersRoot.transform;
            Monster monster = virtualMonster.AddComponent<Monster>();
            monster.Init(monsterType, 1, engine, 0);
            engine.AddMonster(monster);
            return monster;
        }

        [Fact]
        public void CalibratedWaveIsReadByTypeAndCoverage()
        {
            MonsterType demonBat = BalanceParams.MONSTER_TYPE_DEMON_BAT;
            // Entries: big spider at coverage steps 0, 2, 3 and the last, huge spider and demon
            // bat at step 0; every other entry one level 1 monster.
            WithCalibrationTable((type, step) =>
                type <= 1 && step == 0 ? new byte[] { 1, 0 }
                : type == 0 && step == 2 ? new byte[] { 3, 1 }
                : type == 0 && step == 3 ? new byte[] { 3, 5 }
                : type == 0 && step == 299 ? new byte[] { 7, 9 }
                : type == 3 && step == 0 ? new byte[] { 4, 0 }
                : new byte[] { 1, 1 }, () =>
            {
                uint coverage;
                // Gold for two MG towers covers the two best positions: 100 + 200 is step 2.
                ushort[] bestPositions = new ushort[] { 100, 200, 400 };
                Wave wave = RealmCalibration.GetCalibratedWave(BigSpider, 1, 100f, bestPositions, out coverage);
                Assert.Equal(300u, coverage);
                // Gold short of two towers buys one.
                RealmCalibration.GetCalibratedWave(BigSpider, 1, 99f, bestPositions, out coverage);
                Assert.Equal(100u, coverage);
                // At most one monster above level 1 becomes a full wave one level lower.
                AssertWave(BigSpider, 2, BigSpider.MaxMonstersInWave, wave);
                AssertWave(BigSpider, 3, 5, RealmCalibration.GetCalibratedWave(BigSpider, 1, 376));
                // Difficulty 13 adds 12 levels.
                AssertWave(BigSpider, 15, 5, RealmCalibration.GetCalibratedWave(BigSpider, 13, 376));
                // Coverage below the table and beyond it takes its first and last steps.
                AssertWave(BigSpider, 1, 0, RealmCalibration.GetCalibratedWave(BigSpider, 1, 0));
                AssertWave(BigSpider, 7, 9, RealmCalibration.GetCalibratedWave(BigSpider, 1, 1000000));
                AssertWave(demonBat, 3, demonBat.MaxMonstersInWave, RealmCalibration.GetCalibratedWave(demonBat, 1, 0));
                Assert.Throws<Exception>(() => RealmCalibration.GetCalibratedWave(new MonsterType { Id = 999, Name = "Unknown" }, 1, 0));

                // A challenge's wave skips the types with no monsters at its gold...
                RealmDefCha cha = new RealmDefCha { Difficulty = 1, Realm = new Realm { MonsterTypes = new[] { BigSpider, demonBat } } };
                AssertWave(demonBat, 3, demonBat.MaxMonstersInWave, cha.GetWaveByDefenseGold(0f));
                // ...and with none, sends one level 1 monster of the first type.
                cha.Realm.MonsterTypes = new[] { BigSpider, BalanceParams.MONSTER_TYPE_HUGE_SPIDER };
                AssertWave(BigSpider, 1, 1, cha.GetWaveByDefenseGold(0f));
                Assert.False(RealmCalibration.AtLeastOneMonsterCanAttackInWaveOne(cha.Realm.MonsterTypes, 0f, cha.Realm.BestTowerPositions));
            });
        }

        private static void AssertWave(MonsterType monsterType, int internalLevel, int number, Wave wave)
        {
            Assert.Equal(monsterType, wave.MonsterType);
            Assert.Equal(internalLevel, wave.InternalLevel);
            Assert.Equal(number, wave.Number);
        }

        /// <summary>
        /// Runs test on a calibration table written as the calibration run writes it (type, MG
        /// level, coverage step; two bytes each), found from the current directory as the shipped one is.
        /// </summary>
        private static void WithCalibrationTable(Func<int, int, byte[]> entry, Action test)
        {
            TestGame.Fresh();
            string root = Path.Combine(Path.GetTempPath(), "garvano-tests", Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, "Assets", "Resources", "Calibration");
            Directory.CreateDirectory(folder);
            byte[] table = Enumerable.Range(0, RealmCalibration.CalibratesMonsterTypes.Length)
                .SelectMany(type => Enumerable.Range(0, 300).SelectMany(step => entry(type, step))).ToArray();
            File.WriteAllText(Path.Combine(folder, "Calibration.txt"), Convert.ToBase64String(table));

            // The table is read once and kept: forget it before and after.
            FieldInfo loaded = typeof(RealmCalibration).GetField("calibrationArray", BindingFlags.NonPublic | BindingFlags.Static);
            string currentDirectory = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = root;
                loaded.SetValue(null, null);
                test();
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
                loaded.SetValue(null, null);
            }
        }
    }
}
