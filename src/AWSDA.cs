/*
 * Reads and writes the game's DynamoDB tables through the AWS SDK for Unity: one AppConfig item,
 * plus rows in the Attacks, Players and Realms tables. Every entry point first checks Unity's
 * network reachability and stops at once when there is no network, reporting this through its
 * failure callback or, for the defaults upload, only through the log. Otherwise it builds a
 * request and sends it asynchronously, saves on one lazily created client and reads on another.
 * The outcome goes to the caller's failure or success callback on the main thread. Reads turn each
 * returned attribute map into a row object with a private parser, and the row type then builds the
 * game object. App config attribute names appear in several places that must agree: the known-name
 * table, the upload request and the parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;
using GarvaNo;

namespace GarvaNo {
	/// <summary>
	/// Every member is static, so the credentials, the two DynamoDB clients and the app config name
	/// table exist once per process and all callers share them. Each table has one save, which
	/// sends an UpdateItem. It also has one or more reads, which turn returned attribute maps back
	/// into game objects through a private parser.
	/// </summary>
	public class AWSDA {
		internal static volatile bool AWSLoadInProgress;
		internal static volatile bool AWSSaveInProgress;

		#region App Config

		/// <summary>
		/// Lists every attribute name the AppConfig item is expected to carry, including the key
		/// attribute id. Only the keys matter: CheckParameterNames tests membership with
		/// ContainsKey and never reads the values. A new parameter has to be added here, to the
		/// names, values and update expression in SaveAppConfigDefaultsInAWS, and to a TryGetValue
		/// block in GetAppConfigFromItemDictionary. If it is left out of one of these, it is logged
		/// as unknown, never uploaded, or never read back.
		/// </summary>
		private static Dictionary<string, string> knownAppConfigParams = new Dictionary<string, string> {
			{"id", ""},	// this is the record id
			{"maav", ""},
			{"sm", ""},
			{"paxptbp", ""},
			{"pamaqtba", ""},
			{"partlao", ""},
			{"palxad", ""},
			{"palxau", ""},
			{"pasmlda", ""},
			{"pamlmdd", ""},
			{"pamlmdu", ""},
			{"pammpm", ""},
			{"pamapm", ""},
			{"papoctbpwm", ""},
			{"scc", ""},
			{"saec", ""},
			{"npptgr", ""},
			{"nphtp", ""},
			{"pdamla", ""},
			{"pdamlb", ""},
			{"pdamlc", ""},
			{"pdamld", ""},
			{"cacis", ""},
			{"bacpe", ""},
			{"dcdr", ""},
			{"dvnfnla", ""},
			{"dvnfnlb", ""},
			{"l1dr0uv", ""},
			{"l1dr1uv", ""},
			{"rdcl", ""},
			{"rdcig", ""},
			{"icq", ""},
			{"pcrh", ""},
			{"pstais", ""},
			{"dcsbw", ""},
			{"wpwsidcm", ""},
			{"wpwsidcx", ""},
			{"sbsidc", ""},
			{"dcptgstmw", ""},
			{"tucpa", ""},
			{"tucpb", ""},
			{"tucsa", ""},
			{"tucsb", ""},
			{"tpams", ""},
			{"mrpha", ""},
			{"mrphb", ""},
			{"maqhea", ""},
			{"maqheb", ""},
			{"maqvp", ""},
			{"mxph", ""},
			{"raomim", ""},
			{"aomiah", ""},
			{"xewbmfaa", ""},
			{"xewbmfab", ""},
			{"grpmp", ""},
			{"pfc", ""},
			{"xccic", ""},
			{"ccica", ""},
			{"ccicb", ""},
			{"ccicc", ""},
			{"asmc", ""},
			{"npmeac", ""},
			{"bsa0ahg", ""},
			{"bsa0mml", ""},
			{"bsa0cs", ""},
			{"hsa0phg", ""},
			{"hsa0ar", ""},
			{"hsa0mml", ""},
			{"hsa0cs", ""},
			{"bdwa0psg", ""},
			{"bdwa0ds", ""},
			{"bdwa0mml", ""},
			{"bdwa0cs", ""},
			{"dba0psg", ""},
			{"dba0ds", ""},
			{"dba0mml", ""},
			{"dba0cs", ""},
			{"ca0rag", ""},
			{"ca0ds", ""},
			{"ca0mml", ""},
			{"ca0cs", ""},
			{"kca0rag", ""},
			{"kca0ds", ""},
			{"kca0mml", ""},
			{"kca0cs", ""},
			{"kca0ar", ""},
			{"osa0rag", ""},
			{"osa0ds", ""},
			{"osa0mml", ""},
			{"osa0cs", ""},
			{"oca0rag", ""},
			{"oca0ds", ""},
			{"oca0mml", ""},
			{"oca0cs", ""},
			{"oca0ar", ""},
			{"hdba0psg", ""},
			{"hdba0ds", ""},
			{"hdba0mml", ""},
			{"hdba0cs", ""},
			{"hdba0ar", ""},
			{"ssa0ahg", ""},
			{"ssa0mml", ""},
			{"ssa0cs", ""},
			{"gcmcte", ""},
			{"rcmcte", ""},
			{"bcmcte", ""},
			{"ltcte", ""},
			{"accte", ""},
			{"tccte", ""},
			{"ltdirm", ""},
			{"acdirm", ""},
			{"tcdirm", ""},
			{"dirca", ""},
			{"dircb", ""},
			{"dircvp", ""}
		};

		/// <summary>
		/// Save all the app config defaults in AWS
		/// </summary>
		public static void SaveAppConfigDefaultsInAWS() {
			// A fresh AppConfig supplies every value sent below, so this method uploads that
			// type's built-in defaults; to change what is uploaded, change the defaults inside
			// AppConfig, not this request. Float defaults are formatted with InvariantCulture
			// below, so a value like 0.25 is sent as "0.25" and never as "0,25", which DynamoDB
			// would not accept as a number.
			var defaultValues = new AppConfig();
            // NotReachable only means the device has no usable network. Any other value does not
            // prove DynamoDB will answer, so request failures still have to come through the
            // callback below. Unlike the internal loaders, this method has no failure callback and
            // can only write to the log.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
				Debug1.Log(new NoInternetException().ToString());
				Debug1.Log("Save App Config Defaults In AWS FAILED");
				return;
			}// If no internet connection, we return immediately
		    // Targets the single item whose numeric key id is 1, the same key LoadAppConfig reads.
		    // UpdateItem creates the item when it is absent; otherwise it overwrites only the
		    // attributes named in the SET expression, so extra attributes already stored there
		    // survive. Each name goes through a #placeholder because DynamoDB rejects reserved
		    // words used directly in expressions. Every #name and :value defined must also appear
		    // in UpdateExpression, since DynamoDB refuses a request that defines a placeholder it
		    // never uses.
		    var updateItemRequest = new UpdateItemRequest {
				TableName = "AppConfig",
				Key       = new Dictionary<string, AttributeValue> {
					{"id", new AttributeValue {N = "1"}}
				},
				ExpressionAttributeNames = new Dictionary<string, string>
				{
					{"#maav", "maav"},
					{"#sm", "sm"},
					{"#paxptbp", "paxptbp"},
					{"#pamaqtba", "pamaqtba"},
					{"#partlao", "partlao"},
					{"#palxad", "palxad"},
					{"#palxau", "palxau"},
					{"#pasmlda", "pasmlda"},
					{"#pamlmdd", "pamlmdd"},
					{"#pamlmdu", "pamlmdu"},
					{"#pammpm", "pammpm"},
					{"#pamapm", "pamapm"},
					{"#papoctbpwm", "papoctbpwm"},
					{"#scc", "scc"},
					{"#saec", "saec"},
					{"#npptgr", "npptgr"},
					{"#nphtp", "nphtp"},
					{"#pdamla", "pdamla"},
					{"#pdamlb", "pdamlb"},
					{"#pdamlc", "pdamlc"},
					{"#pdamld", "pdamld"},
					{"#cacis", "cacis"},
					{"#bacpe", "bacpe"},
					{"#dcdr", "dcdr"},
					{"#dvnfnla", "dvnfnla"},
					{"#dvnfnlb", "dvnfnlb"},
					{"#l1dr0uv", "l1dr0uv"},
					{"#l1dr1uv", "l1dr1uv"},
					{"#rdcl", "rdcl"},
					{"#rdcig", "rdcig"},
					{"#icq", "icq"},
					{"#pcrh", "pcrh"},
					{"#pstais", "pstais"},
					{"#dcsbw", "dcsbw"},
					{"#wpwsidcm", "wpwsidcm"},
					{"#wpwsidcx", "wpwsidcx"},
					{"#sbsidc", "sbsidc"},
					{"#dcptgstmw", "dcptgstmw"},
					{"#tucpa", "tucpa"},
					{"#tucpb", "tucpb"},
					{"#tucsa", "tucsa"},
					{"#tucsb", "tucsb"},
					{"#tpams", "tpams"},
					{"#mrpha", "mrpha"},
					{"#mrphb", "mrphb"},
					{"#maqhea", "maqhea"},
					{"#maqheb", "maqheb"},
					{"#maqvp", "maqvp"},
					{"#mxph", "mxph"},
					{"#raomim", "raomim"},
					{"#aomiah", "aomiah"},
					{"#xewbmfaa", "xewbmfaa"},
					{"#xewbmfab", "xewbmfab"},
					{"#grpmp", "grpmp"},
					{"#pfc", "pfc"},
					{"#xccic", "xccic"},
					{"#ccica", "ccica"},
					{"#ccicb", "ccicb"},
					{"#ccicc", "ccicc"},
					{"#asmc", "asmc"},
					{"#npmeac", "npmeac"},
					{"#bsa0ahg", "bsa0ahg"},
					{"#bsa0mml", "bsa0mml"},
					{"#bsa0cs", "bsa0cs"},
					{"#hsa0phg", "hsa0phg"},
					{"#hsa0ar", "hsa0ar"},
					{"#hsa0mml", "hsa0mml"},
					{"#hsa0cs", "hsa0cs"},
					{"#bdwa0psg", "bdwa0psg"},
					{"#bdwa0ds", "bdwa0ds"},
					{"#bdwa0mml", "bdwa0mml"},
					{"#bdwa0cs", "bdwa0cs"},
					{"#dba0psg", "dba0psg"},
					{"#dba0ds", "dba0ds"},
					{"#dba0mml", "dba0mml"},
					{"#dba0cs", "dba0cs"},
					{"#ca0rag", "ca0rag"},
					{"#ca0ds", "ca0ds"},
					{"#ca0mml", "ca0mml"},
					{"#ca0cs", "ca0cs"},
					{"#kca0rag", "kca0rag"},
					{"#kca0ds", "kca0ds"},
					{"#kca0mml", "kca0mml"},
					{"#kca0cs", "kca0cs"},
					{"#kca0ar", "kca0ar"},
					{"#osa0rag", "osa0rag"},
					{"#osa0ds", "osa0ds"},
					{"#osa0mml", "osa0mml"},
					{"#osa0cs", "osa0cs"},
					{"#oca0rag", "oca0rag"},
					{"#oca0ds", "oca0ds"},
					{"#oca0mml", "oca0mml"},
					{"#oca0cs", "oca0cs"},
					{"#oca0ar", "oca0ar"},
					{"#hdba0psg", "hdba0psg"},
					{"#hdba0ds", "hdba0ds"},
					{"#hdba0mml", "hdba0mml"},
					{"#hdba0cs", "hdba0cs"},
					{"#hdba0ar", "hdba0ar"},
					{"#ssa0ahg", "ssa0ahg"},
					{"#ssa0mml", "ssa0mml"},
					{"#ssa0cs", "ssa0cs"},
					{"#gcmcte", "gcmcte"},
					{"#rcmcte", "rcmcte"},
					{"#bcmcte", "bcmcte"},
					{"#ltcte", "ltcte"},
					{"#accte", "accte"},
					{"#tccte", "tccte"},
					{"#ltdirm", "ltdirm"},
					{"#acdirm", "acdirm"},
					{"#tcdirm", "tcdirm"},
					{"#dirca", "dirca"},
					{"#dircb", "dircb"},
					{"#dircvp", "dircvp"}
				},
				ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
					{":maav", new AttributeValue {N = defaultValues.MinAllowedAppVersion.ToString()}},
					{":sm", new AttributeValue {S = defaultValues.StopMessage}},
					{":paxptbp", new AttributeValue {N = defaultValues.PlayerAttackMaxPercToBePlundered.ToString(CultureInfo.InvariantCulture)}},
					{":pamaqtba", new AttributeValue {N = defaultValues.PlayerAttackMinAvailableQuantityToBeAttacked.ToString()}},
					{":partlao", new AttributeValue {N = defaultValues.PlayerAttackRealmsToLoadAtOnce.ToString()}},
					{":palxad", new AttributeValue {N = defaultValues.PlayerAttackLevelMaxAdjustmentDown.ToString()}},
					{":palxau", new AttributeValue {N = defaultValues.PlayerAttackLevelMaxAdjustmentUp.ToString()}},
					{":pasmlda", new AttributeValue {N = defaultValues.PlayerAttackStrongerMonsterLevelDeltaAllowed.ToString()}},
					{":pamlmdd", new AttributeValue {N = defaultValues.PlayerAttackMonsterLevelMatchingDeltaDown.ToString()}},
					{":pamlmdu", new AttributeValue {N = defaultValues.PlayerAttackMonsterLevelMatchingDeltaUp.ToString()}},
					{":pammpm", new AttributeValue {N = defaultValues.PlayerAttackMinMatchingPlayerMonsters.ToString()}},
					{":pamapm", new AttributeValue {N = defaultValues.PlayerAttackMinAvailablePlayerMonsters.ToString()}},
					{":papoctbpwm", new AttributeValue {N = defaultValues.PlayerAttackPercOfCrystalsToBePlunderedWithMana.ToString(CultureInfo.InvariantCulture)}},
					{":scc", new AttributeValue {N = defaultValues.ScoreCrystalsContribution.ToString(CultureInfo.InvariantCulture)}},
					{":saec", new AttributeValue {N = defaultValues.ScoreAttackExpContribution.ToString(CultureInfo.InvariantCulture)}},
					{":npptgr", new AttributeValue {N = defaultValues.NoPlayerProbToGenerateRealm.ToString(CultureInfo.InvariantCulture)}},
					{":nphtp", new AttributeValue {N = defaultValues.NoPlayerHoursToPlunder.ToString(CultureInfo.InvariantCulture)}},
					{":pdamla", new AttributeValue {N = defaultValues.PlayerDefenseAdditionalMonsterLevelsA.ToString(CultureInfo.InvariantCulture)}},
					{":pdamlb", new AttributeValue {N = defaultValues.PlayerDefenseAdditionalMonsterLevelsB.ToString(CultureInfo.InvariantCulture)}},
					{":pdamlc", new AttributeValue {N = defaultValues.PlayerDefenseAdditionalMonsterLevelsC.ToString(CultureInfo.InvariantCulture)}},
					{":pdamld", new AttributeValue {N = defaultValues.PlayerDefenseAdditionalMonsterLevelsD.ToString(CultureInfo.InvariantCulture)}},
					{":cacis", new AttributeValue {N = defaultValues.CheckAppConfigIntervalSecs.ToString()}},
					{":bacpe", new AttributeValue {N = defaultValues.BestAreaCoveragePlayerEff.ToString(CultureInfo.InvariantCulture)}},
					{":dcdr", new AttributeValue {N = defaultValues.DefChalDifficultyRange.ToString()}},
					{":dvnfnla", new AttributeValue {N = defaultValues.DefVictoriesNeededForNextLevelA.ToString()}},
					{":dvnfnlb", new AttributeValue {N = defaultValues.DefVictoriesNeededForNextLevelB.ToString()}},
					{":l1dr0uv", new AttributeValue {N = defaultValues.Lvl1DiffRange0UntilVictories.ToString()}},
					{":l1dr1uv", new AttributeValue {N = defaultValues.Lvl1DiffRange1UntilVictories.ToString()}},
					{":rdcl", new AttributeValue {N = defaultValues.RealmDefChaLives.ToString()}},
					{":rdcig", new AttributeValue {N = defaultValues.RealmDefChaInitialGold.ToString()}},
					{":icq", new AttributeValue {N = defaultValues.InitialCrystalsQuantity.ToString()}},
					{":pcrh", new AttributeValue {N = defaultValues.PlayerChalsResetHours.ToString()}},
					{":pstais", new AttributeValue {N = defaultValues.PlayerSaveToAwsIntervalSecs.ToString()}},
					{":dcsbw", new AttributeValue {N = defaultValues.DefChalSecondsBetweenWaves.ToString(CultureInfo.InvariantCulture)}},
					{":wpwsidcm", new AttributeValue {N = defaultValues.WavesPerWaveSetInDefChalMin.ToString()}},
					{":wpwsidcx", new AttributeValue {N = defaultValues.WavesPerWaveSetInDefChalMax.ToString()}},
					{":sbsidc", new AttributeValue {N = defaultValues.SecsBeforeSpawningInDefChal.ToString(CultureInfo.InvariantCulture)}},
					{":dcptgstmw", new AttributeValue {N = defaultValues.DefChalProbToGenerateSameTypeMonsterWaveset.ToString(CultureInfo.InvariantCulture)}},
					{":tucpa", new AttributeValue {N = defaultValues.TowerUpgradesCostPrimaryA.ToString()}},
					{":tucpb", new AttributeValue {N = defaultValues.TowerUpgradesCostPrimaryB.ToString()}},
					{":tucsa", new AttributeValue {N = defaultValues.TowerUpgradesCostSecondaryA.ToString()}},
					{":tucsb", new AttributeValue {N = defaultValues.TowerUpgradesCostSecondaryB.ToString()}},
					{":tpams", new AttributeValue {N = defaultValues.TowerPauseAfterMovedSecs.ToString(CultureInfo.InvariantCulture)}},
					{":mrpha", new AttributeValue {N = defaultValues.MineResPerHourA.ToString()}},
					{":mrphb", new AttributeValue {N = defaultValues.MineResPerHourB.ToString()}},
					{":maqhea", new AttributeValue {N = defaultValues.MineAvailableQuantityHoursEqA.ToString()}},
					{":maqheb", new AttributeValue {N = defaultValues.MineAvailableQuantityHoursEqB.ToString()}},
					{":maqvp", new AttributeValue {N = defaultValues.MineAvailableQuantityVariationPerc.ToString(CultureInfo.InvariantCulture)}},
					{":mxph", new AttributeValue {N = defaultValues.MineMaxProductionHours.ToString(CultureInfo.InvariantCulture)}},
					{":raomim", new AttributeValue {N = defaultValues.RefreshAttacksOnMeIntervalMins.ToString()}},
					{":aomiah", new AttributeValue {N = defaultValues.AttacksOnMeIgnoreAfterHours.ToString()}},
					{":xewbmfaa", new AttributeValue {N = defaultValues.MaxExpWonByMonstersForAttackA.ToString()}},
					{":xewbmfab", new AttributeValue {N = defaultValues.MaxExpWonByMonstersForAttackB.ToString()}},
					{":grpmp", new AttributeValue {N = defaultValues.GoldRewardPerMonsterPower.ToString(CultureInfo.InvariantCulture)}},
					{":pfc", new AttributeValue {N = defaultValues.PlayerFreeChals.ToString()}},
					{":xccic", new AttributeValue {N = defaultValues.MaxChalCostInCrystals.ToString()}},
					{":ccica", new AttributeValue {N = defaultValues.ChalCostInCrystalsA.ToString(CultureInfo.InvariantCulture)}},
					{":ccicb", new AttributeValue {N = defaultValues.ChalCostInCrystalsB.ToString(CultureInfo.InvariantCulture)}},
					{":ccicc", new AttributeValue {N = defaultValues.ChalCostInCrystalsC.ToString(CultureInfo.InvariantCulture)}},
					{":asmc", new AttributeValue {N = defaultValues.AttackSpecialMonsterCooldown.ToString(CultureInfo.InvariantCulture)}},
					{":npmeac", new AttributeValue {N = defaultValues.NoPlayerMinExpectedAreaCoverage.ToString()}},
					{":bsa0ahg", new AttributeValue {N = defaultValues.BigSpiderAction0AbsoluteHealthGain.ToString()}},
					{":bsa0mml", new AttributeValue {N = defaultValues.BigSpiderAction0MinMonsterLevel.ToString()}},
					{":bsa0cs", new AttributeValue {N = defaultValues.BigSpiderAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":hsa0phg", new AttributeValue {N = defaultValues.HugeSpiderAction0ProportionalHealthGain.ToString(CultureInfo.InvariantCulture)}},
					{":hsa0ar", new AttributeValue {N = defaultValues.HugeSpiderAction0AreaRadius.ToString(CultureInfo.InvariantCulture)}},
					{":hsa0mml", new AttributeValue {N = defaultValues.HugeSpiderAction0MinMonsterLevel.ToString()}},
					{":hsa0cs", new AttributeValue {N = defaultValues.HugeSpiderAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":bdwa0psg", new AttributeValue {N = defaultValues.BlueDemonWolfAction0ProportionalSpeedGain.ToString(CultureInfo.InvariantCulture)}},
					{":bdwa0ds", new AttributeValue {N = defaultValues.BlueDemonWolfAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":bdwa0mml", new AttributeValue {N = defaultValues.BlueDemonWolfAction0MinMonsterLevel.ToString()}},
					{":bdwa0cs", new AttributeValue {N = defaultValues.BlueDemonWolfAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":dba0psg", new AttributeValue {N = defaultValues.DemonBatAction0ProportionalSpeedGain.ToString(CultureInfo.InvariantCulture)}},
					{":dba0ds", new AttributeValue {N = defaultValues.DemonBatAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":dba0mml", new AttributeValue {N = defaultValues.DemonBatAction0MinMonsterLevel.ToString()}},
					{":dba0cs", new AttributeValue {N = defaultValues.DemonBatAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":ca0rag", new AttributeValue {N = defaultValues.CobraAction0ResistanceAbsoluteGain.ToString(CultureInfo.InvariantCulture)}},
					{":ca0ds", new AttributeValue {N = defaultValues.CobraAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":ca0mml", new AttributeValue {N = defaultValues.CobraAction0MinMonsterLevel.ToString()}},
					{":ca0cs", new AttributeValue {N = defaultValues.CobraAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":kca0rag", new AttributeValue {N = defaultValues.KingCobraAction0ResistanceAbsoluteGain.ToString(CultureInfo.InvariantCulture)}},
					{":kca0ds", new AttributeValue {N = defaultValues.KingCobraAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":kca0mml", new AttributeValue {N = defaultValues.KingCobraAction0MinMonsterLevel.ToString()}},
					{":kca0cs", new AttributeValue {N = defaultValues.KingCobraAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":kca0ar", new AttributeValue {N = defaultValues.KingCobraAction0AreaRadius.ToString(CultureInfo.InvariantCulture)}},
					{":osa0rag", new AttributeValue {N = defaultValues.OrcSlingerAction0ResistanceAbsoluteGain.ToString(CultureInfo.InvariantCulture)}},
					{":osa0ds", new AttributeValue {N = defaultValues.OrcSlingerAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":osa0mml", new AttributeValue {N = defaultValues.OrcSlingerAction0MinMonsterLevel.ToString()}},
					{":osa0cs", new AttributeValue {N = defaultValues.OrcSlingerAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":oca0rag", new AttributeValue {N = defaultValues.OrcChiefAction0ResistanceAbsoluteGain.ToString(CultureInfo.InvariantCulture)}},
					{":oca0ds", new AttributeValue {N = defaultValues.OrcChiefAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":oca0mml", new AttributeValue {N = defaultValues.OrcChiefAction0MinMonsterLevel.ToString()}},
					{":oca0cs", new AttributeValue {N = defaultValues.OrcChiefAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":oca0ar", new AttributeValue {N = defaultValues.OrcChiefAction0AreaRadius.ToString(CultureInfo.InvariantCulture)}},
					{":hdba0psg", new AttributeValue {N = defaultValues.HugeDemonBatAction0ProportionalSpeedGain.ToString(CultureInfo.InvariantCulture)}},
					{":hdba0ds", new AttributeValue {N = defaultValues.HugeDemonBatAction0DurationSecs.ToString(CultureInfo.InvariantCulture)}},
					{":hdba0mml", new AttributeValue {N = defaultValues.HugeDemonBatAction0MinMonsterLevel.ToString()}},
					{":hdba0cs", new AttributeValue {N = defaultValues.HugeDemonBatAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":hdba0ar", new AttributeValue {N = defaultValues.HugeDemonBatAction0AreaRadius.ToString(CultureInfo.InvariantCulture)}},
					{":ssa0ahg", new AttributeValue {N = defaultValues.SmallSpiderAction0AbsoluteHealthGain.ToString()}},
					{":ssa0mml", new AttributeValue {N = defaultValues.SmallSpiderAction0MinMonsterLevel.ToString()}},
					{":ssa0cs", new AttributeValue {N = defaultValues.SmallSpiderAction0CooldownSecs.ToString(CultureInfo.InvariantCulture)}},
					{":gcmcte", new AttributeValue {N = defaultValues.GreenCrystalMineChanceToExplore.ToString(CultureInfo.InvariantCulture)}},
					{":rcmcte", new AttributeValue {N = defaultValues.RedCrystalMineChanceToExplore.ToString(CultureInfo.InvariantCulture)}},
					{":bcmcte", new AttributeValue {N = defaultValues.BlueCrystalMineChanceToExplore.ToString(CultureInfo.InvariantCulture)}},
					{":ltcte", new AttributeValue {N = defaultValues.LostTempleChanceToExplore.ToString(CultureInfo.InvariantCulture)}},
					{":accte", new AttributeValue {N = defaultValues.AbandonedCampChanceToExplore.ToString(CultureInfo.InvariantCulture)}},
					{":tccte", new AttributeValue {N = defaultValues.TreasureChestChanceToExplore.ToString(CultureInfo.InvariantCulture)}},
					{":ltdirm", new AttributeValue {N = defaultValues.LostTempleDefenseInstantRewardMultiplier.ToString(CultureInfo.InvariantCulture)}},
					{":acdirm", new AttributeValue {N = defaultValues.AbandonedCampDefenseInstantRewardMultiplier.ToString(CultureInfo.InvariantCulture)}},
					{":tcdirm", new AttributeValue {N = defaultValues.TreasureChestDefenseInstantRewardMultiplier.ToString(CultureInfo.InvariantCulture)}},
					{":dirca", new AttributeValue {N = defaultValues.DefenseInstantRewardCrystalsA.ToString()}},
					{":dircb", new AttributeValue {N = defaultValues.DefenseInstantRewardCrystalsB.ToString()}},
					{":dircvp", new AttributeValue {N = defaultValues.DefenseInstantRewardCrystalsVariationPerc.ToString(CultureInfo.InvariantCulture)}},
				},
				ReturnConsumedCapacity = "TOTAL",
				UpdateExpression = "SET #maav = :maav, #sm = :sm, #paxptbp = :paxptbp, #pamaqtba = :pamaqtba, #partlao = :partlao, #palxad = :palxad, #palxau = :palxau, #pasmlda = :pasmlda, #pamlmdd = :pamlmdd, #pamlmdu = :pamlmdu, #pammpm = :pammpm, #pamapm = :pamapm, #papoctbpwm = :papoctbpwm, #scc = :scc, #saec = :saec, #npptgr = :npptgr, #nphtp = :nphtp, #pdamla = :pdamla, #pdamlb = :pdamlb, #pdamlc = :pdamlc, #pdamld = :pdamld, #cacis = :cacis, #bacpe = :bacpe, #dcdr = :dcdr, #dvnfnla = :dvnfnla, #dvnfnlb = :dvnfnlb, #l1dr0uv = :l1dr0uv, #l1dr1uv = :l1dr1uv, #rdcl = :rdcl, #rdcig = :rdcig, #icq = :icq, #pcrh = :pcrh, #pstais = :pstais, #dcsbw = :dcsbw, #wpwsidcm = :wpwsidcm, #wpwsidcx = :wpwsidcx, #sbsidc = :sbsidc, #dcptgstmw = :dcptgstmw, #tucpa = :tucpa, #tucpb = :tucpb, #tucsa = :tucsa, #tucsb = :tucsb, #tpams = :tpams, #mrpha = :mrpha, #mrphb = :mrphb, #maqhea = :maqhea, #maqheb = :maqheb, #maqvp = :maqvp, #mxph = :mxph, #raomim = :raomim, #aomiah = :aomiah, #xewbmfaa = :xewbmfaa, #xewbmfab = :xewbmfab, #grpmp = :grpmp, #pfc = :pfc, #xccic = :xccic, #ccica = :ccica, #ccicb = :ccicb, #ccicc = :ccicc, #asmc = :asmc, #npmeac = :npmeac, #bsa0ahg = :bsa0ahg, #bsa0mml = :bsa0mml, #bsa0cs = :bsa0cs, #hsa0phg = :hsa0phg, #hsa0ar = :hsa0ar, #hsa0mml = :hsa0mml, #hsa0cs = :hsa0cs, #bdwa0psg = :bdwa0psg, #bdwa0ds = :bdwa0ds, #bdwa0mml = :bdwa0mml, #bdwa0cs = :bdwa0cs, #dba0psg = :dba0psg, #dba0ds = :dba0ds, #dba0mml = :dba0mml, #dba0cs = :dba0cs, #ca0rag = :ca0rag, #ca0ds = :ca0ds, #ca0mml = :ca0mml, #ca0cs = :ca0cs, #kca0rag = :kca0rag, #kca0ds = :kca0ds, #kca0mml = :kca0mml, #kca0cs = :kca0cs, #kca0ar = :kca0ar, #osa0rag = :osa0rag, #osa0ds = :osa0ds, #osa0mml = :osa0mml, #osa0cs = :osa0cs, #oca0rag = :oca0rag, #oca0ds = :oca0ds, #oca0mml = :oca0mml, #oca0cs = :oca0cs, #oca0ar = :oca0ar, #hdba0psg = :hdba0psg, #hdba0ds = :hdba0ds, #hdba0mml = :hdba0mml, #hdba0cs = :hdba0cs, #hdba0ar = :hdba0ar, #ssa0ahg = :ssa0ahg, #ssa0mml = :ssa0mml, #ssa0cs = :ssa0cs, #gcmcte = :gcmcte, #rcmcte = :rcmcte, #bcmcte = :bcmcte, #ltcte = :ltcte, #accte = :accte, #tccte = :tccte, #ltdirm = :ltdirm, #acdirm = :acdirm, #tcdirm = :tcdirm, #dirca = :dirca, #dircb = :dircb, #dircvp = :dircvp"
			};
			// Returns at once; the lambda runs later on the main thread because of
			// DefaultAsyncOptions. A null Response is the SDK's failure signal, with the cause in
			// result.Exception. A non-null Response means DynamoDB accepted the whole update.
			ClientForSave.UpdateItemAsync(updateItemRequest, (result) => {
				if (result.Response == null) {
					Debug1.Log(result.Exception.ToString());
					Debug1.Log("Save App Config Defaults In AWS FAILED");
				} else {
					Debug1.Log("Save App Config Defaults In AWS was OK");
				}
			}, DefaultAsyncOptions);
		}

		/// <summary>
		/// Reads the AppConfig item and passes an AppConfig object to onLoaded, or an exception to
		/// onLoadFailed. Both callbacks run on the main thread. A missing item counts as a failure
		/// here rather than a null result, as LoadPlayer and LoadRealm treat it. So onLoaded never
		/// receives null from this method.
		/// </summary>
		internal static void LoadAppConfig(FuncVoidException onLoadFailed, FuncVoidObject onLoaded)
		{
			// With no network, the failure callback runs synchronously inside this call, before
			// LoadAppConfig returns. Callers that set state after calling must allow for the
			// handler having already run. The other loaders and savers below behave the same way.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onLoadFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			// ConsistentRead false asks for an eventually consistent read. It uses half the read
			// capacity of a strongly consistent one, but it may return the item as it was before a
			// very recent SaveAppConfigDefaultsInAWS.
			GetItemRequest getItemRequest = new GetItemRequest {
				TableName = "AppConfig",
				Key = new Dictionary<string, AttributeValue> {
					{"id", new AttributeValue {N = "1"}}
				},
				ConsistentRead = false
			};

			// The result is checked in two stages. A null Response means the call itself failed. A
			// non-null Response with an empty Item means the request worked but no item has key id
			// 1.
			ClientForLoad.GetItemAsync(getItemRequest, (result) => {
				var response = result.Response;
				if (response == null) {
					AWSUtils.DebugLogAWSError("LoadAppConfig", result);
					onLoadFailed(result.Exception);
				} else {
					// An Item with zero keys is how the code detects a missing record. A new
					// Exception is created here because the SDK reported no error for this case,
					// yet onLoadFailed needs something to carry.
					if (response.Item.Keys.Count == 0) {
						onLoadFailed(new Exception("AppConfig not found in AWS"));
					}
					else //the app config registry was loaded
					{
						// Parsing happens inside the SDK callback. A malformed stored number
						// throws inside this method, nothing here catches it, and in that case
						// neither onLoaded nor onLoadFailed is called.
						var appConfig = GetAppConfigFromItemDictionary(response.Item);

						onLoaded(appConfig);
					}
				}
			}, DefaultAsyncOptions);
		}

		/// <summary>
		/// Logs each attribute name of a loaded item that is not a key of knownAppConfigParams. The
		/// dictionary uses the default case-sensitive comparer, so "MAAV" counts as unknown even
		/// though "maav" is listed. It only logs and never removes or rejects anything. Example: an
		/// item holding id, maav and foo produces one log line, for foo.
		/// </summary>
		private static void CheckParameterNames(Dictionary<string, AttributeValue> item) {
			foreach (var key in item.Keys) {
				if (!knownAppConfigParams.ContainsKey(key)) {
					Debug1.Log("Unknown AWS.AppConfig param " + key);
				}
			}
		}

		/// <summary>
		/// Starts from a default AppConfig and overrides one field for each attribute found. An
		/// item that lacks some attributes still gives a complete config: the absent ones keep
		/// their defaults, and each absence is logged. No value is range-checked. Every block
		/// follows one pattern: TryGetValue, parse the N or S text with the field's own type,
		/// compare it with the default, then assign and log when they differ.
		/// </summary>
		private static AppConfig GetAppConfigFromItemDictionary(Dictionary<string, AttributeValue> itemDictionary) {
			var retVal = new AppConfig();
			// One out variable is reused by every TryGetValue below. Each block reads it only
			// inside its own success branch, so a value left over from an earlier block is never
			// read.
			AttributeValue v;

			// The text is parsed with the Version string constructor, which needs at least major
			// and minor parts: "2.1" parses, "2" throws. Version overloads != to compare component
			// values rather than references, so a stored version equal to the default is not
			// logged.
			if (itemDictionary.TryGetValue("maav", out v)) {
				var loadedMinAllowedAppVersion = new Version(v.N);
				if (loadedMinAllowedAppVersion != retVal.MinAllowedAppVersion) {
					retVal.MinAllowedAppVersion = loadedMinAllowedAppVersion;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Min Allowed App Version = " + loadedMinAllowedAppVersion);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Min Allowed App Version");
			}

			// This is the only string attribute, so it is read from S, not N. If the attribute was
			// stored with another type, S is null, and that null is what gets compared and
			// possibly assigned.
			if (itemDictionary.TryGetValue("sm", out v)) {
				var loadedStopMessage = v.S;
				if (loadedStopMessage != retVal.StopMessage) {
					retVal.StopMessage = loadedStopMessage;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Stop Message = " + loadedStopMessage);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Stop Message");
			}

			// Floats are parsed with InvariantCulture to match how SaveAppConfigDefaultsInAWS
			// formats them. So "0.25" reads as 0.25 even on a device whose locale uses a comma as
			// the decimal separator. A stored number with more digits than a float can hold is
			// rounded on parse.
			if (itemDictionary.TryGetValue("paxptbp", out v)) {
				var loadedPlayerAttackMaxPercToBePlundered = float.Parse(v.N, CultureInfo.InvariantCulture);
				// The comparison only decides whether to log. When the values are equal the
				// assignment would change nothing, so the returned config is the same either way.
				if (loadedPlayerAttackMaxPercToBePlundered != retVal.PlayerAttackMaxPercToBePlundered) {
					retVal.PlayerAttackMaxPercToBePlundered = loadedPlayerAttackMaxPercToBePlundered;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Max Perc To Be Plundered = " + loadedPlayerAttackMaxPercToBePlundered);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Max Perc To Be Plundered");
			}

			// int.Parse accepts only whole numbers within Int32 range. "40" gives 40, while "40.5"
			// throws FormatException and "3000000000" throws OverflowException. Either exception
			// abandons the whole parse, not just this field.
			if (itemDictionary.TryGetValue("pamaqtba", out v)) {
				var loadedPlayerAttackMinAvailableQuantityToBeAttacked = int.Parse(v.N);
				if (loadedPlayerAttackMinAvailableQuantityToBeAttacked != retVal.PlayerAttackMinAvailableQuantityToBeAttacked) {
					retVal.PlayerAttackMinAvailableQuantityToBeAttacked = loadedPlayerAttackMinAvailableQuantityToBeAttacked;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Min Available Quantity To Be Attacked = " + loadedPlayerAttackMinAvailableQuantityToBeAttacked);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Min Available Quantity To Be Attacked");
			}

			// Integer defaults are uploaded with plain ToString, which for whole numbers produces
			// no decimal separator. That is why int.Parse can read them back here without a
			// culture argument.
			if (itemDictionary.TryGetValue("partlao", out v)) {
				var loadedPlayerAttackRealmsToLoadAtOnce = int.Parse(v.N);
				if (loadedPlayerAttackRealmsToLoadAtOnce != retVal.PlayerAttackRealmsToLoadAtOnce) {
					retVal.PlayerAttackRealmsToLoadAtOnce = loadedPlayerAttackRealmsToLoadAtOnce;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Realms To Load At Once = " + loadedPlayerAttackRealmsToLoadAtOnce);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Realms To Load At Once");
			}

			if (itemDictionary.TryGetValue("palxad", out v)) {
				var loadedPlayerAttackLevelMaxAdjustmentDown = int.Parse(v.N);
				if (loadedPlayerAttackLevelMaxAdjustmentDown != retVal.PlayerAttackLevelMaxAdjustmentDown) {
					retVal.PlayerAttackLevelMaxAdjustmentDown = loadedPlayerAttackLevelMaxAdjustmentDown;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Level Max Adjustment Down = " + loadedPlayerAttackLevelMaxAdjustmentDown);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Level Max Adjustment Down");
			}

			if (itemDictionary.TryGetValue("palxau", out v)) {
				var loadedPlayerAttackLevelMaxAdjustmentUp = int.Parse(v.N);
				if (loadedPlayerAttackLevelMaxAdjustmentUp != retVal.PlayerAttackLevelMaxAdjustmentUp) {
					retVal.PlayerAttackLevelMaxAdjustmentUp = loadedPlayerAttackLevelMaxAdjustmentUp;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Level Max Adjustment Up = " + loadedPlayerAttackLevelMaxAdjustmentUp);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Level Max Adjustment Up");
			}

			if (itemDictionary.TryGetValue("pasmlda", out v)) {
				var loadedPlayerAttackStrongerMonsterLevelDeltaAllowed = int.Parse(v.N);
				if (loadedPlayerAttackStrongerMonsterLevelDeltaAllowed != retVal.PlayerAttackStrongerMonsterLevelDeltaAllowed) {
					retVal.PlayerAttackStrongerMonsterLevelDeltaAllowed = loadedPlayerAttackStrongerMonsterLevelDeltaAllowed;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Stronger Monster Level Delta Allowed = " + loadedPlayerAttackStrongerMonsterLevelDeltaAllowed);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Stronger Monster Level Delta Allowed");
			}

			// The down and up matching deltas are separate attributes. Either may be present
			// without the other, and each falls back to its own default on its own.
			if (itemDictionary.TryGetValue("pamlmdd", out v)) {
				var loadedPlayerAttackMonsterLevelMatchingDeltaDown = int.Parse(v.N);
				if (loadedPlayerAttackMonsterLevelMatchingDeltaDown != retVal.PlayerAttackMonsterLevelMatchingDeltaDown) {
					retVal.PlayerAttackMonsterLevelMatchingDeltaDown = loadedPlayerAttackMonsterLevelMatchingDeltaDown;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Monster Level Matching Delta Down = " + loadedPlayerAttackMonsterLevelMatchingDeltaDown);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Monster Level Matching Delta Down");
			}

			if (itemDictionary.TryGetValue("pamlmdu", out v)) {
				var loadedPlayerAttackMonsterLevelMatchingDeltaUp = int.Parse(v.N);
				if (loadedPlayerAttackMonsterLevelMatchingDeltaUp != retVal.PlayerAttackMonsterLevelMatchingDeltaUp) {
					retVal.PlayerAttackMonsterLevelMatchingDeltaUp = loadedPlayerAttackMonsterLevelMatchingDeltaUp;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Monster Level Matching Delta Up = " + loadedPlayerAttackMonsterLevelMatchingDeltaUp);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Monster Level Matching Delta Up");
			}

			if (itemDictionary.TryGetValue("pammpm", out v)) {
				var loadedPlayerAttackMinMatchingPlayerMonsters = int.Parse(v.N);
				if (loadedPlayerAttackMinMatchingPlayerMonsters != retVal.PlayerAttackMinMatchingPlayerMonsters) {
					retVal.PlayerAttackMinMatchingPlayerMonsters = loadedPlayerAttackMinMatchingPlayerMonsters;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Min Matching Player Monsters = " + loadedPlayerAttackMinMatchingPlayerMonsters);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Min Matching Player Monsters");
			}

			if (itemDictionary.TryGetValue("pamapm", out v)) {
				var loadedPlayerAttackMinAvailablePlayerMonsters = int.Parse(v.N);
				if (loadedPlayerAttackMinAvailablePlayerMonsters != retVal.PlayerAttackMinAvailablePlayerMonsters) {
					retVal.PlayerAttackMinAvailablePlayerMonsters = loadedPlayerAttackMinAvailablePlayerMonsters;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Min Available Player Monsters = " + loadedPlayerAttackMinAvailablePlayerMonsters);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Min Available Player Monsters");
			}

			// The text is taken exactly as stored: a stored 25 stays 25 and a stored 0.25 stays
			// 0.25. No scaling happens in this method.
			if (itemDictionary.TryGetValue("papoctbpwm", out v)) {
				var loadedPlayerAttackPercOfCrystalsToBePlunderedWithMana = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedPlayerAttackPercOfCrystalsToBePlunderedWithMana != retVal.PlayerAttackPercOfCrystalsToBePlunderedWithMana) {
					retVal.PlayerAttackPercOfCrystalsToBePlunderedWithMana = loadedPlayerAttackPercOfCrystalsToBePlunderedWithMana;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Attack Perc Of Crystals To Be Plundered With Mana = " + loadedPlayerAttackPercOfCrystalsToBePlunderedWithMana);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Attack Perc Of Crystals To Be Plundered With Mana");
			}

			// The log line formats the float with the device's current culture, because string
			// concatenation uses it. So 0.5 may print as 0,5 even though it was parsed from "0.5".
			if (itemDictionary.TryGetValue("scc", out v)) {
				var loadedScoreCrystalsContribution = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedScoreCrystalsContribution != retVal.ScoreCrystalsContribution) {
					retVal.ScoreCrystalsContribution = loadedScoreCrystalsContribution;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Score Crystals Contribution = " + loadedScoreCrystalsContribution);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Score Crystals Contribution");
			}

			if (itemDictionary.TryGetValue("saec", out v)) {
				var loadedScoreAttackExpContribution = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedScoreAttackExpContribution != retVal.ScoreAttackExpContribution) {
					retVal.ScoreAttackExpContribution = loadedScoreAttackExpContribution;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Score Attack Exp Contribution = " + loadedScoreAttackExpContribution);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Score Attack Exp Contribution");
			}

			// float.Parse with its default styles also accepts exponent notation, so a stored
			// "5E-1" loads as 0.5.
			if (itemDictionary.TryGetValue("npptgr", out v)) {
				var loadedNoPlayerProbToGenerateRealm = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedNoPlayerProbToGenerateRealm != retVal.NoPlayerProbToGenerateRealm) {
					retVal.NoPlayerProbToGenerateRealm = loadedNoPlayerProbToGenerateRealm;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. No Player Prob To Generate Realm = " + loadedNoPlayerProbToGenerateRealm);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter No Player Prob To Generate Realm");
			}

			// Parsed as a float rather than an int, so fractional hours such as "1.5" load as 1.5.
			if (itemDictionary.TryGetValue("nphtp", out v)) {
				var loadedNoPlayerHoursToPlunder = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedNoPlayerHoursToPlunder != retVal.NoPlayerHoursToPlunder) {
					retVal.NoPlayerHoursToPlunder = loadedNoPlayerHoursToPlunder;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. No Player Hours To Plunder = " + loadedNoPlayerHoursToPlunder);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter No Player Hours To Plunder");
			}

			// pdamla to pdamld fill four float fields, A to D, in that order. Each block stands
			// alone, so a missing pdamlc leaves only the C field at its default while A, B and D
			// still load.
			if (itemDictionary.TryGetValue("pdamla", out v)) {
				var loadedPlayerDefenseAdditionalMonsterLevelsA = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedPlayerDefenseAdditionalMonsterLevelsA != retVal.PlayerDefenseAdditionalMonsterLevelsA) {
					retVal.PlayerDefenseAdditionalMonsterLevelsA = loadedPlayerDefenseAdditionalMonsterLevelsA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Defense Additional Monster Levels A = " + loadedPlayerDefenseAdditionalMonsterLevelsA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Defense Additional Monster Levels A");
			}

			if (itemDictionary.TryGetValue("pdamlb", out v)) {
				var loadedPlayerDefenseAdditionalMonsterLevelsB = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedPlayerDefenseAdditionalMonsterLevelsB != retVal.PlayerDefenseAdditionalMonsterLevelsB) {
					retVal.PlayerDefenseAdditionalMonsterLevelsB = loadedPlayerDefenseAdditionalMonsterLevelsB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Defense Additional Monster Levels B = " + loadedPlayerDefenseAdditionalMonsterLevelsB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Defense Additional Monster Levels B");
			}

			if (itemDictionary.TryGetValue("pdamlc", out v)) {
				var loadedPlayerDefenseAdditionalMonsterLevelsC = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedPlayerDefenseAdditionalMonsterLevelsC != retVal.PlayerDefenseAdditionalMonsterLevelsC) {
					retVal.PlayerDefenseAdditionalMonsterLevelsC = loadedPlayerDefenseAdditionalMonsterLevelsC;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Defense Additional Monster Levels C = " + loadedPlayerDefenseAdditionalMonsterLevelsC);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Defense Additional Monster Levels C");
			}

			if (itemDictionary.TryGetValue("pdamld", out v)) {
				var loadedPlayerDefenseAdditionalMonsterLevelsD = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedPlayerDefenseAdditionalMonsterLevelsD != retVal.PlayerDefenseAdditionalMonsterLevelsD) {
					retVal.PlayerDefenseAdditionalMonsterLevelsD = loadedPlayerDefenseAdditionalMonsterLevelsD;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Defense Additional Monster Levels D = " + loadedPlayerDefenseAdditionalMonsterLevelsD);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Defense Additional Monster Levels D");
			}

			// Read as whole seconds with int.Parse. A stored "30.0" would throw even though it is
			// numerically 30, because int.Parse rejects a decimal point.
			if (itemDictionary.TryGetValue("cacis", out v)) {
				int loadedCheckAppConfigIntervalSecs = int.Parse(v.N);
				if (loadedCheckAppConfigIntervalSecs != retVal.CheckAppConfigIntervalSecs) {
					retVal.CheckAppConfigIntervalSecs = loadedCheckAppConfigIntervalSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Check App Config Interval Secs = " + loadedCheckAppConfigIntervalSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Check App Config Interval Secs");
			}

			// float.Parse's default styles allow surrounding whitespace and a leading sign, so "
			// 0.8 " and "+0.8" both load as 0.8.
			if (itemDictionary.TryGetValue("bacpe", out v)) {
				var loadedBestAreaCoveragePlayerEff = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedBestAreaCoveragePlayerEff != retVal.BestAreaCoveragePlayerEff) {
					retVal.BestAreaCoveragePlayerEff = loadedBestAreaCoveragePlayerEff;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Best Area Coverage Player Eff = " + loadedBestAreaCoveragePlayerEff);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Best Area Coverage Player Eff");
			}

			// int.Parse's default style allows a leading sign and whitespace too, so "+3" yields 3
			// and "-3" yields -3.
			if (itemDictionary.TryGetValue("dcdr", out v)) {
				var loadedDefChalDifficultyRange = int.Parse(v.N);
				if (loadedDefChalDifficultyRange != retVal.DefChalDifficultyRange) {
					retVal.DefChalDifficultyRange = loadedDefChalDifficultyRange;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Def Chal Difficulty Range = " + loadedDefChalDifficultyRange);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Def Chal Difficulty Range");
			}

			if (itemDictionary.TryGetValue("dvnfnla", out v)) {
				var loadedDefVictoriesNeededForNextLevelA = int.Parse(v.N);
				if (loadedDefVictoriesNeededForNextLevelA != retVal.DefVictoriesNeededForNextLevelA) {
					retVal.DefVictoriesNeededForNextLevelA = loadedDefVictoriesNeededForNextLevelA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Def Victories Needed For Next Level A = " + loadedDefVictoriesNeededForNextLevelA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Def Victories Needed For Next Level A");
			}

			if (itemDictionary.TryGetValue("dvnfnlb", out v)) {
				var loadedDefVictoriesNeededForNextLevelB = int.Parse(v.N);
				if (loadedDefVictoriesNeededForNextLevelB != retVal.DefVictoriesNeededForNextLevelB) {
					retVal.DefVictoriesNeededForNextLevelB = loadedDefVictoriesNeededForNextLevelB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Def Victories Needed For Next Level B = " + loadedDefVictoriesNeededForNextLevelB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Def Victories Needed For Next Level B");
			}

			// l1dr0uv and l1dr1uv are two independent int thresholds. Nothing here checks their
			// order relative to each other.
			if (itemDictionary.TryGetValue("l1dr0uv", out v)) {
				var loadedLvl1DiffRange0UntilVictories = int.Parse(v.N);
				if (loadedLvl1DiffRange0UntilVictories != retVal.Lvl1DiffRange0UntilVictories) {
					retVal.Lvl1DiffRange0UntilVictories = loadedLvl1DiffRange0UntilVictories;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Lvl 1 Diff Range 0 Until Victories = " + loadedLvl1DiffRange0UntilVictories);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Lvl 1 Diff Range 0 Until Victories");
			}

			if (itemDictionary.TryGetValue("l1dr1uv", out v)) {
				var loadedLvl1DiffRange1UntilVictories = int.Parse(v.N);
				if (loadedLvl1DiffRange1UntilVictories != retVal.Lvl1DiffRange1UntilVictories) {
					retVal.Lvl1DiffRange1UntilVictories = loadedLvl1DiffRange1UntilVictories;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Lvl 1 Diff Range 1 Until Victories = " + loadedLvl1DiffRange1UntilVictories);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Lvl 1 Diff Range 1 Until Victories");
			}

			if (itemDictionary.TryGetValue("rdcl", out v)) {
				var loadedRealmDefChaLives = int.Parse(v.N);
				if (loadedRealmDefChaLives != retVal.RealmDefChaLives) {
					retVal.RealmDefChaLives = loadedRealmDefChaLives;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Realm Def Cha Lives = " + loadedRealmDefChaLives);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Realm Def Cha Lives");
			}

			if (itemDictionary.TryGetValue("rdcig", out v)) {
				var loadedRealmDefChaInitialGold = int.Parse(v.N);
				if (loadedRealmDefChaInitialGold != retVal.RealmDefChaInitialGold) {
					retVal.RealmDefChaInitialGold = loadedRealmDefChaInitialGold;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Realm Def Cha Initial Gold = " + loadedRealmDefChaInitialGold);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Realm Def Cha Initial Gold");
			}

			if (itemDictionary.TryGetValue("icq", out v)) {
				var loadedInitialCrystalsQuantity = int.Parse(v.N);
				if (loadedInitialCrystalsQuantity != retVal.InitialCrystalsQuantity) {
					retVal.InitialCrystalsQuantity = loadedInitialCrystalsQuantity;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Initial Crystals Quantity = " + loadedInitialCrystalsQuantity);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Initial Crystals Quantity");
			}

			// A stored "24" replaces the default only when the default differs. When they match,
			// the default simply stays and no log line is written.
			if (itemDictionary.TryGetValue("pcrh", out v)) {
				var loadedPlayerChalsResetHours = int.Parse(v.N);
				if (loadedPlayerChalsResetHours != retVal.PlayerChalsResetHours) {
					retVal.PlayerChalsResetHours = loadedPlayerChalsResetHours;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Chals Reset Hours = " + loadedPlayerChalsResetHours);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Chals Reset Hours");
			}

			// A value loaded here affects only the AppConfig returned by this call; the defaults
			// that new AppConfig instances start with are unchanged.
			if (itemDictionary.TryGetValue("pstais", out v)) {
				var loadedPlayerSaveToAwsIntervalSecs = int.Parse(v.N);
				if (loadedPlayerSaveToAwsIntervalSecs != retVal.PlayerSaveToAwsIntervalSecs) {
					retVal.PlayerSaveToAwsIntervalSecs = loadedPlayerSaveToAwsIntervalSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Save To Aws Interval Secs = " + loadedPlayerSaveToAwsIntervalSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Save To Aws Interval Secs");
			}

			// A float, so fractional seconds such as "2.5" load as given.
			if (itemDictionary.TryGetValue("dcsbw", out v)) {
				var loadedDefChalSecondsBetweenWaves = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedDefChalSecondsBetweenWaves != retVal.DefChalSecondsBetweenWaves) {
					retVal.DefChalSecondsBetweenWaves = loadedDefChalSecondsBetweenWaves;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Def Chal Seconds Between Waves = " + loadedDefChalSecondsBetweenWaves);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Def Chal Seconds Between Waves");
			}

			// byte.Parse limits the value to 0 through 255. "12" loads, while "300" and "-1" both
			// throw OverflowException.
			if (itemDictionary.TryGetValue("wpwsidcm", out v)) {
				var loadedWavesPerWaveSetInDefChalMin = byte.Parse(v.N);
				if (loadedWavesPerWaveSetInDefChalMin != retVal.WavesPerWaveSetInDefChalMin) {
					retVal.WavesPerWaveSetInDefChalMin = loadedWavesPerWaveSetInDefChalMin;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Waves Per Wave Set In Def Chal Min = " + loadedWavesPerWaveSetInDefChalMin);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Waves Per Wave Set In Def Chal Min");
			}

			// Read independently of the min field just above. A stored max below the stored min
			// passes through unchanged.
			if (itemDictionary.TryGetValue("wpwsidcx", out v)) {
				var loadedWavesPerWaveSetInDefChalMax = byte.Parse(v.N);
				if (loadedWavesPerWaveSetInDefChalMax != retVal.WavesPerWaveSetInDefChalMax) {
					retVal.WavesPerWaveSetInDefChalMax = loadedWavesPerWaveSetInDefChalMax;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Waves Per Wave Set In Def Chal Max = " + loadedWavesPerWaveSetInDefChalMax);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Waves Per Wave Set In Def Chal Max");
			}

			if (itemDictionary.TryGetValue("sbsidc", out v)) {
				var loadedSecsBeforeSpawningInDefChal = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedSecsBeforeSpawningInDefChal != retVal.SecsBeforeSpawningInDefChal) {
					retVal.SecsBeforeSpawningInDefChal = loadedSecsBeforeSpawningInDefChal;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Secs Before Spawning In Def Chal = " + loadedSecsBeforeSpawningInDefChal);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Secs Before Spawning In Def Chal");
			}

			if (itemDictionary.TryGetValue("dcptgstmw", out v)) {
				var loadedDefChalProbToGenerateSameTypeMonsterWaveset = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedDefChalProbToGenerateSameTypeMonsterWaveset != retVal.DefChalProbToGenerateSameTypeMonsterWaveset) {
					retVal.DefChalProbToGenerateSameTypeMonsterWaveset = loadedDefChalProbToGenerateSameTypeMonsterWaveset;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Def Chal Prob To Generate Same Type Monster Waveset = " + loadedDefChalProbToGenerateSameTypeMonsterWaveset);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Def Chal Prob To Generate Same Type Monster Waveset");
			}

			// The four tower upgrade costs are ints read in this order: primary A, primary B,
			// secondary A, secondary B. Each keeps its own default when missing.
			if (itemDictionary.TryGetValue("tucpa", out v)) {
				var loadedTowerUpgradesCostPrimaryA = int.Parse(v.N);
				if (loadedTowerUpgradesCostPrimaryA != retVal.TowerUpgradesCostPrimaryA) {
					retVal.TowerUpgradesCostPrimaryA = loadedTowerUpgradesCostPrimaryA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Tower Upgrades Cost Primary A = " + loadedTowerUpgradesCostPrimaryA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Tower Upgrades Cost Primary A");
			}

			if (itemDictionary.TryGetValue("tucpb", out v)) {
				var loadedTowerUpgradesCostPrimaryB = int.Parse(v.N);
				if (loadedTowerUpgradesCostPrimaryB != retVal.TowerUpgradesCostPrimaryB) {
					retVal.TowerUpgradesCostPrimaryB = loadedTowerUpgradesCostPrimaryB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Tower Upgrades Cost Primary B = " + loadedTowerUpgradesCostPrimaryB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Tower Upgrades Cost Primary B");
			}

			if (itemDictionary.TryGetValue("tucsa", out v)) {
				var loadedTowerUpgradesCostSecondaryA = int.Parse(v.N);
				if (loadedTowerUpgradesCostSecondaryA != retVal.TowerUpgradesCostSecondaryA) {
					retVal.TowerUpgradesCostSecondaryA = loadedTowerUpgradesCostSecondaryA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Tower Upgrades Cost Secondary A = " + loadedTowerUpgradesCostSecondaryA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Tower Upgrades Cost Secondary A");
			}

			if (itemDictionary.TryGetValue("tucsb", out v)) {
				var loadedTowerUpgradesCostSecondaryB = int.Parse(v.N);
				if (loadedTowerUpgradesCostSecondaryB != retVal.TowerUpgradesCostSecondaryB) {
					retVal.TowerUpgradesCostSecondaryB = loadedTowerUpgradesCostSecondaryB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Tower Upgrades Cost Secondary B = " + loadedTowerUpgradesCostSecondaryB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Tower Upgrades Cost Secondary B");
			}

			if (itemDictionary.TryGetValue("tpams", out v)) {
				var loadedTowerPauseAfterMovedSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedTowerPauseAfterMovedSecs != retVal.TowerPauseAfterMovedSecs) {
					retVal.TowerPauseAfterMovedSecs = loadedTowerPauseAfterMovedSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Tower Pause After Moved Secs = " + loadedTowerPauseAfterMovedSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Tower Pause After Moved Secs");
			}

			// The per-hour and hours-equivalent mine values load as ints. The two mine values
			// after them, maqvp and mxph, are floats.
			if (itemDictionary.TryGetValue("mrpha", out v)) {
				var loadedMineResPerHourA = int.Parse(v.N);
				if (loadedMineResPerHourA != retVal.MineResPerHourA) {
					retVal.MineResPerHourA = loadedMineResPerHourA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Mine Res Per Hour A = " + loadedMineResPerHourA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Mine Res Per Hour A");
			}

			if (itemDictionary.TryGetValue("mrphb", out v)) {
				var loadedMineResPerHourB = int.Parse(v.N);
				if (loadedMineResPerHourB != retVal.MineResPerHourB) {
					retVal.MineResPerHourB = loadedMineResPerHourB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Mine Res Per Hour B = " + loadedMineResPerHourB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Mine Res Per Hour B");
			}

			if (itemDictionary.TryGetValue("maqhea", out v)) {
				var loadedMineAvailableQuantityHoursEqA = int.Parse(v.N);
				if (loadedMineAvailableQuantityHoursEqA != retVal.MineAvailableQuantityHoursEqA) {
					retVal.MineAvailableQuantityHoursEqA = loadedMineAvailableQuantityHoursEqA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Mine Available Quantity Hours Eq A = " + loadedMineAvailableQuantityHoursEqA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Mine Available Quantity Hours Eq A");
			}

			if (itemDictionary.TryGetValue("maqheb", out v)) {
				var loadedMineAvailableQuantityHoursEqB = int.Parse(v.N);
				if (loadedMineAvailableQuantityHoursEqB != retVal.MineAvailableQuantityHoursEqB) {
					retVal.MineAvailableQuantityHoursEqB = loadedMineAvailableQuantityHoursEqB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Mine Available Quantity Hours Eq B = " + loadedMineAvailableQuantityHoursEqB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Mine Available Quantity Hours Eq B");
			}

			if (itemDictionary.TryGetValue("maqvp", out v)) {
				var loadedMineAvailableQuantityVariationPerc = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedMineAvailableQuantityVariationPerc != retVal.MineAvailableQuantityVariationPerc) {
					retVal.MineAvailableQuantityVariationPerc = loadedMineAvailableQuantityVariationPerc;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Mine Available Quantity Variation Perc = " + loadedMineAvailableQuantityVariationPerc);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Mine Available Quantity Variation Perc");
			}

			if (itemDictionary.TryGetValue("mxph", out v)) {
				var loadedMineMaxProductionHours = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedMineMaxProductionHours != retVal.MineMaxProductionHours) {
					retVal.MineMaxProductionHours = loadedMineMaxProductionHours;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Mine Max Production Hours = " + loadedMineMaxProductionHours);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Mine Max Production Hours");
			}

			// Minutes are read as an int, so a stored "7.5" throws rather than rounding.
			if (itemDictionary.TryGetValue("raomim", out v)) {
				var loadedRefreshAttacksOnMeIntervalMins = int.Parse(v.N);
				if (loadedRefreshAttacksOnMeIntervalMins != retVal.RefreshAttacksOnMeIntervalMins) {
					retVal.RefreshAttacksOnMeIntervalMins = loadedRefreshAttacksOnMeIntervalMins;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Refresh Attacks On Me Interval Mins = " + loadedRefreshAttacksOnMeIntervalMins);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Refresh Attacks On Me Interval Mins");
			}

			// ushort.Parse restricts the hours to 0 through 65535, the same width as the
			// lastXHours parameter of QueryAttacks. A stored "70000" throws OverflowException.
			if (itemDictionary.TryGetValue("aomiah", out v)) {
				ushort loadedAttacksOnMeIgnoreAfterHours = ushort.Parse(v.N);
				if (loadedAttacksOnMeIgnoreAfterHours != retVal.AttacksOnMeIgnoreAfterHours) {
					retVal.AttacksOnMeIgnoreAfterHours = loadedAttacksOnMeIgnoreAfterHours;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Attacks On Me Ignore After Hours = " + loadedAttacksOnMeIgnoreAfterHours);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Attacks On Me Ignore After Hours");
			}

			if (itemDictionary.TryGetValue("xewbmfaa", out v)) {
				var loadedMaxExpWonByMonstersForAttackA = int.Parse(v.N);
				if (loadedMaxExpWonByMonstersForAttackA != retVal.MaxExpWonByMonstersForAttackA) {
					retVal.MaxExpWonByMonstersForAttackA = loadedMaxExpWonByMonstersForAttackA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Max Exp Won By Monsters For Attack A = " + loadedMaxExpWonByMonstersForAttackA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Max Exp Won By Monsters For Attack A");
			}

			if (itemDictionary.TryGetValue("xewbmfab", out v)) {
				var loadedMaxExpWonByMonstersForAttackB = int.Parse(v.N);
				if (loadedMaxExpWonByMonstersForAttackB != retVal.MaxExpWonByMonstersForAttackB) {
					retVal.MaxExpWonByMonstersForAttackB = loadedMaxExpWonByMonstersForAttackB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Max Exp Won By Monsters For Attack B = " + loadedMaxExpWonByMonstersForAttackB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Max Exp Won By Monsters For Attack B");
			}

			if (itemDictionary.TryGetValue("grpmp", out v)) {
				var loadedGoldRewardPerMonsterPower = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedGoldRewardPerMonsterPower != retVal.GoldRewardPerMonsterPower) {
					retVal.GoldRewardPerMonsterPower = loadedGoldRewardPerMonsterPower;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Gold Reward Per Monster Power = " + loadedGoldRewardPerMonsterPower);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Gold Reward Per Monster Power");
			}

			if (itemDictionary.TryGetValue("pfc", out v)) {
				var loadedPlayerFreeChals = int.Parse(v.N);
				if (loadedPlayerFreeChals != retVal.PlayerFreeChals) {
					retVal.PlayerFreeChals = loadedPlayerFreeChals;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Player Free Chals = " + loadedPlayerFreeChals);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Player Free Chals");
			}

			if (itemDictionary.TryGetValue("xccic", out v)) {
				var loadedMaxChalCostInCrystals = int.Parse(v.N);
				if (loadedMaxChalCostInCrystals != retVal.MaxChalCostInCrystals) {
					retVal.MaxChalCostInCrystals = loadedMaxChalCostInCrystals;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Max Chal Cost In Crystals = " + loadedMaxChalCostInCrystals);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Max Chal Cost In Crystals");
			}

			// The cap xccic above is read as an int, while its three coefficients ccica, ccicb and
			// ccicc are floats.
			if (itemDictionary.TryGetValue("ccica", out v)) {
				var loadedChalCostInCrystalsA = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedChalCostInCrystalsA != retVal.ChalCostInCrystalsA) {
					retVal.ChalCostInCrystalsA = loadedChalCostInCrystalsA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Chal Cost In Crystals A = " + loadedChalCostInCrystalsA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Chal Cost In Crystals A");
			}

			if (itemDictionary.TryGetValue("ccicb", out v)) {
				var loadedChalCostInCrystalsB = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedChalCostInCrystalsB != retVal.ChalCostInCrystalsB) {
					retVal.ChalCostInCrystalsB = loadedChalCostInCrystalsB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Chal Cost In Crystals B = " + loadedChalCostInCrystalsB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Chal Cost In Crystals B");
			}

			if (itemDictionary.TryGetValue("ccicc", out v)) {
				var loadedChalCostInCrystalsC = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedChalCostInCrystalsC != retVal.ChalCostInCrystalsC) {
					retVal.ChalCostInCrystalsC = loadedChalCostInCrystalsC;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Chal Cost In Crystals C = " + loadedChalCostInCrystalsC);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Chal Cost In Crystals C");
			}

			// Explicitly typed as float but parsed exactly like the var declarations, so the
			// explicit type changes no behaviour.
			if (itemDictionary.TryGetValue("asmc", out v)) {
				float loadedAttackSpecialMonsterCooldown = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedAttackSpecialMonsterCooldown != retVal.AttackSpecialMonsterCooldown) {
					retVal.AttackSpecialMonsterCooldown = loadedAttackSpecialMonsterCooldown;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Attack Special Monster Cooldown = " + loadedAttackSpecialMonsterCooldown);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Attack Special Monster Cooldown");
			}

			// Parsed as an int, while the eac attribute of realm rows is parsed as uint in
			// GetRealmRowFromItemDictionary.
			if (itemDictionary.TryGetValue("npmeac", out v)) {
				var loadedNoPlayerMinExpectedAreaCoverage = int.Parse(v.N);
				if (loadedNoPlayerMinExpectedAreaCoverage != retVal.NoPlayerMinExpectedAreaCoverage) {
					retVal.NoPlayerMinExpectedAreaCoverage = loadedNoPlayerMinExpectedAreaCoverage;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. No Player Min Expected Area Coverage = " + loadedNoPlayerMinExpectedAreaCoverage);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter No Player Min Expected Area Coverage");
			}

			// From here on the blocks come in per-monster groups of three to five attributes
			// sharing one prefix, such as bsa0ahg, bsa0mml and bsa0cs. Values within a group are
			// read independently of one another.
			if (itemDictionary.TryGetValue("bsa0ahg", out v)) {
				// The absolute health gain is a whole-number int. The proportional health gain in
				// the hsa0 group below is a float.
				var loadedBigSpiderAction0AbsoluteHealthGain = int.Parse(v.N);
				if (loadedBigSpiderAction0AbsoluteHealthGain != retVal.BigSpiderAction0AbsoluteHealthGain) {
					retVal.BigSpiderAction0AbsoluteHealthGain = loadedBigSpiderAction0AbsoluteHealthGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Big Spider Action 0 Absolute Health Gain = " + loadedBigSpiderAction0AbsoluteHealthGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Big Spider Action 0 Absolute Health Gain");
			}

			if (itemDictionary.TryGetValue("bsa0mml", out v)) {
				var loadedBigSpiderAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedBigSpiderAction0MinMonsterLevel != retVal.BigSpiderAction0MinMonsterLevel) {
					retVal.BigSpiderAction0MinMonsterLevel = loadedBigSpiderAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Big Spider Action 0 Min Monster Level = " + loadedBigSpiderAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Big Spider Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("bsa0cs", out v)) {
				var loadedBigSpiderAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedBigSpiderAction0CooldownSecs != retVal.BigSpiderAction0CooldownSecs) {
					retVal.BigSpiderAction0CooldownSecs = loadedBigSpiderAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Big Spider Action 0 Cooldown Secs = " + loadedBigSpiderAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Big Spider Action 0 Cooldown Secs");
			}

			if (itemDictionary.TryGetValue("hsa0phg", out v)) {
				var loadedHugeSpiderAction0ProportionalHealthGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeSpiderAction0ProportionalHealthGain != retVal.HugeSpiderAction0ProportionalHealthGain) {
					retVal.HugeSpiderAction0ProportionalHealthGain = loadedHugeSpiderAction0ProportionalHealthGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Spider Action 0 Proportional Health Gain = " + loadedHugeSpiderAction0ProportionalHealthGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Spider Action 0 Proportional Health Gain");
			}

			// A float radius, so fractional values such as "2.5" load as given.
			if (itemDictionary.TryGetValue("hsa0ar", out v)) {
				var loadedHugeSpiderAction0AreaRadius = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeSpiderAction0AreaRadius != retVal.HugeSpiderAction0AreaRadius) {
					retVal.HugeSpiderAction0AreaRadius = loadedHugeSpiderAction0AreaRadius;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Spider Action 0 Area Radius = " + loadedHugeSpiderAction0AreaRadius);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Spider Action 0 Area Radius");
			}

			if (itemDictionary.TryGetValue("hsa0mml", out v)) {
				var loadedHugeSpiderAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedHugeSpiderAction0MinMonsterLevel != retVal.HugeSpiderAction0MinMonsterLevel) {
					retVal.HugeSpiderAction0MinMonsterLevel = loadedHugeSpiderAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Spider Action 0 Min Monster Level = " + loadedHugeSpiderAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Spider Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("hsa0cs", out v)) {
				var loadedHugeSpiderAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeSpiderAction0CooldownSecs != retVal.HugeSpiderAction0CooldownSecs) {
					retVal.HugeSpiderAction0CooldownSecs = loadedHugeSpiderAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Spider Action 0 Cooldown Secs = " + loadedHugeSpiderAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Spider Action 0 Cooldown Secs");
			}


			// The bdwa0 group reads speed gain, duration and cooldown as floats and only the level
			// as an int. A stored "3.0" therefore loads for the duration but would throw for the
			// level.
			if (itemDictionary.TryGetValue("bdwa0psg", out v)) {
				var loadedBlueDemonWolfAction0ProportionalSpeedGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedBlueDemonWolfAction0ProportionalSpeedGain != retVal.BlueDemonWolfAction0ProportionalSpeedGain) {
					retVal.BlueDemonWolfAction0ProportionalSpeedGain = loadedBlueDemonWolfAction0ProportionalSpeedGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Blue Demon Wolf Action 0 Proportional Speed Gain = " + loadedBlueDemonWolfAction0ProportionalSpeedGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Blue Demon Wolf Action 0 Proportional Speed Gain");
			}

			if (itemDictionary.TryGetValue("bdwa0ds", out v)) {
				var loadedBlueDemonWolfAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedBlueDemonWolfAction0DurationSecs != retVal.BlueDemonWolfAction0DurationSecs) {
					retVal.BlueDemonWolfAction0DurationSecs = loadedBlueDemonWolfAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Blue Demon Wolf Action 0 Duration Secs = " + loadedBlueDemonWolfAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Blue Demon Wolf Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("bdwa0mml", out v)) {
				var loadedBlueDemonWolfAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedBlueDemonWolfAction0MinMonsterLevel != retVal.BlueDemonWolfAction0MinMonsterLevel) {
					retVal.BlueDemonWolfAction0MinMonsterLevel = loadedBlueDemonWolfAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Blue Demon Wolf Action 0 Min Monster Level = " + loadedBlueDemonWolfAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Blue Demon Wolf Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("bdwa0cs", out v)) {
				var loadedBlueDemonWolfAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedBlueDemonWolfAction0CooldownSecs != retVal.BlueDemonWolfAction0CooldownSecs) {
					retVal.BlueDemonWolfAction0CooldownSecs = loadedBlueDemonWolfAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Blue Demon Wolf Action 0 Cooldown Secs = " + loadedBlueDemonWolfAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Blue Demon Wolf Action 0 Cooldown Secs");
			}


			// dba0 has the same four fields and types as bdwa0: float speed gain, float duration,
			// int level and float cooldown.
			if (itemDictionary.TryGetValue("dba0psg", out v)) {
				var loadedDemonBatAction0ProportionalSpeedGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedDemonBatAction0ProportionalSpeedGain != retVal.DemonBatAction0ProportionalSpeedGain) {
					retVal.DemonBatAction0ProportionalSpeedGain = loadedDemonBatAction0ProportionalSpeedGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Demon Bat Action 0 Proportional Speed Gain = " + loadedDemonBatAction0ProportionalSpeedGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Demon Bat Action 0 Proportional Speed Gain");
			}

			if (itemDictionary.TryGetValue("dba0ds", out v)) {
				var loadedDemonBatAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedDemonBatAction0DurationSecs != retVal.DemonBatAction0DurationSecs) {
					retVal.DemonBatAction0DurationSecs = loadedDemonBatAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Demon Bat Action 0 Duration Secs = " + loadedDemonBatAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Demon Bat Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("dba0mml", out v)) {
				var loadedDemonBatAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedDemonBatAction0MinMonsterLevel != retVal.DemonBatAction0MinMonsterLevel) {
					retVal.DemonBatAction0MinMonsterLevel = loadedDemonBatAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Demon Bat Action 0 Min Monster Level = " + loadedDemonBatAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Demon Bat Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("dba0cs", out v)) {
				var loadedDemonBatAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedDemonBatAction0CooldownSecs != retVal.DemonBatAction0CooldownSecs) {
					retVal.DemonBatAction0CooldownSecs = loadedDemonBatAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Demon Bat Action 0 Cooldown Secs = " + loadedDemonBatAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Demon Bat Action 0 Cooldown Secs");
			}


			// The resistance gain is parsed as a float, so fractional values such as "0.5" load,
			// unlike the int health gains of the spider groups.
			if (itemDictionary.TryGetValue("ca0rag", out v)) {
				var loadedCobraAction0ResistanceAbsoluteGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedCobraAction0ResistanceAbsoluteGain != retVal.CobraAction0ResistanceAbsoluteGain) {
					retVal.CobraAction0ResistanceAbsoluteGain = loadedCobraAction0ResistanceAbsoluteGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Cobra Action 0 Resistance Absolute Gain = " + loadedCobraAction0ResistanceAbsoluteGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Cobra Action 0 Resistance Absolute Gain");
			}

			if (itemDictionary.TryGetValue("ca0ds", out v)) {
				var loadedCobraAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedCobraAction0DurationSecs != retVal.CobraAction0DurationSecs) {
					retVal.CobraAction0DurationSecs = loadedCobraAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Cobra Action 0 Duration Secs = " + loadedCobraAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Cobra Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("ca0mml", out v)) {
				var loadedCobraAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedCobraAction0MinMonsterLevel != retVal.CobraAction0MinMonsterLevel) {
					retVal.CobraAction0MinMonsterLevel = loadedCobraAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Cobra Action 0 Min Monster Level = " + loadedCobraAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Cobra Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("ca0cs", out v)) {
				var loadedCobraAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedCobraAction0CooldownSecs != retVal.CobraAction0CooldownSecs) {
					retVal.CobraAction0CooldownSecs = loadedCobraAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Cobra Action 0 Cooldown Secs = " + loadedCobraAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Cobra Action 0 Cooldown Secs");
			}


			// The kca0 group has the cobra group's four fields plus an area radius, read as a
			// float from kca0ar at the end of the group.
			if (itemDictionary.TryGetValue("kca0rag", out v)) {
				var loadedKingCobraAction0ResistanceAbsoluteGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedKingCobraAction0ResistanceAbsoluteGain != retVal.KingCobraAction0ResistanceAbsoluteGain) {
					retVal.KingCobraAction0ResistanceAbsoluteGain = loadedKingCobraAction0ResistanceAbsoluteGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. King Cobra Action 0 Resistance Absolute Gain = " + loadedKingCobraAction0ResistanceAbsoluteGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter King Cobra Action 0 Resistance Absolute Gain");
			}

			if (itemDictionary.TryGetValue("kca0ds", out v)) {
				var loadedKingCobraAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedKingCobraAction0DurationSecs != retVal.KingCobraAction0DurationSecs) {
					retVal.KingCobraAction0DurationSecs = loadedKingCobraAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. King Cobra Action 0 Duration Secs = " + loadedKingCobraAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter King Cobra Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("kca0mml", out v)) {
				var loadedKingCobraAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedKingCobraAction0MinMonsterLevel != retVal.KingCobraAction0MinMonsterLevel) {
					retVal.KingCobraAction0MinMonsterLevel = loadedKingCobraAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. King Cobra Action 0 Min Monster Level = " + loadedKingCobraAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter King Cobra Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("kca0cs", out v)) {
				var loadedKingCobraAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedKingCobraAction0CooldownSecs != retVal.KingCobraAction0CooldownSecs) {
					retVal.KingCobraAction0CooldownSecs = loadedKingCobraAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. King Cobra Action 0 Cooldown Secs = " + loadedKingCobraAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter King Cobra Action 0 Cooldown Secs");
			}

			if (itemDictionary.TryGetValue("kca0ar", out v)) {
				var loadedKingCobraAction0AreaRadius = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedKingCobraAction0AreaRadius != retVal.KingCobraAction0AreaRadius) {
					retVal.KingCobraAction0AreaRadius = loadedKingCobraAction0AreaRadius;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. King Cobra Action 0 Area Radius = " + loadedKingCobraAction0AreaRadius);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter King Cobra Action 0 Area Radius");
			}


			// osa0 has the same four fields and types as ca0: float gain, float duration, int
			// level and float cooldown.
			if (itemDictionary.TryGetValue("osa0rag", out v)) {
				var loadedOrcSlingerAction0ResistanceAbsoluteGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcSlingerAction0ResistanceAbsoluteGain != retVal.OrcSlingerAction0ResistanceAbsoluteGain) {
					retVal.OrcSlingerAction0ResistanceAbsoluteGain = loadedOrcSlingerAction0ResistanceAbsoluteGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Slinger Action 0 Resistance Absolute Gain = " + loadedOrcSlingerAction0ResistanceAbsoluteGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Slinger Action 0 Resistance Absolute Gain");
			}

			if (itemDictionary.TryGetValue("osa0ds", out v)) {
				var loadedOrcSlingerAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcSlingerAction0DurationSecs != retVal.OrcSlingerAction0DurationSecs) {
					retVal.OrcSlingerAction0DurationSecs = loadedOrcSlingerAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Slinger Action 0 Duration Secs = " + loadedOrcSlingerAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Slinger Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("osa0mml", out v)) {
				var loadedOrcSlingerAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedOrcSlingerAction0MinMonsterLevel != retVal.OrcSlingerAction0MinMonsterLevel) {
					retVal.OrcSlingerAction0MinMonsterLevel = loadedOrcSlingerAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Slinger Action 0 Min Monster Level = " + loadedOrcSlingerAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Slinger Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("osa0cs", out v)) {
				var loadedOrcSlingerAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcSlingerAction0CooldownSecs != retVal.OrcSlingerAction0CooldownSecs) {
					retVal.OrcSlingerAction0CooldownSecs = loadedOrcSlingerAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Slinger Action 0 Cooldown Secs = " + loadedOrcSlingerAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Slinger Action 0 Cooldown Secs");
			}


			// oca0 mirrors kca0, including the float area radius at the end of the group.
			if (itemDictionary.TryGetValue("oca0rag", out v)) {
				var loadedOrcChiefAction0ResistanceAbsoluteGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcChiefAction0ResistanceAbsoluteGain != retVal.OrcChiefAction0ResistanceAbsoluteGain) {
					retVal.OrcChiefAction0ResistanceAbsoluteGain = loadedOrcChiefAction0ResistanceAbsoluteGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Chief Action 0 Resistance Absolute Gain = " + loadedOrcChiefAction0ResistanceAbsoluteGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Chief Action 0 Resistance Absolute Gain");
			}

			if (itemDictionary.TryGetValue("oca0ds", out v)) {
				var loadedOrcChiefAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcChiefAction0DurationSecs != retVal.OrcChiefAction0DurationSecs) {
					retVal.OrcChiefAction0DurationSecs = loadedOrcChiefAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Chief Action 0 Duration Secs = " + loadedOrcChiefAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Chief Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("oca0mml", out v)) {
				var loadedOrcChiefAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedOrcChiefAction0MinMonsterLevel != retVal.OrcChiefAction0MinMonsterLevel) {
					retVal.OrcChiefAction0MinMonsterLevel = loadedOrcChiefAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Chief Action 0 Min Monster Level = " + loadedOrcChiefAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Chief Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("oca0cs", out v)) {
				var loadedOrcChiefAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcChiefAction0CooldownSecs != retVal.OrcChiefAction0CooldownSecs) {
					retVal.OrcChiefAction0CooldownSecs = loadedOrcChiefAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Chief Action 0 Cooldown Secs = " + loadedOrcChiefAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Chief Action 0 Cooldown Secs");
			}

			if (itemDictionary.TryGetValue("oca0ar", out v)) {
				var loadedOrcChiefAction0AreaRadius = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedOrcChiefAction0AreaRadius != retVal.OrcChiefAction0AreaRadius) {
					retVal.OrcChiefAction0AreaRadius = loadedOrcChiefAction0AreaRadius;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Orc Chief Action 0 Area Radius = " + loadedOrcChiefAction0AreaRadius);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Orc Chief Action 0 Area Radius");
			}


			// hdba0 mirrors dba0 and adds a float area radius in hdba0ar.
			if (itemDictionary.TryGetValue("hdba0psg", out v)) {
				var loadedHugeDemonBatAction0ProportionalSpeedGain = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeDemonBatAction0ProportionalSpeedGain != retVal.HugeDemonBatAction0ProportionalSpeedGain) {
					retVal.HugeDemonBatAction0ProportionalSpeedGain = loadedHugeDemonBatAction0ProportionalSpeedGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Demon Bat Action 0 Proportional Speed Gain = " + loadedHugeDemonBatAction0ProportionalSpeedGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Demon Bat Action 0 Proportional Speed Gain");
			}

			if (itemDictionary.TryGetValue("hdba0ds", out v)) {
				var loadedHugeDemonBatAction0DurationSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeDemonBatAction0DurationSecs != retVal.HugeDemonBatAction0DurationSecs) {
					retVal.HugeDemonBatAction0DurationSecs = loadedHugeDemonBatAction0DurationSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Demon Bat Action 0 Duration Secs = " + loadedHugeDemonBatAction0DurationSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Demon Bat Action 0 Duration Secs");
			}

			if (itemDictionary.TryGetValue("hdba0mml", out v)) {
				var loadedHugeDemonBatAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedHugeDemonBatAction0MinMonsterLevel != retVal.HugeDemonBatAction0MinMonsterLevel) {
					retVal.HugeDemonBatAction0MinMonsterLevel = loadedHugeDemonBatAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Demon Bat Action 0 Min Monster Level = " + loadedHugeDemonBatAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Demon Bat Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("hdba0cs", out v)) {
				var loadedHugeDemonBatAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeDemonBatAction0CooldownSecs != retVal.HugeDemonBatAction0CooldownSecs) {
					retVal.HugeDemonBatAction0CooldownSecs = loadedHugeDemonBatAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Demon Bat Action 0 Cooldown Secs = " + loadedHugeDemonBatAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Demon Bat Action 0 Cooldown Secs");
			}

			if (itemDictionary.TryGetValue("hdba0ar", out v)) {
				var loadedHugeDemonBatAction0AreaRadius = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedHugeDemonBatAction0AreaRadius != retVal.HugeDemonBatAction0AreaRadius) {
					retVal.HugeDemonBatAction0AreaRadius = loadedHugeDemonBatAction0AreaRadius;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Huge Demon Bat Action 0 Area Radius = " + loadedHugeDemonBatAction0AreaRadius);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Huge Demon Bat Action 0 Area Radius");
			}


			// ssa0 mirrors bsa0: int health gain, int level and float cooldown.
			if (itemDictionary.TryGetValue("ssa0ahg", out v)) {
				var loadedSmallSpiderAction0AbsoluteHealthGain = int.Parse(v.N);
				if (loadedSmallSpiderAction0AbsoluteHealthGain != retVal.SmallSpiderAction0AbsoluteHealthGain) {
					retVal.SmallSpiderAction0AbsoluteHealthGain = loadedSmallSpiderAction0AbsoluteHealthGain;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Small Spider Action 0 Absolute Health Gain = " + loadedSmallSpiderAction0AbsoluteHealthGain);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Small Spider Action 0 Absolute Health Gain");
			}

			if (itemDictionary.TryGetValue("ssa0mml", out v)) {
				var loadedSmallSpiderAction0MinMonsterLevel = int.Parse(v.N);
				if (loadedSmallSpiderAction0MinMonsterLevel != retVal.SmallSpiderAction0MinMonsterLevel) {
					retVal.SmallSpiderAction0MinMonsterLevel = loadedSmallSpiderAction0MinMonsterLevel;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Small Spider Action 0 Min Monster Level = " + loadedSmallSpiderAction0MinMonsterLevel);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Small Spider Action 0 Min Monster Level");
			}

			if (itemDictionary.TryGetValue("ssa0cs", out v)) {
				var loadedSmallSpiderAction0CooldownSecs = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedSmallSpiderAction0CooldownSecs != retVal.SmallSpiderAction0CooldownSecs) {
					retVal.SmallSpiderAction0CooldownSecs = loadedSmallSpiderAction0CooldownSecs;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Small Spider Action 0 Cooldown Secs = " + loadedSmallSpiderAction0CooldownSecs);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Small Spider Action 0 Cooldown Secs");
			}

			// The six chance values that follow are floats, each read independently. Nothing here
			// requires them to sum to a total or to lie within 0 to 1.
			if (itemDictionary.TryGetValue("gcmcte", out v)) {
				var loadedGreenCrystalMineChanceToExplore = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedGreenCrystalMineChanceToExplore != retVal.GreenCrystalMineChanceToExplore) {
					retVal.GreenCrystalMineChanceToExplore = loadedGreenCrystalMineChanceToExplore;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Green Crystal Mine Chance To Explore = " + loadedGreenCrystalMineChanceToExplore);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Green Crystal Mine Chance To Explore");
			}

			if (itemDictionary.TryGetValue("rcmcte", out v)) {
				var loadedRedCrystalMineChanceToExplore = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedRedCrystalMineChanceToExplore != retVal.RedCrystalMineChanceToExplore) {
					retVal.RedCrystalMineChanceToExplore = loadedRedCrystalMineChanceToExplore;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Red Crystal Mine Chance To Explore = " + loadedRedCrystalMineChanceToExplore);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Red Crystal Mine Chance To Explore");
			}

			if (itemDictionary.TryGetValue("bcmcte", out v)) {
				var loadedBlueCrystalMineChanceToExplore = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedBlueCrystalMineChanceToExplore != retVal.BlueCrystalMineChanceToExplore) {
					retVal.BlueCrystalMineChanceToExplore = loadedBlueCrystalMineChanceToExplore;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Blue Crystal Mine Chance To Explore = " + loadedBlueCrystalMineChanceToExplore);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Blue Crystal Mine Chance To Explore");
			}

			if (itemDictionary.TryGetValue("ltcte", out v)) {
				var loadedLostTempleChanceToExplore = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedLostTempleChanceToExplore != retVal.LostTempleChanceToExplore) {
					retVal.LostTempleChanceToExplore = loadedLostTempleChanceToExplore;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Lost Temple Chance To Explore = " + loadedLostTempleChanceToExplore);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Lost Temple Chance To Explore");
			}

			if (itemDictionary.TryGetValue("accte", out v)) {
				var loadedAbandonedCampChanceToExplore = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedAbandonedCampChanceToExplore != retVal.AbandonedCampChanceToExplore) {
					retVal.AbandonedCampChanceToExplore = loadedAbandonedCampChanceToExplore;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Abandoned Camp Chance To Explore = " + loadedAbandonedCampChanceToExplore);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Abandoned Camp Chance To Explore");
			}

			if (itemDictionary.TryGetValue("tccte", out v)) {
				var loadedTreasureChestChanceToExplore = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedTreasureChestChanceToExplore != retVal.TreasureChestChanceToExplore) {
					retVal.TreasureChestChanceToExplore = loadedTreasureChestChanceToExplore;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Treasure Chest Chance To Explore = " + loadedTreasureChestChanceToExplore);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Treasure Chest Chance To Explore");
			}

			// The three reward multipliers are floats, so fractional multipliers such as "1.25"
			// load unchanged.
			if (itemDictionary.TryGetValue("ltdirm", out v)) {
				var loadedLostTempleDefenseInstantRewardMultiplier = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedLostTempleDefenseInstantRewardMultiplier != retVal.LostTempleDefenseInstantRewardMultiplier) {
					retVal.LostTempleDefenseInstantRewardMultiplier = loadedLostTempleDefenseInstantRewardMultiplier;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Lost Temple Defense Instant Reward Multiplier = " + loadedLostTempleDefenseInstantRewardMultiplier);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Lost Temple Defense Instant Reward Multiplier");
			}

			if (itemDictionary.TryGetValue("acdirm", out v)) {
				var loadedAbandonedCampDefenseInstantRewardMultiplier = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedAbandonedCampDefenseInstantRewardMultiplier != retVal.AbandonedCampDefenseInstantRewardMultiplier) {
					retVal.AbandonedCampDefenseInstantRewardMultiplier = loadedAbandonedCampDefenseInstantRewardMultiplier;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Abandoned Camp Defense Instant Reward Multiplier = " + loadedAbandonedCampDefenseInstantRewardMultiplier);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Abandoned Camp Defense Instant Reward Multiplier");
			}

			if (itemDictionary.TryGetValue("tcdirm", out v)) {
				var loadedTreasureChestDefenseInstantRewardMultiplier = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedTreasureChestDefenseInstantRewardMultiplier != retVal.TreasureChestDefenseInstantRewardMultiplier) {
					retVal.TreasureChestDefenseInstantRewardMultiplier = loadedTreasureChestDefenseInstantRewardMultiplier;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Treasure Chest Defense Instant Reward Multiplier = " + loadedTreasureChestDefenseInstantRewardMultiplier);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Treasure Chest Defense Instant Reward Multiplier");
			}

			// dirca and dircb are ints, while dircvp after them is a float.
			if (itemDictionary.TryGetValue("dirca", out v)) {
				var loadedDefenseInstantRewardCrystalsA = int.Parse(v.N);
				if (loadedDefenseInstantRewardCrystalsA != retVal.DefenseInstantRewardCrystalsA) {
					retVal.DefenseInstantRewardCrystalsA = loadedDefenseInstantRewardCrystalsA;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Defense Instant Reward Crystals A = " + loadedDefenseInstantRewardCrystalsA);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Defense Instant Reward Crystals A");
			}

			if (itemDictionary.TryGetValue("dircb", out v)) {
				var loadedDefenseInstantRewardCrystalsB = int.Parse(v.N);
				if (loadedDefenseInstantRewardCrystalsB != retVal.DefenseInstantRewardCrystalsB) {
					retVal.DefenseInstantRewardCrystalsB = loadedDefenseInstantRewardCrystalsB;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Defense Instant Reward Crystals B = " + loadedDefenseInstantRewardCrystalsB);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Defense Instant Reward Crystals B");
			}

			if (itemDictionary.TryGetValue("dircvp", out v)) {
				var loadedDefenseInstantRewardCrystalsVariationPerc = float.Parse(v.N, CultureInfo.InvariantCulture);
				if (loadedDefenseInstantRewardCrystalsVariationPerc != retVal.DefenseInstantRewardCrystalsVariationPerc) {
					retVal.DefenseInstantRewardCrystalsVariationPerc = loadedDefenseInstantRewardCrystalsVariationPerc;
					Debug1.Log("AppConfig value different that the default was loaded from AWS. Defense Instant Reward Crystals Variation Perc = " + loadedDefenseInstantRewardCrystalsVariationPerc);
				}
			} else {
				Debug1.Log("Could not read from AWS.AppConfig parameter Defense Instant Reward Crystals Variation Perc");
			}


			// Reaching this line means no parse threw. The config holds the defaults overridden by
			// every attribute that was present.
			return retVal;
		}

		#endregion

		#region Attacks

		/// <summary>
		/// Upserts one attack row keyed by the attacked player's ppk and the dt value, then reports
		/// through onSaved or onSaveFailed on the main thread. UpdateItem creates or overwrites by
		/// key, so two saves with the same ppk and dt replace each other rather than storing two
		/// attacks.
		/// </summary>
		internal static void SaveAttack(AttackRow attackRow, FuncVoidException onSaveFailed, Action onSaved)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onSaveFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			// ppk and dt form the key. dt is sent as a number taken straight from the DateTimeUtc
			// string. QueryAttacks compares dt with a twelve-digit yyyyMMddHHmm value, so rows are
			// only found by time when DateTimeUtc uses that same layout. The v attribute is
			// written as 1 on every save, as in the Players and Realms saves.
			UpdateItemRequest updateItemRequest = new UpdateItemRequest {
				TableName = "Attacks",
				Key       = new Dictionary<string, AttributeValue> {
					{"ppk", new AttributeValue {S = attackRow.PPK}},
					{"dt", new AttributeValue {N = attackRow.DateTimeUtc}}
				},
				ExpressionAttributeNames = new Dictionary<string, string>
				{
					{"#aid", "aid"},
					{"#ri", "ri"},
					{"#atppk", "atppk"},
					{"#plu", "plu"},
					{"#v", "v"}
				},
				ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
					{":aid",   new AttributeValue {S = attackRow.AttackId}},
					{":ri", new AttributeValue {N = attackRow.RealmIndex.ToString()}},
					{":atppk",  new AttributeValue {S = attackRow.AttackerPPK}},
					{":plu",   new AttributeValue {N = attackRow.Plundered.ToString()}},
					{":v", new AttributeValue {N = "1"}}
				},
				ReturnConsumedCapacity = "TOTAL",
				UpdateExpression = "SET #aid = :aid, #ri = :ri, #atppk = :atppk, #plu = :plu, #v = :v"
			};

			Debug1.Log("Client.UpdateItemAsync called for Attack");

			// The response is logged first, so the log shows every response, successful or not,
			// before the outcome branches.
			ClientForSave.UpdateItemAsync(updateItemRequest, (result) => {
				Debug1.Log("Got response for SaveAttack");
				if (result.Response == null) {
					onSaveFailed(result.Exception);
				} else {
					onSaved();
				}
			}, DefaultAsyncOptions);
		}

		/// <summary>
		/// Loads the attacks recorded against attackedUniqueId within the last lastXHours hours and
		/// passes them to onAttacksLoaded as an Attack array. When nothing matches, that array is
		/// empty, not null.
		/// </summary>
		internal static void QueryAttacks(string attackedUniqueId, ushort lastXHours, FuncVoidException onLoadFailed, FuncVoidObject onAttacksLoaded)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onLoadFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			// The key condition is ppk equality plus dt strictly after a cutoff: the NTP-supplied
			// UTC time minus lastXHours, formatted as yyyyMMddHHmm. Fixed-width, year-first digits
			// sort numerically in time order, so dt > cutoff selects later attacks. For lastXHours
			// 24, an attack stamped exactly 24 hours ago to the minute equals the cutoff and is
			// excluded by the strict >. Negating the ushort promotes it to int, so large values do
			// not wrap.
			QueryRequest queryRequest = new QueryRequest
			{
				TableName = "Attacks",
				KeyConditionExpression = "ppk = :ppk and dt > :dt",
				ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
					{":ppk", new AttributeValue {S = attackedUniqueId}},
					{":dt", new AttributeValue {N = NTP.DateTimeUtc.AddHours(-lastXHours).ToString("yyyyMMddHHmm")}}
				},
				ConsistentRead = false,
				ReturnConsumedCapacity = "TOTAL",
			};
			// A Query returns Response.Items in ascending sort-key order by default, so the
			// attacks arrive oldest dt first.
			ClientForLoad.QueryAsync(queryRequest, (result) => {
				if (result.Response == null) {
					AWSUtils.DebugLogAWSError("QueryAttacks", result);
					onLoadFailed(result.Exception);
				} else {
					Debug1.Log(result.Response.Items.Count + " attacks loaded from AWS");

					// The array is sized from the item count, and i advances once per item, so
					// each parsed attack lands at the same index as its item.
					var retVal = new Attack[result.Response.Items.Count];
					int i = 0;
					foreach (Dictionary<string, AttributeValue> itemDictionary in result.Response.Items) {
						var attackRow = GetAttackRowFromItemDictionary(itemDictionary);
						// Each item takes two steps: the private parser fills an AttackRow from
						// the raw attributes, then AttackRow.GetAttackFromAttackRow builds the
						// Attack the caller receives.
						retVal[i] = AttackRow.GetAttackFromAttackRow(attackRow);
						i++;
					}
					onAttacksLoaded(retVal);
				}
			}, DefaultAsyncOptions);
		}
		/// <summary>
		/// Copies the known attack attributes into a new AttackRow; an attribute missing from the
		/// item leaves that field at its AttackRow default. Strings are read from S and numbers
		/// from N, with ri and plu parsed as ushort. A value above 65535 throws OverflowException
		/// and abandons the whole query callback.
		/// </summary>
		private static AttackRow GetAttackRowFromItemDictionary(Dictionary<string, AttributeValue> itemDictionary)
		{
			AttackRow attackRow = new AttackRow();
			AttributeValue attributeValue;

			if (itemDictionary.TryGetValue("ppk", out attributeValue))
			{
				attackRow.PPK = attributeValue.S;
			}
			if (itemDictionary.TryGetValue("dt", out attributeValue))
			{
				// dt is kept as the raw number text rather than parsed, so it can be sent back
				// unchanged as the key in SaveAttack.
				attackRow.DateTimeUtc = attributeValue.N;
			}
			if (itemDictionary.TryGetValue("aid", out attributeValue))
			{
				attackRow.AttackId = attributeValue.S;
			}
			if (itemDictionary.TryGetValue("ri", out attributeValue))
			{
				attackRow.RealmIndex = ushort.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("atppk", out attributeValue))
			{
				attackRow.AttackerPPK = attributeValue.S;
			}
			if (itemDictionary.TryGetValue("plu", out attributeValue))
			{
				attackRow.Plundered = ushort.Parse(attributeValue.N);
			}
			return attackRow;
		}
		#endregion

		#region Players

		/// <summary>
		/// Upserts the player item keyed by ppk. Level and score are stored as numbers; inventory,
		/// realms and other params as binary attributes; and v as 1. Attributes not named in the
		/// SET expression keep their stored values.
		/// </summary>
		internal static void SavePlayer(PlayerRow playerRow, FuncVoidException onSaveFailed, Action onSaved)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onSaveFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			// The B attributes carry the row's binary payloads exactly as given. Their encoding
			// belongs to PlayerRow and is not interpreted here.
			var req = new UpdateItemRequest {
				TableName = "Players",
				Key       = new Dictionary<string, AttributeValue> {
					{"ppk", new AttributeValue {S = playerRow.PPK}}
				},
				ExpressionAttributeNames = new Dictionary<string, string>
				{
					{"#lvl", "lvl"},
					{"#sco", "sco"},
					{"#inv", "inv"},
					{"#rea", "rea"},
					{"#ops", "ops"},
					{"#v", "v"}
				},
				ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
					{":lvl", new AttributeValue {N = playerRow.Level.ToString()}},
					{":sco", new AttributeValue {N = playerRow.Score.ToString()}},
					{":inv", new AttributeValue {B = playerRow.Inventory}},
					{":rea", new AttributeValue {B = playerRow.Realms}},
					{":ops", new AttributeValue {B = playerRow.OtherParams}},
					{":v", new AttributeValue {N = "1"}}
				},
				ReturnConsumedCapacity = "TOTAL",
				UpdateExpression = "SET #lvl = :lvl, #sco = :sco, #inv = :inv, #rea = :rea, #ops = :ops, #v = :v"
			};

			// The same success rule as the other saves applies: a non-null Response means DynamoDB
			// accepted the update.
			ClientForSave.UpdateItemAsync(req, result => {
				if (result.Response == null) {
					onSaveFailed(result.Exception);
				} else {
					onSaved();
				}
			}, DefaultAsyncOptions);
		}
		/// <summary>
		/// Loads the player with key ppk and passes a Player to onLoaded, or null when no such item
		/// exists. onLoadFailed receives only request and service errors, so callers must handle
		/// the null, which is the not-found signal.
		/// </summary>
		internal static void LoadPlayer(string ppk, FuncVoidException onLoadFailed, FuncVoidObject onLoaded)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onLoadFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			// Eventually consistent read, so a player saved moments ago through SavePlayer may
			// come back in an earlier state or not at all.
			var getItemRequest = new GetItemRequest {
				TableName = "Players",
				Key = new Dictionary<string, AttributeValue> {
					{"ppk", new AttributeValue {S = ppk}}
				},
				ConsistentRead = false
			};

			ClientForLoad.GetItemAsync(getItemRequest, (result) => {
				var response = result.Response;
				if (response == null) {
					AWSUtils.DebugLogAWSError("LoadPlayer", result);
					onLoadFailed(result.Exception);
				} else {
					// An empty Item is the not-found case. It is reported as success with null so
					// callers can tell absence apart from failure.
					if (response.Item.Keys.Count == 0) {// The player was not found.
						Debug1.Log("Player not found in AWS");
						onLoaded(null);
					}
					else //The player was found and loaded
					{
						Debug1.Log("Player loaded from AWS");
						var playerRow = GetPlayerRowFromItemDictionary(response.Item);
						// Building the Player from the row is left to PlayerRow; this method only
						// fills the row.
						var player = PlayerRow.GetPlayerFromPlayerRow(playerRow);
						onLoaded(player);
					}
				}
			}, DefaultAsyncOptions);
		}
		/// <summary>
		/// Fills a PlayerRow from whichever attributes exist; a missing attribute leaves its field
		/// at the PlayerRow default. lvl is parsed as int and sco as uint, so a negative stored
		/// score such as "-5" throws OverflowException.
		/// </summary>
		private static PlayerRow GetPlayerRowFromItemDictionary(Dictionary<string, AttributeValue> itemDictionary)
		{
			PlayerRow playerRow = new PlayerRow();
			AttributeValue attributeValue;

			if (itemDictionary.TryGetValue("ppk", out attributeValue)) {
				playerRow.PPK = attributeValue.S;
			}
			if (itemDictionary.TryGetValue("lvl", out attributeValue)) {
				playerRow.Level = int.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("sco", out attributeValue)) {
				playerRow.Score = uint.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("inv", out attributeValue)) {
				playerRow.Inventory = attributeValue.B;
			}
			if (itemDictionary.TryGetValue("rea", out attributeValue)) {
				playerRow.Realms = attributeValue.B;
			}
			if (itemDictionary.TryGetValue("ops", out attributeValue)) {
				playerRow.OtherParams = attributeValue.B;
			}
			return playerRow;
		}
		#endregion

		#region Realms

		/// <summary>
		/// Upserts a realm keyed by rpk and rsk. Six attributes are set on every save; tid, bid and
		/// avq are added only when _AvailableQuantity is non-zero. Example: with _AvailableQuantity
		/// 0, the SET lists six names, and any tid, bid and avq already stored stay as they were.
		/// With 150, all nine are written.
		/// </summary>
		internal static void SaveRealm(RealmRow realmRow, FuncVoidException onSaveFailed, Action onSaved)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onSaveFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			// Both expressions are const strings; the reward form is the common form with three
			// more assignments appended. The placeholders in them must match the names and values
			// dictionaries built below.
			const string updateExpressionCommonPart = "SET #lvl = :lvl, #pl = :pl, #eac = :eac, #trs = :trs, #mts = :mts, #v = :v";
			const string updateExpressionWithRewardPart = updateExpressionCommonPart + ", #tid = :tid, #bid = :bid, #avq = :avq";

			var updateExpression = updateExpressionCommonPart;

			var expressionAttributeNames = new Dictionary<string, string>
				{
					{"#lvl", "lvl"},
					{"#pl", "pl"},
					{"#eac", "eac"},
					{"#trs", "trs"},
					{"#mts", "mts"},
					{"#v", "v"}
			};

			// Adds the three extra names under the same condition that later lengthens the
			// expression. DynamoDB rejects names and values that the expression does not use, so
			// this test and the one below must stay identical.
			if (realmRow._AvailableQuantity != 0)
			{
				expressionAttributeNames["#tid"] = "tid";
				expressionAttributeNames["#bid"] = "bid";
				expressionAttributeNames["#avq"] = "avq";
			}

			// Values for the six attributes present on every save. Towers and MonsterTypes go as
			// binary; the numeric fields go as their ToString text.
			var expressionAttributeValues = new Dictionary<string, AttributeValue> {
					{":lvl", new AttributeValue {N = realmRow.Level.ToString()}},
					{":pl", new AttributeValue {N = realmRow.PlayerLevel.ToString()}},
					{":eac", new AttributeValue {N = realmRow.ExpectedAreaCoverage.ToString()}},
					{":trs", new AttributeValue {B = realmRow.Towers}},
					{":mts", new AttributeValue {B = realmRow.MonsterTypes}},
					{":v", new AttributeValue {N = "1"}}
			};

			// There are more parameters in this version of realm row
			if (realmRow._AvailableQuantity != 0)
			{
				// Switches to the longer expression and supplies the three matching values, so
				// names, values and expression all gain the reward fields together.
				updateExpression = updateExpressionWithRewardPart;
				expressionAttributeValues[":tid"] = new AttributeValue { N = realmRow._TemplateId.ToString() };
				expressionAttributeValues[":bid"] = new AttributeValue { N = realmRow._BuildingTypeId.ToString() };
				expressionAttributeValues[":avq"] = new AttributeValue { N = realmRow._AvailableQuantity.ToString() };
			}

			// The key is the numeric rpk plus the string rsk. Unlike the other saves, this request
			// asks for no consumed-capacity report.
			var updateItemRequest = new UpdateItemRequest {
				TableName = "Realms",
				Key       = new Dictionary<string, AttributeValue> {
					{"rpk", new AttributeValue {N = realmRow.RPK.ToString()}},
					{"rsk", new AttributeValue {S = realmRow.RSK}}
				},
				ExpressionAttributeNames = expressionAttributeNames,
				ExpressionAttributeValues = expressionAttributeValues,
				UpdateExpression = updateExpression
			};

			ClientForSave.UpdateItemAsync(updateItemRequest, result => {
				if (result.Response == null) {
					onSaveFailed(result.Exception);
				} else {
					onSaved();
				}
			}, DefaultAsyncOptions);
		}
		/// <summary>
		/// Same shape as LoadPlayer: onLoaded gets null when no realm has this rpk and rsk, and a
		/// Realm from RealmRow.GetRealmFromRealmRow when one does. onLoadFailed is used only for
		/// request errors.
		/// </summary>
		internal static void LoadRealm(ushort rpk, string rsk, FuncVoidException onLoadFailed, FuncVoidObject onLoaded)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onLoadFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

			var getItemRequest = new GetItemRequest {
				TableName = "Realms",
				Key = new Dictionary<string, AttributeValue> {
					{"rpk", new AttributeValue {N = rpk.ToString()}},
					{"rsk", new AttributeValue {S = rsk}}
				},
				ConsistentRead = false
			};

			ClientForLoad.GetItemAsync(getItemRequest, result => {
				var response = result.Response;
				if (response == null) {
					AWSUtils.DebugLogAWSError("LoadRealm", result);
					onLoadFailed(result.Exception);
				} else {
					// An Item with no keys is reported as a successful null so the caller can tell
					// a missing realm from a failed request.
					if (response.Item.Keys.Count == 0) {// The realm was not found.
						Debug1.Log("Realm not found in AWS");
						onLoaded(null);
					}
					else //The realm was found and loaded
					{
						Debug1.Log("Realm loaded from AWS");
						var realmRow = GetRealmRowFromItemDictionary(response.Item);
						var realm = RealmRow.GetRealmFromRealmRow(realmRow);
						onLoaded(realm);
					}
				}
			}, DefaultAsyncOptions);
		}

		/// <summary>
		/// Picks a random starting point in partition rpk and reads up to maxRealmsToGet realms
		/// next to it. It then drops realms owned by the attacker unless the debug flag keeps them.
		/// The random pivot and random direction make successive calls land on different parts of
		/// the partition instead of always starting from its lowest sort keys.
		/// </summary>
		internal static void FindRealmsToAttack(ushort rpk, int maxRealmsToGet, string attackerUniqueId, FuncVoidException onLoadFailed, FuncVoidObject onLoaded)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				onLoadFailed(new NoInternetException());
				return;
			}// If no internet connection, we return immediately

		    // Random.Range with float bounds includes both ends. Values below 0.5 flip the
		    // comparison to <, which gives each direction roughly even odds.
		    var sign = ">";
		    if (UnityEngine.Random.Range(0f, 1f) < 0.5f) {
		        sign = "<";
		    }

		    // The scan direction must follow the sign. With > results ascend away from the pivot,
		    // and with < they descend away from it, so in both cases the realms returned first are
		    // those nearest the pivot. Pairing < with an ascending scan would instead return the
		    // partition's smallest keys.
		    bool forwardSearch = sign == ">";
			// The pivot is a fresh random Guid turned into text by GuidUtils. rsk is a string
			// attribute, so DynamoDB compares the pivot with stored rsk values by the bytes of
			// their text.
			string rsk = GuidUtils.GuidToString(Guid.NewGuid());
			// Limit caps how many items DynamoDB examines. Example: maxRealmsToGet 5 with sign >
			// returns at most the five realms whose rsk sorts just above the pivot. If the pivot
			// lies near the top of the key range, fewer come back, possibly none.
			var queryRequest = new QueryRequest {
			    TableName = "Realms",
			    KeyConditionExpression = "rpk = :rpk and rsk " + sign + " :randRsk",
			    ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
			        { ":rpk", new AttributeValue {N = rpk.ToString()} },
			        { ":randRsk", new AttributeValue {S = rsk} }
			    },
			    ConsistentRead = false,
			    Limit = maxRealmsToGet,
			    ScanIndexForward = forwardSearch
			};

            ClientForLoad.QueryAsync(queryRequest, result => {
				// This local is compared with Constants.DEBUG_CAN_ATTACK_OWN_REALMS below. When
				// that flag is true every realm passes the filter; when it is false, only realms
				// whose PPK differs from attackerUniqueId pass.
				bool canAttackOwnRealms = true;
				if (result.Response == null) {
					AWSUtils.DebugLogAWSError("LoadMatchingRealms", result);
					onLoadFailed(result.Exception);
				} else {
					var retVal = new List<Realm>();
					foreach (var itemDictionary in result.Response.Items) {
						var realmRow = GetRealmRowFromItemDictionary(itemDictionary);
						Realm realm = RealmRow.GetRealmFromRealmRow(realmRow);
						// Example: five realms are returned and one belongs to the attacker. With
						// the flag false, four reach the caller; with it true, all five do.
						if (Constants.DEBUG_CAN_ATTACK_OWN_REALMS == canAttackOwnRealms || realm.PPK != attackerUniqueId) {
							retVal.Add(realm);
						}
					}
					// Logs both counts so a shortfall caused by the ownership filter can be told
					// apart from one caused by the query returning few rows.
					Debug1.Log(string.Format("{0} realms loaded from AWS. {1} realms remained after filtering.", result.Response.Items.Count, retVal.Count));

					// The caller receives a Realm array that may be empty but is never null on
					// this path.
					onLoaded(retVal.ToArray());
				}
			}, DefaultAsyncOptions);
		}
		/// <summary>
		/// Fills a RealmRow from the attributes present. rpk, lvl, pl, tid and bid parse as ushort,
		/// eac as uint and avq as int. A row only ever saved with _AvailableQuantity 0 lacks tid,
		/// bid and avq, so those fields keep their RealmRow defaults.
		/// </summary>
		private static RealmRow GetRealmRowFromItemDictionary(Dictionary<string, AttributeValue> itemDictionary)
		{
			RealmRow realmRow = new RealmRow();
			AttributeValue attributeValue;

			if (itemDictionary.TryGetValue("rpk", out attributeValue)) {
				realmRow.RPK = ushort.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("rsk", out attributeValue)) {
				realmRow.RSK = attributeValue.S;
			}
			if (itemDictionary.TryGetValue("lvl", out attributeValue)) {
				realmRow.Level = ushort.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("pl", out attributeValue)) {
				realmRow.PlayerLevel = ushort.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("eac", out attributeValue)) {
				realmRow.ExpectedAreaCoverage = uint.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("trs", out attributeValue)) {
				realmRow.Towers = attributeValue.B;
			}
			if (itemDictionary.TryGetValue("mts", out attributeValue)) {
				realmRow.MonsterTypes = attributeValue.B;
			}
			if (itemDictionary.TryGetValue("tid", out attributeValue)) {
				realmRow._TemplateId = ushort.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("bid", out attributeValue)) {
				realmRow._BuildingTypeId = ushort.Parse(attributeValue.N);
			}
			if (itemDictionary.TryGetValue("avq", out attributeValue)) {
				// avq is the only signed numeric field in this parser, so negative quantities
				// load. SaveRealm writes the reward fields for any non-zero quantity, negative
				// ones included.
				realmRow._AvailableQuantity = int.Parse(attributeValue.N);
			}
			return realmRow;
		}
		#endregion

		#region Utils

		/// <summary>
		/// Backing field for the Cognito credentials, built lazily and shared by both clients.
		/// </summary>
		private static AWSCredentials credentials;
		private static AWSCredentials Credentials
		{
			get
			{
				// Created on first use, which is when the first client is built. Credentials and
				// clients both use the EU West 1 endpoint, obtained by round-tripping its system
				// name. So the identity pool and the tables are expected to be in that region.
				if (credentials == null)
					credentials = new CognitoAWSCredentials(
						"YOUR_COGNITO_IDENTITY_POOL_ID", // Identity pool ID
						RegionEndpoint.GetBySystemName(RegionEndpoint.EUWest1.SystemName));
				return credentials;
			}
		}

		private static IAmazonDynamoDB clientForSave;
		/// <summary>
		/// Client for every save. It is created on first access and then reused for the rest of the
		/// process.
		/// </summary>
		private static IAmazonDynamoDB ClientForSave
		{
			get {
				if (clientForSave == null) {
					clientForSave = CreateNewClient();
				}
				return clientForSave;
			}
		}

		private static IAmazonDynamoDB clientForLoad;
		/// <summary>
		/// A separate client for every read, so loads and saves each have their own connection pool
		/// with a limit of ten connections.
		/// </summary>
		private static IAmazonDynamoDB ClientForLoad
		{
			get
			{
				if (clientForLoad == null)
				{
					clientForLoad = CreateNewClient();
				}
				return clientForLoad;
			}
		}

		/// <summary>
		/// Builds a client with its own config. MaxErrorRetry 2 allows up to three attempts per
		/// request. TimeSpan(0,0,10) is ten seconds, so a request to an endpoint that never answers
		/// can take roughly thirty seconds plus back-off before its callback reports failure.
		/// LogMetrics and LogResponse send request metrics and response content to the SDK log.
		/// </summary>
		private static IAmazonDynamoDB CreateNewClient() {
			var config = new AmazonDynamoDBConfig {
				MaxErrorRetry = 2,
				RegionEndpoint = RegionEndpoint.GetBySystemName(RegionEndpoint.EUWest1.SystemName),
				ReadWriteTimeout = new TimeSpan(0,0,10),
				Timeout = new TimeSpan(0,0,10),
				LogMetrics = true,
				LogResponse = true,
				DisableLogging = false,
				ConnectionLimit = 10
			};
			// Both clients are given the same Credentials instance, so they run under the same
			// Cognito identity.
			var client = new AmazonDynamoDBClient(Credentials, config);
			return client;
		}

		/// <summary>
		/// Returns a new AsyncOptions on each access. ExecuteCallbackOnMainThread makes the SDK run
		/// every completion lambda in this class on Unity's main thread, where Unity APIs and the
		/// callers' handlers expect to be called.
		/// </summary>
		private static AsyncOptions DefaultAsyncOptions {
			get {
				return new AsyncOptions {
					ExecuteCallbackOnMainThread = true
				};
			}
		}
		#endregion
	}
}
