/*
 * Finds the strongest monster wave that the given tower setup can just fail to stop, by simulating
 * the whole fight off-screen. RunEngineSync runs the same one-wave simulation over and over,
 * raising the monster internal level by one each time, until a monster escapes. It then returns a
 * wave of that level whose size is the earliest spawn index that escaped. Each simulated wave runs
 * on a fixed 1/30 s step, and the gold earned during it is turned into extra machine-gun towers at
 * a single reference point. Init must be called before RunEngineSync, because it sets the scene
 * roots and the starting parameters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarvaNo
{
	public class CalibrationRealmEngine : RealmEngine
	{
		public static float VIRTUAL_FPS = 30f;
		/// <summary>
		/// Worked out once, when the type is set up: 1/30 ≈ 0.0333 s per simulated step. Changing
		/// VIRTUAL_FPS later does not change it.
		/// </summary>
		private static float VIRTUAL_DELTA_TIME = 1 / VIRTUAL_FPS;
		private byte mgLevel;
		private Vector3 refCoveragePoint;
		private MonsterType monsterType;
		private int monsterInternalLevel;
		/// <summary>
		/// Coverage that is already available before any gold is earned. Each run starts by copying
		/// it into coverageToSpend.
		/// </summary>
		private float initialCoverage;
		/// <summary>
		/// Coverage that is not yet spent. Gold is turned into coverage, and coverage is turned
		/// into towers, in REF_COVERAGE-sized chunks. Whatever is left over carries to the next
		/// step.
		/// </summary>
		private float coverageToSpend;
		private float currentGold;
		private int initialMonsterLevel;

		//result of simulation
		private float simulationMaxDeathLocation;
		private float simulationLivesLost;
		/// <summary>
		/// int.MaxValue means no monster has escaped. Any smaller value ends both the current
		/// simulation and the calibration search.
		/// </summary>
		private int minEscapedSpawnIndex;

		public CalibrationRealmEngine() : base(false)
		{
		}

		/// <summary>
		/// Stores the search parameters and points the base engine's roots at the calibration
		/// scene's virtual objects, so simulated towers and monsters never land in the visible
		/// realm.
		/// </summary>
		public void Init(byte mgLevel, Vector3 refCoveragePoint, MonsterType monsterType, float initialCoverage, int initialMonsterLevel)
		{
			towersRoot = InitCalibration.Instance.VirtualTowersRoot;
			monstersRoot = InitCalibration.Instance.VirtualMonstersRoot;

			this.mgLevel = mgLevel;
			this.refCoveragePoint = refCoveragePoint;
			this.monsterType = monsterType;
			this.initialCoverage = initialCoverage;
			this.initialMonsterLevel = initialMonsterLevel;
		}


		public override void AddPlayerGold(float goldToAdd)
		{
			// Gold is only counted up here. BuyMaxMgTowers spends it at the start of each
			// simulated step.
			currentGold += goldToAdd;
		}

		public override void TakePlayerLives(float lives)
		{
			simulationLivesLost += lives;
		}
		public override void MonsterDead(Monster monster, float percOfPath)
		{
			if (percOfPath > simulationMaxDeathLocation)
			{
				simulationMaxDeathLocation = percOfPath;
			}
		}
		public override void MonsterEscaped(int spawnIndex, Monster monster)
		{
			// Keeps the lowest spawn index seen, so the result reflects the first monster in spawn
			// order that got through.
			if (spawnIndex < minEscapedSpawnIndex)
			{
				minEscapedSpawnIndex = spawnIndex;
			}
		}


		public override byte WavesNo
		{
			get
			{
				return 1;
			}
		}
		/// <summary>
		/// Used by the spawn manager to fetch the single wave (WavesNo is 1). The wave holds the
		/// largest number of monsters the type allows, at the level currently being tested. When
		/// the testing flag is on, a fixed override wave replaces both the level and the monster
		/// type.
		/// </summary>
		public override Wave GetNextWave()
		{	
			if (Constants.CALIBRATION_TESTING_ON == true)
			{
				Wave testingWave = Constants.CALIBRATION_WAVE_OVERRIDE;
				monsterInternalLevel = testingWave.InternalLevel;
				monsterType = testingWave.MonsterType;
				return testingWave;
			}
			return new Wave { MonsterType = monsterType, Number = monsterType.MaxMonstersInWave, InternalLevel = monsterInternalLevel };
		}

		/// <summary>
		/// Linear search upward from initialMonsterLevel. Every pass clears all towers, monsters,
		/// gold and results, so each level is tested from the same start. For example, if a level-5
		/// wave is fully killed but level 6 lets spawn 12 escape, the result is level 6 with Number
		/// 12. The loop has no other exit, so the method returns only once some level produces an
		/// escape.
		/// </summary>
		public Wave RunEngineSync()
		{
			StartEngine();

			//initial processing for calibration = estimation of Internal Level
			monsterInternalLevel = initialMonsterLevel;
			while (true)
			{
				ResetTowers();
				ResetMonsters();

				currentGold = 0f;
				coverageToSpend = initialCoverage;
				simulationMaxDeathLocation = 0f;
				simulationLivesLost = 0f;
				minEscapedSpawnIndex = int.MaxValue;

				SimulateOneWave();

				if (minEscapedSpawnIndex != int.MaxValue)
				{
					Wave wave = new Wave { InternalLevel = monsterInternalLevel, MonsterType = monsterType, Number = minEscapedSpawnIndex };
					state = RealmEngineStateEnum.Completed;
					return wave;
				}
				else
				{
					monsterInternalLevel++;
				}
			}
		}

		/// <summary>
		/// Fixed-step scheduler. Each step, it buys towers, advances every coroutine whose resume
		/// time has come, updates the monsters, and then moves time forward by VIRTUAL_DELTA_TIME.
		/// A numeric yield (float, double or int) delays the next resume by that many simulated
		/// seconds. Any other yield resumes on the next step. It stops when spawning has finished
		/// and no monsters are left, or as soon as one monster escapes.
		/// </summary>
		private void SimulateOneWave()
		{
			localTime = 0f;
			localDeltaTime = VIRTUAL_DELTA_TIME;
			localFrameCount = 0;
			List<CoroutineExec> coroutineExecs = new List<CoroutineExec>
			{
				new CoroutineExec
				{
					correspondingObject = RealmDefSpawnManager,
					iEnumerator = RealmDefSpawnManager.Loop(),
					nextExecTime = localTime,
					isOver = false
				}
			};

			bool done = false;
			do
			{
				//new tower
				BuyMaxMgTowers(coroutineExecs);

				for (int i = 0; i < coroutineExecs.Count; i++)
				{
					if (!coroutineExecs[i].isOver && localTime >= coroutineExecs[i].nextExecTime)
					{
						bool gotResult = coroutineExecs[i].iEnumerator.MoveNext();
						if (gotResult == true)
						{
							object result = coroutineExecs[i].iEnumerator.Current;
							if (result is float || result is double || result is int)
							{
								float secs = System.Convert.ToSingle(result);
								coroutineExecs[i].nextExecTime = localTime + secs;
							}
						}
						else
						{
							coroutineExecs[i].isOver = true;
						}
					}
				}

				CallUpdateExForAllMonsters();

				localTime += VIRTUAL_DELTA_TIME;
				localFrameCount++;

				done = RealmDefSpawnManager.SpawnCompleted == true && MonstersCount == 0;
			} while (!done && minEscapedSpawnIndex == int.MaxValue);
			RealmDefSpawnManager.StopSpawning();
		}
		/// <summary>
		/// Runs the conversion in two stages: gold to coverage per tower cost, then coverage to
		/// towers per REF_COVERAGE. For example, with a cost of 100 and 250 gold, two purchases are
		/// made and 50 gold carries over. Each new tower is placed at refCoveragePoint, initialised
		/// by hand, and its Loop is added to the scheduler starting at the current time. That way
		/// it can fire in the same step.
		/// </summary>
		private void BuyMaxMgTowers(List<CoroutineExec> coroutineExecs)
		{
			while (currentGold >= BalanceParams.MG_TOWER_TYPE.Cost)
			{
				currentGold -= BalanceParams.MG_TOWER_TYPE.Cost;
				coverageToSpend += RealmCalibration.AVG_TOWER_COVERAGE;
			}
			//only used for calibration, not for attack or def realms
			//it will calculate the expected area coverage if player spends all money on MG towers
			while (coverageToSpend >= RealmCalibration.REF_COVERAGE)
			{
				coverageToSpend -= RealmCalibration.REF_COVERAGE;
				Tower tower = Tower.CreateCalibrationMGTower(this, TowersRoot, refCoveragePoint, mgLevel);
				tower.MarkShouldRotateToPath(Cache.Path1);
				tower.Awake();
				tower.Start();
				coroutineExecs.Add(new CoroutineExec
				{
					correspondingObject = tower,
					iEnumerator = tower.Loop(),
					nextExecTime = localTime,
					isOver = false
				});
			}
		}

		/// <summary>
		/// Replaces the tower list and removes the tower objects under the root, so the next run
		/// starts with no towers.
		/// </summary>
		private void ResetTowers()
		{
			towers = new List<Tower>();
			GameObjectUtils.CleanChildren(TowersRoot, false);

		}
		private void ResetMonsters()
		{
			monsters = new List<Monster>();
			monstersCount = 0;
			GameObjectUtils.CleanChildren(MonstersRoot, false);
		}
	}
}
