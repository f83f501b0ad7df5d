/*
 * Holds one player's game state and the operations on it: tower levels and discounts, experience
 * per monster type, inventory quantities, owned realms, challenge progress and tutorial flags.
 * Inventory changes go through AddInventoryItem and the CanPay/Pay pair. Pay checks every item
 * before it deducts any, and float quantities get a 0.01 tolerance. Monster experience and tower
 * levels are kept in separate fields and reached through chains that dispatch on the type id, and
 * debug constants can override what those chains return. For storage, most numeric fields are
 * flattened into id/value pairs of 16 or 32 bits and restored by matching the same ids. A single
 * static Current instance backs the tutorial-gated button properties.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Util;
using System;

namespace GarvaNo
{
    /// <summary>
    /// Player class.
    /// 
    /// Note about parameters:
    /// - PlayerParameter16 for a float number M is an unsigned number N such that M3 = (N / 65535) * 1000, allowing 3 decimals
    /// - PlayerParameter16 for a date will count number of hours from a certain date
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Cost of the next defense challenge. The item type comes from NextDefenseChalResId and
        /// the crystal amount from the 1-based NextDefenseChalIndex. A resource id missing from
        /// BalanceParams.InventoryItemTypesDict makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public InventoryItem CostOfNextDefenseChal
        {
            get
            {
                return new InventoryItem()
                {
                    InventoryItemType = BalanceParams.InventoryItemTypesDict[NextDefenseChalResId],
                    Quantity = AppConfig.Instance.ChalCostInCrystal(NextDefenseChalIndex)
                };
            }
        }
        /// <summary>
        /// Mirrors CostOfNextDefenseChal, but uses the attack resource id and the attack challenge
        /// index, so the two challenge kinds can be priced differently.
        /// </summary>
        public InventoryItem CostOfNextAttackChal
        {
            get
            {
                return new InventoryItem()
                {
                    InventoryItemType = BalanceParams.InventoryItemTypesDict[NextAttackChalResId],
                    Quantity = AppConfig.Instance.ChalCostInCrystal(NextAttackChalIndex)
                };
            }
        }

        // MONSTER EXPs
        public uint BlueDemonWolfExp;
        /// <summary>
        /// These experience fields have no initializer, so a new player starts them at zero. Big
        /// spider, huge spider and demon bat are initialized further down.
        /// </summary>
        public uint CobraExp;
        public uint KingCobraExp;
        public uint OrcSlingerExp;
        public uint OrcChiefExp;
        public uint HugeDemonBatExp;
        public uint SmallSpiderExp;

        /// <summary>
        /// Saved as 16-bit parameters, so values above 65535 cannot be stored.
        /// </summary>
        public ushort AdditionalLives;
        public ushort AdditionalGoldPerc;

        /// <summary>
        /// Hammer, green crystal, cannon and AA gun start at level 0. TowerActivated therefore
        /// reports them locked until IncreaseTowerLevel raises them, unless DEBUG_ALL_TOWERS_ON is
        /// set.
        /// </summary>
        public ushort HammerLevel;
        public ushort GreenCrystalLevel;
        public ushort CannonLevel;
        public ushort AAGunLevel;

        // TOWER DISCOUNTS
        public ushort MGDiscount;
        public ushort HammerDiscount;
        public ushort RedCrystalDiscount;
        public ushort GreenCrystalDiscount;
        public ushort CannonDiscount;
        public ushort AAGunDiscount;

        /// <summary>
        /// Not included in either parameter array, so it does not travel through the 16/32-bit
        /// parameter save path.
        /// </summary>
        public string UniqueID;
        /// <summary>
        /// Keyed by inventory item type id, with the quantity as a float. Every key must exist in
        /// BalanceParams.InventoryItemTypesDict, because InventoryList and
        /// InventoryHasAnythingExceptCrystals index that dictionary directly. PayInternal removes a
        /// key once its quantity is spent.
        /// </summary>
        public Dictionary<ushort, float> InventoryDict;
        public List<Realm> Realms;

        // PROGRESSION

        public ushort VictoriesForCurrentLevel; // increasing victories to increase level and sometimes level up if number of victories is equal to per level victories line
        /// <summary>
        /// Starting point of the search in GetNextRealmIndex. That method moves it to just past the
        /// index it hands out.
        /// </summary>
        public ushort NextRealmIndex;
        /// <summary>
        /// Increased only by crystal gains in AddInventoryItem within this class.
        /// </summary>
        public uint Score;
        public RealmDefCha CurrentRealmDefCha;
        public RealmAttCha CurrentRealmAttCha;
        // attack on this realm is starting
        public Realm CurrentViewMyRealm;
        // attack on me was shown to me recently (may not be loaded)
        public DateTime? LastAttacksOnMeLoadedUtc;
        public DateTime LastChalResetDateTimeUtc; // moment NextDefenseChalIndex and NextAttackChalIndex were changed 
        public ushort NextDefenseChalIndex; // index of next challenge for defense (no cooldown) 1 based
        public ushort NextAttackChalIndex; // index of next challenge for attack (no cooldown) 1 based
        public TutorialEnum TutorialDisplayStatus;

        /// <summary>
        /// These three monster types start with the experience BalanceParams gives for their
        /// MonsterLevelForUILevel1. All other monster experience starts at zero, so they begin with
        /// a level that GetMonsterLevel can report as available.
        /// </summary>
        public uint BigSpiderExp = BalanceParams.MONSTERS_EXP_FROM_LEVEL(BalanceParams.MONSTER_TYPE_BIG_SPIDER.MonsterLevelForUILevel1); // exp to level 1 of big spider
        public uint HugeSpiderExp = BalanceParams.MONSTERS_EXP_FROM_LEVEL(BalanceParams.MONSTER_TYPE_HUGE_SPIDER.MonsterLevelForUILevel1); // exp to level 1 of huge spider
        public uint DemonBatExp = BalanceParams.MONSTERS_EXP_FROM_LEVEL(BalanceParams.MONSTER_TYPE_DEMON_BAT.MonsterLevelForUILevel1); // exp to level 1 of demon bat
        /// <summary>
        /// MG and red crystal start at level 1, so TowerActivated is true for them from the start.
        /// </summary>
        public ushort MGLevel = 1;
        public ushort RedCrystalLevel = 1;

        public int Level = 1; // external level to represent player in the game
        /// <summary>
        /// Both resource ids start at 1. They are saved only through the 16-bit parameters;
        /// ApplyPlayerParams32ToPlayer skips them.
        /// </summary>
        public ushort NextDefenseChalResId = 1;
        public ushort NextAttackChalResId = 1;

        // PlayerParameter identifiers
        private const ushort PP_MG_LEVEL_ID = 1;
        /// <summary>
        /// Each identifier must stay unique and unchanged, because stored parameters are matched
        /// back to fields by these values in the Apply methods. Renumbering one would load old data
        /// into the wrong field or drop it silently.
        /// </summary>
        private const ushort PP_HAMMER_LEVEL_ID = 2;
        private const ushort PP_RED_CRYSTAL_LEVEL_ID = 3;
        private const ushort PP_GREEN_CRYSTAL_LEVEL_ID = 4;
        private const ushort PP_CANNON_LEVEL_ID = 5;
        private const ushort PP_AA_GUN_LEVEL_ID = 6;

        private const ushort PP_MG_DISCOUNT_ID = 501;
        private const ushort PP_HAMMER_DISCOUNT_ID = 502;
        private const ushort PP_RED_CRYSTAL_DISCOUNT_ID = 503;
        private const ushort PP_GREEN_CRYSTAL_DISCOUNT_ID = 504;
        private const ushort PP_CANNON_DISCOUNT_ID = 505;
        private const ushort PP_AA_GUN_DISCOUNT_ID = 506;
        
        private const ushort PP_BIG_SPIDER_EXP_ID = 1001;
        private const ushort PP_HUGE_SPIDER_EXP_ID = 1002;
        private const ushort PP_BLUE_DEMON_WOLF_EXP_ID = 1003;
        private const ushort PP_DEMON_BAT_EXP_ID = 1004;
        private const ushort PP_COBRA_EXP_ID = 1005;
        private const ushort PP_KING_COBRA_EXP_ID = 1006;
        private const ushort PP_ORC_SLINGER_EXP_ID = 1007;
        private const ushort PP_ORC_CHIEF_EXP_ID = 1008;
        private const ushort PP_HUGE_DEMON_BAT_EXP_ID = 1009;
        private const ushort PP_SMALL_SPIDER_EXP_ID = 1010;

        private const ushort PP_ADDITIONAL_LIVES_ID = 2001;
        private const ushort PP_ADDITIONAL_GOLD_PERC_ID = 2002;
        private const ushort PP_VICTORIES_FOR_CURRENT_DIFF_LEVEL_ID = 2003;
        private const ushort PP_NEXT_REALM_INDEX_ID = 2004;
        private const ushort PP_NEXT_DEFENSE_CHAL_INDEX_ID = 2005;
        private const ushort PP_NEXT_ATTACK_CHAL_INDEX_ID = 2006;
        /// <summary>
        /// Although numbered next to 16-bit parameters, the last challenge reset and the tutorial
        /// status are written and read through the 32-bit set.
        /// </summary>
        private const ushort PP_LAST_CHAL_RESET_ID = 2007;
        private const ushort PP_NEXT_DEFENSE_CHAL_RES_ID_ID = 2008;
        private const ushort PP_NEXT_ATTACK_CHAL_RES_ID_ID = 2009;
        private const ushort PP_TUTORIAL_DISPLAY_STATUS_ID = 2010;

        /// <summary>
        /// Both collections start empty rather than null, so the inventory and realm methods can
        /// run on a fresh player without null checks.
        /// </summary>
        public Player()
        {
            InventoryDict = new Dictionary<ushort, float>();
            Realms = new List<Realm>();
        }

        /// <summary>
        /// Backing field for the static Current property. It stays null until something assigns a
        /// player.
        /// </summary>
        private static Player current = null;

        /// <summary>
        /// Builds a fresh array on every read, ordered by ascending item type id. The keys are
        /// copied out and sorted first so the order does not depend on dictionary enumeration. For
        /// example, keys 7, 2 and 5 yield items for 2, 5 and 7.
        /// </summary>
        public InventoryItem[] InventoryList
        {
            get
            {
                ushort[] invItems = new ushort[InventoryDict.Count];
                int idx = 0;
                foreach (var kvp in InventoryDict)
                {
                    invItems[idx] = kvp.Key;
                    idx++;
                }
                Array.Sort(invItems);
                InventoryItem[] ret = new InventoryItem[InventoryDict.Count];
                idx = 0;
                foreach (ushort invItem in invItems)
                {
                    InventoryItem newInventoryItem = new InventoryItem() { InventoryItemType = BalanceParams.InventoryItemTypesDict[invItem], Quantity = InventoryDict[invItem] };
                    ret[idx] = newInventoryItem;
                    idx++;
                }
                return ret;
            }
        }
        /// <summary>
        /// Adds to the stored quantity, or creates the entry when absent. Crystal items also raise
        /// Score by the rounded product of quantity and ScoreCrystalsContribution. For example, 10
        /// crystals with a contribution of 0.5 add 5.
        /// </summary>
        public void AddInventoryItem(InventoryItem inventoryItem)
        {
            float existingQuantity = 0;
            if (InventoryDict.TryGetValue(inventoryItem.InventoryItemType.Id, out existingQuantity))
            {
                InventoryDict[inventoryItem.InventoryItemType.Id] = inventoryItem.Quantity + existingQuantity;
            }
            else
            {
                InventoryDict.Add(inventoryItem.InventoryItemType.Id, inventoryItem.Quantity);
            }
            if (inventoryItem.InventoryItemType.IsCrystal)
            {
                Score += (uint)Mathf.RoundToInt(inventoryItem.Quantity * AppConfig.Instance.ScoreCrystalsContribution);
            }
            // Green crystals pay for challenges, so the challenge buttons are refreshed here. The
            // null check lets the method run when no UI instance exists.
            if (inventoryItem.InventoryItemType.Id == BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL.Id && UI.Instance != null)
            {
                UI.Instance.UpdateChallengeButtons();
            }
        }
        /// <summary>
        /// A zero quantity is payable even when the item was never owned. Otherwise the item must
        /// exist, and its stock may fall short by less than 0.01: holding 4.995 can pay 5, because
        /// 4.995 + 0.01 &gt;= 5.
        /// </summary>
        public bool CanPay(InventoryItem toPay)
        {
            if (toPay.Quantity == 0) return true;
            float existingQuantity = 0;
            if (InventoryDict.TryGetValue(toPay.InventoryItemType.Id, out existingQuantity))
            {
                return (existingQuantity + 0.01f >= toPay.Quantity); // 0.01f for rounding safety
            }
            return false;
        }

        /// <summary>
        /// True only when every item passes the single-item check. An empty array is always
        /// payable. Each entry is checked against the full stock on its own.
        /// </summary>
        public bool CanPay(InventoryItem[] toPay)
        {
            foreach (InventoryItem ii in toPay)
                if (!(CanPay(ii))) return false;
            return true;
        }
        /// <summary>
        /// Wraps the single item so it goes through the same all-or-nothing check as a batch.
        /// </summary>
        public bool Pay(InventoryItem inventoryItem)
        {
            return Pay(new InventoryItem[] { inventoryItem });
        }
        /// <summary>
        /// Checks the whole batch before deducting anything. A false result therefore leaves the
        /// inventory unchanged, and no partial payment happens.
        /// </summary>
        public bool Pay(InventoryItem[] inventoryItems)
        {
            if (!CanPay(inventoryItems)) return false;
            foreach (InventoryItem ii in inventoryItems)
                PayInternal(ii);
            return true;
        }

        /// <summary>
        /// Callers must run CanPay first, because the dictionary indexer throws when the item is
        /// absent. Zero or negative quantities are skipped entirely.
        /// </summary>
        private void PayInternal(InventoryItem inventoryItem)
        {
            if (inventoryItem.Quantity > 0)
            {
                float existing = InventoryDict[inventoryItem.InventoryItemType.Id];
                // When the payment is within 0.01 of the stock, the entry is removed instead of
                // left holding float residue. For example, stock 5 paying 4.995 removes the key,
                // so GetInventoryItemQuantity returns exactly 0 afterwards.
                if (Math.Abs(inventoryItem.Quantity - existing) < 0.01)
                {
                    InventoryDict.Remove(inventoryItem.InventoryItemType.Id);
                }
                else
                {
                    // let it be negative just for case
                    InventoryDict[inventoryItem.InventoryItemType.Id] = existing - inventoryItem.Quantity;
                }
                // Unlike AddInventoryItem, this path reads UI.Instance without checking it first.
                if (inventoryItem.InventoryItemType.Id == BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL.Id)
                {
                    UI.Instance.UpdateChallengeButtons();
                }
            }
        }

        /// <summary>
        /// Returns 0 for item types the player does not hold, including those PayInternal removed.
        /// It scans the entries linearly instead of using a keyed lookup.
        /// </summary>
        public float GetInventoryItemQuantity(ushort inventoryItemTypeId)
        {

            foreach (KeyValuePair<ushort, float> kvp in InventoryDict)
                if (kvp.Key == inventoryItemTypeId) return kvp.Value;
            return 0;
        }
        /// <summary>
        /// Stops at the first entry whose type is not a crystal. Because spent items are removed
        /// from the dictionary, only items with a remaining quantity count.
        /// </summary>
        public bool InventoryHasAnythingExceptCrystals
        {
            get
            {
                foreach (KeyValuePair<ushort, float> kvp in InventoryDict)
                {
                    InventoryItemType thisType = BalanceParams.InventoryItemTypesDict[kvp.Key];
                    if (!thisType.IsCrystal)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// returns exp for a certain monster type
        /// </summary>
        public uint GetMonsterExp(ushort monsterTypeId)
        {
            // An unknown monster type id falls through every branch and keeps 0 experience.
            uint monsterExp = 0;

            if (monsterTypeId == BalanceParams.MONSTER_TYPE_BIG_SPIDER.Id) monsterExp = BigSpiderExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_HUGE_SPIDER.Id) monsterExp = HugeSpiderExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_BLUE_DEMON_WOLF.Id) monsterExp = BlueDemonWolfExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_DEMON_BAT.Id) monsterExp = DemonBatExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_COBRA.Id) monsterExp = CobraExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_KING_COBRA.Id) monsterExp = KingCobraExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_ORC_SLINGER.Id) monsterExp = OrcSlingerExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_ORC_CHIEF.Id) monsterExp = OrcChiefExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_HUGE_DEMON_BAT.Id) monsterExp = HugeDemonBatExp;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_SMALL_SPIDER.Id) monsterExp = SmallSpiderExp;

            // Debug override: every monster reports the experience for its UI level 1. This lookup
            // uses MonsterTypeDict, which throws for ids missing there.
            if (Constants.DEBUG_ALL_MONSTERS_ON == true)
            {
				MonsterType mt = BalanceParams.MonsterTypeDict[monsterTypeId];
				monsterExp = BalanceParams.MONSTERS_EXP_FROM_LEVEL(mt.MonsterLevelForUILevel1);
			}

            // Applied last, so a forced global level wins over both the stored experience and the
            // all-monsters override above.
            if (Constants.DEBUG_OVERWRITE_ALL_MONSTERS_LEVEL != null)
            {
                monsterExp = BalanceParams.MONSTERS_EXP_FROM_LEVEL((int)Constants.DEBUG_OVERWRITE_ALL_MONSTERS_LEVEL);
            }

            return monsterExp;
        }

        /// <summary>
        /// Adds to the stored experience without going through the debug overrides. An unknown type
        /// changes nothing and is only logged.
        /// </summary>
        public void AddMonsterExp(ushort monsterTypeId, ushort expToAdd)
        {
            if (monsterTypeId == BalanceParams.MONSTER_TYPE_BIG_SPIDER.Id) BigSpiderExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_HUGE_SPIDER.Id) HugeSpiderExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_BLUE_DEMON_WOLF.Id) BlueDemonWolfExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_DEMON_BAT.Id) DemonBatExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_COBRA.Id) CobraExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_KING_COBRA.Id) KingCobraExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_ORC_SLINGER.Id) OrcSlingerExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_ORC_CHIEF.Id) OrcChiefExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_HUGE_DEMON_BAT.Id) HugeDemonBatExp += expToAdd;
            else if (monsterTypeId == BalanceParams.MONSTER_TYPE_SMALL_SPIDER.Id) SmallSpiderExp += expToAdd;
            else Debug1.Log("Unknown monster type " + monsterTypeId);
        }

        /// <summary>
        /// returns list of monsters that player has available from calibration of realm
        /// </summary>
        public List<Wave> GetAvailableMonstersWithLevel()
        {
            // Walks every monster type in BalanceParams.AllMonsterTypes. A type is kept only when
            // its experience maps to an internal level of 1 or more, so each returned wave has
            // Number 1 and that level. The experience comes from GetMonsterExp, so the debug
            // overrides also change which monsters appear.
            var availMonsterWaves = new List<Wave>();
            MonsterType[] mts = BalanceParams.AllMonsterTypes;
            foreach (MonsterType mt in mts)
            {
                uint tmpMonsterExp = GetMonsterExp(mt.Id);
                ushort tmpMonsterLevel = MonsterType.GetMonsterLevel(tmpMonsterExp); // internal level!
                if (tmpMonsterLevel >= 1)
                {
                    var w = new Wave() { MonsterType = mt, InternalLevel = tmpMonsterLevel, Number = 1 };
                    availMonsterWaves.Add(w);
                }
            }
            return availMonsterWaves;
        }

        /// <summary>
        /// returns internal player attack level (level of big spider)
        /// </summary>
        public ushort GetPlayerAttackLevel()
        {
            // Uses the big spider's internal level as the player's attack level, including any
            // debug overrides applied by GetMonsterExp.
            uint bsExp = GetMonsterExp(BalanceParams.MONSTER_TYPE_BIG_SPIDER.Id);
            ushort bsLevel = MonsterType.GetMonsterLevel(bsExp);
            return bsLevel;
        }

        /// <summary>
        /// returns list of monsters that player has available from calibration of realm
        /// </summary>
        public MonsterType[] GetAvailableMonsters()
        {
            // Same filter as GetAvailableMonstersWithLevel, with the levels dropped. The order
            // follows BalanceParams.AllMonsterTypes.
            var availWaves = GetAvailableMonstersWithLevel();
            var availMonsters = new MonsterType[availWaves.Count];
            int idx = 0;
            foreach (Wave w in availWaves)
            {
                availMonsters[idx] = w.MonsterType;
                idx++;
            }
            return availMonsters;
        }

        /// <summary>
        /// For each monster type in the realm's calibration, gets the calibrated wave for the
        /// realm's player level and coverage. Calibrated waves with a non-positive level or count
        /// are skipped. Player monsters of the same type are then compared against it.
        /// </summary>
        public PlayerRealmAttackCalib GetPlayerRealmAttackCalib(Realm realm)
        {
            PlayerRealmAttackCalib prac = new PlayerRealmAttackCalib();
            // RealmIndex is formatted as four uppercase hex digits, so index 26 logs as 001A after
            // the PPK.
            Debug1.Log("Get PlayerRealmAttackCalib for realm " + realm.PPK + realm.RealmIndex.ToString("X4"));
            var tmpPlayerAvailMonstersWithLevel = GetAvailableMonstersWithLevel();
            // loop over available monsters in realm calibration
            foreach (MonsterType realmCalibMonsterType in realm.MonsterTypes)
            {
                // ignore realmCalibMonsterWave that player doesn't have
                Wave realmCalibWave = RealmCalibration.GetCalibratedWave(realmCalibMonsterType, realm.PlayerLevel, realm.ExpectedAreaCoverage);
                if (realmCalibWave.InternalLevel <= 0 || realmCalibWave.Number <= 0) continue;
                foreach (Wave playerWave in tmpPlayerAvailMonstersWithLevel)
                {
                    if (playerWave.MonsterType.Id == realmCalibMonsterType.Id)
                    {
                        // The player's monster may exceed the calibrated level by at most
                        // PlayerAttackStrongerMonsterLevelDeltaAllowed. With a delta of 2 and
                        // calibrated level 5, player levels up to 7 are accepted and 8 is not. The
                        // two lists are added in the same step, so their entries stay paired by
                        // index.
                        if (playerWave.InternalLevel <= realmCalibWave.InternalLevel + AppConfig.Instance.PlayerAttackStrongerMonsterLevelDeltaAllowed)
                        {
                            prac.PlayerAvailMonsters.Add(playerWave);
                            prac.WavesCalibratedForRealmAttack.Add(realmCalibWave);
                        }
                        // A separate test that does not depend on the previous one. The player
                        // level must lie within the calibrated level plus the down delta and plus
                        // the up delta, both bounds included.
                        if (playerWave.InternalLevel >= realmCalibWave.InternalLevel + AppConfig.Instance.PlayerAttackMonsterLevelMatchingDeltaDown &&
                            playerWave.InternalLevel <= realmCalibWave.InternalLevel + AppConfig.Instance.PlayerAttackMonsterLevelMatchingDeltaUp)
                        {
                            prac.PlayerMatchingMonsters.Add(playerWave);
                        }
                    }
                }
            }
            return prac;
        }
        /// <summary>
        /// Flattens every 16-bit field into id/value pairs. Each id used here needs a matching case
        /// in ApplyPlayerParams16ToPlayer, or the value is written but never restored.
        /// </summary>
        public PlayerParameter16[] GetPlayerParams16FromPlayer()
        {
            PlayerParameter16[] pps =
            {
                new PlayerParameter16(PP_MG_LEVEL_ID, this.MGLevel),
                new PlayerParameter16(PP_HAMMER_LEVEL_ID, this.HammerLevel),
                new PlayerParameter16(PP_RED_CRYSTAL_LEVEL_ID, this.RedCrystalLevel),
                new PlayerParameter16(PP_GREEN_CRYSTAL_LEVEL_ID, this.GreenCrystalLevel),
                new PlayerParameter16(PP_CANNON_LEVEL_ID, this.CannonLevel),
                new PlayerParameter16(PP_AA_GUN_LEVEL_ID, this.AAGunLevel),

                new PlayerParameter16(PP_MG_DISCOUNT_ID, this.MGDiscount),
                new PlayerParameter16(PP_HAMMER_DISCOUNT_ID, this.HammerDiscount),
                new PlayerParameter16(PP_RED_CRYSTAL_DISCOUNT_ID, this.RedCrystalDiscount),
                new PlayerParameter16(PP_GREEN_CRYSTAL_DISCOUNT_ID, this.GreenCrystalDiscount),
                new PlayerParameter16(PP_CANNON_DISCOUNT_ID, this.CannonDiscount),
                new PlayerParameter16(PP_AA_GUN_DISCOUNT_ID, this.AAGunDiscount),
                
                new PlayerParameter16(PP_ADDITIONAL_LIVES_ID, this.AdditionalLives),
                new PlayerParameter16(PP_ADDITIONAL_GOLD_PERC_ID, this.AdditionalGoldPerc),
                new PlayerParameter16(PP_VICTORIES_FOR_CURRENT_DIFF_LEVEL_ID, this.VictoriesForCurrentLevel),
                new PlayerParameter16(PP_NEXT_REALM_INDEX_ID, this.NextRealmIndex),
                new PlayerParameter16(PP_NEXT_DEFENSE_CHAL_INDEX_ID, this.NextDefenseChalIndex),
                new PlayerParameter16(PP_NEXT_ATTACK_CHAL_INDEX_ID, this.NextAttackChalIndex),
                new PlayerParameter16(PP_NEXT_DEFENSE_CHAL_RES_ID_ID, this.NextDefenseChalResId),
                new PlayerParameter16(PP_NEXT_ATTACK_CHAL_RES_ID_ID, this.NextAttackChalResId)
            };
            return pps;
        }
        /// <summary>
        /// Flattens the monster experience values, the last challenge reset time and the tutorial
        /// flags into 32-bit pairs. The reset time is converted by DateUtils.DateToUInt32, so it
        /// keeps only the precision that conversion keeps.
        /// </summary>
        public PlayerParameter32[] GetPlayerParams32FromPlayer()
        {
            PlayerParameter32[] pps =
                {
                new PlayerParameter32(PP_BIG_SPIDER_EXP_ID, this.BigSpiderExp),
                new PlayerParameter32(PP_HUGE_SPIDER_EXP_ID, this.HugeSpiderExp),
                new PlayerParameter32(PP_BLUE_DEMON_WOLF_EXP_ID, this.BlueDemonWolfExp),
                new PlayerParameter32(PP_DEMON_BAT_EXP_ID, this.DemonBatExp),
                new PlayerParameter32(PP_COBRA_EXP_ID, this.CobraExp),
                new PlayerParameter32(PP_KING_COBRA_EXP_ID, this.KingCobraExp),
                new PlayerParameter32(PP_ORC_SLINGER_EXP_ID, this.OrcSlingerExp),
                new PlayerParameter32(PP_ORC_CHIEF_EXP_ID, this.OrcChiefExp),
                new PlayerParameter32(PP_HUGE_DEMON_BAT_EXP_ID, this.HugeDemonBatExp),
                new PlayerParameter32(PP_SMALL_SPIDER_EXP_ID, this.SmallSpiderExp),

                new PlayerParameter32(PP_LAST_CHAL_RESET_ID, DateUtils.DateToUInt32(LastChalResetDateTimeUtc)),
                new PlayerParameter32(PP_TUTORIAL_DISPLAY_STATUS_ID, (uint)TutorialDisplayStatus)
            };
            return pps;
        }
        /// <summary>
        /// Assigns each recognised id to its field in array order, so a repeated id ends with its
        /// last value. Unknown ids are ignored, and fields whose id is absent keep their current or
        /// default values.
        /// </summary>
        public void ApplyPlayerParams16ToPlayer(PlayerParameter16[] pps)
        {
            for (int j = 0; j < pps.Length; j++)
            {
                switch (pps[j].ID)
                {
                    case PP_MG_LEVEL_ID: this.MGLevel = pps[j].Value; break;
                    case PP_HAMMER_LEVEL_ID: this.HammerLevel = pps[j].Value; break;
                    case PP_RED_CRYSTAL_LEVEL_ID: this.RedCrystalLevel = pps[j].Value; break;
                    case PP_GREEN_CRYSTAL_LEVEL_ID: this.GreenCrystalLevel = pps[j].Value; break;
                    case PP_CANNON_LEVEL_ID: this.CannonLevel = pps[j].Value; break;
                    case PP_AA_GUN_LEVEL_ID: this.AAGunLevel = pps[j].Value; break;

                    case PP_MG_DISCOUNT_ID: this.MGDiscount = pps[j].Value; break;
                    case PP_HAMMER_DISCOUNT_ID: this.HammerDiscount = pps[j].Value; break;
                    case PP_RED_CRYSTAL_DISCOUNT_ID: this.RedCrystalDiscount = pps[j].Value; break;
                    case PP_GREEN_CRYSTAL_DISCOUNT_ID: this.GreenCrystalDiscount = pps[j].Value; break;
                    case PP_CANNON_DISCOUNT_ID: this.CannonDiscount = pps[j].Value; break;
                    case PP_AA_GUN_DISCOUNT_ID: this.AAGunDiscount = pps[j].Value; break;

                    case PP_ADDITIONAL_LIVES_ID: AdditionalLives = pps[j].Value; break;
                    case PP_ADDITIONAL_GOLD_PERC_ID: AdditionalGoldPerc = pps[j].Value; break;
                    case PP_VICTORIES_FOR_CURRENT_DIFF_LEVEL_ID: VictoriesForCurrentLevel = pps[j].Value; break;
                    case PP_NEXT_REALM_INDEX_ID: NextRealmIndex = pps[j].Value; break;
                    case PP_NEXT_DEFENSE_CHAL_INDEX_ID: NextDefenseChalIndex = pps[j].Value; break;
                    case PP_NEXT_ATTACK_CHAL_INDEX_ID: NextAttackChalIndex = pps[j].Value; break;
                    case PP_NEXT_DEFENSE_CHAL_RES_ID_ID: NextDefenseChalResId = pps[j].Value; break;
                    case PP_NEXT_ATTACK_CHAL_RES_ID_ID: NextAttackChalResId = pps[j].Value; break;
                }
            }
        }
        /// <summary>
        /// Same matching rules as the 16-bit version, but for the experience values, the reset time
        /// and the tutorial flags.
        /// </summary>
        public void ApplyPlayerParams32ToPlayer(PlayerParameter32[] pps)
        {
            for (int j = 0; j < pps.Length; j++)
            {
                switch (pps[j].ID)
                {
                    // The challenge resource ids are skipped here, so they can only be set from
                    // the 16-bit parameters.
                    case PP_NEXT_DEFENSE_CHAL_RES_ID_ID: continue;
                    case PP_NEXT_ATTACK_CHAL_RES_ID_ID: continue;

                    case PP_BIG_SPIDER_EXP_ID: BigSpiderExp = pps[j].Value; break;
                    case PP_HUGE_SPIDER_EXP_ID: HugeSpiderExp = pps[j].Value; break;
                    case PP_BLUE_DEMON_WOLF_EXP_ID: BlueDemonWolfExp = pps[j].Value; break;
                    case PP_DEMON_BAT_EXP_ID: DemonBatExp = pps[j].Value; break;
                    case PP_COBRA_EXP_ID: CobraExp = pps[j].Value; break;
                    case PP_KING_COBRA_EXP_ID: KingCobraExp = pps[j].Value; break;
                    case PP_ORC_SLINGER_EXP_ID: OrcSlingerExp = pps[j].Value; break;
                    case PP_ORC_CHIEF_EXP_ID: OrcChiefExp = pps[j].Value; break;
                    case PP_HUGE_DEMON_BAT_EXP_ID: HugeDemonBatExp = pps[j].Value; break;
                    case PP_SMALL_SPIDER_EXP_ID: SmallSpiderExp = pps[j].Value; break;
                    
                    // Reverses DateUtils.DateToUInt32, so a value read back equals the saved time
                    // only to the precision of that encoding.
                    case PP_LAST_CHAL_RESET_ID: LastChalResetDateTimeUtc = DateUtils.UInt32ToDate(pps[j].Value); break;
                    case PP_TUTORIAL_DISPLAY_STATUS_ID: TutorialDisplayStatus = (TutorialEnum)pps[j].Value; break;

                }
            }
        }

        public void AddRealm(Realm realm)
        {
            Realms.Add(realm);
        }

        /// <summary>
        /// Removes the first entry equal to the argument. Nothing happens when the realm is not in
        /// the list.
        /// </summary>
        public void RemoveRealm(Realm realm)
        {
            Realms.Remove(realm);
        }
        
        /// <summary>
        /// Simulates time passing by moving the stored timestamps back instead of moving the clock
        /// forward. AddHours(2) with a reset at 10:00 sets it to 08:00, so two more hours appear to
        /// have elapsed for challenge resets and for every realm building's collection.
        /// </summary>
        public void AddHours(double hours)
        {
            LastChalResetDateTimeUtc = LastChalResetDateTimeUtc.AddHours(-hours);
            foreach (Realm realm in Realms) realm.Building.LastCollectUtc = realm.Building.LastCollectUtc.AddHours(-hours);
            UI.Instance.UpdateChallengeButtons();
        }

        /// <summary>
        /// The order matters. The game realm is reset, including its environment, before the new
        /// template loads, so towers from the previous realm are gone. The new challenge becomes
        /// current before its realm template and tower places are shown. The terrain is reset and
        /// roads are redrawn last.
        /// </summary>
        public void LoadNextRealmDefCha()
        {
            var nextRealmDefCha = RealmDefCha.GetRandomRealmDefChaForCurrentPlayer();
            // reset existing tower places and remove towers
            Cache.GameRealmEngine.ResetGameRealm(resetEnvironment: true);
            nextRealmDefCha.ResetProgress();
            this.CurrentRealmDefCha = nextRealmDefCha;
            nextRealmDefCha.Realm.LoadRealmTemplate(nextRealmDefCha.Realm.Building, computeBestAreaCoverage: true);
            Camera cam = Cache.MainCamera;
            // The camera is placed at the first point of the realm's camera path, so that path
            // must contain at least one point.
            cam.transform.position = new Vector3(nextRealmDefCha.Realm.CameraPath[0].x, nextRealmDefCha.Realm.CameraPath[0].y, nextRealmDefCha.Realm.CameraPath[0].z);
            nextRealmDefCha.Realm.ShowTowerPlaces();
            // The same description text goes to both the defense panel and the pause menu.
            string desc = nextRealmDefCha.Description;
            Cache.Defense_RealmDescription.text = desc;
            Cache.PauseMenu_Content.text = desc;

            TerrainUtils.ResetTerrain();
            TerrainUtils.DrawRoads(Cache.PathsRoot);
        }

        /// <summary>
        /// Returns the first owned realm with that index, or null when none has it.
        /// </summary>
        public Realm GetMyRealmByIndex(ushort realmIndex)
        {
            foreach (Realm realm in this.Realms)
            {
                if (realmIndex == realm.RealmIndex) return realm;
            }
            return null;
        }

        /// <summary>
        /// Widens the matching discount counter to int. Unknown tower types get no discount.
        /// </summary>
        public int GetTowerDiscount(int towerTypeId)
        {
            if (towerTypeId == BalanceParams.MG_TOWER_TYPE.Id) return MGDiscount;
            if (towerTypeId == BalanceParams.HAMMER_TOWER_TYPE.Id) return HammerDiscount;
            if (towerTypeId == BalanceParams.RED_CRYSTAL_TOWER_TYPE.Id) return RedCrystalDiscount;
            if (towerTypeId == BalanceParams.GREEN_CRYSTAL_TOWER_TYPE.Id) return GreenCrystalDiscount;
            if (towerTypeId == BalanceParams.CANNON_TOWER_TYPE.Id) return CannonDiscount;
            if (towerTypeId == BalanceParams.AA_GUN_TOWER_TYPE.Id) return AAGunDiscount;
            return 0;
        }

        /// <summary>
        /// An unknown tower type changes nothing.
        /// </summary>
        public void IncreaseTowerDiscount(int towerTypeId)
        {
            if (towerTypeId == BalanceParams.MG_TOWER_TYPE.Id) MGDiscount++;
            else if (towerTypeId == BalanceParams.HAMMER_TOWER_TYPE.Id) HammerDiscount++;
            else if (towerTypeId == BalanceParams.RED_CRYSTAL_TOWER_TYPE.Id) RedCrystalDiscount++;
            else if (towerTypeId == BalanceParams.GREEN_CRYSTAL_TOWER_TYPE.Id) GreenCrystalDiscount++;
            else if (towerTypeId == BalanceParams.CANNON_TOWER_TYPE.Id) CannonDiscount++;
            else if (towerTypeId == BalanceParams.AA_GUN_TOWER_TYPE.Id) AAGunDiscount++;
        }

        /// <summary>
        /// A tower counts as activated when its level is not 0, which includes the debug case where
        /// GetTowerLevel reports 1.
        /// </summary>
        public bool TowerActivated(int towerTypeId)
        {
            return (GetTowerLevel(towerTypeId) != 0);
        }

        /// <summary>
        /// Unknown tower types report level 0. With DEBUG_ALL_TOWERS_ON, any level 0, including an
        /// unknown type, reads as 1.
        /// </summary>
        public ushort GetTowerLevel(int towerTypeId)
        {
            ushort towerLevel = 0;
            if (towerTypeId == BalanceParams.MG_TOWER_TYPE.Id) towerLevel = MGLevel;
            else if (towerTypeId == BalanceParams.HAMMER_TOWER_TYPE.Id) towerLevel = HammerLevel;
            else if (towerTypeId == BalanceParams.RED_CRYSTAL_TOWER_TYPE.Id) towerLevel = RedCrystalLevel;
            else if (towerTypeId == BalanceParams.GREEN_CRYSTAL_TOWER_TYPE.Id) towerLevel = GreenCrystalLevel;
            else if (towerTypeId == BalanceParams.CANNON_TOWER_TYPE.Id) towerLevel = CannonLevel;
            else if (towerTypeId == BalanceParams.AA_GUN_TOWER_TYPE.Id) towerLevel = AAGunLevel;
            if (towerLevel == 0 && Constants.DEBUG_ALL_TOWERS_ON == true) towerLevel = 1;
            return towerLevel;
        }
        /// <summary>
        /// The base level is read through GetTowerLevel, so with DEBUG_ALL_TOWERS_ON a tower at 0
        /// is stored as 1 + delta. For example, delta 1 stores 2 instead of 1. The sum is cast back
        /// to ushort.
        /// </summary>
        public void IncreaseTowerLevel(int towerTypeId, ushort delta)
        {
            ushort towerLevel = GetTowerLevel(towerTypeId);
            if (towerTypeId == BalanceParams.MG_TOWER_TYPE.Id) MGLevel = (ushort)(towerLevel + delta);
            else if (towerTypeId == BalanceParams.HAMMER_TOWER_TYPE.Id) HammerLevel = (ushort)(towerLevel + delta);
            else if (towerTypeId == BalanceParams.RED_CRYSTAL_TOWER_TYPE.Id) RedCrystalLevel = (ushort)(towerLevel + delta);
            else if (towerTypeId == BalanceParams.GREEN_CRYSTAL_TOWER_TYPE.Id) GreenCrystalLevel = (ushort)(towerLevel + delta);
            else if (towerTypeId == BalanceParams.CANNON_TOWER_TYPE.Id) CannonLevel = (ushort)(towerLevel + delta);
            else if (towerTypeId == BalanceParams.AA_GUN_TOWER_TYPE.Id) AAGunLevel = (ushort)(towerLevel + delta);
        }
        /// <summary>
        /// True when at least one upgrade is both affordable and aimed at an activated tower.
        /// Affordability uses the same 0.01 tolerance as CanPay.
        /// </summary>
        public bool CanDoAnyUpgrade
        {
            get
            {
                for (int i = 0; i < Upgrade.AllUpgrades.Length; i++)
                {
                    if (this.CanPay(Upgrade.AllUpgrades[i].Cost))
                        if (this.TowerActivated(Upgrade.AllUpgrades[i].TowerTypeId)) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if tutorial has been displayed earlier
        /// </summary>
        public bool TutorialDisplayed(TutorialEnum tutorial)
        {
            // Tutorial statuses are combined as bit flags, so this is true only when every bit of
            // the argument is set. A combined argument therefore requires all of its parts to have
            // been shown.
            return ((TutorialDisplayStatus & tutorial) == tutorial);
        }
        public void MarkTutorialAsDisplayed(TutorialEnum tutorial)
        {
            // Sets the bits without clearing any others, so marking a tutorial again changes
            // nothing.
            TutorialDisplayStatus |= tutorial;
        }
        /// <summary>
        /// These gate properties read Player.Current rather than this instance. They reflect the
        /// current player's flags whichever instance is asked, and they throw when Current is null.
        /// </summary>
        public bool ShouldSeeRealmsButton
        {
            get { return Current.TutorialDisplayed(TutorialEnum.Realms); }
        }
        public bool ShouldSeeTowersButton
        {
            get { return Current.TutorialDisplayed(TutorialEnum.Towers); }
        }
        public bool ShouldSeeInventoryButton
        {
            get { return Current.TutorialDisplayed(TutorialEnum.Inventory); }
        }
        public bool AttackButtonEnabled
        {
            get { return Current.TutorialDisplayed(TutorialEnum.Attack); }
        }
    
        public bool ShouldSeeMonstersButton
        {
            get { return Current.TutorialDisplayed(TutorialEnum.Monsters); }
        }

        /// <summary>
        /// Process-wide current player shared by the button-gating properties. Assigning it
        /// replaces the instance they read.
        /// </summary>
        public static Player Current
        {
            get { return current; }
            set { current = value; }
        }

        /// <summary>
        /// Passes this instance, not Current, along with the flag that tells DataAccess whether to
        /// force the save to AWS.
        /// </summary>
        public void SaveCurrentPlayer(bool forceSaveToAWS)
        {
            DataAccess.SaveCurrentPlayer(this, forceSaveToAWS);
        }

        /// <summary>
        /// Gets next 16-bit realm index that is not taken by any current players realm
        /// </summary>
        public ushort GetNextRealmIndex()
        {
            // Starts at NextRealmIndex and steps with UShortUtils.AddOneCircular past any index
            // already used by an owned realm. For example, with NextRealmIndex 3 and realms using
            // 3 and 4, it returns 5 and stores 6. This keeps realm indexes unique, which
            // DistributeAttackOnRealms relies on.
            ushort i = NextRealmIndex;

            bool found;
            do
            {
                found = false;

                foreach (Realm myRealm in Realms)
                {
                    if (myRealm.RealmIndex == i)
                    {
                        found = true;
                    }
                }

                if (found)
                {
                    i = UShortUtils.AddOneCircular(i);
                }
            } while (found);

            NextRealmIndex = UShortUtils.AddOneCircular(i);
            return i;
        }

        public void DistributeAttackOnRealms(Attack[] attacks)
        {
            // A null array leaves every realm's existing Attacks list unchanged.
            if (attacks != null)
            {
                // dictionary of realms to realmIds that are loaded for the player;
                Dictionary<int, Realm> realmsDict = new Dictionary<int, Realm>();

                // Each realm's list is replaced before distribution, so earlier attacks are
                // dropped rather than duplicated. Two realms sharing a RealmIndex would make
                // Dictionary.Add throw ArgumentException.
                foreach (Realm r in Realms)
                {
                    r.Attacks = new List<Attack>();
                    realmsDict.Add(r.RealmIndex, r);
                }

                foreach (Attack attack in attacks)
                {
                    Realm r;
                    // Attacks whose realm index matches no owned realm are dropped.
                    if (realmsDict.TryGetValue(attack.RealmIndex, out r))
                    {
                        r.Attacks.Add(attack);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A class that represents a 16-bit player parameter (id [ushort] / value [ushort])
    /// </summary>
    public class PlayerParameter16
    {
        /// <summary>
        /// Id/value pair used to save the 16-bit player fields. The ID selects the field through
        /// the Apply methods' switch.
        /// </summary>
        public ushort ID;
        public ushort Value;
        public PlayerParameter16(ushort id, ushort value)
        {
            this.ID = id;
            this.Value = value;
        }
    }

    /// <summary>
    /// A class that represents a 32-bit player parameter (id [ushort] / value [uint])
    /// </summary>
    public class PlayerParameter32
    {
        /// <summary>
        /// Same pairing as PlayerParameter16, with a 32-bit value for experience, the encoded reset
        /// time and the tutorial flags.
        /// </summary>
        public ushort ID;
        public uint Value;
        public PlayerParameter32(ushort id, uint value)
        {
            this.ID = id;
            this.Value = value;
        }
    }


}
