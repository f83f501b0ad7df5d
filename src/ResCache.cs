/*
 * Holds one lazily filled cache of prefabs, sprites, a font, a material and UI templates, reached
 * through static properties. Each asset property reads its slot on the singleton from Instance,
 * loads from a Resources path the first time the slot is null, stores the result and returns that
 * same reference afterwards. Instance builds the singleton on demand as a new GameObject marked to
 * survive scene loads, so no scene setup or call order is needed first. LoadAll reads almost every
 * property once so loading happens up front instead of at first use.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GarvaNo
{
    //This is a Unity hack. Please forgive me lol. It caches all resources referenced as a static instance.
    public class ResCache : MonoBehaviour
    {
        /// <summary>
        /// Does nothing. The only instance the static getters use is the one Instance creates
        /// through AddComponent, which runs this constructor as part of building the component.
        /// </summary>
        public ResCache()
        {
            
        }

        /// <summary>
        /// The screen width, in pixels, that the UI is laid out for in the editor.
        /// </summary>
        public const float referenceWidth = 960f;

        /// <summary>
        /// Every asset getter below has this shape: go through Instance, which may create the
        /// singleton, test the slot, load on a miss, return the slot. Trace: the first read finds
        /// the slot null, calls Resources.Load("Special/CrystalMine_Blue"), stores the prefab and
        /// returns it. The second read finds it set and returns the same reference without touching
        /// Resources. Getters call Unity APIs, so they belong on the main thread like any other
        /// Unity call.
        /// </summary>
        public static GameObject CrystalMineBlueResource
        {
            get
            {
                // This is Unity's overloaded equality, so a slot whose asset has been destroyed or
                // unloaded also counts as null and is simply loaded again.
                if (Instance.crystalMineBlueResource == null) 
                    Instance.crystalMineBlueResource = (GameObject)Resources.Load("Special/CrystalMine_Blue");

                // May be null when nothing exists at the path; callers get no error from this
                // getter in that case.
                return Instance.crystalMineBlueResource;
            }
        }
        /// <summary>
        /// Cache slot for the property above; stays null until the first successful load.
        /// </summary>
        private GameObject crystalMineBlueResource;

        /// <summary>
        /// Same pattern and folder as the blue mine; only the path and the slot differ, so adding a
        /// colour means adding both a property and a field.
        /// </summary>
        public static GameObject CrystalMineGreenResource
        {
            get
            {
                if (Instance.crystalMineGreenResource == null) 
                    Instance.crystalMineGreenResource = (GameObject)Resources.Load("Special/CrystalMine_Green");

                return Instance.crystalMineGreenResource;
            }
        }
        private GameObject crystalMineGreenResource;

        public static GameObject CrystalMineRedResource
        {
            get
            {
                if (Instance.crystalMineRedResource == null) 
                    Instance.crystalMineRedResource = (GameObject)Resources.Load("Special/CrystalMine_Red");

                return Instance.crystalMineRedResource;
            }
        }
        private GameObject crystalMineRedResource;

        /// <summary>
        /// Another prefab from the Special folder, loaded and cast to GameObject just like the
        /// crystal mines.
        /// </summary>
        public static GameObject LostTempleResource
        {
            get
            {
                if (Instance.lostTempleResource == null)
                    Instance.lostTempleResource = (GameObject)Resources.Load("Special/LostTemple");

                return Instance.lostTempleResource;
            }
        }
        private GameObject lostTempleResource;

        public static GameObject AbandonedCampResource
        {
            get
            {
                if (Instance.abandonedCampResource == null)
                    Instance.abandonedCampResource = (GameObject)Resources.Load("Special/AbandonedCamp");

                return Instance.abandonedCampResource;
            }
        }
        private GameObject abandonedCampResource;

        public static GameObject TreasureChestResource
        {
            get
            {
                if (Instance.treasureChestResource == null)
                    Instance.treasureChestResource = (GameObject)Resources.Load("Special/TreasureChest");

                return Instance.treasureChestResource;
            }
        }
        private GameObject treasureChestResource;

        /// <summary>
        /// Sprites use the generic load, which returns null rather than throwing when the asset at
        /// the path is not a Sprite. A texture not imported as a sprite therefore shows up as a
        /// null result on every read.
        /// </summary>
        public static Sprite RedCrystalsMineSprite
        {
            get
            {
                if (Instance.redCrystalsMineSprite == null)
                    Instance.redCrystalsMineSprite = Resources.Load<Sprite>("Images/Buildings/RedCrystalsMine");

                return Instance.redCrystalsMineSprite;
            }
        }
        /// <summary>
        /// Cache slot for RedCrystalsMineSprite; null until the first load finds a sprite.
        /// </summary>
        private Sprite redCrystalsMineSprite;

        public static Sprite GreenCrystalsMineSprite
        {
            get
            {
                if (Instance.greenCrystalsMineSprite == null)
                    Instance.greenCrystalsMineSprite = Resources.Load<Sprite>("Images/Buildings/GreenCrystalsMine");

                return Instance.greenCrystalsMineSprite;
            }
        }
        private Sprite greenCrystalsMineSprite;

        public static Sprite BlueCrystalsMineSprite
        {
            get
            {
                if (Instance.blueCrystalsMineSprite == null)
                    Instance.blueCrystalsMineSprite = Resources.Load<Sprite>("Images/Buildings/BlueCrystalsMine");

                return Instance.blueCrystalsMineSprite;
            }
        }
        private Sprite blueCrystalsMineSprite;

        /// <summary>
        /// Loads from Images/Inventory, a different folder from the building sprites above, so
        /// moving assets between these folders means changing the path strings here.
        /// </summary>
        public static Sprite RedCrystalsIconSprite
        {
            get
            {
                if (Instance.redCrystalsIconSprite == null)
                    Instance.redCrystalsIconSprite = Resources.Load<Sprite>("Images/Inventory/RedCrystalsIcon");

                return Instance.redCrystalsIconSprite;
            }
        }
        private Sprite redCrystalsIconSprite;

        public static Sprite BlueCrystalsIconSprite
        {
            get
            {
                if (Instance.blueCrystalsIconSprite == null)
                    Instance.blueCrystalsIconSprite = Resources.Load<Sprite>("Images/Inventory/BlueCrystalsIcon");

                return Instance.blueCrystalsIconSprite;
            }
        }
        private Sprite blueCrystalsIconSprite;

        public static Sprite GreenCrystalsIconSprite
        {
            get
            {
                if (Instance.greenCrystalsIconSprite == null)
                    Instance.greenCrystalsIconSprite = Resources.Load<Sprite>("Images/Inventory/GreenCrystalsIcon");

                return Instance.greenCrystalsIconSprite;
            }
        }
        private Sprite greenCrystalsIconSprite;

        /// <summary>
        /// The shard sprites share the Images/Inventory folder with the crystal icons and differ
        /// only in file name and cache slot.
        /// </summary>
        public static Sprite AAGunSpriteShard
        {
            get
            {
                if (Instance.aaGunSpriteShard == null)
                    Instance.aaGunSpriteShard = Resources.Load<Sprite>("Images/Inventory/AAGunShard");

                return Instance.aaGunSpriteShard;
            }
        }
        private Sprite aaGunSpriteShard;

        public static Sprite CannonSpriteShard
        {
            get
            {
                if (Instance.cannonSpriteShard == null)
                    Instance.cannonSpriteShard = Resources.Load<Sprite>("Images/Inventory/CannonShard");

                return Instance.cannonSpriteShard;
            }
        }
        private Sprite cannonSpriteShard;

        /// <summary>
        /// The property name says GreenCrystalTower but the slot is greenCrystalSpriteShard and the
        /// file is GreenCrystalShard, so a search by one name will not find the others.
        /// </summary>
        public static Sprite GreenCrystalTowerSpriteShard
        {
            get
            {
                if (Instance.greenCrystalSpriteShard == null)
                    Instance.greenCrystalSpriteShard = Resources.Load<Sprite>("Images/Inventory/GreenCrystalShard");

                return Instance.greenCrystalSpriteShard;
            }
        }
        private Sprite greenCrystalSpriteShard;

        public static Sprite HammerSpriteShard
        {
            get
            {
                if (Instance.hammerSpriteShard == null)
                    Instance.hammerSpriteShard = Resources.Load<Sprite>("Images/Inventory/HammerShard");

                return Instance.hammerSpriteShard;
            }
        }
        private Sprite hammerSpriteShard;

        /// <summary>
        /// A shard sprite for the same creature that BlueDemonWolfSpriteNoFrame and
        /// BlueDemonWolfResource load from other folders; the three are cached in three separate
        /// slots.
        /// </summary>
        public static Sprite BlueDemonWolfShard
        {
            get
            {
                if (Instance.blueDemonWolfShard == null)
                    Instance.blueDemonWolfShard = Resources.Load<Sprite>("Images/Inventory/BlueDemonWolfShard");

                return Instance.blueDemonWolfShard;
            }
        }
        private Sprite blueDemonWolfShard;

        public static Sprite CobraShard
        {
            get
            {
                if (Instance.cobraShard == null)
                    Instance.cobraShard = Resources.Load<Sprite>("Images/Inventory/CobraShard");

                return Instance.cobraShard;
            }
        }
        private Sprite cobraShard;

        public static Sprite KingCobraShard
        {
            get
            {
                if (Instance.kingCobraShard == null)
                    Instance.kingCobraShard = Resources.Load<Sprite>("Images/Inventory/KingCobraShard");

                return Instance.kingCobraShard;
            }
        }
        private Sprite kingCobraShard;

        public static Sprite OrcSlingerShard
        {
            get
            {
                if (Instance.orcSlingerShard == null)
                    Instance.orcSlingerShard = Resources.Load<Sprite>("Images/Inventory/OrcSlingerShard");

                return Instance.orcSlingerShard;
            }
        }
        private Sprite orcSlingerShard;

        public static Sprite OrcChiefShard
        {
            get
            {
                if (Instance.orcChiefShard == null)
                    Instance.orcChiefShard = Resources.Load<Sprite>("Images/Inventory/OrcChiefShard");

                return Instance.orcChiefShard;
            }
        }
        private Sprite orcChiefShard;

        public static Sprite HugeDemonBatShard
        {
            get
            {
                if (Instance.hugeDemonBatShard == null)
                    Instance.hugeDemonBatShard = Resources.Load<Sprite>("Images/Inventory/HugeDemonBatShard");

                return Instance.hugeDemonBatShard;
            }
        }
        private Sprite hugeDemonBatShard;

        public static Sprite SmallSpiderShard
        {
            get
            {
                if (Instance.smallSpiderShard == null)
                    Instance.smallSpiderShard = Resources.Load<Sprite>("Images/Inventory/SmallSpiderShard");

                return Instance.smallSpiderShard;
            }
        }
        private Sprite smallSpiderShard;

        /// <summary>
        /// Monster portraits come from Images/MonstersNoFrame. Each property maps one file name
        /// there to its own slot.
        /// </summary>
        public static Sprite BigSpiderSpriteNoFrame
        {
            get
            {
                if (Instance.bigSpiderSpriteNoFrame == null)
                    Instance.bigSpiderSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/BigSpider");

                return Instance.bigSpiderSpriteNoFrame;
            }
        }
        private Sprite bigSpiderSpriteNoFrame;

        public static Sprite HugeSpiderSpriteNoFrame
        {
            get
            {
                if (Instance.hugeSpiderSpriteNoFrame == null)
                    Instance.hugeSpiderSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/HugeSpider");

                return Instance.hugeSpiderSpriteNoFrame;
            }
        }
        private Sprite hugeSpiderSpriteNoFrame;

        public static Sprite BlueDemonWolfSpriteNoFrame
        {
            get
            {
                if (Instance.blueDemonWolfSpriteNoFrame == null)
                    Instance.blueDemonWolfSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/BlueDemonWolf");

                return Instance.blueDemonWolfSpriteNoFrame;
            }
        }
        private Sprite blueDemonWolfSpriteNoFrame;

        public static Sprite DemonBatsSpriteNoFrame
        {
            get
            {
                if (Instance.demonBatsSpriteNoFrame == null)
                    Instance.demonBatsSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/DemonBats");

                return Instance.demonBatsSpriteNoFrame;
            }
        }
        private Sprite demonBatsSpriteNoFrame;

        public static Sprite CobraSpriteNoFrame
        {
            get
            {
                if (Instance.cobraSpriteNoFrame == null)
                    Instance.cobraSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/Cobra");

                return Instance.cobraSpriteNoFrame;
            }
        }
        private Sprite cobraSpriteNoFrame;

        public static Sprite KingCobraSpriteNoFrame
        {
            get
            {
                if (Instance.kingCobraSpriteNoFrame == null)
                    Instance.kingCobraSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/KingCobra");

                return Instance.kingCobraSpriteNoFrame;
            }
        }
        private Sprite kingCobraSpriteNoFrame;

        public static Sprite OrcSlingerSpriteNoFrame
        {
            get
            {
                if (Instance.orcSlingerSpriteNoFrame == null)
                    Instance.orcSlingerSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/OrcSlinger");

                return Instance.orcSlingerSpriteNoFrame;
            }
        }
        private Sprite orcSlingerSpriteNoFrame;

        public static Sprite OrcChiefSpriteNoFrame
        {
            get
            {
                if (Instance.orcChiefSpriteNoFrame == null)
                    Instance.orcChiefSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/OrcChief");

                return Instance.orcChiefSpriteNoFrame;
            }
        }
        private Sprite orcChiefSpriteNoFrame;

        public static Sprite HugeDemonBatSpriteNoFrame
        {
            get
            {
                if (Instance.hugeDemonBatSpriteNoFrame == null)
                    Instance.hugeDemonBatSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/HugeDemonBat");

                return Instance.hugeDemonBatSpriteNoFrame;
            }
        }
        private Sprite hugeDemonBatSpriteNoFrame;

        /// <summary>
        /// Property and file are plural, SmallSpiders, while the matching shard property above is
        /// SmallSpiderShard.
        /// </summary>
        public static Sprite SmallSpidersSpriteNoFrame
        {
            get
            {
                if (Instance.smallSpidersSpriteNoFrame == null)
                    Instance.smallSpidersSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/SmallSpiders");

                return Instance.smallSpidersSpriteNoFrame;
            }
        }
        private Sprite smallSpidersSpriteNoFrame;

        /// <summary>
        /// Loads the file named Unknown from the monster folder; the tower folder has its own
        /// Unknown file behind UnknownTowerSpriteNoFrame.
        /// </summary>
        public static Sprite UnknownMonsterSpriteNoFrame
        {
            get
            {
                if (Instance.unknownMonsterSpriteNoFrame == null)
                    Instance.unknownMonsterSpriteNoFrame = Resources.Load<Sprite>("Images/MonstersNoFrame/Unknown");

                return Instance.unknownMonsterSpriteNoFrame;
            }
        }
        private Sprite unknownMonsterSpriteNoFrame;

        /// <summary>
        /// Tower portraits come from Images/TowersNoFrame, kept apart from the monster portraits by
        /// folder only.
        /// </summary>
        public static Sprite MGSpriteNoFrame
        {
            get
            {
                if (Instance.mgSpriteNoFrame == null)
                    Instance.mgSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/MG");

                return Instance.mgSpriteNoFrame;
            }
        }
        private Sprite mgSpriteNoFrame;

        public static Sprite AAGunSpriteNoFrame
        {
            get
            {
                if (Instance.aaGunSpriteNoFrame == null)
                    Instance.aaGunSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/AAGun");

                return Instance.aaGunSpriteNoFrame;
            }
        }
        private Sprite aaGunSpriteNoFrame;

        public static Sprite CannonSpriteNoFrame
        {
            get
            {
                if (Instance.cannonSpriteNoFrame == null)
                    Instance.cannonSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/Cannon");

                return Instance.cannonSpriteNoFrame;
            }
        }
        private Sprite cannonSpriteNoFrame;

        public static Sprite GreenCrystalTowerSpriteNoFrame
        {
            get
            {
                if (Instance.greenCrystalSpriteNoFrame == null)
                    Instance.greenCrystalSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/GreenCrystal");

                return Instance.greenCrystalSpriteNoFrame;
            }
        }
        private Sprite greenCrystalSpriteNoFrame;

        public static Sprite HammerSpriteNoFrame
        {
            get
            {
                if (Instance.hammerSpriteNoFrame == null)
                    Instance.hammerSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/Hammer");

                return Instance.hammerSpriteNoFrame;
            }
        }
        private Sprite hammerSpriteNoFrame;

        /// <summary>
        /// The slot and the file drop the word Tower that the property name carries.
        /// </summary>
        public static Sprite RedCrystalTowerSpriteNoFrame
        {
            get
            {
                if (Instance.redCrystalSpriteNoFrame == null)
                    Instance.redCrystalSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/RedCrystal");

                return Instance.redCrystalSpriteNoFrame;
            }
        }
        private Sprite redCrystalSpriteNoFrame;

        /// <summary>
        /// Separate from UnknownMonsterSpriteNoFrame even though both files are named Unknown; the
        /// folder decides which one loads.
        /// </summary>
        public static Sprite UnknownTowerSpriteNoFrame
        {
            get
            {
                if (Instance.unknownTowerSpriteNoFrame == null)
                    Instance.unknownTowerSpriteNoFrame = Resources.Load<Sprite>("Images/TowersNoFrame/Unknown");

                return Instance.unknownTowerSpriteNoFrame;
            }
        }
        private Sprite unknownTowerSpriteNoFrame;

        /// <summary>
        /// Shared by every static getter. Null until the first read of Instance, and Unity-null
        /// again if the holder object is destroyed, which makes the next read build a fresh
        /// singleton with every slot empty.
        /// </summary>
        private static ResCache instance = null;

        /// <summary>
        /// Creates the singleton on first use, so any asset property can be read without a ResCache
        /// in the scene. A ResCache added to a scene by hand is never stored here, and the getters
        /// never read its slots.
        /// </summary>
        public static ResCache Instance
        {
            get
            {
                // Overloaded Unity comparison: a destroyed component counts as null as well as a
                // never-set one.
                if (instance == null)
                {
                    // The new object is created in the active scene; the calls below are what keep
                    // it from going away with that scene.
                    var go = new GameObject("ResCacheObject");
                    // Assigned before the persistence calls so that instance is set even if they
                    // fail.
                    instance = go.AddComponent<ResCache>();
                    // Any exception from the persistence calls is swallowed, so Instance still
                    // returns a usable component; it may then be destroyed on the next scene load
                    // and rebuilt empty on the next read.
                    try
                    {
                        DontDestroyOnLoad(go);
                        // Passing a component applies to its GameObject, so this targets the same
                        // object as the call above.
                        DontDestroyOnLoad(instance);
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // Never null at this point, because a missing or destroyed singleton was just
                // replaced.
                return instance;
            }
        }

        /// <summary>
        /// Warms the cache by reading properties and throwing each result away. It reads static
        /// properties, which go through Instance, so calling it on any ResCache fills the
        /// singleton's slots, not this component's own. TowerPlaceResource and SpecialAuraResource
        /// are not read here and still load on first use.
        /// </summary>
        public void LoadAll()
        {
            // The variable only gives each read a target; its value is overwritten on every line
            // and never read.
            object junk = ArialFont;
            junk = SpiderResource;
            junk = SpiderBlackResource;
            junk = BlueDemonWolfResource;
            junk = BlackDemonBatResource;
            junk = BlueCobraResource;
            junk = PurpleCobraResource;
            junk = GreenOrcSlingerResource;
            junk = RedOrcSlingerResource;
            junk = HugeDemonBatResource;
            junk = TowerBaseResource;
            // Each tower prefab read here goes through a GameObject cast, so a wrong asset type at
            // one path throws and skips every read after it.
            junk = MGTowerResource;
            junk = HammerTowerResource;
            junk = RedCrystalTowerResource;
            junk = GreenCrystalTowerResource;
            junk = CannonTowerResource;
            junk = AAGunTowerResource;
            junk = PauseSprite;
            junk = ResumeSprite;
            // The order has no effect on results because each read touches only its own slot; it
            // only decides which loads run before a failure, if one occurs.
            junk = FastShadowMaterial;
            junk = InventoryItemUI;
            junk = MyRealmsItemUI;
            junk = UpgradeItemUI;
            junk = TowerShopItemUI;
            junk = MonsterShopItemUI;
            junk = SpecialMonsterActionUI;
            junk = AttackQueueItemUI;
            junk = ConnectionErrorDialog;
            junk = MaintenanceDialog;
            junk = ShieldResource;
            junk = InvulnerableResource;
            junk = HealParticles;
            // Prefabs from the Special folder; the earlier reads in this method do not depend on
            // them.
            junk = CrystalMineBlueResource;
            junk = CrystalMineGreenResource;
            junk = CrystalMineRedResource;
            junk = LostTempleResource;
            junk = AbandonedCampResource;
            junk = TreasureChestResource;
            junk = MGSpriteNoFrame;
            junk = AAGunSpriteNoFrame;
            junk = CannonSpriteNoFrame;
            junk = GreenCrystalTowerSpriteNoFrame;
            junk = HammerSpriteNoFrame;
            junk = RedCrystalTowerSpriteNoFrame;
            junk = UnknownTowerSpriteNoFrame;
            junk = RedCrystalsIconSprite;
            junk = GreenCrystalsIconSprite;
            junk = BlueCrystalsIconSprite;
            junk = AAGunSpriteShard;
            junk = CannonSpriteShard;
            junk = GreenCrystalTowerSpriteShard;
            junk = HammerSpriteShard;
            junk = BlueDemonWolfShard;
            junk = CobraShard;
            junk = KingCobraShard;
            junk = OrcSlingerShard;
            junk = OrcChiefShard;
            junk = HugeDemonBatShard;
            junk = SmallSpiderShard;
            junk = BigSpiderSpriteNoFrame;
            junk = HugeSpiderSpriteNoFrame;
            junk = BlueDemonWolfSpriteNoFrame;
            junk = DemonBatsSpriteNoFrame;
            junk = CobraSpriteNoFrame;
            junk = KingCobraSpriteNoFrame;
            junk = OrcSlingerSpriteNoFrame;
            junk = OrcChiefSpriteNoFrame;
            junk = HugeDemonBatSpriteNoFrame;
            junk = SmallSpidersSpriteNoFrame;
            junk = UnknownMonsterSpriteNoFrame;
            junk = RedCrystalsMineSprite;
            junk = GreenCrystalsMineSprite;
            // Whatever a read here returns, including null for a missing asset, is stored only if
            // non-null, so missing assets are looked up again later.
            junk = BlueCrystalsMineSprite;
        }

        /// <summary>
        /// Loads the font from Unity's built-in resources, not from a Resources folder, so no asset
        /// in the project backs it.
        /// </summary>
        public static Font ArialFont
        {
            get
            {
                if (Instance.arialFont == null)
                    Instance.arialFont = Resources.GetBuiltinResource<Font>("Arial.ttf");

                return Instance.arialFont;
            }
        }
        /// <summary>
        /// Cache slot for ArialFont, checked with the same null test as the other slots.
        /// </summary>
        private Font arialFont;

        /// <summary>
        /// Monster prefabs are kept as plain Object with no cast, so a wrong asset type never
        /// throws here; callers get whatever asset sits at the path.
        /// </summary>
        public static Object SpiderResource
        {
            get
            {
                // Null when nothing exists at Monsters/Spider, and then the load is repeated on
                // each read.
                if (Instance.spiderResource == null) 
                    Instance.spiderResource = Resources.Load("Monsters/Spider");

                return Instance.spiderResource;
            }
        }
        private Object spiderResource;

        public static Object SpiderBlackResource
        {
            get
            {
                if (Instance.spiderBlackResource == null) 
                    Instance.spiderBlackResource = Resources.Load("Monsters/SpiderBlack");

                return Instance.spiderBlackResource;
            }
        }
        private Object spiderBlackResource;

        public static Object BlueDemonWolfResource
        {
            get
            {
                if (Instance.blueDemonWolfResource == null) 
                    Instance.blueDemonWolfResource = Resources.Load("Monsters/BlueDemonWolf");

                return Instance.blueDemonWolfResource;
            }
        }
        private Object blueDemonWolfResource;

        public static Object BlackDemonBatResource
        {
            get
            {
                if (Instance.blackDemonBatResource == null) 
                    Instance.blackDemonBatResource = Resources.Load("Monsters/BlackDemonBat");

                return Instance.blackDemonBatResource;
            }
        }
        private Object blackDemonBatResource;

        public static Object HugeDemonBatResource
        {
            get
            {
                if (Instance.hugeDemonBatResource == null) 
                    Instance.hugeDemonBatResource = Resources.Load("Monsters/HugeDemonBat");

                return Instance.hugeDemonBatResource;
            }
        }
        private Object hugeDemonBatResource;

        public static Object BlueCobraResource
        {
            get
            {
                if (Instance.blueCobraResource == null) 
                    Instance.blueCobraResource = Resources.Load("Monsters/BlueCobra");

                return Instance.blueCobraResource;
            }
        }
        private Object blueCobraResource;

        public static Object PurpleCobraResource
        {
            get
            {
                if (Instance.purpleCobraResource == null) 
                    Instance.purpleCobraResource = Resources.Load("Monsters/PurpleCobra");

                return Instance.purpleCobraResource;
            }
        }
        private Object purpleCobraResource;

        public static Object GreenOrcSlingerResource
        {
            get
            {
                if (Instance.greenOrcSlingerResource == null) 
                    Instance.greenOrcSlingerResource = Resources.Load("Monsters/GreenOrcSlinger");

                return Instance.greenOrcSlingerResource;
            }
        }
        private Object greenOrcSlingerResource;

        public static Object RedOrcSlingerResource
        {
            get
            {
                if (Instance.redOrcSlingerResource == null) 
                    Instance.redOrcSlingerResource = Resources.Load("Monsters/RedOrcSlinger");

                return Instance.redOrcSlingerResource;
            }
        }
        private Object redOrcSlingerResource;

        /// <summary>
        /// Cast to GameObject like the other Special prefabs, so it throws on a wrong asset type
        /// rather than returning null.
        /// </summary>
        public static GameObject TowerBaseResource
        {
            get
            {
                if (Instance.towerBaseResource == null) 
                    Instance.towerBaseResource = (GameObject)Resources.Load("Special/TowerBase");

                return Instance.towerBaseResource;
            }
        }
        private GameObject towerBaseResource;

        /// <summary>
        /// Not read by LoadAll, so the first access here pays the load cost during play.
        /// </summary>
        public static GameObject TowerPlaceResource
        {
            get
            {
                if (Instance.towerPlaceResource == null) 
                    Instance.towerPlaceResource = (GameObject)Resources.Load("Special/TowerPlace");

                return Instance.towerPlaceResource;
            }
        }
        private GameObject towerPlaceResource;

        /// <summary>
        /// Tower prefabs come from the Towers folder; the file names for the crystal and AA gun
        /// towers drop the word Tower that the other file names keep.
        /// </summary>
        public static GameObject MGTowerResource
        {
            get
            {
                if (Instance.mgTowerResource == null) 
                    Instance.mgTowerResource = (GameObject)Resources.Load("Towers/MGTower");

                return Instance.mgTowerResource;
            }
        }
        private GameObject mgTowerResource;

        public static GameObject HammerTowerResource
        {
            get
            {
                if (Instance.hammerTowerResource == null) 
                    Instance.hammerTowerResource = (GameObject)Resources.Load("Towers/HammerTower");

                return Instance.hammerTowerResource;
            }
        }
        private GameObject hammerTowerResource;

        public static GameObject RedCrystalTowerResource
        {
            get
            {
                if (Instance.redCrystalTowerResource == null) 
                    Instance.redCrystalTowerResource = (GameObject)Resources.Load("Towers/RedCrystal");

                return Instance.redCrystalTowerResource;
            }
        }
        private GameObject redCrystalTowerResource;

        public static GameObject GreenCrystalTowerResource
        {
            get
            {
                if (Instance.greenCrystalTowerResource == null) 
                    Instance.greenCrystalTowerResource = (GameObject)Resources.Load("Towers/GreenCrystal");

                return Instance.greenCrystalTowerResource;
            }
        }
        private GameObject greenCrystalTowerResource;

        public static GameObject CannonTowerResource
        {
            get
            {
                if (Instance.cannonTowerResource == null) 
                    Instance.cannonTowerResource = (GameObject)Resources.Load("Towers/CannonTower");

                return Instance.cannonTowerResource;
            }
        }
        private GameObject cannonTowerResource;

        public static GameObject AAGunTowerResource
        {
            get
            {
                if (Instance.aaGunTowerResource == null) 
                    Instance.aaGunTowerResource = (GameObject)Resources.Load("Towers/AAGun");

                return Instance.aaGunTowerResource;
            }
        }
        private GameObject aaGunTowerResource;

        /// <summary>
        /// Pause and resume icons sit directly in Images, outside the subfolders used above.
        /// </summary>
        public static Sprite PauseSprite
        {
            get
            {
                if (Instance.pauseSprite == null)
                    Instance.pauseSprite = Resources.Load<Sprite>("Images/pause");

                return Instance.pauseSprite;
            }
        }
        private Sprite pauseSprite;

        public static Sprite ResumeSprite
        {
            get
            {
                if (Instance.resumeSprite == null)
                    Instance.resumeSprite = Resources.Load<Sprite>("Images/resume");

                return Instance.resumeSprite;
            }
        }
        private Sprite resumeSprite;

        /// <summary>
        /// Generic load, so a missing or non-material asset yields null instead of an exception.
        /// </summary>
        public static Material FastShadowMaterial
        {
            get
            {
                if (Instance.fastShadowMaterial == null)
                    Instance.fastShadowMaterial = Resources.Load<Material>("Materials/FS_ShadowMaterial");

                return Instance.fastShadowMaterial;
            }
        }
        private Material fastShadowMaterial;

        /// <summary>
        /// Loading a component type from a prefab returns the component on the prefab's root
        /// object, so this is null when the root has no RectTransform.
        /// </summary>
        public static RectTransform InventoryItemUI
        {
            get
            {
                if (Instance.inventoryItemUI == null)
                    Instance.inventoryItemUI = Resources.Load<RectTransform>("UI/InventoryItemUI");

                return Instance.inventoryItemUI;
            }
        }
        private RectTransform inventoryItemUI;

        public static RectTransform MyRealmsItemUI
        {
            get
            {
                if (Instance.myRealmsItemUI == null)
                    Instance.myRealmsItemUI = Resources.Load<RectTransform>("UI/MyRealmsItemUI"); ;

                return Instance.myRealmsItemUI;
            }
        }
        private RectTransform myRealmsItemUI;

        public static RectTransform UpgradeItemUI
        {
            get
            {
                if (Instance.upgradeItemUI == null)
                    Instance.upgradeItemUI = Resources.Load<RectTransform>("UI/UpgradeItemUI"); ;

                return Instance.upgradeItemUI;
            }
        }
        private RectTransform upgradeItemUI;

        public static RectTransform TowerShopItemUI
        {
            get
            {
                if (Instance.towerShopItemUI == null)
                    Instance.towerShopItemUI = Resources.Load<RectTransform>("UI/TowerShopItemUI"); ;

                return Instance.towerShopItemUI;
            }
        }
        private RectTransform towerShopItemUI;

        public static RectTransform MonsterShopItemUI
        {
            get
            {
                if (Instance.monsterShopItemUI == null)
                    Instance.monsterShopItemUI = Resources.Load<RectTransform>("UI/MonsterShopItemUI"); ;

                return Instance.monsterShopItemUI;
            }
        }
        private RectTransform monsterShopItemUI;

        public static RectTransform SpecialMonsterActionUI
        {
            get
            {
                if (Instance.specialMonsterActionUI == null)
                    Instance.specialMonsterActionUI = Resources.Load<RectTransform>("UI/SpecialMonsterActionUI"); ;

                return Instance.specialMonsterActionUI;
            }
        }
        private RectTransform specialMonsterActionUI;

        public static RectTransform AttackQueueItemUI
        {
            get
            {
                if (Instance.attackQueueItemUI == null)
                    Instance.attackQueueItemUI = Resources.Load<RectTransform>("UI/AttackQueueItemUI"); ;

                return Instance.attackQueueItemUI;
            }
        }
        private RectTransform attackQueueItemUI;

        /// <summary>
        /// The dialog templates load through the same RectTransform lookup as the item templates
        /// above.
        /// </summary>
        public static RectTransform ConnectionErrorDialog
        {
            get
            {
                if (Instance.connectionErrorDialog == null)
                    Instance.connectionErrorDialog = Resources.Load<RectTransform>("UI/ConnectionErrorDialog"); ;

                return Instance.connectionErrorDialog;
            }
        }
        private RectTransform connectionErrorDialog;

        public static RectTransform MaintenanceDialog
        {
            get
            {
                if (Instance.maintenanceDialog == null)
                    Instance.maintenanceDialog = Resources.Load<RectTransform>("UI/MaintenanceDialog"); ;

                return Instance.maintenanceDialog;
            }
        }

        private RectTransform maintenanceDialog;
        
        /// <summary>
        /// UnityEngine.Object is the same type as the Object alias used earlier; these effect
        /// assets are also kept uncast.
        /// </summary>
        public static UnityEngine.Object ShieldResource
        {
            get
            {
                if (Instance.shieldResource == null)
                    Instance.shieldResource = UnityEngine.Resources.Load("MonsterEffects/Shield"); ;

                return Instance.shieldResource;
            }
        }
        private UnityEngine.Object shieldResource;

        public static UnityEngine.Object InvulnerableResource
        {
            get
            {
                if (Instance.invulnerableResource == null)
                    Instance.invulnerableResource = UnityEngine.Resources.Load("MonsterEffects/Invulnerable"); ;

                return Instance.invulnerableResource;
            }
        }
        private UnityEngine.Object invulnerableResource;

        /// <summary>
        /// Loaded from MonsterEffects like the two effects above, and uncast like them.
        /// </summary>
        public static UnityEngine.Object HealParticles
        {
            get
            {
                if (Instance.healParticles == null)
                    Instance.healParticles = UnityEngine.Resources.Load("MonsterEffects/HealParticles"); ;

                return Instance.healParticles;
            }
        }
        private UnityEngine.Object healParticles;

        /// <summary>
        /// Not read by LoadAll, so this prefab loads on first access. Like the other Special
        /// prefabs, a wrong asset type here throws from the cast.
        /// </summary>
        public static GameObject SpecialAuraResource
        {
            get
            {
                if (Instance.specialAuraResource == null)
                    Instance.specialAuraResource = (GameObject)Resources.Load("Special/SpecialAura");

                return Instance.specialAuraResource;
            }
        }
        /// <summary>
        /// Last cache slot; like the others it lives on the singleton and is lost if that object is
        /// destroyed.
        /// </summary>
        private GameObject specialAuraResource;
    }
}
