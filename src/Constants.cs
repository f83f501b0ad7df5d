/*
 * Shared values read across the game: Unity layer indices, sizes used by tower placement, folder
 * paths, tutorial texts, and calibration and debug switches. The const members are fixed at
 * compile time; the static fields in the debug region can be changed at runtime.
 */
namespace GarvaNo
{
    public static class Constants
    {
        /// <summary>
        /// Unity layer indices; 0 and 5 match Unity's built-in Default and UI layers.
        /// </summary>
        public const int DEFAULT_LAYER = 0;
        public const int MONSTERS_LAYER = 8;
        public const int UI_LAYER = 5;
        public const int TERRAIN_LAYER = 10;

        public const float INVULNERABLE_RESISTANCE = 100000;

        public const string REALM_TEMPLATE_FOLDER_PATH = "D:\\Work\\GarvaNo\\Assets\\Resources\\RealmTemplates\\";
        public const string REALM_DIFFS_FOLDER_PATH = "D:\\Work\\GarvaNo\\Assets\\Resources\\Calibration\\";
        public const string CALIBRATION_TEXT_RESULTS_PATH = "D:\\Dropbox\\Personal\\TD\\Calibration Text Results\\";

        /// <summary>
        /// Grid step in world units: JumpToGrid snaps to it by default and PositionsAroundCenter
        /// spaces candidates by it, so with the 30-unit radius below there are 10 steps each way
        /// from the centre.
        /// </summary>
        public const float REALM_GRID_CELL_SIZE = 3f;
        public const float REALM_RADIUS_AROUND_CENTER_FOR_AUTO_TOWER_PLACEMENT = 30f;

        public const float SMALL_ROAD_COLLIDER_RADIUS = 4f;
        public const float BIG_ROAD_COLLIDER_RADIUS = 20f;

        public const string NOPLAYER_MARKER = "_NOPLAYER_";
        
        /// <summary>
        /// The tutorial texts use Unity rich-text color tags, so they need a text element with rich
        /// text enabled and the tags must stay balanced when the wording changes.
        /// </summary>
        public const string TutorialWelcome = "Welcome to the GarvaNo world.\n\nThis huge mysterious world of floating islands has attracted many explorers during the milennia.\n\nExplore this world yourself, win precious crystals and discover the secrets of its realms.";
        public const string TutorialExplore = "Click on <color=navy>Explore Realm</color> to explore a new realm.";
        public const string TutorialDefendDetails = "Defend the realm against the wild monsters that will come through the portal.\n\nUse the gold to buy towers and position them in strategic locations.\n\nTowers can be moved later but they take time to activate.";
        public const string TutorialDefendDetails2 = "Two tower types are available now.\n\nThe Machine Gun tower has good damage against all kinds of monsters.\n\nThe Red Crystal tower increases the damage of all towers in its range.";
        public const string TutorialAttack = "Click on <color=navy>Attack Realm</color> to command monsters to attack another realm.\n\nSpot weaknesses in the defense of others and plunder their resources.";
        public const string TutorialAttackDetails = "Summon monsters with mana to pass through the defenses and get the crystals.\n\nSpecial monsters have a red aura and can be summoned from time to time.\n\n After a special monster is summoned you can use its ability by pressing the button that appears at the top.";
        public const string TutorialTowers = "An upgrade is available for your towers.\n\nClick on <color=navy>Towers</color> to see more information.";
        public const string TutorialMonsters = "Click on <color=navy>Monsters</color> to see more information about the monsters you can command.";
        public const string TutorialRealms = "You just conquered a realm.\n\nThis realm is producing resources over time so be sure to return later to <color=navy>Realms</color> menu to collect them.\n\nBe aware that others are able to attack your realm. If they manage to beat your defenses they can steal some of your resources.";
        public const string TutorialInventory = "You can click on <color=navy>Inventory</color> to see your items.\n\nDuring the game you might find items that can be used to unlock new towers, new monsters and special realms.";

        #region Calibration    
        public const float CALIBRATION_SECS_BEFORE_SPAWNING_IN_DEF_CHAL = 1f;
        public const float CALIBRATION_DEF_CHAL_SECONDS_BETWEEN_WAVES = 3000f;
        public const byte CALIBRATION_WAVES_PER_WAVESET = 100;
        public const int CALIBRATION_REALM_DEF_CHA_LIVES = 1000000;
        public const float CALIBRATION_TOWER_COUNT_OVERRIDE = 3f;
        
        #region Debug and Calibration
        /// <summary>
        /// Unlike the constants above, these are mutable statics: a change made at runtime is seen
        /// by every later reader.
        /// </summary>
        public static int FAKE_UNKNOWN_TOWERS = 12;
        public static int FAKE_UNKNOWN_MONSTERS = 15;
        /// <summary>
        /// When set, LoadMainScene loads or creates the player under this ID instead of the one
        /// stored on disk; null keeps the stored ID.
        /// </summary>
        public static string DEBUG_PLAYER_UNIQUE_ID = null;       
        public static bool? DEBUG_ALLOW_SAVE_WITH_UNIQUE_ID = null;
        public static MonsterType[] DEBUG_DEF_ONLY_FROM_SOME_MONSTERS = null;
        public static string DEBUG_REALM_NAME = null;
        public static bool? DEBUG_ADD_5_HOURS = null;
        public static bool? DEBUG_ALL_TOWERS_ON = null;
        public static bool? DEBUG_ALL_MONSTERS_ON = null;
        public static bool? DEBUG_TEST_BUTTON_ON = null;
        public static byte? DEBUG_DEF_WAVE_NO_OVERRIDE = null;
        public static int? DEBUG_OVERWRITE_ALL_MONSTERS_LEVEL = null;
        public static bool? DEBUG_ALLWAYS_GENERATE_NO_PLAYER_REALMS = null;
        public static float DEBUG_GAME_REALM_ENGINE_TIME_SPEED = 1f;
        /// <summary>
        /// One shared Wave instance, so changing its fields changes it for every reader.
        /// </summary>
        public static Wave CALIBRATION_WAVE_OVERRIDE = new Wave() { MonsterType = BalanceParams.MONSTER_TYPE_SMALL_SPIDER, InternalLevel = 1, Number = 30 };
        /// <summary>
        /// LoadMainScene tests this with == true, so null and false both leave the extra crystals
        /// off.
        /// </summary>
        public static bool? DEBUG_ADD_LOTS_OF_CRYSTALS_AT_START = null;
        public static bool? DEBUG_SHOW_BUTTON_FOR_LOG = null;
        public static bool? DEBUG_CAN_ATTACK_OWN_REALMS = null;
        public static bool? DEBUG_CONQUER_NOW = null;
        public static bool? DEBUG_SHOW_STATS = null;
        public static bool? DEBUG_HIDE_ENVIRONMENT = null;
        public static bool? CALIBRATION_TESTING_ON = null;
        public static UnityEngine.Vector3 CALIBRATION_REAL_GAME_TOWER_POS_OVERRIDE = new UnityEngine.Vector3(-54.2f, 0f, 25.8f);
        #endregion

        #endregion
    }
}
