/*
 * Holds the game's tuning values for player attacks, defense challenges, towers, mines, monster
 * special actions, exploration and rewards, all filled with defaults by the constructor. One
 * instance is shared through a static slot that SetInstance writes and Instance reads. The
 * challenge-cost function built in the constructor reads its inputs through Instance, not through
 * the object that built it. Calling it therefore uses whichever config was installed most
 * recently, and it needs SetInstance to have run first.
 */
using System;
using UnityEngine;

namespace GarvaNo
{
	public class AppConfig
	{
		/// <summary>
		/// System.Version compares component by component, so the default 1.1 ranks below 1.1.0 and
		/// 1.2.
		/// </summary>
		public System.Version MinAllowedAppVersion;
		public string StopMessage;
		
		public float PlayerAttackMaxPercToBePlundered;
		public int PlayerAttackMinAvailableQuantityToBeAttacked;
		public int PlayerAttackRealmsToLoadAtOnce;
		/// <summary>
		/// The Down adjustments are stored as negative numbers (-5 here, -1 for the matching
		/// delta), so they are not magnitudes to subtract.
		/// </summary>
		public int PlayerAttackLevelMaxAdjustmentDown;
		public int PlayerAttackLevelMaxAdjustmentUp;
		public int PlayerAttackStrongerMonsterLevelDeltaAllowed;
		public int PlayerAttackMonsterLevelMatchingDeltaDown;
		public int PlayerAttackMonsterLevelMatchingDeltaUp;
		public int PlayerAttackMinMatchingPlayerMonsters;
		public int PlayerAttackMinAvailablePlayerMonsters;
		public float PlayerAttackPercOfCrystalsToBePlunderedWithMana;
		public float ScoreCrystalsContribution;
		public float ScoreAttackExpContribution;
		
		public float NoPlayerProbToGenerateRealm;
		public float NoPlayerHoursToPlunder;
		
		public float PlayerDefenseAdditionalMonsterLevelsA;
		public float PlayerDefenseAdditionalMonsterLevelsB;
		public float PlayerDefenseAdditionalMonsterLevelsC;
		public float PlayerDefenseAdditionalMonsterLevelsD;	
		
		public int CheckAppConfigIntervalSecs;
		
		public float BestAreaCoveragePlayerEff;
		public int DefChalDifficultyRange;
		public int DefVictoriesNeededForNextLevelA;
		public int DefVictoriesNeededForNextLevelB;
		public int Lvl1DiffRange0UntilVictories;
		public int Lvl1DiffRange1UntilVictories;
		public int RealmDefChaLives;
		public int RealmDefChaInitialGold;
		public int InitialCrystalsQuantity;
		public int PlayerChalsResetHours;
		public int PlayerSaveToAwsIntervalSecs;
		public float DefChalSecondsBetweenWaves;
		/// <summary>
		/// Being bytes, the wave-set bounds can only hold 0 to 255. The defaults keep Min (7) below
		/// Max (13).
		/// </summary>
		public byte WavesPerWaveSetInDefChalMin;
		public byte WavesPerWaveSetInDefChalMax;
		public float SecsBeforeSpawningInDefChal;
		public float DefChalProbToGenerateSameTypeMonsterWaveset;
		
		public int TowerUpgradesCostPrimaryA;
		public int TowerUpgradesCostPrimaryB;
		public int TowerUpgradesCostSecondaryA;
		public int TowerUpgradesCostSecondaryB;
		public float TowerPauseAfterMovedSecs;
		
        public int MineResPerHourA;
		public int MineResPerHourB;
		public int MineAvailableQuantityHoursEqA;
		public int MineAvailableQuantityHoursEqB;
		public float MineAvailableQuantityVariationPerc;
		public float MineMaxProductionHours;
		public int RefreshAttacksOnMeIntervalMins;
		/// <summary>
		/// Being a ushort, this caps at 65535 hours. The default 7*24 gives 168.
		/// </summary>
		public ushort AttacksOnMeIgnoreAfterHours;
		public int MaxExpWonByMonstersForAttackA; //monster exp from player monster exp
		public int MaxExpWonByMonstersForAttackB; //monster exp from player realm number
		public float GoldRewardPerMonsterPower;
		
		public int PlayerFreeChals;
		public int MaxChalCostInCrystals;
		public float ChalCostInCrystalsA;
		public float ChalCostInCrystalsB;
		public float ChalCostInCrystalsC;
		
		public float AttackSpecialMonsterCooldown;
		public int NoPlayerMinExpectedAreaCoverage;
		
		public int BigSpiderAction0AbsoluteHealthGain;
		public int BigSpiderAction0MinMonsterLevel; //all S actions must have this
		public float BigSpiderAction0CooldownSecs; //all S actions must have this
		
		public float HugeSpiderAction0ProportionalHealthGain;
		public float HugeSpiderAction0AreaRadius;
		public int HugeSpiderAction0MinMonsterLevel;
		public float HugeSpiderAction0CooldownSecs;
		
		public float BlueDemonWolfAction0ProportionalSpeedGain;
		public float BlueDemonWolfAction0DurationSecs;
		public int BlueDemonWolfAction0MinMonsterLevel;
		public float BlueDemonWolfAction0CooldownSecs;
		
		public float DemonBatAction0ProportionalSpeedGain;
		public float DemonBatAction0DurationSecs;
		public int DemonBatAction0MinMonsterLevel;
		public float DemonBatAction0CooldownSecs;
		
		public float CobraAction0ResistanceAbsoluteGain;
		public float CobraAction0DurationSecs;
		public int CobraAction0MinMonsterLevel;
		public float CobraAction0CooldownSecs;
		
		public float KingCobraAction0ResistanceAbsoluteGain;
		public float KingCobraAction0DurationSecs;
		public int KingCobraAction0MinMonsterLevel;
		public float KingCobraAction0CooldownSecs;
		public float KingCobraAction0AreaRadius;
		
		public float OrcSlingerAction0ResistanceAbsoluteGain;
		public float OrcSlingerAction0DurationSecs;
		public int OrcSlingerAction0MinMonsterLevel;
		public float OrcSlingerAction0CooldownSecs;
		
		public float OrcChiefAction0ResistanceAbsoluteGain;
		public float OrcChiefAction0DurationSecs;
		public int OrcChiefAction0MinMonsterLevel;
		public float OrcChiefAction0CooldownSecs;
		public float OrcChiefAction0AreaRadius;
		
		public float HugeDemonBatAction0ProportionalSpeedGain;
		public float HugeDemonBatAction0DurationSecs;
		public int HugeDemonBatAction0MinMonsterLevel;
		public float HugeDemonBatAction0CooldownSecs;
		public float HugeDemonBatAction0AreaRadius;
		
		public int SmallSpiderAction0AbsoluteHealthGain;
		public int SmallSpiderAction0MinMonsterLevel;
		public float SmallSpiderAction0CooldownSecs;
		
		/// <summary>
		/// Several defaults here are above 1 (2, 4 and 6), so these values are not held to the 0..1
		/// range.
		/// </summary>
		public float GreenCrystalMineChanceToExplore;
		public float RedCrystalMineChanceToExplore;
		public float BlueCrystalMineChanceToExplore;
		public float LostTempleChanceToExplore;
		public float AbandonedCampChanceToExplore;
		public float TreasureChestChanceToExplore;
		public float LostTempleDefenseInstantRewardMultiplier;
		public float AbandonedCampDefenseInstantRewardMultiplier;
		public float TreasureChestDefenseInstantRewardMultiplier;
		public int DefenseInstantRewardCrystalsA;
		public int DefenseInstantRewardCrystalsB;
		public float DefenseInstantRewardCrystalsVariationPerc;
		
		/// <summary>
		/// Maps a challenge's index counted from the last reset to its crystal cost. The
		/// constructor assigns it, and the formula lives in the lambda there.
		/// </summary>
		public FuncIntInt ChalCostInCrystal; //input is chalIndexFromLastReset
		
		/// <summary>
		/// The cost lambda is assigned before the fields it uses are set. This order is harmless
		/// because the lambda reads nothing until it is called, and even then it reads through
		/// Instance, not this object.
		/// </summary>
		public AppConfig()
		{
			ChalCostInCrystal = new FuncIntInt((chalIndexFromLastReset) => {
				// The first PlayerFreeChals challenges are free. With the default of 6, indices 0
				// through 5 cost 0, and the count starts from index 6.
				if (chalIndexFromLastReset < Instance.PlayerFreeChals)
				{
					return 0;
				}
				// n is the 1-based position among the paid challenges. Index 6 gives n = 1 under
				// the default of 6 free challenges.
				int n = chalIndexFromLastReset + 1 - Instance.PlayerFreeChals;
				// The cost is a quadratic in n, rounded to the nearest int; Mathf.RoundToInt sends
				// exact .5 results to the even integer. With A = 0.35, B = 0 and C = 1: n = 1
				// gives 1.35, which rounds to 1, and n = 4 (index 9) gives 5.6 + 1 = 6.6, which
				// rounds to 7.
				int cost = Mathf.RoundToInt(Instance.ChalCostInCrystalsA * (n * n) + Instance.ChalCostInCrystalsB * n + Instance.ChalCostInCrystalsC);
				// With the defaults, n = 99 (index 104) gives 3431 and stays uncapped. n = 100
				// (index 105) gives 3501, which is clipped to 3500, so every later index also
				// costs 3500.
				if (cost > Instance.MaxChalCostInCrystals)
				{
					cost = Instance.MaxChalCostInCrystals;
				}
				return cost;
			});
			
			// The default minimum version is major 1, minor 1, with build and revision left
			// undefined.
			MinAllowedAppVersion = new System.Version(1, 1);
			StopMessage = " ";
			
			PlayerAttackMaxPercToBePlundered = 0.5f;
			PlayerAttackMinAvailableQuantityToBeAttacked = 50;
			PlayerAttackRealmsToLoadAtOnce = 17;
			PlayerAttackLevelMaxAdjustmentDown = -5;
			PlayerAttackLevelMaxAdjustmentUp = 5;
			PlayerAttackStrongerMonsterLevelDeltaAllowed = 1;
			PlayerAttackMonsterLevelMatchingDeltaDown = -1;
			PlayerAttackMonsterLevelMatchingDeltaUp = 1;
			PlayerAttackMinMatchingPlayerMonsters = 1;
			PlayerAttackMinAvailablePlayerMonsters = 2;
			PlayerAttackPercOfCrystalsToBePlunderedWithMana = 1.0f;
			ScoreCrystalsContribution = 0.5f;
			ScoreAttackExpContribution = 2.0f;

			NoPlayerProbToGenerateRealm = 1f;
			NoPlayerHoursToPlunder = 3f;
			
			PlayerDefenseAdditionalMonsterLevelsA = 0.00293089f;
			PlayerDefenseAdditionalMonsterLevelsB = -0.122951f;
			PlayerDefenseAdditionalMonsterLevelsC = 2.14585f;
			PlayerDefenseAdditionalMonsterLevelsD = -1.845155f;
			
			CheckAppConfigIntervalSecs = 600;
			
			BestAreaCoveragePlayerEff = 0.5f;
			DefChalDifficultyRange = 2;
			DefVictoriesNeededForNextLevelA = 10;
			DefVictoriesNeededForNextLevelB = 15;
			Lvl1DiffRange0UntilVictories = 5;
			Lvl1DiffRange1UntilVictories = 9;
			RealmDefChaLives = 20;
			RealmDefChaInitialGold = 80;
			InitialCrystalsQuantity = 100;
			PlayerChalsResetHours = 10;
			PlayerSaveToAwsIntervalSecs = 300;
			
			DefChalSecondsBetweenWaves = 10f;
			WavesPerWaveSetInDefChalMin = 7;
			WavesPerWaveSetInDefChalMax = 13;
			SecsBeforeSpawningInDefChal = 15f;
			DefChalProbToGenerateSameTypeMonsterWaveset = 0.25f;
			
			TowerUpgradesCostPrimaryA = 200;
			TowerUpgradesCostPrimaryB = 300;
			TowerUpgradesCostSecondaryA = 100;
			TowerUpgradesCostSecondaryB = 150;
			TowerPauseAfterMovedSecs = 5f;
			
			MineResPerHourA = 4;
			MineResPerHourB = 28;
			MineAvailableQuantityHoursEqA = 1;
			MineAvailableQuantityHoursEqB = 47;
			MineAvailableQuantityVariationPerc = 0.2f;
			MineMaxProductionHours = 10f;
			
			RefreshAttacksOnMeIntervalMins = 5;
			// 7 days expressed in hours, giving 168.
			AttacksOnMeIgnoreAfterHours = 7*24;
			
			MaxExpWonByMonstersForAttackA = 2;
			MaxExpWonByMonstersForAttackB = 30;
			
			GoldRewardPerMonsterPower = 0.008f;
			
			// These five values feed the challenge-cost lambda. Changing them changes costs only
			// for the config that Instance returns at call time.
			PlayerFreeChals = 6;
			MaxChalCostInCrystals = 3500;
			ChalCostInCrystalsA = 0.35f;
			ChalCostInCrystalsB = 0f;
			ChalCostInCrystalsC = 1f;
			
			AttackSpecialMonsterCooldown = 10f;
			NoPlayerMinExpectedAreaCoverage = 400;
			
			BigSpiderAction0AbsoluteHealthGain = 10;
			BigSpiderAction0MinMonsterLevel = 1;
			BigSpiderAction0CooldownSecs = 2f;
			HugeSpiderAction0ProportionalHealthGain = 0.1f; //10perc
			HugeSpiderAction0AreaRadius = 30f;
			HugeSpiderAction0MinMonsterLevel = 1;
			HugeSpiderAction0CooldownSecs = 2f;
			
			BlueDemonWolfAction0ProportionalSpeedGain = 1.5f;
			BlueDemonWolfAction0DurationSecs = 0.5f;
			BlueDemonWolfAction0MinMonsterLevel = 1;
			BlueDemonWolfAction0CooldownSecs = 1f;
			
			DemonBatAction0ProportionalSpeedGain = 0.75f;
			DemonBatAction0DurationSecs = 1f;
			DemonBatAction0MinMonsterLevel = 1;
			DemonBatAction0CooldownSecs = 2f;
			
			CobraAction0ResistanceAbsoluteGain = 4f;
			CobraAction0DurationSecs = 3f;
			CobraAction0MinMonsterLevel = 1;
			CobraAction0CooldownSecs = 6f;
			
			KingCobraAction0ResistanceAbsoluteGain = 3f;
			KingCobraAction0DurationSecs = 3f;
			KingCobraAction0MinMonsterLevel = 1;
			KingCobraAction0CooldownSecs = 6f;
			KingCobraAction0AreaRadius = 30f;
			
			OrcSlingerAction0ResistanceAbsoluteGain = 100001f;
			OrcSlingerAction0DurationSecs = 1f;
			OrcSlingerAction0MinMonsterLevel = 1;
			OrcSlingerAction0CooldownSecs = 2f;
			
			OrcChiefAction0ResistanceAbsoluteGain = 100001f;
			OrcChiefAction0DurationSecs = 1f;
			OrcChiefAction0MinMonsterLevel = 1;
			OrcChiefAction0CooldownSecs = 2f;
			OrcChiefAction0AreaRadius = 30f;
			
			HugeDemonBatAction0ProportionalSpeedGain = 0.5f;
			HugeDemonBatAction0DurationSecs = 1f;
			HugeDemonBatAction0MinMonsterLevel = 1;
			HugeDemonBatAction0CooldownSecs = 2f;
			HugeDemonBatAction0AreaRadius = 30f;
			
			SmallSpiderAction0AbsoluteHealthGain = 10;
			SmallSpiderAction0MinMonsterLevel = 1;
			SmallSpiderAction0CooldownSecs = 2f;
			
			GreenCrystalMineChanceToExplore = 1f;
			RedCrystalMineChanceToExplore = 1f;
			BlueCrystalMineChanceToExplore = 1f;
			LostTempleChanceToExplore = 2f;
			AbandonedCampChanceToExplore = 4f;
			TreasureChestChanceToExplore = 6f;
			LostTempleDefenseInstantRewardMultiplier = 2f;
			AbandonedCampDefenseInstantRewardMultiplier = 1.5f;
			TreasureChestDefenseInstantRewardMultiplier = 1f;
			DefenseInstantRewardCrystalsA = 15;
			DefenseInstantRewardCrystalsB = 110;
			DefenseInstantRewardCrystalsVariationPerc = 0.2f;
		}

		/// <summary>
		/// Starts null, and constructing an AppConfig does not set it. Until SetInstance runs,
		/// Instance returns null, and the cost function would fail on its first field read.
		/// </summary>
		private static AppConfig instance = null;
		
		/// <summary>
		/// Replaces the shared config outright with no merging. Every later read through Instance,
		/// including those inside the cost function of an earlier object, sees the new object's
		/// values.
		/// </summary>
		public static void SetInstance(AppConfig appConfig)
		{
			instance = appConfig;
		}
		
		/// <summary>
		/// Returns the object last passed to SetInstance, or null if it was never called.
		/// </summary>
		public static AppConfig Instance {
			get {
				return instance;
			}
		}
	}
}
