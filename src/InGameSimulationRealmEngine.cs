/*
 * Predicts how the current defense will go, using a headless copy on the virtual roots that does
 * not affect the visible realm. StartEngine starts Loop as a Unity coroutine. Loop copies the live
 * engine's towers, then runs the spawn-manager and tower coroutines on a fixed 1/27 s step. It
 * hands control back to Unity every 30 steps, so the simulation is spread over several frames.
 * When spawning is done and no monsters remain, it sets the state to Completed. By then it has
 * recorded the lives lost, the furthest death point and the earliest escape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GarvaNo
{
	public class InGameSimulationRealmEngine : RealmEngine
	{
		private static float VIRTUAL_FPS = 27f;
		/// <summary>
		/// One simulated step is 1/27 ≈ 0.037 s, regardless of the real frame rate.
		/// </summary>
		private static float VIRTUAL_DELTA_TIME = 1 / VIRTUAL_FPS;

		//result of simulation
		private float simulationMaxDeathLocation;
		private float simulationLivesLost;
		private int minEscapedSpawnIndex;

		private float totalGold;

		public InGameSimulationRealmEngine() : base(false)
		{
		}

		public void Init()
		{
			towersRoot = Cache.VirtualTowersRoot;
			monstersRoot = Cache.VirtualMonstersRoot;

			// Seeded from the challenge's current gold. Gold earned in the simulation adds to it
			// and changes which wave GetNextWave returns.
			totalGold = Player.Current.CurrentRealmDefCha.Gold;
		}





		public override void AddPlayerGold(float gold)
		{
			totalGold += gold;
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
			if (spawnIndex < minEscapedSpawnIndex)
			{
				minEscapedSpawnIndex = spawnIndex;
			}
		}

		public override byte WavesNo
		{
			get
			{
				return Player.Current.CurrentRealmDefCha.NumberOfWaves;
			}
		}
		public override Wave GetNextWave()
		{
			return Player.Current.CurrentRealmDefCha.GetWaveByDefenseGold(totalGold);
		}

		public override void StartEngine()
		{
			base.StartEngine();
			StartCoroutine(Loop());
		}

		/// <summary>
		/// The scene is cleared and rebuilt with a frame yield between each phase. Results are
		/// reset only after that first yield.
		/// </summary>
		private IEnumerator Loop()
		{
			ResetTowers();
			ResetMonsters();
			yield return null;

			localTime = 0f;
			localDeltaTime = VIRTUAL_DELTA_TIME;
			localFrameCount = 0;
			simulationMaxDeathLocation = 0f;
			simulationLivesLost = 0f;
			minEscapedSpawnIndex = int.MaxValue;

			for (int i = 0; i < Cache.GameRealmEngine.Towers.Count; i++)
			{
				Tower virtualTower = Tower.CreateVirtualTower(Cache.GameRealmEngine.Towers[i], TowersRoot);
				virtualTower.Awake();
				virtualTower.Start();
			}
			yield return null;


			// Sized after the virtual towers are created, so each tower in the engine's list gets
			// a slot after the spawn manager in slot 0. Towers added later are not scheduled.
			CoroutineExec[] coroutineExecs = new CoroutineExec[1 + towers.Count];
			coroutineExecs[0] =
				new CoroutineExec
				{
					iEnumerator = RealmDefSpawnManager.Loop(),
					nextExecTime = localTime,
					isOver = false
				};
			for (int i = 0; i < towers.Count; i++)
			{
				coroutineExecs[i + 1] =
					new CoroutineExec
					{
						iEnumerator = towers[i].Loop(),
						nextExecTime = localTime,
						isOver = false
					};
			}

			yield return null;

			int iteration = 0;
			// While not Started, it only yields each frame. The step counter does not move, so the
			// 30-step check below adds a second yield.
			while (state != RealmEngineStateEnum.Stopped)
			{

				if (state == RealmEngineStateEnum.Started)
				{
					for (int i = 0; i < coroutineExecs.Length; i++)
					{
						if (!coroutineExecs[i].isOver && localTime >= coroutineExecs[i].nextExecTime)
						{
							bool gotResult = coroutineExecs[i].iEnumerator.MoveNext();
							if (gotResult == true)
							{
								object result = coroutineExecs[i].iEnumerator.Current;
								if (result != null)
								{
									if (result is float || result is double || result is int)
									{
										float secs = System.Convert.ToSingle(result);
										coroutineExecs[i].nextExecTime = localTime + secs;
									}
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

					iteration++;
				}
				else
				{
					yield return null;
				}

				// Yields once per 30 simulated steps, which is about 30/27 ≈ 1.1 s of simulated
				// time per real frame.
				if (iteration % 30 == 0)
				{
					yield return null;
				}

				// The run ends when spawning has finished and no monsters are left. An escape does
				// not end it early, so lives lost covers the whole defense.
				bool done = RealmDefSpawnManager.SpawnCompleted == true && MonstersCount == 0;
				if (done)
				{
					break;
				}
			}
			state = RealmEngineStateEnum.Completed;
			Debug1.Log("simulationLivesLost: " + simulationLivesLost);
			yield return null;
		}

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
