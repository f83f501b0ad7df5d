/*
 * Defines a fixed catalog of placeable scene resources as static ResourceInfo entries, each built
 * with a number, a name string, a top folder and a subfolder, plus shadow settings set through
 * object initializers. The entries are gathered into the All array and into smaller themed arrays.
 * The two random helpers pick from these arrays: GetRandomTreeResources chooses one of three tree
 * sets, and GetOneRandomResource then picks a single entry from whatever array it is given. Two
 * lazily built dictionaries index the same All array by Name and by Id, so an entry left out of
 * All cannot be found through them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
    public class RealmResources
    {
        /// <summary>
        /// Both folder strings must stay declared above the entries, because static fields
        /// initialize in text order and the entries read these values while being constructed. Only
        /// PORTAL uses the special folder.
        /// </summary>
        public static string RESOURCE_FOLDER_ENV = "Environment";
        public static string RESOURCE_FOLDER_SPECIAL = "Special";

        /// <summary>
        /// The leading numbers run 1 to 46 and then 53 to 61, with nothing passed for 47 to 52.
        /// These trees set ShadowSourceY to 3 and ShadowHover to 0.5 but leave ShadowSize unset;
        /// the pines below add their own ShadowSize of 1.5 or 1.8.
        /// </summary>
        public static ResourceInfo TREE_02 = new ResourceInfo(1, "Tree02", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_03 = new ResourceInfo(2, "Tree03", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_04 = new ResourceInfo(3, "Tree04", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_05 = new ResourceInfo(4, "Tree05", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_06 = new ResourceInfo(5, "Tree06", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_07 = new ResourceInfo(6, "Tree07", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_08 = new ResourceInfo(7, "Tree08", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_PINE1 = new ResourceInfo(8, "TreePine1", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSize = 1.5f, ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_PINE2 = new ResourceInfo(9, "TreePine2", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSize = 1.5f, ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_PINE3 = new ResourceInfo(10, "TreePine3", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSize = 1.5f, ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_PINE4 = new ResourceInfo(11, "TreePine4", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSize = 1.5f, ShadowSourceY = 3, ShadowHover = 0.5f };
        public static ResourceInfo TREE_PINE5 = new ResourceInfo(12, "TreePine5", RESOURCE_FOLDER_ENV, Folders.FOLDER_TREES) { ShadowSize = 1.8f, ShadowSourceY = 3, ShadowHover = 0.5f };
        
        /// <summary>
        /// From here through the rocks, entries use ShadowSourceY 0.4 and ShadowHover 0.2, well
        /// below the trees' 3 and 0.5, and differ only in ShadowSize.
        /// </summary>
        public static ResourceInfo TRUNK_01 = new ResourceInfo(13, "Trunk01", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.6f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo TRUNK_02 = new ResourceInfo(14, "Trunk02", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.6f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo TRUNK_03 = new ResourceInfo(15, "Trunk03", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.6f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };

        public static ResourceInfo BUSH_01 = new ResourceInfo(16, "Bush01", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.0f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_02 = new ResourceInfo(17, "Bush02", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.0f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_03 = new ResourceInfo(18, "Bush03", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.0f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_04 = new ResourceInfo(19, "Bush04", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.0f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_05 = new ResourceInfo(20, "Bush05", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        /// <summary>
        /// BUSH_07 is declared before BUSH_06 and passes 21 while BUSH_06 passes 22. The arrays
        /// below keep this same order, so array positions do not follow the digits in the names.
        /// </summary>
        public static ResourceInfo BUSH_07 = new ResourceInfo(21, "Bush07", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.2f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_06 = new ResourceInfo(22, "Bush06", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.7f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_08 = new ResourceInfo(23, "Bush08", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.7f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BUSH_09 = new ResourceInfo(24, "Bush09", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.7f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        
        public static ResourceInfo BARREL = new ResourceInfo(25, "Barrel", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.0f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo BARREL_H = new ResourceInfo(26, "BarrelH", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 1.0f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo CHEST_1 = new ResourceInfo(27, "Chest1", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.8f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo CHEST_2 = new ResourceInfo(28, "Chest2", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.8f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo CHEST_3 = new ResourceInfo(29, "Chest3", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { ShadowSize = 0.8f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        
        public static ResourceInfo ROCK_02 = new ResourceInfo(30, "Rock02", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_03 = new ResourceInfo(31, "Rock03", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_04 = new ResourceInfo(32, "Rock04", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_05 = new ResourceInfo(33, "Rock05", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_06 = new ResourceInfo(34, "Rock06", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_14B = new ResourceInfo(35, "Rock14B", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_14C = new ResourceInfo(36, "Rock14C", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_15 = new ResourceInfo(37, "Rock15", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        public static ResourceInfo ROCK_16 = new ResourceInfo(38, "Rock16", RESOURCE_FOLDER_ENV, Folders.FOLDER_ROCKS) { ShadowSize = 1.1f, ShadowSourceY = 0.4f, ShadowHover = 0.2f };
        
        /// <summary>
        /// From the mushrooms to the end, entries switch off HasFastShadow and set none of the
        /// shadow sizes or offsets.
        /// </summary>
        public static ResourceInfo MUSH_1A = new ResourceInfo(39, "Mush1A", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_1B = new ResourceInfo(40, "Mush1B", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_2A = new ResourceInfo(41, "Mush2A", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_2B = new ResourceInfo(42, "Mush2B", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_3A = new ResourceInfo(43, "Mush3A", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_3B = new ResourceInfo(44, "Mush3B", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_4A = new ResourceInfo(45, "Mush4A", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };
        public static ResourceInfo MUSH_4B = new ResourceInfo(46, "Mush4B", RESOURCE_FOLDER_ENV, Folders.FOLDER_MUSHROOMS) { HasFastShadow = false };

        public static ResourceInfo PORTAL = new ResourceInfo(53, "Portal", RESOURCE_FOLDER_SPECIAL, Folders.FOLDER_PORTALS) { HasFastShadow = false };
        public static ResourceInfo WATER_POND = new ResourceInfo(54, "WaterPond", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };

        public static ResourceInfo BRICK_WALL_1 = new ResourceInfo(55, "Brickwall1", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };
        public static ResourceInfo BRICK_WALL_2 = new ResourceInfo(56, "Brickwall2", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };
        public static ResourceInfo BRICK_WALL_3 = new ResourceInfo(57, "Brickwall3", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };
        public static ResourceInfo BRICK_WALL_4 = new ResourceInfo(58, "Brickwall4", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };

        public static ResourceInfo BRICKWALL_DEBRIS_1 = new ResourceInfo(59, "Brickwall_debris1", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };
        public static ResourceInfo BRICKWALL_DEBRIS_2 = new ResourceInfo(60, "Brickwall_debris2", RESOURCE_FOLDER_ENV, Folders.FOLDER_NEAR_ROAD) { HasFastShadow = false };

        public static ResourceInfo MAIN_BUILDING_PLACEHOLDER = new ResourceInfo(61, "MainBuildingPlaceHolder", RESOURCE_FOLDER_ENV, Folders.FOLDER_BUILDINGS) { HasFastShadow = false };

        /// <summary>
        /// All is the only source for both lookup dictionaries, so a new entry must be listed here
        /// as well as declared. All must also stay below the entries it lists, because a static
        /// field read before its initializer runs is still null and would be stored as null. It
        /// holds 55 entries in declaration order.
        /// </summary>
        public static ResourceInfo[] All = new ResourceInfo[] { TREE_02, TREE_03, TREE_04, TREE_05, TREE_06, TREE_07, TREE_08, 
            TREE_PINE1, TREE_PINE2, TREE_PINE3, TREE_PINE4, TREE_PINE5,
            TRUNK_01, TRUNK_02, TRUNK_03, BUSH_01, BUSH_02, BUSH_03, BUSH_04, BUSH_05, BUSH_07, BUSH_06, BUSH_08, BUSH_09, BARREL, BARREL_H, CHEST_1, CHEST_2, CHEST_3,
            ROCK_02, ROCK_03, ROCK_04, ROCK_05, ROCK_06, ROCK_14B, ROCK_14C, ROCK_15, ROCK_16,
            MUSH_1A, MUSH_1B, MUSH_2A, MUSH_2B, MUSH_3A, MUSH_3B, MUSH_4A, MUSH_4B,
            PORTAL, WATER_POND,
            BRICK_WALL_1, BRICK_WALL_2, BRICK_WALL_3, BRICK_WALL_4, BRICKWALL_DEBRIS_1, BRICKWALL_DEBRIS_2,
            MAIN_BUILDING_PLACEHOLDER
        };
        
        /// <summary>
        /// TreeResources1 and TreeResources2 share the same TREE_03 and TREE_06 instances, so those
        /// two trees can come from either of the first two sets. TREE_05 and TREE_07 appear only in
        /// the second set, and TREE_02, TREE_04 and TREE_08 appear only in the first.
        /// </summary>
        public static ResourceInfo[] TreeResources1 = new ResourceInfo[] { TREE_02, TREE_03, TREE_04, TREE_06, TREE_08 };
        public static ResourceInfo[] TreeResources2 = new ResourceInfo[] { TREE_03, TREE_05, TREE_06, TREE_07 };
        public static ResourceInfo[] TreeResources3 = new ResourceInfo[] { TREE_PINE1, TREE_PINE2, TREE_PINE3, TREE_PINE4, TREE_PINE5 };
        
        /// <summary>
        /// NearRoadResources holds only the nine bushes, even though trunks, barrels, chests,
        /// walls, debris and the pond also use the near-road subfolder.
        /// </summary>
        public static ResourceInfo[] NearRoadResources = new ResourceInfo[] { BUSH_01, BUSH_02, BUSH_03, BUSH_04, BUSH_05, BUSH_07, BUSH_06, BUSH_08, BUSH_09 };
        /// <summary>
        /// BushesNoFlowers is the first six bushes of NearRoadResources, in the same order, leaving
        /// out BUSH_06, BUSH_08 and BUSH_09.
        /// </summary>
        public static ResourceInfo[] BushesNoFlowers = new ResourceInfo[] { BUSH_01, BUSH_02, BUSH_03, BUSH_04, BUSH_05, BUSH_07 };
        public static ResourceInfo[] RockResources = new ResourceInfo[] { ROCK_02, ROCK_03, ROCK_04, ROCK_05, ROCK_06, ROCK_14B, ROCK_14C, ROCK_15, ROCK_16 };
        
        public static ResourceInfo[] Mushs = new ResourceInfo[] { MUSH_1A, MUSH_1B, MUSH_2A, MUSH_2B, MUSH_3A, MUSH_3B, MUSH_4A, MUSH_4B };
        /// <summary>
        /// BigMushs reuses two of the same instances held in Mushs rather than defining new
        /// entries.
        /// </summary>
        public static ResourceInfo[] BigMushs = new ResourceInfo[] { MUSH_3A, MUSH_3B };

        /// <summary>
        /// Returns one of the shared static arrays itself, not a copy, so a caller that writes into
        /// the result changes that set for every later caller.
        /// </summary>
        public static ResourceInfo[] GetRandomTreeResources()
        {
            // Unity's float Range includes both ends. Values below 0.33 pick the first set, values
            // from 0.33 up to but not including 0.66 pick the second, and the rest pick the pine
            // set, which therefore gets about 34 percent. For example, 0.5 returns TreeResources2.
            float randomSelect = Random.Range(0f, 1f);
            if (randomSelect < 0.33f)
            {
                return TreeResources1;
            }
            else if (randomSelect < 0.66f)
            {
                return TreeResources2;
            }
            else
            {
                return TreeResources3;
            }
        }

        /// <summary>
        /// Chooses a single entry with equal odds per slot, so an entry listed twice in one array
        /// would be twice as likely. It is usually fed the array returned by GetRandomTreeResources
        /// or one of the themed arrays.
        /// </summary>
        public static ResourceInfo GetOneRandomResource(ResourceInfo[] resources)
        {
            // The integer Range excludes its upper bound, so for the five pines the index is 0 to
            // 4. An empty array gives Range(0, 0), which returns 0, and the indexing then throws.
            // A null array throws when Length is read.
            int randomSelect = Random.Range(0, resources.Length);
            return resources[randomSelect];
        }

        /// <summary>
        /// Cache for ResourcesByName; it stays null until the property is first read.
        /// </summary>
        static Dictionary<string, ResourceInfo> resourcesByName = null;
        public static Dictionary<string, ResourceInfo> ResourcesByName
        {
            get
            {
                // Built once on first access from All; later reads return the same dictionary
                // instance. Dictionary.Add throws on a repeated key, so every entry in All needs a
                // distinct Name, or the first access fails.
                if (resourcesByName == null)
                {
                    resourcesByName = new Dictionary<string, ResourceInfo>();
                    // The counter is a byte, so this loop relies on All holding fewer than 256
                    // entries; it currently holds 55.
                    for (byte i = 0; i < All.Length; i++)
                        resourcesByName.Add(All[i].Name, All[i]);
                }
                return resourcesByName;
            }
        }

        /// <summary>
        /// Cache for ResourcesById, filled the same lazy way from All and keyed by each entry's
        /// byte Id.
        /// </summary>
        static Dictionary<byte, ResourceInfo> resourcesById = null;
        public static Dictionary<byte, ResourceInfo> ResourcesById
        {
            get
            {
                // As with names, Add throws if two entries in All share an Id, so a new entry
                // needs an Id not already used by another entry.
                if (resourcesById == null)
                {
                    resourcesById = new Dictionary<byte, ResourceInfo>();
                    for (byte i = 0; i < All.Length; i++)
                        resourcesById.Add(All[i].Id, All[i]);
                }
                return resourcesById;
            }
        }
    }
}
