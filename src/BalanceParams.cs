/*
 * Holds the game's static balance catalogue: building, inventory-item, monster and tower
 * definitions, plus a few tuning constants and the formulas that convert between level and
 * experience. Inventory items, monsters and towers are public static fields set by field
 * initializers. These run in textual order when the class is initialized, so tower definitions can
 * use the crystal item fields declared above them. Buildings, and every aggregate array and id
 * dictionary, are built on first property access and then cached, so later reads return the same
 * instances. Values from AppConfig.Instance and ResCache are either read once when a definition is
 * built or read again each time a stored lambda runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo {
    /// <summary>
    /// Collection of all balance data for buildings, monsters, towers and so on.
    /// </summary>
    public static class BalanceParams {

        #region BUILDINGS

        /// <summary>
        /// Backing fields for the lazily built mine definitions. Each stays null until its property
        /// is first read, and from then on it holds the only instance that property returns.
        /// </summary>
        private static BuildingType buildingTypeGreenCrystalMine; //0
        private static BuildingType buildingTypeRedCrystalMine; //1
        private static BuildingType buildingTypeBlueCrystalMine; //2

        /// <summary>
        /// Backing fields for the three buildings that have no hourly reward; they are filled
        /// lazily in the same way as the mines.
        /// </summary>
        private static BuildingType buildingTypeLostTemple; //3
        private static BuildingType buildingTypeAbandonedCamp; //4
        private static BuildingType buildingTypeTreasureChest; //5

        /// <summary>
        /// Builds the green mine definition on first access. Because the object is created here
        /// rather than in a field initializer, the AppConfig and ResCache values it copies are read
        /// at the moment of that first access, not when the class is initialized.
        /// </summary>
        public static BuildingType BuildingTypeGreenCrystalMine {
            get {
                // Checking for null means the definition is created only once. Every later call
                // returns the same object, so changes made to its properties are seen by every
                // holder.
                if (buildingTypeGreenCrystalMine == null) {
                    // ChanceToExplore and the resource and sprite are copied when this object is
                    // built. RewardPerHour is a lambda, so it reads MineResPerHourA and
                    // MineResPerHourB from AppConfig on every call. For example, if A were 10 and
                    // B were 5, level 3 would yield 10*3+5 = 35 green crystals. The same formula
                    // is used by all three mines.
                    buildingTypeGreenCrystalMine = new BuildingType {
                        Id = 1,
                        Name = "Green Crystal Mine",
                        RewardPerHour = level => new InventoryItem {
                            InventoryItemType = INVENTORY_TYPE_GREEN_CRYSTAL,
                            Quantity = AppConfig.Instance.MineResPerHourA * level + AppConfig.Instance.MineResPerHourB
                        },
                        Resource = ResCache.CrystalMineGreenResource,
                        IconSprite = ResCache.GreenCrystalsMineSprite,
                        ChanceToExplore = AppConfig.Instance.GreenCrystalMineChanceToExplore,
                        DefenseInstantRewardMultiplier = 1.0f
                    };
                }
                // Returns the cached instance; the lazy check above decides whether it was just
                // created.
                return buildingTypeGreenCrystalMine;
            }
        }

        /// <summary>
        /// Same pattern as the green mine, with Id 2. Its reward lambda produces
        /// INVENTORY_TYPE_RED_CRYSTAL and uses the same level formula, so the mines differ only in
        /// crystal kind, assets and explore chance.
        /// </summary>
        public static BuildingType BuildingTypeRedCrystalMine {
            get {
                if (buildingTypeRedCrystalMine == null) {
                    // The explore chance comes from RedCrystalMineChanceToExplore and is fixed at
                    // first access. DefenseInstantRewardMultiplier is 1.0 for all three mines.
                    buildingTypeRedCrystalMine = new BuildingType {
                        Id = 2,
                        Name = "Red Crystal Mine",
                        RewardPerHour = level => new InventoryItem {
                            InventoryItemType = INVENTORY_TYPE_RED_CRYSTAL,
                            Quantity = AppConfig.Instance.MineResPerHourA * level + AppConfig.Instance.MineResPerHourB
                        },
                        Resource = ResCache.CrystalMineRedResource,
                        IconSprite = ResCache.RedCrystalsMineSprite,
                        ChanceToExplore = AppConfig.Instance.RedCrystalMineChanceToExplore,
                        DefenseInstantRewardMultiplier = 1.0f
                    };
                }
                return buildingTypeRedCrystalMine;
            }
        }

        /// <summary>
        /// Blue mine, Id 3. It builds an INVENTORY_TYPE_BLUE_CRYSTAL reward with the same A*level+B
        /// quantity as the other mines.
        /// </summary>
        public static BuildingType BuildingTypeBlueCrystalMine {
            get {
                if (buildingTypeBlueCrystalMine == null) {
                    // Built lazily like the other mines, so the first reader triggers the ResCache
                    // and AppConfig reads.
                    buildingTypeBlueCrystalMine = new BuildingType {
                        Id = 3,
                        Name = "Blue Crystal Mine",
                        RewardPerHour = level => new InventoryItem {
                            InventoryItemType = INVENTORY_TYPE_BLUE_CRYSTAL,
                            Quantity = AppConfig.Instance.MineResPerHourA * level + AppConfig.Instance.MineResPerHourB
                        },
                        Resource = ResCache.CrystalMineBlueResource,
                        IconSprite = ResCache.BlueCrystalsMineSprite,
                        ChanceToExplore = AppConfig.Instance.BlueCrystalMineChanceToExplore,
                        DefenseInstantRewardMultiplier = 1.0f
                    };
                }
                return buildingTypeBlueCrystalMine;
            }
        }

        /// <summary>
        /// Lost Temple, Id 4. Its RewardPerHour and IconSprite are null, so anything that invokes
        /// RewardPerHour on this type gets a NullReferenceException. Its defense multiplier comes
        /// from AppConfig instead of being 1.0.
        /// </summary>
        public static BuildingType BuildingTypeLostTemple {
            get {
                if (buildingTypeLostTemple == null) {
                    // The defense multiplier is copied from AppConfig once, when this object is
                    // created.
                    buildingTypeLostTemple = new BuildingType {
                        Id = 4,
                        Name = "Lost Temple",
                        RewardPerHour = null,
                        Resource = ResCache.LostTempleResource,
                        IconSprite = null,
                        ChanceToExplore = AppConfig.Instance.LostTempleChanceToExplore,
                        DefenseInstantRewardMultiplier = AppConfig.Instance.LostTempleDefenseInstantRewardMultiplier
                    };
                }
                return buildingTypeLostTemple;
            }
        }

        /// <summary>
        /// Abandoned Camp, Id 5. It has the same shape as the temple: no hourly reward, no icon,
        /// and an explore chance and defense multiplier copied from AppConfig.
        /// </summary>
        public static BuildingType BuildingTypeAbandonedCamp {
            get {
                if (buildingTypeAbandonedCamp == null) {
                    buildingTypeAbandonedCamp = new BuildingType {
                        Id = 5,
                        Name = "Abandoned Camp",
                        RewardPerHour = null,
                        Resource = ResCache.AbandonedCampResource,
                        IconSprite = null,
                        ChanceToExplore = AppConfig.Instance.AbandonedCampChanceToExplore,
                        DefenseInstantRewardMultiplier = AppConfig.Instance.AbandonedCampDefenseInstantRewardMultiplier
                    };
                }
                return buildingTypeAbandonedCamp;
            }
        }

        /// <summary>
        /// Treasure Chest, Id 6. It is again a non-producing building whose values come from the
        /// TreasureChest* AppConfig settings.
        /// </summary>
        public static BuildingType BuildingTypeTreasureChest {
            get {
                if (buildingTypeTreasureChest == null) {
                    buildingTypeTreasureChest = new BuildingType {
                        Id = 6,
                        Name = "Treasure Chest",
                        RewardPerHour = null,
                        Resource = ResCache.TreasureChestResource,
                        IconSprite = null,
                        ChanceToExplore = AppConfig.Instance.TreasureChestChanceToExplore,
                        DefenseInstantRewardMultiplier = AppConfig.Instance.TreasureChestDefenseInstantRewardMultiplier
                    };
                }
                return buildingTypeTreasureChest;
            }
        }

        /// <summary>
        /// Cached list of all building definitions; null until BuildingTypes is first read.
        /// </summary>
        private static BuildingType[] buildingTypes;

        /// <summary>
        /// The order here is the index order used by BuildingsChanceToExploreDistribution: green,
        /// red, blue, temple, camp, chest. Each Id is its index plus one. Reading this property
        /// triggers the lazy construction of all six definitions.
        /// </summary>
        public static BuildingType[] BuildingTypes {
            get {
                if (buildingTypes == null) {
                    // Holds the same instances the individual properties return, not copies, so a
                    // definition found through this array is the one cached in its backing field.
                    buildingTypes = new BuildingType[] {
                        BuildingTypeGreenCrystalMine, BuildingTypeRedCrystalMine, BuildingTypeBlueCrystalMine, BuildingTypeLostTemple, BuildingTypeAbandonedCamp, BuildingTypeTreasureChest
                    };
                }
                return buildingTypes;
            }
        }

        /// <summary>
        /// Id-to-building lookup, built from BuildingTypes on first access.
        /// </summary>
        private static Dictionary<ushort, BuildingType> buildingTypeDict;

        /// <summary>
        /// The returned dictionary is the cached instance itself, so any Add or Remove by a caller
        /// changes the lookup for everyone.
        /// </summary>
        public static Dictionary<ushort, BuildingType> BuildingTypeDict {
            get {
                if (buildingTypeDict == null) {
                    buildingTypeDict = new Dictionary<ushort, BuildingType>();
                    // Each pass through the loop reads the BuildingTypes property again; after the
                    // first read it only returns the cached array.
                    for (int i = 0; i < BuildingTypes.Length; i++) {
                        // Dictionary.Add throws ArgumentException on a duplicate key, so two
                        // buildings with the same Id would make the first access fail. The Ids 1
                        // to 6 here are distinct.
                        buildingTypeDict.Add(BuildingTypes[i].Id, BuildingTypes[i]);
                    }
                }
                return buildingTypeDict;
            }
        }

        /// <summary>
        /// Cache of the explore chances, kept in parallel with BuildingTypes.
        /// </summary>
        private static float[] buildingsChanceToExploreDistribution;

        /// <summary>
        /// Element i is BuildingTypes[i].ChanceToExplore, so index 0 is the green mine and index 5
        /// the chest. The values are copied once, so a later change to a building's ChanceToExplore
        /// or to AppConfig does not show up in this array.
        /// </summary>
        public static float[] BuildingsChanceToExploreDistribution {
            get {
                if (buildingsChanceToExploreDistribution == null) {
                    // Sized from BuildingTypes, so the two arrays always have the same length and
                    // index alignment.
                    buildingsChanceToExploreDistribution = new float[BuildingTypes.Length];
                    for (int i = 0; i < BuildingTypes.Length; i++) {
                        // The raw AppConfig chances are copied without being normalised. The array
                        // holds whatever those six numbers are, and they need not add up to 1.
                        buildingsChanceToExploreDistribution[i] = BuildingTypes[i].ChanceToExplore;
                    }
                }
                return buildingsChanceToExploreDistribution;
            }
        }

        #endregion

        #region INVENTORY-ITEMS

        /// <summary>
        /// The crystal items are eager static fields, so their ResCache sprites are read during
        /// class initialization. They are declared before the towers that use them as upgrade
        /// currency, so those references are not null.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_GREEN_CRYSTAL = new ResourceInventoryItemType {
            Id = 1,
            Name = "Green Crystal",
            NamePlural = "Green Crystals",
            MinPlayerLevel = 1,
            IconSprite = ResCache.GreenCrystalsIconSprite,
            IconDisplayRelSize = 0.75f
        };

        /// <summary>
        /// Red crystal resource item, Id 2. It shares the 0.75 relative icon size and
        /// player-level-1 availability with the other crystals.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_RED_CRYSTAL = new ResourceInventoryItemType {
            Id = 2,
            Name = "Red Crystal",
            NamePlural = "Red Crystals",
            MinPlayerLevel = 1,
            IconSprite = ResCache.RedCrystalsIconSprite,
            IconDisplayRelSize = 0.75f
        };

        /// <summary>
        /// Blue crystal resource item, Id 3. It is the last of the three crystal currencies, and
        /// all three make up AllCrystalItemTypes.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_BLUE_CRYSTAL = new ResourceInventoryItemType {
            Id = 3,
            Name = "Blue Crystal",
            NamePlural = "Blue Crystals",
            MinPlayerLevel = 1,
            IconSprite = ResCache.BlueCrystalsIconSprite,
            IconDisplayRelSize = 0.75f
        };

        /// <summary>
        /// Tower shard items have Ids from 1001. TowerTypeId points at a tower's Id: here 2 is
        /// HAMMER_TOWER_TYPE. Finds yield between MinQuantityToFind and MaxQuantityToFind shards
        /// with the given probability, and RequiredToActivateTower is the count tied to that tower.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_HAMMER_TOWER_SHARD = new TowerShardInventoryItemType {
            Id = 1001,
            Name = "Hammer Tower Shard",
            NamePlural = "Hammer Tower Shards",
            MinPlayerLevel = 1,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.4f,
            RequiredToActivateTower = 8,
            TowerTypeId = 2,
            IconSprite = ResCache.HammerSpriteShard
        };

        /// <summary>
        /// TowerTypeId 4 is GREEN_CRYSTAL_TOWER_TYPE. The shard becomes available from player level
        /// 2 with a 0.3 find probability.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_GREEN_CRYSTAL_TOWER_SHARD = new TowerShardInventoryItemType {
            Id = 1002,
            Name = "Green Crystal Tower Shard",
            NamePlural = "Green Crystal Tower Shards",
            MinPlayerLevel = 2,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.3f,
            RequiredToActivateTower = 15,
            TowerTypeId = 4,
            IconSprite = ResCache.GreenCrystalTowerSpriteShard
        };

        /// <summary>
        /// TowerTypeId 5 is CANNON_TOWER_TYPE. It has a higher player level (3), a lower
        /// probability (0.25) and a larger activation count (20) than the hammer shard.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_CANNON_TOWER_SHARD = new TowerShardInventoryItemType {
            Id = 1003,
            Name = "Cannon Tower Shard",
            NamePlural = "Cannon Tower Shards",
            MinPlayerLevel = 3,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.25f,
            RequiredToActivateTower = 20,
            TowerTypeId = 5,
            IconSprite = ResCache.CannonSpriteShard
        };

        /// <summary>
        /// TowerTypeId 6 is AA_GUN_TOWER_TYPE, which has the highest player level and activation
        /// count of the tower shards listed here.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_AA_GUN_TOWER_SHARD = new TowerShardInventoryItemType {
            Id = 1004,
            Name = "AA Gun Tower Shard",
            NamePlural = "AA Gun Tower Shards",
            MinPlayerLevel = 5,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.25f,
            RequiredToActivateTower = 30,
            TowerTypeId = 6,
            IconSprite = ResCache.AAGunSpriteShard
        };

        /// <summary>
        /// Monster shard Ids are 2000 plus MonsterTypeId: 2003 refers to
        /// MONSTER_TYPE_BLUE_DEMON_WOLF, whose Id is 3. RequiredToActivateMonster takes the place
        /// of the tower shard's activation count.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_BLUE_DEMON_WOLF_SHARD = new MonsterShardInventoryItemType {
            Id = 2003,
            Name = "Blue Demon Wolf Shard",
            NamePlural = "Blue Demon Wolf Shards",
            MinPlayerLevel = 2,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.15f,
            RequiredToActivateMonster = 15,
            MonsterTypeId = 3,
            IconSprite = ResCache.BlueDemonWolfShard
        };

        /// <summary>
        /// Id 2005 maps to monster 5, MONSTER_TYPE_COBRA, following the 2000-plus-monster-Id
        /// pattern.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_COBRA_SHARD = new MonsterShardInventoryItemType {
            Id = 2005,
            Name = "Cobra Shard",
            NamePlural = "Cobra Shards",
            MinPlayerLevel = 2,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.2f,
            RequiredToActivateMonster = 20,
            MonsterTypeId = 5,
            IconSprite = ResCache.CobraShard
        };

        /// <summary>
        /// Id 2006 maps to monster 6, MONSTER_TYPE_KING_COBRA, available from player level 4.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_KING_COBRA_SHARD = new MonsterShardInventoryItemType {
            Id = 2006,
            Name = "King Cobra Shard",
            NamePlural = "King Cobra Shards",
            MinPlayerLevel = 4,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.2f,
            RequiredToActivateMonster = 25,
            MonsterTypeId = 6,
            IconSprite = ResCache.KingCobraShard
        };

        /// <summary>
        /// Id 2007 maps to monster 7, MONSTER_TYPE_ORC_SLINGER.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_ORC_SLINGER_SHARD = new MonsterShardInventoryItemType {
            Id = 2007,
            Name = "Orc Slinger Shard",
            NamePlural = "Orc Slinger Shards",
            MinPlayerLevel = 3,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.2f,
            RequiredToActivateMonster = 20,
            MonsterTypeId = 7,
            IconSprite = ResCache.OrcSlingerShard
        };

        /// <summary>
        /// Id 2008 maps to monster 8, MONSTER_TYPE_ORC_CHIEF. At player level 7 it has the highest
        /// level requirement among the shards.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_ORC_CHIEF_SHARD = new MonsterShardInventoryItemType {
            Id = 2008,
            Name = "Orc Chief Shard",
            NamePlural = "Orc Chief Shards",
            MinPlayerLevel = 7,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.2f,
            RequiredToActivateMonster = 30,
            MonsterTypeId = 8,
            IconSprite = ResCache.OrcChiefShard
        };

        /// <summary>
        /// Id 2009 maps to monster 9, MONSTER_TYPE_HUGE_DEMON_BAT.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_HUGE_DEMON_BAT_SHARD = new MonsterShardInventoryItemType {
            Id = 2009,
            Name = "Huge Demon Bat Shard",
            NamePlural = "Huge Demon Bat Shards",
            MinPlayerLevel = 6,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.2f,
            RequiredToActivateMonster = 25,
            MonsterTypeId = 9,
            IconSprite = ResCache.HugeDemonBatShard
        };

        /// <summary>
        /// Id 2010 maps to monster 10, MONSTER_TYPE_SMALL_SPIDER.
        /// </summary>
        public static InventoryItemType INVENTORY_TYPE_SMALL_SPIDER_SHARD = new MonsterShardInventoryItemType {
            Id = 2010,
            Name = "Small Spider Shard",
            NamePlural = "Small Spider Shards",
            MinPlayerLevel = 2,
            MinQuantityToFind = 1,
            MaxQuantityToFind = 4,
            ProbabilityToFind = 0.2f,
            RequiredToActivateMonster = 20,
            MonsterTypeId = 10,
            IconSprite = ResCache.SmallSpiderShard
        };

        /// <summary>
        /// Cached array of every item type; null until AllInventoryItemTypes is first read.
        /// </summary>
        private static InventoryItemType[] allInventoryItemTypes = null;
        /// <summary>
        /// Lists crystals, then tower shards, then monster shards. The array holds the field values
        /// as they are at first access, so if one of the public fields is reassigned after that,
        /// the array keeps the old instance.
        /// </summary>
        public static InventoryItemType[] AllInventoryItemTypes {
            get {
                if (allInventoryItemTypes == null) {
                    // The three item subclasses share the InventoryItemType element type, so one
                    // array holds all fourteen entries.
                    allInventoryItemTypes = new InventoryItemType[] { 
                        INVENTORY_TYPE_GREEN_CRYSTAL, 
                        INVENTORY_TYPE_RED_CRYSTAL, 
                        INVENTORY_TYPE_BLUE_CRYSTAL,
                        INVENTORY_TYPE_HAMMER_TOWER_SHARD,
                        INVENTORY_TYPE_GREEN_CRYSTAL_TOWER_SHARD,
                        INVENTORY_TYPE_CANNON_TOWER_SHARD,
                        INVENTORY_TYPE_AA_GUN_TOWER_SHARD,
                        INVENTORY_TYPE_BLUE_DEMON_WOLF_SHARD,
                        INVENTORY_TYPE_COBRA_SHARD,
                        INVENTORY_TYPE_KING_COBRA_SHARD,
                        INVENTORY_TYPE_ORC_SLINGER_SHARD,
                        INVENTORY_TYPE_ORC_CHIEF_SHARD,
                        INVENTORY_TYPE_HUGE_DEMON_BAT_SHARD,
                        INVENTORY_TYPE_SMALL_SPIDER_SHARD
                    };
                }
                return allInventoryItemTypes;
            }
        }

        /// <summary>
        /// Id-to-item lookup across crystals and both kinds of shard. This works because their Id
        /// ranges (1 to 3, 1001 and up, 2001 and up) do not overlap.
        /// </summary>
        private static Dictionary<ushort, InventoryItemType> inventoryItemTypesDict = null;
        /// <summary>
        /// Built once from AllInventoryItemTypes. A shared Id would make Dictionary.Add throw on
        /// the first access.
        /// </summary>
        public static Dictionary<ushort, InventoryItemType> InventoryItemTypesDict {
            get {
                if (inventoryItemTypesDict == null) {
                    inventoryItemTypesDict = new Dictionary<ushort, InventoryItemType>();
                    for (int i = 0; i < AllInventoryItemTypes.Length; i++) {
                        // The keys are ushort, so every item Id has to fit in 0 to 65535. The
                        // highest Id here is 2010.
                        inventoryItemTypesDict.Add(AllInventoryItemTypes[i].Id, AllInventoryItemTypes[i]);
                    }
                }
                return inventoryItemTypesDict;
            }
        }

        /// <summary>
        /// Cached subset holding only the three crystal currencies.
        /// </summary>
        private static InventoryItemType[] allCrystalItemTypes = null;
        /// <summary>
        /// These are the same instances as in AllInventoryItemTypes, so comparing by reference
        /// against either array gives the same result.
        /// </summary>
        public static InventoryItemType[] AllCrystalItemTypes {
            get {
                if (allCrystalItemTypes == null) {
                    allCrystalItemTypes = new InventoryItemType[] { 
                        INVENTORY_TYPE_GREEN_CRYSTAL, 
                        INVENTORY_TYPE_RED_CRYSTAL, 
                        INVENTORY_TYPE_BLUE_CRYSTAL
                    };
                }
                return allCrystalItemTypes;
            }
        }

        #endregion

        #region MONSTERS
        

        /// <summary>
        /// Every DefaultMaxHP uses base * MONSTER_HEALTH_EXP^(level-1). For the Big Spider, level 1
        /// gives 125 and level 3 gives 125*1.21 = 151.25. MONSTER_HEALTH_EXP is declared further
        /// down, but it is only read when the lambda runs, after class initialization, so it
        /// already holds 1.1 by then.
        /// </summary>
        public static MonsterType MONSTER_TYPE_BIG_SPIDER = new MonsterType {
            Id = 1,
            MonsterCategory = MonsterCategoriesEnum.Mass,
            Name = "Big Spider",
            NamePlural = "Big Spiders",
            MonsterLevelForUILevel1 = 13,
            MonstersInAGroup = 5,
            DefaultMaxHP = (level) => 125 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 6,
            DefaultSecsAfterMonsterSpawn = 1f,
            Resistance = (level) => 0,
            StunResistance = false,
            LocalScale = new Vector3(2f, 2f, 2f),
            LocalCenterPosition = new Vector3(0f, 0.1f, 0f),
            EffectLocalScale = new Vector3(2f, 2f, 2f),
            UseMiddlePath = false,
            CreateMonster = CreateSpider,
            HBSize = HBSize.Medium,
            PlayRunningAnimation = (monster, animation, animator) => {
                // The legacy Animation component plays "run" and stops any other clip, so a hit or
                // death clip that was playing is cut off.
                animation.Play("run", PlayMode.StopAll);
                // The clip speed follows the monster's current speed linearly. At the default
                // speed of 6 it is 6*0.36-0.6 = 1.56, and a speed of 5 gives 1.2.
                animation["run"].speed = monster.Speed * 0.36f - 0.6f;
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animation.Play("hit1", PlayMode.StopAll);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                // Picks one of the two death clips with about even odds on each death.
                if (UnityEngine.Random.Range(0f, 1f) > 0.5f) {
                    animation.Play("death1", PlayMode.StopAll);
                } else {
                    animation.Play("death2", PlayMode.StopAll);
                }
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionHealSelf() { 
                    // MonsterActionsDelegate is a factory. Each call builds new action objects and
                    // reads the AppConfig values at that moment, so the returned arrays do not
                    // share action instances.
                    AbsoluteHealthGain = AppConfig.Instance.BigSpiderAction0AbsoluteHealthGain,
                    MinMonsterLevel = AppConfig.Instance.BigSpiderAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.BigSpiderAction0CooldownSecs
                } 
            },
            SpriteNoFrame = ResCache.BigSpiderSpriteNoFrame
        };

        /// <summary>
        /// Huge category, one per group, with resistance 1 and stun resistance. Its HP base of 680
        /// grows by the same 1.1-per-level factor as every monster here.
        /// </summary>
        public static MonsterType MONSTER_TYPE_HUGE_SPIDER = new MonsterType {
            Id = 2,
            MonsterCategory = MonsterCategoriesEnum.Huge,
            Name = "Huge Spider",
            NamePlural = "Huge Spiders",
            MonsterLevelForUILevel1 = 8,
            MonstersInAGroup = 1,
            DefaultMaxHP = (level) => 680 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 5.5f,
            DefaultSecsAfterMonsterSpawn = 5f,
            Resistance = (level) => 1,
            StunResistance = true,
            LocalScale = new Vector3(4f, 4f, 4f),
            LocalCenterPosition = new Vector3(0f, 0.1f, 0f),
            EffectLocalScale = new Vector3(4f, 4f, 4f),
            UseMiddlePath = true,
            CreateMonster = CreateSpider,
            HBSize = HBSize.Big,
            PlayRunningAnimation = (monster, animation, animator) => {
                animation.Play("run", PlayMode.StopAll);
                // Unlike the Big Spider, the run clip speed is fixed at 0.7 and does not follow
                // the monster's speed.
                animation["run"].speed = 0.7f;
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animation.Play("hit1", PlayMode.StopAll);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animation.Play("death1", PlayMode.StopAll);
            },
            MonsterActionsDelegate = () => new MonsterAction[] {
                new MonsterActionHealArea {
                    // Area heal: the gain is proportional, and its radius and cooldown come from
                    // AppConfig on each call to the delegate.
                    ProportionalHealthGain = AppConfig.Instance.HugeSpiderAction0ProportionalHealthGain,
                    AreaRadius = AppConfig.Instance.HugeSpiderAction0AreaRadius,
                    MinMonsterLevel = AppConfig.Instance.HugeSpiderAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.HugeSpiderAction0CooldownSecs
                }
            },
            SpriteNoFrame = ResCache.HugeSpiderSpriteNoFrame
        };

        /// <summary>
        /// This one uses a Mecanim Animator rather than the legacy Animation, so its animation
        /// lambdas drive bool parameters instead of playing named clips.
        /// </summary>
        public static MonsterType MONSTER_TYPE_BLUE_DEMON_WOLF = new MonsterType {
            Id = 3,
            MonsterCategory = MonsterCategoriesEnum.None,
            Name = "Blue Demon Wolf",
            NamePlural = "Blue Demon Wolves",
            MonsterLevelForUILevel1 = 15,
            MonstersInAGroup = 2, 
            DefaultMaxHP = (level) => 270 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 8,
            DefaultSecsAfterMonsterSpawn = 2.9f,
            Resistance = (level) => 0,
            StunResistance = false,
            LocalScale = new Vector3(2.9f, 3.5f, 3.5f),
            LocalCenterPosition = new Vector3(0f, 0.5f, 0f),
            EffectLocalScale = new Vector3(3f, 2.41f, 2.41f),
            UseMiddlePath = false,
            CreateMonster = CreateBlueDemonWolf,
            HBSize = HBSize.Medium,
            PlayRunningAnimation = (monster, animation, animator) => {
                // Clearing "Take Damage" first lets the animator leave the hit state before "Run"
                // is set again.
                animator.SetBool("Take Damage", false);
                // Playback speed scales with movement: the default speed of 8 gives 8/7 ≈ 1.14.
                animator.speed = monster.Speed / 7;
                animator.SetBool("Run", true);
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.SetBool("Run", false);
                // A fixed speed of 2 for the hit reaction, independent of movement speed.
                animator.speed = 2;
                animator.SetBool("Take Damage", true);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 3;
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionSpeedUpSelf { 
                    // Self speed-up for a limited duration, gated by a minimum monster level and a
                    // cooldown from AppConfig.
                    ProportionalSpeedGain = AppConfig.Instance.BlueDemonWolfAction0ProportionalSpeedGain,
                    DurationSecs = AppConfig.Instance.BlueDemonWolfAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.BlueDemonWolfAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.BlueDemonWolfAction0CooldownSecs
                }
            },
            SpriteNoFrame = ResCache.BlueDemonWolfSpriteNoFrame
        };

        /// <summary>
        /// Air category with ten per group and the lowest HP base among the flyers (54). The large
        /// LocalCenterPosition height of 2.6 lifts its centre well above the ground.
        /// </summary>
        public static MonsterType MONSTER_TYPE_DEMON_BAT = new MonsterType {
            Id = 4,
            MonsterCategory = MonsterCategoriesEnum.Air,
            Name = "Demon Bat",
            NamePlural = "Demon Bats",
            MonsterLevelForUILevel1 = 13,
            MonstersInAGroup = 10,
            DefaultMaxHP = (level) => 54 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 7,
            DefaultSecsAfterMonsterSpawn = 0.5f,
            Resistance = (level) => 0,
            StunResistance = true,
            LocalScale = new Vector3(3f, 3f, 3f),
            LocalCenterPosition = new Vector3(0f, 2.6f, 0f),
            EffectLocalScale = new Vector3(1f, 1f, 1f),
            UseMiddlePath = false,
            CreateMonster = CreateBlackDemonBat,
            HBSize = HBSize.Small,
            PlayRunningAnimation = (monster, animation, animator) => {
                // Running only changes the animator speed, which is 7/4 = 1.75 at the default
                // speed. No bool parameter is set for the run or hit state.
                animator.speed = monster.Speed / 4;
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.speed = 3;
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 3;
                // Death is the only state this monster's lambdas drive through a bool ("Die"), at
                // speed 3.
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionSpeedUpSelf { 
                    ProportionalSpeedGain = AppConfig.Instance.DemonBatAction0ProportionalSpeedGain,
                    DurationSecs = AppConfig.Instance.DemonBatAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.DemonBatAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.DemonBatAction0CooldownSecs
                }
            },
            SpriteNoFrame = ResCache.DemonBatsSpriteNoFrame
        };

        /// <summary>
        /// Mass category, five per group. Its action raises its own resistance for a duration,
        /// rather than speeding it up or healing it.
        /// </summary>
        public static MonsterType MONSTER_TYPE_COBRA = new MonsterType {
            Id = 5,
            MonsterCategory = MonsterCategoriesEnum.Mass,
            Name = "Cobra",
            NamePlural = "Cobras",
            MonsterLevelForUILevel1 = 12,
            MonstersInAGroup = 5,
            DefaultMaxHP = (level) => 136 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 5.5f,
            DefaultSecsAfterMonsterSpawn = 1f,
            Resistance = (level) => 0,
            StunResistance = false,
            LocalScale = new Vector3(1.5f, 1.5f, 1.5f),
            LocalCenterPosition = new Vector3(0f, 0.9f, -0.5f),
            EffectLocalScale = new Vector3(3.5f, 3.5f, 3.5f),
            UseMiddlePath = false,
            CreateMonster = CreateBlueCobra,
            HBSize = HBSize.Medium,
            PlayRunningAnimation = (monster, animation, animator) => {
                animator.SetBool("Take Damage", false);
                // Divides by 3, so the default speed of 5.5 gives about 1.83.
                animator.speed = monster.Speed / 3;
                animator.SetBool("Slither", true);
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.SetBool("Slither", false);
                animator.speed = 2;
                animator.SetBool("Take Damage", true);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 3;
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionIncreaseSelfResistance { 
                    ResistanceAbsoluteGain = AppConfig.Instance.CobraAction0ResistanceAbsoluteGain,
                    DurationSecs = AppConfig.Instance.CobraAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.CobraAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.CobraAction0CooldownSecs
                }
            },
            SpriteNoFrame = ResCache.CobraSpriteNoFrame
        };

        /// <summary>
        /// Huge category with resistance 1 and speed 4. Its action raises resistance for monsters
        /// within AreaRadius instead of only itself.
        /// </summary>
        public static MonsterType MONSTER_TYPE_KING_COBRA = new MonsterType {
            Id = 6,
            MonsterCategory = MonsterCategoriesEnum.Huge,
            Name = "King Cobra",
            NamePlural = "King Cobras",
            MonsterLevelForUILevel1 = 7,
            MonstersInAGroup = 1,
            DefaultMaxHP = (level) => 750 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 4,
            DefaultSecsAfterMonsterSpawn = 4f,
            Resistance = (level) => 1,
            StunResistance = true,
            LocalScale = new Vector3(4f, 4f, 4f),
            LocalCenterPosition = new Vector3(0f, 0.9f, -0.5f),
            EffectLocalScale = new Vector3(4f, 4f, 4f),
            UseMiddlePath = true,
            CreateMonster = CreatePurpleCobra,
            HBSize = HBSize.Big,
            PlayRunningAnimation = (monster, animation, animator) => {
                animator.SetBool("Take Damage", false);
                // The default speed of 4 gives an animator speed of 4/3 ≈ 1.33.
                animator.speed = monster.Speed / 3;
                animator.SetBool("Slither", true);
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.speed = 2;
                animator.SetBool("Take Damage", true);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 3;
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionIncreaseAreaResistance { 
                    ResistanceAbsoluteGain = AppConfig.Instance.KingCobraAction0ResistanceAbsoluteGain,
                    DurationSecs = AppConfig.Instance.KingCobraAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.KingCobraAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.KingCobraAction0CooldownSecs,
                    AreaRadius = AppConfig.Instance.KingCobraAction0AreaRadius
                }
            },
            SpriteNoFrame = ResCache.KingCobraSpriteNoFrame
        };

        /// <summary>
        /// Regular category, two per group, with stun resistance but base resistance 0. Its HP base
        /// of 412 is the highest among the non-huge monsters.
        /// </summary>
        public static MonsterType MONSTER_TYPE_ORC_SLINGER = new MonsterType {
            Id = 7,
            MonsterCategory = MonsterCategoriesEnum.None,
            Name = "Orc Slinger",
            NamePlural = "Orc Slingers",
            MonsterLevelForUILevel1 = 12,
            MonstersInAGroup = 2,
            DefaultMaxHP = (level) => 412 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 6,
            DefaultSecsAfterMonsterSpawn = 3.3f,
            Resistance = (level) => 0,
            StunResistance = true,
            LocalScale = new Vector3(2f, 2f, 2f),
            LocalCenterPosition = new Vector3(0f, 1f, 0.4f),
            EffectLocalScale = new Vector3(3f, 3f, 3f),
            UseMiddlePath = false,
            CreateMonster = CreateGreenOrcSlinger,
            HBSize = HBSize.Small,
            PlayRunningAnimation = (monster, animation, animator) => {
                animator.SetBool("Take Damage", false);
                // The default speed of 6 gives an animator speed of 1.5.
                animator.speed = monster.Speed / 4;
                animator.SetBool("Run", true);
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.speed = 2;
                animator.SetBool("Take Damage", true);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 3;
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionIncreaseSelfResistance { 
                    ResistanceAbsoluteGain = AppConfig.Instance.OrcSlingerAction0ResistanceAbsoluteGain,
                    DurationSecs = AppConfig.Instance.OrcSlingerAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.OrcSlingerAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.OrcSlingerAction0CooldownSecs
                }
            },
            SpriteNoFrame = ResCache.OrcSlingerSpriteNoFrame
        };

        /// <summary>
        /// It has the highest HP base (840) and base resistance (2). Its action is an area
        /// resistance buff configured by the OrcChief* AppConfig values.
        /// </summary>
        public static MonsterType MONSTER_TYPE_ORC_CHIEF = new MonsterType {
            Id = 8,
            MonsterCategory = MonsterCategoriesEnum.Huge,
            Name = "Orc Chief",
            NamePlural = "Orc Chieves",
            MonsterLevelForUILevel1 = 5,
            MonstersInAGroup = 1,
            DefaultMaxHP = (level) => 840 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 4.5f,
            DefaultSecsAfterMonsterSpawn = 5f,
            Resistance = (level) => 2,
            StunResistance = true,
            LocalScale = new Vector3(4f, 4f, 4f),
            LocalCenterPosition = new Vector3(0f, 1f, 0.4f),
            EffectLocalScale = new Vector3(3f, 3f, 3f),
            UseMiddlePath = true,
            CreateMonster = CreateRedOrcSlinger,
            HBSize = HBSize.Big,
            PlayRunningAnimation = (monster, animation, animator) => {
                animator.SetBool("Take Damage", false);
                animator.speed = monster.Speed / 4;
                // This monster drives a "Walk" bool rather than "Run", so its controller has to
                // have that parameter.
                animator.SetBool("Walk", true);
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.speed = 2;
                animator.SetBool("Take Damage", true);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 2;
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionIncreaseAreaResistance { 
                    ResistanceAbsoluteGain = AppConfig.Instance.OrcChiefAction0ResistanceAbsoluteGain,
                    DurationSecs = AppConfig.Instance.OrcChiefAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.OrcChiefAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.OrcChiefAction0CooldownSecs,
                    AreaRadius = AppConfig.Instance.OrcChiefAction0AreaRadius
                }
            },
            SpriteNoFrame = ResCache.OrcChiefSpriteNoFrame
        };

        /// <summary>
        /// The category combines Air and Huge with a bitwise OR, so checks for either flag both
        /// match this monster.
        /// </summary>
        public static MonsterType MONSTER_TYPE_HUGE_DEMON_BAT = new MonsterType {
            Id = 9,
            MonsterCategory = MonsterCategoriesEnum.Air | MonsterCategoriesEnum.Huge,
            Name = "Huge Demon Bat",
            NamePlural = "Huge Demon Bats",
            MonsterLevelForUILevel1 = 12,
            MonstersInAGroup = 3,
            DefaultMaxHP = (level) => 200 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 7,
            DefaultSecsAfterMonsterSpawn = 1.85f,
            Resistance = (level) => 1,
            StunResistance = true,
            LocalScale = new Vector3(3f, 3f, 3f),
            LocalCenterPosition = new Vector3(0f, 2.6f, 0f),
            EffectLocalScale = new Vector3(2.7f, 2.7f, 2.7f),
            UseMiddlePath = true,
            CreateMonster = CreateHugeDemonBat,
            HBSize = HBSize.Medium,
            PlayRunningAnimation = (monster, animation, animator) => {
                animator.speed = monster.Speed / 4;
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animator.speed = 3;
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                animator.speed = 3;
                animator.SetBool("Die", true);
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionSpeedUpArea { 
                    // Area speed-up: nearby monsters get the proportional speed gain for
                    // DurationSecs, within AreaRadius.
                    ProportionalSpeedGain = AppConfig.Instance.HugeDemonBatAction0ProportionalSpeedGain,
                    DurationSecs = AppConfig.Instance.HugeDemonBatAction0DurationSecs,
                    MinMonsterLevel = AppConfig.Instance.HugeDemonBatAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.HugeDemonBatAction0CooldownSecs,
                    AreaRadius = AppConfig.Instance.HugeDemonBatAction0AreaRadius
                }
            },
            SpriteNoFrame = ResCache.HugeDemonBatSpriteNoFrame
        };

        /// <summary>
        /// Sixteen per group with an HP base of 30, the largest and weakest group. HBSize is not
        /// set here, so it keeps whatever default MonsterType gives it.
        /// </summary>
        public static MonsterType MONSTER_TYPE_SMALL_SPIDER = new MonsterType {
            Id = 10,
            MonsterCategory = MonsterCategoriesEnum.Mass,
            Name = "Small Spider",
            NamePlural = "Small Spiders",
            MonsterLevelForUILevel1 = 15,
            MonstersInAGroup = 16,
            DefaultMaxHP = (level) => 30 * Mathf.Pow(MONSTER_HEALTH_EXP, level - 1),
            DefaultSpeed = (level) => 8,
            DefaultSecsAfterMonsterSpawn = 0.317f,
            Resistance = (level) => 0,
            StunResistance = false,
            LocalScale = new Vector3(1f, 1f, 1f),
            LocalCenterPosition = new Vector3(0f, 0.1f, 0f),
            EffectLocalScale = new Vector3(2f, 2f, 2f),
            UseMiddlePath = false,
            CreateMonster = CreateSpiderBlack,
            PlayRunningAnimation = (monster, animation, animator) => {
                animation.Play("run", PlayMode.StopAll);
                // Same linear clip-speed rule as the Big Spider: the default speed of 8 gives
                // 8*0.36-0.6 = 2.28.
                animation["run"].speed = monster.Speed * 0.36f - 0.6f;
            },
            PlayHitAnimation = (monster, animation, animator) => {
                animation.Play("hit1", PlayMode.StopAll);
            },
            PlayDeathAnimation = (monster, animation, animator) => {
                if (UnityEngine.Random.Range(0f, 1f) > 0.5f) {
                    animation.Play("death1", PlayMode.StopAll);
                } else {
                    animation.Play("death2", PlayMode.StopAll);
                }
            },
            MonsterActionsDelegate = () => new MonsterAction[] { 
                new MonsterActionHealSelf() { 
                    AbsoluteHealthGain = AppConfig.Instance.SmallSpiderAction0AbsoluteHealthGain,
                    MinMonsterLevel = AppConfig.Instance.SmallSpiderAction0MinMonsterLevel,
                    CooldownSecs = AppConfig.Instance.SmallSpiderAction0CooldownSecs
                } 
            },
            SpriteNoFrame = ResCache.SmallSpidersSpriteNoFrame
        };
        
        /// <summary>
        /// Cached array of every monster definition; null until first read.
        /// </summary>
        private static MonsterType[] allMonsterTypes = null;
        /// <summary>
        /// Ordered by Id from 1 to 10. It captures the field values at first access, so a later
        /// reassignment of a MONSTER_TYPE_* field does not show up here.
        /// </summary>
        public static MonsterType[] AllMonsterTypes  {
            get {
                if (allMonsterTypes == null) {
                    // The same instances as the public fields, not copies.
                    allMonsterTypes = new MonsterType[] { 
                        MONSTER_TYPE_BIG_SPIDER,
                        MONSTER_TYPE_HUGE_SPIDER,
                        MONSTER_TYPE_BLUE_DEMON_WOLF,
                        MONSTER_TYPE_DEMON_BAT,
                        MONSTER_TYPE_COBRA,
                        MONSTER_TYPE_KING_COBRA,
                        MONSTER_TYPE_ORC_SLINGER,
                        MONSTER_TYPE_ORC_CHIEF,
                        MONSTER_TYPE_HUGE_DEMON_BAT,
                        MONSTER_TYPE_SMALL_SPIDER
                    };
                }
                return allMonsterTypes;
            }
        }

        /// <summary>
        /// Id-to-monster lookup, filled on first access from AllMonsterTypes.
        /// </summary>
        private static Dictionary<ushort, MonsterType> monsterTypeDict;
        public static Dictionary<ushort, MonsterType> MonsterTypeDict {
            get {
                if (monsterTypeDict == null) {
                    monsterTypeDict = new Dictionary<ushort, MonsterType>();
                    for (int i = 0; i < AllMonsterTypes.Length; i++) {
                        // The Ids 1 to 10 are unique, so Add does not throw. A duplicate Id would
                        // throw ArgumentException on the first access.
                        monsterTypeDict.Add(AllMonsterTypes[i].Id, AllMonsterTypes[i]);
                    }
                }
                return monsterTypeDict;
            }
        }

        /// <summary>
        /// Shared by the Big and Huge Spider definitions, so both get the same prefab and an aura
        /// size of 3. Their different on-screen sizes come from each type's LocalScale.
        /// </summary>
        private static GameObject CreateSpider(bool isSpecial) {
            // Instantiate returns an Object. The explicit cast throws InvalidCastException if the
            // cached resource is not a GameObject prefab.
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.SpiderResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Small Spider factory: a different prefab, but the same aura size of 3.
        /// </summary>
        private static GameObject CreateSpiderBlack(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.SpiderBlackResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Blue Demon Wolf factory using the wolf prefab.
        /// </summary>
        private static GameObject CreateBlueDemonWolf(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.BlueDemonWolfResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Black Demon Bat factory. Its special aura size is half the usual 3.
        /// </summary>
        private static GameObject CreateBlackDemonBat(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.BlackDemonBatResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 1.5f);
            return gameObject;
        }

        /// <summary>
        /// Huge Demon Bat factory with the standard aura size of 3.
        /// </summary>
        private static GameObject CreateHugeDemonBat(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.HugeDemonBatResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Factory for MONSTER_TYPE_COBRA.
        /// </summary>
        private static GameObject CreateBlueCobra(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.BlueCobraResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Factory for MONSTER_TYPE_KING_COBRA, which uses a separate prefab from the regular
        /// cobra.
        /// </summary>
        private static GameObject CreatePurpleCobra(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.PurpleCobraResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Factory for MONSTER_TYPE_ORC_SLINGER.
        /// </summary>
        private static GameObject CreateGreenOrcSlinger(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.GreenOrcSlingerResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Factory for MONSTER_TYPE_ORC_CHIEF, which uses the red slinger prefab.
        /// </summary>
        private static GameObject CreateRedOrcSlinger(bool isSpecial) {
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(ResCache.RedOrcSlingerResource);
            InitGenericMonsterInGameRealm(gameObject, isSpecial, 3);
            return gameObject;
        }

        /// <summary>
        /// Common setup for a freshly created monster. It attaches the monster under the shared
        /// monsters root, gives it a fixed starting world position, and adds an aura only for
        /// special spawns.
        /// </summary>
        private static void InitGenericMonsterInGameRealm(GameObject monster, bool isSpecial, float specialAuraSize) {
            // Setting transform.parent keeps the world pose, so the instance is grouped under
            // Cache.MonstersRoot without moving.
            monster.transform.parent = Cache.MonstersRoot.transform;
            // Places the new monster at world x = -2000, regardless of where the prefab or parent
            // sits.
            monster.transform.position = new Vector3(-2000, 0, 0);
            // Ordinary spawns stop here with no extra child object.
            if (isSpecial) {
                // The aura is parented to the monster, so it follows the monster's movement and is
                // destroyed along with it.
                var specialAura = UnityEngine.Object.Instantiate(ResCache.SpecialAuraResource);
                specialAura.transform.parent = monster.transform;
                specialAura.transform.localPosition = new Vector3(0, 0.01f, 0);
                // The height is squashed to 0.00001, so the aura is effectively a flat disc whose
                // width is specialAuraSize, for example 3 units, or 1.5 for the Black Demon Bat.
                // Because this scale is local, the monster's own scale multiplies it.
                specialAura.transform.localScale = new Vector3(specialAuraSize, 0.00001f, specialAuraSize);
            }
        }

        #endregion

        #region TOWERS

        /// <summary>
        /// Damage rises linearly with level. Level 1 gives 5.4+0.6 = 6.0 and level 5 gives 8.4,
        /// which is 6*(0.9+0.1*level). 400 shots per minute is one shot about every 0.15 s.
        /// Resource is a lambda, so the prefab is read from ResCache on each call, while
        /// SpriteNoFrame is copied once when the class is initialized.
        /// </summary>
        public static TowerType MG_TOWER_TYPE = new TowerType {
            Id = 1,
            Name = "Machine Gun",
            Description = "Has good damage against all kinds of monsters",
            BaseRange = 20f,
            BaseShotsPerMinutes = 400,
            BaseDamage = (level) => 5.4f + level * 0.6f,
            DamageType = DamageType.GroundAndAir,
            FullRotationTimeSecs = 0.9f,
            HasAreaDamage = false,
            Cost = 50,
            Resource = () => ResCache.MGTowerResource,
            PrimaryLevelUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            SecondaryLevelUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            LevelUpgradeCostMultiplier = 1,
            PrimaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            SecondaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            DiscountUpgradeCostMultiplier = 0.5f,
            SpriteNoFrame = ResCache.MGSpriteNoFrame
        };

        /// <summary>
        /// Area damage against ground targets only, with a stun of 0.3 s per hit. Level 1 deals
        /// 41+4.5 = 45.5. At 23 shots per minute it hits about every 2.6 s. FullRotationTimeSecs is
        /// not set here.
        /// </summary>
        public static TowerType HAMMER_TOWER_TYPE = new TowerType {
            Id = 2,
            Name = "Hammer",
            Description = "Shakes the ground and damage all monsters in his range. Stuns them for a short while",
            BaseRange = 15f,
            BaseShotsPerMinutes = 23f,
            StunDuration = 0.3f,
            BaseDamage = (level) => 41 + level * 4.5f,
            HasAreaDamage = true,
            DamageType = DamageType.Ground,
            Cost = 50f,
            Resource = () => ResCache.HammerTowerResource,
            PrimaryLevelUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            SecondaryLevelUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            LevelUpgradeCostMultiplier = 1,
            PrimaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            SecondaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            DiscountUpgradeCostMultiplier = 0.5f,
            SpriteNoFrame = ResCache.HammerSpriteNoFrame
        };

        /// <summary>
        /// A support tower: BaseDamage is null and DamageType is None, so invoking BaseDamage on it
        /// throws NullReferenceException. WillIncreaseDamagePerc gives 0.18+0.02*level, for example
        /// 0.20 at level 1 and 0.28 at level 5. Both upgrade paths cost only red crystals.
        /// </summary>
        public static TowerType RED_CRYSTAL_TOWER_TYPE = new TowerType {
            Id = 3,
            Name = "Red Crystal",
            Description = "Increases the damage of all nearby towers",
            BaseRange = 22f,
            BaseDamage = null,
            DamageType = DamageType.None,
            HasAreaDamage = false,
            Cost = 35f,
            WillIncreaseDamagePerc = level => 0.18f + level * 0.02f,
            Resource = () => ResCache.RedCrystalTowerResource,
            PrimaryLevelUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            SecondaryLevelUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            LevelUpgradeCostMultiplier = 2,
            PrimaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            SecondaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            DiscountUpgradeCostMultiplier = 1,
            SpriteNoFrame = ResCache.RedCrystalTowerSpriteNoFrame
        };

        /// <summary>
        /// A support tower like the red crystal one, but it increases speed: 0.16+0.02*level gives
        /// 0.18 at level 1. Every upgrade currency is green crystal, with the same 2x level and 1x
        /// discount multipliers.
        /// </summary>
        public static TowerType GREEN_CRYSTAL_TOWER_TYPE = new TowerType {
            Id = 4,
            Name = "Green Crystal",
            Description = "Increases the speed of all nearby towers",
            BaseRange = 22f,
            BaseDamage = null,
            HasAreaDamage = false,
            DamageType = DamageType.None,
            Cost = 35f,
            WillIncreaseSpeedPerc = level => 0.16f + level * 0.02f,
            Resource = () => ResCache.GreenCrystalTowerResource,
            PrimaryLevelUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            SecondaryLevelUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            LevelUpgradeCostMultiplier = 2,
            PrimaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            SecondaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            DiscountUpgradeCostMultiplier = 1,
            SpriteNoFrame = ResCache.GreenCrystalTowerSpriteNoFrame
        };
        
        /// <summary>
        /// Ground-only with slow turning (2.5 s per full rotation). Damage is 180+20*level, which
        /// is 200 at level 1 and follows the same 0.9+0.1*level shape as the machine gun and AA
        /// gun.
        /// </summary>
        public static TowerType CANNON_TOWER_TYPE = new TowerType {
            Id = 5,
            Name = "Cannon",
            Description = "Slow but powerful tower. Cannot hit flying monsters.",
            BaseRange = 20f,
            BaseShotsPerMinutes = 23f,
            BaseDamage = (level) => 180 + level * 20,
            DamageType = DamageType.Ground,
            FullRotationTimeSecs = 2.5f,
            HasAreaDamage = false,
            Cost = 50,
            Resource = () => ResCache.CannonTowerResource,
            PrimaryLevelUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            SecondaryLevelUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            LevelUpgradeCostMultiplier = 1,
            PrimaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            SecondaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            DiscountUpgradeCostMultiplier = 0.5f,
            SpriteNoFrame = ResCache.CannonSpriteNoFrame
        };

        /// <summary>
        /// Air-only. Damage is 32.4+3.6*level, so 36 at level 1 and 68.4 at level 10, which is
        /// 36*(0.9+0.1*level). 100 shots per minute means one every 0.6 s.
        /// </summary>
        public static TowerType AA_GUN_TOWER_TYPE = new TowerType {
            Id = 6,
            Name = "Anti-Air Gun",
            Description = "Very efficient against flying monsters",
            BaseRange = 20f,
            BaseShotsPerMinutes = 100f,
            BaseDamage = (level) => 32.4f + level * 3.6f,
            DamageType = DamageType.Air,
            FullRotationTimeSecs = 1.5f,
            HasAreaDamage = false,
            Cost = 50,
            Resource = () => ResCache.AAGunTowerResource,
            PrimaryLevelUpgradeInventoryItem = INVENTORY_TYPE_GREEN_CRYSTAL,
            SecondaryLevelUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            LevelUpgradeCostMultiplier = 1,
            PrimaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_RED_CRYSTAL,
            SecondaryDiscountUpgradeInventoryItem = INVENTORY_TYPE_BLUE_CRYSTAL,
            DiscountUpgradeCostMultiplier = 0.5f,
            SpriteNoFrame = ResCache.AAGunSpriteNoFrame
        };

        /// <summary>
        /// Cached array of every tower definition; null until first read.
        /// </summary>
        private static TowerType[] allTowerTypes = null; 
        /// <summary>
        /// Ordered by Id from 1 to 6. Like the other aggregate arrays, it keeps the instances the
        /// fields held at first access.
        /// </summary>
        public static TowerType[] AllTowerTypes {
            get {
                if (allTowerTypes == null) {
                    // The red and green crystal support towers sit in the same array as the damage
                    // towers, so code walking this list meets the null BaseDamage entries too.
                    allTowerTypes = new TowerType[] { MG_TOWER_TYPE, HAMMER_TOWER_TYPE, RED_CRYSTAL_TOWER_TYPE, GREEN_CRYSTAL_TOWER_TYPE, CANNON_TOWER_TYPE, AA_GUN_TOWER_TYPE };
                }
                return allTowerTypes;
            }
        }

        /// <summary>
        /// Id-to-tower lookup. Unlike the building, item and monster lookups, it is keyed by int
        /// rather than ushort.
        /// </summary>
        private static Dictionary<int, TowerType> towerTypesDict = null;
        public static Dictionary<int, TowerType> TowerTypesDict {
            get {
                if (towerTypesDict == null) {
                    towerTypesDict = new Dictionary<int, TowerType>();
                    for (int i = 0; i < AllTowerTypes.Length; i++) {
                        // Tower Ids 1 to 6 are distinct, so Add never throws for this list. The
                        // tower shards' TowerTypeId values 2, 4, 5 and 6 all resolve here.
                        towerTypesDict.Add(AllTowerTypes[i].Id, AllTowerTypes[i]);
                    }
                }
                return towerTypesDict;
            }
        }

        #endregion
        
        #region INT PARAMS

        /// <summary>
        /// A public static field rather than a const, so other code can reassign it at run time,
        /// and every later reader sees the new value.
        /// </summary>
        public static int MAX_WAVE_POWER = 18750;

        #endregion

        #region FLOAT PARAMS

        /// <summary>
        /// The per-level HP growth factor used by every monster's DefaultMaxHP. At 1.1, a monster
        /// at level 11 has 1.1^10 ≈ 2.59 times its base HP. A field initializer above this line
        /// that read it directly would see 0, but the monster lambdas only read it when they run.
        /// </summary>
        private static float MONSTER_HEALTH_EXP = 1.1f;

        #endregion

        #region OTHER

        /// <summary>
        /// The inverse of MONSTERS_EXP_FROM_LEVEL: it solves 15*L*L + 85*L = exp for L. For exp =
        /// 100, sqrt(6000+7225) = 115 and (115-85)/30 = 1. For exp = 230 it gives 2, and exp = 0
        /// gives 0. Experience between thresholds gives a fractional level, for example 150 gives
        /// about 1.41.
        /// </summary>
        public static FuncFloatUInt32 MONSTERS_LEVEL_FROM_EXP = (uint exp) => (Mathf.Sqrt(60 * exp + 7225) - 85) / 30;

        /// <summary>
        /// Experience needed for a level: 5*L*(3*L+17), which equals 15*L*L + 85*L. Level 1 needs
        /// 100 and level 2 needs 230. A fractional level is rounded to the nearest whole number
        /// before the cast to uint, so 1.5 gives 161.
        /// </summary>
        public static FuncUInt32Float MONSTERS_EXP_FROM_LEVEL = (float level) => (uint)Mathf.Round(5 * level * (3 * level + 17));
        
        #endregion
    }

}
