using UnityEngine;

namespace GarvaNo
{
    /// <summary>
    /// Scene folder names shared by resource setup and GetFolder.
    /// </summary>
    public class Folders
    {
        //--------------------------------------------------
        // folder names
        //
        // used for initialization of resource objects 
        //  these names are used as keys for the ResourceManager._folders
        // if there are object in the scene with the same name as one of these strings, they will be used for the initialization, 
        //  otherwise, if the folders are empty, these strings with be used as the name for the new created folders
        public static string FOLDER_TREES = "Trees";
        public static string FOLDER_ROCKS = "Rocks";
        public static string FOLDER_NEAR_ROAD = "Near Road Elements";
        public static string FOLDER_MUSHROOMS = "Mushrooms";
        public static string FOLDER_PORTALS = "Portals";
        public static string FOLDER_TOWERS = "Towers";
        public static string FOLDER_BUILDINGS = "Buildings";
        public static string FOLDER_CLOUDS = "Clouds";

        public static GameObject GetFolder(string folderName)
        {
            if (folderName == Folders.FOLDER_TREES)
            {
                return Cache.TreesRoot;
            }
            if (folderName == Folders.FOLDER_ROCKS)
            {
                return Cache.RocksRoot;
            }
            if (folderName == Folders.FOLDER_NEAR_ROAD)
            {
                return Cache.NearRoadRoot;
            }
            if (folderName == Folders.FOLDER_MUSHROOMS)
            {
                return Cache.MushsRoot;
            }
            if (folderName == Folders.FOLDER_BUILDINGS)
            {
                return Cache.BuildingsRoot;
            }
            if (folderName == Folders.FOLDER_PORTALS)
            {
                return Cache.PortalsRoot;
            }
            if (folderName == Folders.FOLDER_TOWERS)
            {
                return Cache.TowersRoot;
            }
            if (folderName == Folders.FOLDER_CLOUDS)
            {
                return Cache.CloudsRoot;
            }
            // Any name outside the list above throws.
            throw new UnityException("Unknown folder");
        }
    }
}
