/*
 * Runs the live, on-screen realm in two modes: defending the player's realm against spawned waves,
 * or attacking another realm with the player's monsters. StartEngine creates the Loop enumerator,
 * and Update moves it forward once per frame. Loop is a scheduler: it advances the spawn-manager
 * and tower coroutines in scaled game time, and calls CheckCompletion after each frame. When a
 * session ends, a modal panel is shown. Its Exit button calls ImplementAttEnd, ImplementDefVictory
 * or ImplementDefFailure, which grant rewards, save the player, reset the scene and return to the
 * menu. Init, or ResetGameRealm, must run before a session so the roots and starting gold are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Analytics;

namespace GarvaNo
{
	public class GameRealmEngine : RealmEngine
	{
		/// <summary>
		/// Scheduled coroutines. Loop adds the spawn-manager coroutine for the current mode, and
		/// OnTowerAdded adds each tower's coroutine. ResetGameRealm clears the list.
		/// </summary>
		private List<CoroutineExec> coroutineExecs = new List<CoroutineExec>();
		/// <summary>
		/// Created by StartEngine. None of Loop's code runs until Update calls MoveNext for the
		/// first time.
		/// </summary>
		private IEnumerator engineIEnumerator;

		/// <summary>
		/// Gold earned during a defense, before the player's percentage bonus is applied. It starts
		/// at RealmDefChaInitialGold. GetNextWave uses it to size waves, and ImplementDefVictory
		/// uses it to calibrate the realm it creates.
		/// </summary>
		private float totalGold;

		public GameRealmEngine() : base(true)
		{

		}

		/// <summary>
		/// Ends an attack. It pauses the engine and marks it Completed, which stops Loop on its
		/// next check. It then records the attack, unless the realm's PPK contains the _NOPLAYER_
		/// marker, and grants the loot. It gives monster experience and score, saves the player,
		/// and shows the result panel, whose Exit button calls ImplementAttEnd.
		/// </summary>
		public void ShowAttEnd(AttEndReason attEndReason)
		{
			PauseEngine();
			state = RealmEngineStateEnum.Completed;
			RealmAttSpawnManager.StopSpawning();
			UI.SelectedTowerBase = null;
			Cache.RealmInGameMenu.SetActive(false);

			if (!Player.Current.CurrentRealmAttCha.Realm.PPK.Contains("_NOPLAYER_"))
			{
				Attack attack = new Attack
				{
					AttackedUniqueId = Player.Current.CurrentRealmAttCha.Realm.PPK,
					DateTimeUtc = NTP.DateTimeUtc,
					UniqueId = System.Guid.NewGuid(),
					RealmIndex = Player.Current.CurrentRealmAttCha.Realm.RealmIndex,
					AttackerUniqueId = Player.Current.UniqueID,
					plundered = (ushort) Player.Current.CurrentRealmAttCha.PlunderedResources.Quantity
				};
				DataAccess.SaveAttack(attack);
			}

			//rare resources
			float percPlundered = Player.Current.CurrentRealmAttCha.PlunderedResources.Quantity / (Player.Current.CurrentRealmAttCha.PlunderedResources.Quantity + Player.Current.CurrentRealmAttCha.RemainingResources.Quantity);
			List<InventoryItem> invItems = new List<InventoryItem> { Player.Current.CurrentRealmAttCha.PlunderedResources };
			if (percPlundered > 0.5)
			{
				invItems.AddRange(InventoryItem.GetRareInventoryItems());
			}
			string invItemsString = InventoryItem.InventoryArrayToString("\n", invItems.ToArray());
			foreach (InventoryItem invItem in invItems)
			{
				Player.Current.AddInventoryItem(invItem);
			}
			string result = string.Format("After attack you received:\n<color=navy>{0}</color>", invItemsString);


			//monsters experience
			int maxExpForAttack = AppConfig.Instance.MaxExpWonByMonstersForAttackA * Player.Current.CurrentRealmAttCha.Realm.Level + AppConfig.Instance.MaxExpWonByMonstersForAttackB;
			ushort expPerMonster = (ushort)Mathf.RoundToInt(maxExpForAttack * percPlundered);
			if (expPerMonster > 0)
			{
				foreach (Wave availMonster in Player.Current.CurrentRealmAttCha.PlayerRealmAttackCalib.PlayerAvailMonsters)
				{
					// Levels are shown relative to MonsterLevelForUILevel1, which counts as level
					// 1. Reading the level before and after adding experience shows whether this
					// attack raised it.
					ushort origLevel = (ushort)(MonsterType.GetMonsterLevel(Player.Current.GetMonsterExp(availMonster.MonsterType.Id)) - availMonster.MonsterType.MonsterLevelForUILevel1 + 1);
					Player.Current.AddMonsterExp(availMonster.MonsterType.Id, expPerMonster);
					ushort finalLevel = (ushort)(MonsterType.GetMonsterLevel(Player.Current.GetMonsterExp(availMonster.MonsterType.Id)) - availMonster.MonsterType.MonsterLevelForUILevel1 + 1);
					result += string.Format("\n{0} got <color=navy>{2} experience{3}</color>.", availMonster.MonsterType, origLevel, expPerMonster, origLevel != finalLevel ? " and their level was increased to " + finalLevel : string.Empty);
				}
			}
			// Score grows in proportion to the experience given per monster. If nothing was
			// plundered, the score does not change.
			Player.Current.Score += (uint)Mathf.RoundToInt(expPerMonster * AppConfig.Instance.ScoreAttackExpContribution);

			Player.Current.SaveCurrentPlayer(false);



			string endResult;
			///PLAYER WON
			if (Player.Current.CurrentRealmAttCha.PlunderedResources.Quantity >= Player.Current.CurrentRealmAttCha.RemainingResources.Quantity)
			{
				Analytics.CustomEvent("AttackVictory");
				endResult = "Victory!";
			}
			///PLAYER LOST
			else
			{
				Analytics.CustomEvent("AttackDefeat");
				endResult = "Defeat!";
			}

			UI.Instance.ShowModalInfoPanel(false, endResult, result, "Exit", ImplementAttEnd);

		}
		/// <summary>
		/// Callback for the attack result panel. It closes the panel, fully resets the scene
		/// including the scenery, and returns to the previous screen.
		/// </summary>
		public void ImplementAttEnd()
		{
			UI.Instance.HideModalInfoPanel();
			Cache.GameRealmEngine.ResetGameRealm(true);
			UI.Instance.DefenseGoBackClick();
			UI.Instance.ShowTutorialIfNeeded();
		}
		/// <summary>
		/// Only builds and displays the rewards. They are stored on the challenge and granted
		/// later, in ImplementDefVictory, once the player presses Exit. Random.Range with integers
		/// excludes the upper bound, so the crystal type comes from indices 0 to 2.
		/// </summary>
		public void ShowDefVictory()
		{
			Player.Current.CurrentRealmDefCha.InventoryRewards = new List<InventoryItem>();
			//main rewards
			if (Player.Current.CurrentRealmDefCha.Realm.Building.HasInstantReward)
			{
				InventoryItemType invType = BalanceParams.AllCrystalItemTypes[Random.Range(0, 3)];
				// The crystal amount grows linearly with difficulty, is scaled by the building
				// type, and is then varied by plus or minus the configured percentage. For
				// example, with difficulty 4, A = 5 and B = 10, the base is 30. With a 10%
				// variation, that becomes somewhere between 27 and 33, rounded to a whole number.
				float quant = Player.Current.CurrentRealmDefCha.Difficulty * AppConfig.Instance.DefenseInstantRewardCrystalsA + AppConfig.Instance.DefenseInstantRewardCrystalsB;
				quant *= Player.Current.CurrentRealmDefCha.Realm.Building.BuildingType.DefenseInstantRewardMultiplier;
				quant *= Random.Range(1f - AppConfig.Instance.DefenseInstantRewardCrystalsVariationPerc, 1f + AppConfig.Instance.DefenseInstantRewardCrystalsVariationPerc);
				quant = Mathf.RoundToInt(quant);
				InventoryItem reward = new InventoryItem
				{
					InventoryItemType = invType,
					Quantity = quant
				};
				Player.Current.CurrentRealmDefCha.InventoryRewards.Add(reward);

				Player.Current.CurrentRealmDefCha.InventoryRewards.AddRange(InventoryItem.GetRareInventoryItems());
			}


			//sending result
			string rewardDescr = InventoryItem.InventoryArrayToString("\n", Player.Current.CurrentRealmDefCha.InventoryRewards.ToArray());
			string outcomeText = Player.Current.CurrentRealmDefCha.Realm.Building.WinDescription(rewardDescr);
			UI.Instance.ShowModalInfoPanel(false, "Victory!", outcomeText, "Exit", ImplementDefVictory);
		}
		/// <summary>
		/// Applies a defense win. If the building pays per hour, the defended realm becomes one of
		/// the player's own realms, keeping the towers currently placed. Its level is set by
		/// calibrating against the total gold earned in the defense. The method then grants the
		/// stored rewards, may raise the player's level, saves, and resets the scene.
		/// </summary>
		public void ImplementDefVictory()
		{
			Realm newRealm = null;
			if (Player.Current.CurrentRealmDefCha.Realm.Building.HasRewardPerHour)
			{
				newRealm = Player.Current.CurrentRealmDefCha.Realm;
				newRealm.RealmIndex = Player.Current.GetNextRealmIndex();
				newRealm.RealmTowers = GetRealmTowersArray();
				newRealm.PPK = Player.Current.UniqueID;
				newRealm.Building.LastCollectUtc = NTP.DateTimeUtc;
				uint newExpectedCoverage;
				// Calibration runs with the big-spider monster type and the player's current
				// level. It returns the wave whose internal level becomes the realm's level, and
				// passes the expected area coverage back through the out parameter.
				Wave wave = RealmCalibration.GetCalibratedWave(BalanceParams.MONSTER_TYPE_BIG_SPIDER, (ushort)Player.Current.Level, totalGold, Player.Current.CurrentRealmDefCha.Realm.BestTowerPositions, out newExpectedCoverage);
				newRealm.Level = (ushort)wave.InternalLevel;
				newRealm.PlayerLevel = (ushort)Player.Current.Level;
				newRealm.ExpectedAreaCoverage = newExpectedCoverage;
				Player.Current.AddRealm(newRealm);
			}
			foreach (InventoryItem invItem in Player.Current.CurrentRealmDefCha.InventoryRewards)
			{
				Player.Current.AddInventoryItem(invItem);
			}
			//change player level if needed
			if (Player.Current.CurrentRealmDefCha.Difficulty >= Player.Current.Level)
			{
				Player.Current.VictoriesForCurrentLevel++;
				int victoriesNeededForNextPlayerLevel = Player.Current.Level * AppConfig.Instance.DefVictoriesNeededForNextLevelA + AppConfig.Instance.DefVictoriesNeededForNextLevelB;
				if (Player.Current.VictoriesForCurrentLevel >= victoriesNeededForNextPlayerLevel)
				{
					Player.Current.Level++;
					Analytics.CustomEvent("PlayerLevelUp", new Dictionary<string, object>
					{
						{ "Level", Player.Current.Level }
					});
					Player.Current.VictoriesForCurrentLevel = 0;
				}
			}
			Player.Current.SaveCurrentPlayer(newRealm != null); //in case realms count has changed - this will be done in DataAccess.SaveRealm()
			if (newRealm != null)
			{
				DataAccess.SaveRealm(newRealm, Player.Current.UniqueID);
			}

			Analytics.CustomEvent("DefenseVictory");

			UI.Instance.FlowState = FlowStateEnum.InMainMenu;

			UI.Instance.DefenseGoBackClick();

			UI.Instance.HideModalInfoPanel();

			UI.Instance.ShowTutorialIfNeeded();

			Cache.GameRealmEngine.ResetGameRealm(true);
			// Cleared last, because every step above still reads the current challenge.
			Player.Current.CurrentRealmDefCha = null;
		}
		/// <summary>
		/// Callback for the failure panel. No rewards are granted. The scene is reset, the
		/// challenge is cleared, and the flow goes back to the main menu.
		/// </summary>
		public void ImplementDefFailure()
		{
			Analytics.CustomEvent("DefenseFailure");
			UI.Instance.DefenseGoBackClick();
			UI.Instance.HideModalInfoPanel();
			UI.Instance.ShowTutorialIfNeeded();
			Cache.GameRealmEngine.ResetGameRealm(true);
			Player.Current.CurrentRealmDefCha = null;
			UI.Instance.FlowState = FlowStateEnum.InMainMenu;
		}

		/// <summary>
		/// Points the base engine at the visible scene roots and sets the starting defense gold.
		/// </summary>
		public void Init()
		{
			towersRoot = GarvaNo.Cache.TowersRoot;
			monstersRoot = GarvaNo.Cache.MonstersRoot;

			totalGold = AppConfig.Instance.RealmDefChaInitialGold;
		}

		/// <summary>
		/// Always clears the scheduler, towers, monsters and timers, resets the camera, and
		/// restores the starting gold. When resetEnvironment is true, it also removes the path,
		/// portals, scenery, buildings and tower places.
		/// </summary>
		public void ResetGameRealm(bool resetEnvironment)
		{
			if (resetEnvironment)
			{
				GameObjectUtils.CleanChildren(GarvaNo.Cache.Path1, true);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.PortalsRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.TreesRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.RocksRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.NearRoadRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.MushsRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.BuildingsRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.CloudsRoot, false);
				GameObjectUtils.CleanChildren(GarvaNo.Cache.TowersPlacesRoot, false);
			}

			coroutineExecs.Clear();

			DestroyAllTowers();
			GameObjectUtils.CleanChildren(GarvaNo.Cache.TowersRoot, false);

			DestroyAllMonsters();
			GarvaNo.Cache.MainCamera.transform.position = new Vector3(0, 90, -40);
			localTime = 0f;
			localDeltaTime = Time.deltaTime * Constants.DEBUG_GAME_REALM_ENGINE_TIME_SPEED;
			localFrameCount = 0;

			totalGold = AppConfig.Instance.RealmDefChaInitialGold;
		}


		/// <summary>
		/// Counts gold only during a defense. The challenge receives the bonus-adjusted amount,
		/// while totalGold receives the raw amount. For example, 10 gold with a 20% bonus adds 12
		/// to the challenge and 10 to totalGold.
		/// </summary>
		public override void AddPlayerGold(float gold)
		{
			if (UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
			{
				Player.Current.CurrentRealmDefCha.Gold += gold * (1f + Player.Current.AdditionalGoldPerc / 100f);
				totalGold += gold;
			}
		}

		public override void TakePlayerLives(float lives)
		{
			if (UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
			{
				Player.Current.CurrentRealmDefCha.Lives -= lives;
				// A small remainder is set to exactly 0, so CheckCompletion's failure test of 0.01
				// or less is met on the next frame.
				if (Player.Current.CurrentRealmDefCha.Lives < 0.1)
				{
					Player.Current.CurrentRealmDefCha.Lives = 0;
				}
			}
		}

		/// <summary>
		/// In attack mode, a special monster's action button is removed when it dies. Deaths in
		/// defense mode need no handling here.
		/// </summary>
		public override void MonsterDead(Monster monster, float percOfPath)
		{
			if (UI.Instance.FlowState == FlowStateEnum.InRealmAttMode)
			{
				if (monster.IsSpecial)
				{
					UI.Instance.RemoveSpecialMonsterActionButton(monster);
				}
			}
		}
		/// <summary>
		/// Each escaping monster moves up to its carrying capacity from the remaining crystals to
		/// the plundered ones. For example, with 5 remaining and a capacity of 8, it moves 5.
		/// Remaining then hits 0, and the next CheckCompletion ends the attack.
		/// </summary>
		public override void MonsterEscaped(int spawnIndex, Monster monster)
		{
			if (UI.Instance.FlowState == FlowStateEnum.InRealmAttMode)
			{
				int quantToPlunder = System.Math.Min((int) Player.Current.CurrentRealmAttCha.RemainingResources.Quantity, monster.MonsterType.CrystalsItCanPlunder);
				Player.Current.CurrentRealmAttCha.RemainingResources.Quantity -= quantToPlunder;
				Player.Current.CurrentRealmAttCha.PlunderedResources.Quantity += quantToPlunder;
				if (monster.IsSpecial)
				{
					UI.Instance.RemoveSpecialMonsterActionButton(monster);
				}
			}
		}

		/// <summary>
		/// Outside defense mode, this reports no waves. Attacks are driven by RealmAttSpawnManager
		/// instead.
		/// </summary>
		public override byte WavesNo
		{
			get
			{
				if (UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
				{
					return Player.Current.CurrentRealmDefCha.NumberOfWaves;
				}
				else
				{
					return 0;
				}
			}
		}
		public override Wave GetNextWave()
		{
			if (UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
			{
				return Player.Current.CurrentRealmDefCha.GetWaveByDefenseGold(totalGold);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The base start must run first. Update advances the new enumerator only while the state
		/// is Started.
		/// </summary>
		public override void StartEngine()
		{
			base.StartEngine();
			engineIEnumerator = Loop();
		}

		/// <summary>
		/// Each animation pause is wrapped on its own, so an error from one monster or tower does
		/// not stop the rest from pausing.
		/// </summary>
		public override void PauseEngine()
		{
			base.PauseEngine();
			foreach (Monster monster in monsters)
			{
				try
				{
					monster.PauseAnimations();
				}
				catch (System.Exception)
				{
				}
			}
			foreach (Tower tower in towers)
			{
				try
				{
					tower.PauseAnimations();
				}
				catch (System.Exception)
				{
				}
			}
		}

		public override void ResumeEngine()
		{
			base.ResumeEngine();

			foreach (Monster monster in monsters)
			{
				try
				{
					monster.ResumeAnimations();
				}
				catch (System.Exception)
				{
				}
			}
			foreach (Tower tower in towers)
			{
				try
				{
					tower.ResumeAnimations();
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Monsters are updated before the scheduler step, and only while Started. A paused engine
		/// freezes both monster movement and game time.
		/// </summary>
		public void Update()
		{
			if (state == RealmEngineStateEnum.Started)
			{
				CallUpdateExForAllMonsters();
				engineIEnumerator.MoveNext();
			}
		}

		public void LateUpdate()
		{
			// Iterates up to monstersCount rather than the list's length, so only that many
			// monsters are processed.
			for (int i = 0; i < monstersCount; i++)
			{
				monsters[i].LateUpdateEx();
			}
		}

		/// <summary>
		/// The new tower's coroutine is scheduled for the current time, so it first runs on the
		/// next scheduler pass.
		/// </summary>
		public override void OnTowerAdded(Tower tower)
		{
			coroutineExecs.Add(new CoroutineExec
			{
				iEnumerator = tower.Loop(),
				nextExecTime = localTime,
				isOver = false
			});
		}

		/// <summary>
		/// Adds the spawn-manager coroutine that matches the current mode, then loops once per
		/// frame until the state is Stopped or Completed. While paused, coroutines and time do not
		/// advance, but CheckCompletion still runs every frame.
		/// </summary>
		private IEnumerator Loop()
		{
			localTime = 0f;
			localDeltaTime = Time.deltaTime * Constants.DEBUG_GAME_REALM_ENGINE_TIME_SPEED;

			localFrameCount = 0;

			if (UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
			{
				coroutineExecs.Add(new CoroutineExec
				{
					iEnumerator = RealmDefSpawnManager.Loop(),
					nextExecTime = localTime,
					isOver = false
				});
			}
			if (UI.Instance.FlowState == FlowStateEnum.InRealmAttMode)
			{
				coroutineExecs.Add(new CoroutineExec
				{
					iEnumerator = RealmAttSpawnManager.Loop(),
					nextExecTime = localTime,
					isOver = false
				});
			}

			while (state != RealmEngineStateEnum.Stopped && state != RealmEngineStateEnum.Completed)
			{
				if (state == RealmEngineStateEnum.Started)
				{
					for (int i = 0; i < coroutineExecs.Count; i++)
					{
						CoroutineExec coroutineExec = coroutineExecs[i];
						if (!coroutineExec.isOver && localTime >= coroutineExec.nextExecTime)
						{
							bool gotResult = coroutineExec.iEnumerator.MoveNext();
							if (gotResult == true)
							{
								object result = coroutineExec.iEnumerator.Current;
								// Null and non-numeric yields leave the resume time in the past,
								// so that coroutine runs again next frame.
								if (result != null)
								{
									if (result is float || result is double || result is int)
									{
										float secs = System.Convert.ToSingle(result);
										coroutineExec.nextExecTime = localTime + secs;
									}
								}
							}
							else
							{
								coroutineExec.isOver = true;
							}
						}
					}

					// Game time follows real frame time multiplied by the debug speed constant.
					// Both the per-frame delta and the running clock use the same scale.
					localDeltaTime = Time.deltaTime * Constants.DEBUG_GAME_REALM_ENGINE_TIME_SPEED;
					localTime += Time.deltaTime * Constants.DEBUG_GAME_REALM_ENGINE_TIME_SPEED;
					localFrameCount++;
				}

				CheckCompletion();

				yield return null;
			}

			yield return null;
		}

		/// <summary>
		/// Called every Loop frame. A defense ends on zero lives, which shows the failure panel, or
		/// when spawning is done and the field is empty, which is a victory. Either way, it then
		/// pauses, completes and hides the in-game controls. An attack ends when nothing is left to
		/// plunder, time runs out, or no monsters are queued, active or on the field. In those
		/// cases ShowAttEnd sets Completed itself.
		/// </summary>
		private void CheckCompletion()
		{
			if (UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
			{
				bool done = false;
				// Paired with TakePlayerLives, which sets values below 0.1 to 0, so float
				// leftovers still count as defeat.
				if (Player.Current.CurrentRealmDefCha.Lives <= 0.01) //LIFE FLOAT!!!
				{
					done = true;
					UI.Instance.ShowModalInfoPanel(false, "Failure", "You failed to defeat the monsters", "Exit", ImplementDefFailure);
				}
				else if (MonstersCount == 0 && RealmDefSpawnManager.SpawnCompleted == true)
				{
					done = true;
					ShowDefVictory();
				}
				if (done == true)
				{
					GarvaNo.Cache.GameRealmEngine.PauseEngine();
					state = RealmEngineStateEnum.Completed;
					RealmDefSpawnManager.StopSpawning();
					GarvaNo.Cache.RealmInGameMenu.SetActive(false);
					UI.SelectedTowerBase = null;
					UI.Instance.HideTowerShop();
				}
			}
			if (UI.Instance.FlowState == FlowStateEnum.InRealmAttMode)
			{
				//ATTACK WON !
				if (Player.Current.CurrentRealmAttCha.RemainingResources.Quantity == 0)
				{
					ShowAttEnd(AttEndReason.NoRemainingRes);
				}
				else if (Player.Current.CurrentRealmAttCha.SecondsLeft <= 0)
				{
					ShowAttEnd(AttEndReason.TimeExpired);
				}
				else if (Player.Current.CurrentRealmAttCha.MonstersQueue.Count == 0
					&& Player.Current.CurrentRealmAttCha.ActiveAttackOptions == 0
					&& Cache.GameRealmEngine.MonstersCount == 0)
				{
					ShowAttEnd(AttEndReason.NoMoreMonsters);
				}
			}
		}


		/// <summary>
		/// Builds the save data for the placed towers. The array has one slot for each child under
		/// the tower root, and a tower that still needs confirmation gets no entry. Positions are
		/// rounded to whole units and stored as shorts.
		/// </summary>
		public RealmTower[] GetRealmTowersArray()
		{
			RealmTower[] realmTowersArray = new RealmTower[Cache.TowersRoot.transform.childCount];
			for (int i = 0; i < Cache.TowersRoot.transform.childCount; i++)
			{
				TowerBase towerBase = Cache.TowersRoot.transform.GetChild(i).gameObject.GetComponent<TowerBase>();
				if (towerBase.Tower.NeedsConfirmation) { continue; }
				realmTowersArray[i] = new RealmTower
				{
					TowerTypeId = (ushort)towerBase.Tower.TowerType.Id,
					TowerLevel = (ushort)towerBase.Tower.Level,
					PosX = (short)Mathf.RoundToInt(towerBase.transform.position.x),
					PosZ = (short)Mathf.RoundToInt(towerBase.transform.position.z),
				};
			}
			return realmTowersArray;
		}
		/// <summary>
		/// Adds up the base cost from each tower's type, without any discount, and skips towers
		/// that still need confirmation.
		/// </summary>
		public float GetRealmTowersCostNoDisc()
		{
			float towersCost = 0;
			for (int i = 0; i < Cache.TowersRoot.transform.childCount; i++)
			{
				TowerBase towerBase = Cache.TowersRoot.transform.GetChild(i).gameObject.GetComponent<TowerBase>();
				if (towerBase.Tower.NeedsConfirmation) { continue; }
				towersCost += towerBase.Tower.TowerType.Cost;
			}
			return towersCost;
		}

		public enum AttEndReason { NoRemainingRes, TimeExpired, NoMoreMonsters, EndPressed };
	}
}
