/*
 * Holds one realm template: snapped grid bounds, camera path, a per-cell tower coverage grid and
 * ranked best coverage values. It also carries static tuning values for the coverage rules and a
 * fixed list of template names whose leading number serves as the id. Loading hands the file read
 * to RealmSerialization, places the given main building into a placeholder found by name, then
 * shows and rebuilds the tower place markers from the grid. Grid lookups turn world x/z into
 * indices by their offset from MinX/MinZ divided by the cell size, rounded.
 */
using System;
using UnityEngine;

namespace GarvaNo
{
    #region Realm templates

    public class RealmTemplate
    {
        #region Constants

        public const int BEST_POS_COUNT = 300;

        #endregion

        #region Static Fields

        public static float MIN_TOWER_DISTANCE_FROM_ROAD_CENTER = 6f;
        /// <summary>
        /// The maximum road distance is read from the MG tower type's base range when this class is
        /// first initialized.
        /// </summary>
        public static float MAX_TOWER_DISTANCE_FROM_ROAD_CENTER = BalanceParams.MG_TOWER_TYPE.BaseRange;
        public static float ROAD_COVERAGE_POINTS_GRANULARITY = 0.4f;
        /// <summary>
        /// This is the shared threshold for a usable tower place, used when saving, ranking,
        /// cropping, drawing markers and logging.
        /// </summary>
        public static ushort MIN_TOWER_POSITION_COVERAGE = 40;

        private static string[] realmTemplatesList;


        public static string[] RealmTemplatesList
        {
            get
            {
                if (realmTemplatesList == null)
                {
                    // Each entry starts with its numeric id and a space. The ids are not
                    // contiguous.
                    realmTemplatesList = new string[] { "1 Fir trees and rocks", "2 Red trees", "3 Green trees", "4 Red trees and rocks", "6 Red mushrooms", "8 Jungle", "10 S Road", "11 Rocks" };
                }
                return realmTemplatesList;
            }
        }

        #endregion

        #region Instance Fields

        public float MinX;
        public float MaxX;
        public float MinZ;
        public float MaxZ;
        public Vector3[] CameraPath;
        public string RealmTemplateName;
        public ushort[] BestTowerPositions = new ushort[BEST_POS_COUNT];
        public ushort[,] TowerPosAreaCoverage;

        #endregion

        #region Instance Properties

        /// <summary>
        /// The id is the text before the first space, so "10 S Road" gives 10. A null or empty
        /// name, a missing space or a non-numeric prefix gives null.
        /// </summary>
        public ushort? RealmTemplateId
        {
            get
            {
                if (String.IsNullOrEmpty(RealmTemplateName)) return null;
                int index = RealmTemplateName.IndexOf(' ');
                if (index < 0) return null;
                string sNumber = RealmTemplateName.Substring(0, index);
                ushort id;
                if (ushort.TryParse(sNumber, out id))
                {
                    return id;
                }
                return null;
            }
        }

        #endregion

        #region Static Methods

        public static string GetRealmTemplateName(ushort realmTemplateId)
        {
            // The trailing space makes id 1 match "1 Fir trees and rocks" and not "10 S Road". An
            // id with no entry returns null.
            string numberStr = realmTemplateId.ToString() + " ";
            foreach (string realmTemplateEntry in RealmTemplatesList)
            {
                if (realmTemplateEntry.StartsWith(numberStr))
                {
                    return realmTemplateEntry;
                }
            }
            return null;
        }

        #endregion

        #region Instance Methods

        public void LoadRealmTemplate(Building buildingToAdd, bool computeBestAreaCoverage)
        {
            RealmSerialization.LoadRealmTemplate(this, computeBestAreaCoverage);

            // The placeholder is found under its instantiated clone name. If it is absent, no
            // building is placed.
            GameObject mainBuildingPlaceHolder = GameObjectUtils.FindObject(Cache.BuildingsRoot, "MainBuildingPlaceHolder(Clone)");
            if (mainBuildingPlaceHolder != null)
            {
                mainBuildingPlaceHolder.name = "MainBuildingPlaceHolder";
                GameObject buildingGo = UnityEngine.Object.Instantiate(buildingToAdd.BuildingType.Resource);
                buildingGo.transform.parent = mainBuildingPlaceHolder.transform;
                buildingGo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                buildingGo.transform.localScale = new Vector3(1f, 1f, 1f);
                buildingGo.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
            }

            // Markers are shown, then rebuilt from the freshly loaded grid.
            ShowTowerPlaces();
            RegenerateTowerPlaces();
        }

        public void ShowTowerPlaces()
        {
            Cache.TowersPlacesRoot.SetActive(true);
        }

        public void HideTowerPlaces()
        {
            Cache.TowersPlacesRoot.SetActive(false);
        }

        public void RegenerateTowerPlaces()
        {
            GameObjectUtils.CleanChildren(Cache.TowersPlacesRoot, true);
            for (float x = MinX; x <= MaxX + 0.01f; x += Constants.REALM_GRID_CELL_SIZE)
            {
                for (float z = MinZ; z <= MaxZ + 0.01f; z += Constants.REALM_GRID_CELL_SIZE)
                {
                    // Indices come from rounding the offset rather than from a loop counter, so
                    // float drift in x and z cannot skip or repeat a cell. For example, x = MinX +
                    // 3 cells gives 3.
                    int indX = (int)Mathf.Round((x - MinX) / Constants.REALM_GRID_CELL_SIZE);
                    int indZ = (int)Mathf.Round((z - MinZ) / Constants.REALM_GRID_CELL_SIZE);
                    ushort coverageArea = TowerPosAreaCoverage[indX, indZ];
                    if (coverageArea >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                    {
                        GameObject tp = UnityEngine.Object.Instantiate(ResCache.TowerPlaceResource);
                        tp.transform.parent = Cache.TowersPlacesRoot.transform;
                        tp.transform.position = new Vector3(x, 0.0f, z);
                        BoxCollider towerPlaceCollider = tp.GetComponent<BoxCollider>();
                        // Markers keep no box collider. Destroy takes effect later in the frame.
                        UnityEngine.Object.Destroy(towerPlaceCollider);
                    }
                }
            }
        }

        public ushort GetPositionAreaCoverage(float posX, float posZ)
        {
            // Points more than 0.01 outside the bounds return 0. Points inside round to the
            // nearest cell.
            if (posX > MaxX + 0.01f || posZ > MaxZ + 0.01f || posX < MinX - 0.01f || posZ < MinZ - 0.01f) return 0;
            int indX = (int)Mathf.Round((posX - MinX) / Constants.REALM_GRID_CELL_SIZE);
            int indZ = (int)Mathf.Round((posZ - MinZ) / Constants.REALM_GRID_CELL_SIZE);
            return TowerPosAreaCoverage[indX, indZ];
        }

        #endregion
    }

    #endregion
}
