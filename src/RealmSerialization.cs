/*
 * Reads and writes realm templates as one base64-encoded binary blob, and LoadRealmTemplate and
 * SaveRealmTemplate share its field order. The blob holds four float bounds, a 16-bit camera path
 * count with its xyz points, a grid of 16-bit tower coverage values, a path count with each path's
 * x/z points, and then groups of placed objects until the stream ends. Saving works out each grid
 * cell's coverage by counting nearby small-road markers and testing a probe tower place against
 * the template's other colliders. Loading fills the RealmTemplate and can rank the best coverage
 * values by cropping the grid and then picking greedily. It also rebuilds the first path and its
 * spline in the cache, instantiates the saved objects and strips colliders from the cache roots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GarvaNo
{
    #region Realm Serialization

    public class RealmSerialization
    {
        #region Static Methods

        #region Load RealmTemplate

        private static ushort[] ComputeBestTowerPositions(ushort[,] towerPosAreaCoverage)
        {
            // Timing uses NTP.DateTimeUtc at both ends, and the result is only logged.
            DateTime startTime = NTP.DateTimeUtc;

            // FindUsefulArea always returns a newly allocated copy. The zeroing done by the greedy
            // pick below therefore never touches the grid stored on the template.
            ushort[,] usefulArea = FindUsefulArea(towerPosAreaCoverage);
            ushort[] bestResult = GetBestTowerPositions(usefulArea, RealmTemplate.BEST_POS_COUNT);
            ComputeStatistics(bestResult);

            float elapsedMs = (float)(NTP.DateTimeUtc - startTime).TotalMilliseconds;
            Debug1.Log($"ComputeBestTowerPositions took {Mathf.RoundToInt(elapsedMs)} milliseconds.");
            return bestResult;
        }

        /// <summary>
        /// Logs only. With no cell at or above MIN_TOWER_POSITION_COVERAGE the average of useful
        /// places is 0. Crucial and Important averages always divide by the fixed counts, even
        /// when fewer places qualify.
        /// </summary>
        private static void ComputeStatistics(ushort[] result)
        {
            const int Crucial = 7;
            const int Important = 15;
            long usefulCount = 0;
            long usefulSum = 0;
            long crucialSum = 0;
            long importantSum = 0;
            for (int i = 0; i < result.Length; i++)
            {
                // Unfilled result slots stay 0 and are skipped here as long as
                // MIN_TOWER_POSITION_COVERAGE is above zero. Every filled slot is at least that
                // threshold, because a pick happens only while some cell reaches it.
                if (result[i] >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                {
                    usefulCount++;
                    usefulSum += result[i];
                    // GetBestTowerPositions stores its values in non-increasing order. The first
                    // Crucial and Important slots are therefore the highest coverages found.
                    if (i < Crucial) crucialSum += result[i];
                    if (i < Important) importantSum += result[i];
                }
            }
            Debug1.Log($"UsefulPlaces: {usefulCount} \nTotal Area Coverage Of Useful Places: {usefulSum} \nTotal Area Coverage For Crucial({Crucial}) Places: {crucialSum} \nTotal Area Coverage For Important({Important}) Places: {importantSum} \nAvg Area Coverage Of Useful Places: {(usefulCount == 0 ? 0 : usefulSum / usefulCount)} \nAvg Area Coverage For Crucial({Crucial}) Places: {crucialSum / Crucial} \nAvg Area Coverage For Important({Important}) Places: {importantSum / Important}");
        }

        /// <summary>
        /// Trims whole rows and columns that hold no cell at or above MIN_TOWER_POSITION_COVERAGE
        /// from every edge and copies out the rest. X is trimmed first over the full z range, then
        /// z only across the kept x range. Example: a 5x4 grid whose useful cells are (2,1) and
        /// (3,2) gives minX 2, maxX 3, minZ 1, maxZ 2, which is a 2x2 crop.
        /// </summary>
        private static ushort[,] FindUsefulArea(ushort[,] towerPosAreaCoverage)
        {
            int lenX = towerPosAreaCoverage.GetLength(0);
            int lenZ = towerPosAreaCoverage.GetLength(1);

            int minX = 0;
            int maxX = lenX - 1;
            int minZ = 0;
            int maxZ = lenZ - 1;

            for (int x = 0; x < lenX; x++)
            {
                bool emptyline = true;
                for (int z = 0; z < lenZ; z++)
                {
                    if (towerPosAreaCoverage[x, z] >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                    {
                        emptyline = false;
                        break;
                    }
                }
                if (emptyline)
                {
                    minX = x + 1;
                    // Clamping keeps minX a valid index when every row is empty.
                    if (minX > lenX - 1) minX = lenX - 1;
                }
                else break;
            }

            for (int x = lenX - 1; x >= 0; x--)
            {
                bool emptyline = true;
                for (int z = 0; z < lenZ; z++)
                {
                    if (towerPosAreaCoverage[x, z] >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                    {
                        emptyline = false;
                        break;
                    }
                }
                if (emptyline)
                {
                    maxX = x - 1;
                    // If every row is empty, maxX is held at minX, which is lenX-1. Z trimming
                    // then collapses the same way, so the result is the single last cell rather
                    // than a negative size.
                    if (maxX < minX) maxX = minX;
                }
                else break;
            }

            // Only the kept x range is scanned here. Trimmed rows hold no useful cell, so the
            // outcome matches a full scan.
            for (int z = 0; z < lenZ; z++)
            {
                bool emptyline = true;
                for (int x = minX; x <= maxX; x++)
                {
                    if (towerPosAreaCoverage[x, z] >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                    {
                        emptyline = false;
                        break;
                    }
                }
                if (emptyline)
                {
                    minZ = z + 1;
                    if (minZ > lenZ - 1) minZ = lenZ - 1;
                }
                else break;
            }

            for (int z = lenZ - 1; z >= 0; z--)
            {
                bool emptyline = true;
                for (int x = minX; x <= maxX; x++)
                {
                    if (towerPosAreaCoverage[x, z] >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                    {
                        emptyline = false;
                        break;
                    }
                }
                if (emptyline)
                {
                    maxZ = z - 1;
                    if (maxZ < minZ) maxZ = minZ;
                }
                else break;
            }

            // The bounds are inclusive, hence the +1 on each side of the size.
            ushort[,] usefulArea = new ushort[maxX - minX + 1, maxZ - minZ + 1];

            for (int x = minX; x <= maxX; x++)
                for (int z = minZ; z <= maxZ; z++)
                    usefulArea[x - minX, z - minZ] = towerPosAreaCoverage[x, z];

            return usefulArea;
        }

        /// <summary>
        /// Greedy selection that returns coverage values only, not coordinates. Each round scans
        /// the whole grid for the highest cell and stops once no cell reaches
        /// MIN_TOWER_POSITION_COVERAGE. It records the highest value, zeroes the 3x3 block around
        /// it and stops after bestPosCount picks. Example: a 1x3 grid [50, 60, 45] picks 60 at z=1,
        /// which zeroes all three cells. The next round finds nothing useful, giving [60, 0, 0,
        /// ...].
        /// </summary>
        private static ushort[] GetBestTowerPositions(ushort[,] usefulArea, int bestPosCount)
        {
            int lenX = usefulArea.GetLength(0);
            int lenZ = usefulArea.GetLength(1);
            ushort[] result = new ushort[bestPosCount];
            ushort numOfBestSet = 0;

            while (true)
            {
                bool usefulAreaEmpty = true;
                ushort currentBestAreaCoverage = 0;
                int currentBestX = 0;
                int currentBestZ = 0;

                for (int x = 0; x < lenX; x++)
                {
                    for (int z = 0; z < lenZ; z++)
                    {
                        ushort areaCoverage = usefulArea[x, z];
                        // The strict comparison keeps the first maximum in x-then-z scan order
                        // when values tie.
                        if (areaCoverage > currentBestAreaCoverage)
                        {
                            currentBestAreaCoverage = areaCoverage;
                            currentBestX = x;
                            currentBestZ = z;
                        }
                        // Emptiness is judged against the threshold and not against zero. Cells
                        // left below the threshold never start another round, although they can
                        // still be the maximum of a round that does run.
                        if (areaCoverage >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE) usefulAreaEmpty = false;
                    }
                }
                if (usefulAreaEmpty) break;
                result[numOfBestSet] = currentBestAreaCoverage;
                // Blanking the 3x3 neighbourhood, diagonals included, stops any two picks from
                // coming from adjacent cells.
                setArrayElement(usefulArea, lenX, lenZ, currentBestX - 1, currentBestZ - 1, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX, currentBestZ - 1, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX + 1, currentBestZ - 1, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX - 1, currentBestZ, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX, currentBestZ, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX + 1, currentBestZ, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX - 1, currentBestZ + 1, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX, currentBestZ + 1, 0);
                setArrayElement(usefulArea, lenX, lenZ, currentBestX + 1, currentBestZ + 1, 0);
                numOfBestSet++;
                // Stops as soon as bestPosCount values have been written.
                if (numOfBestSet > bestPosCount - 1) break;
            }
            return result;
        }

        /// <summary>
        /// Writes that fall outside the grid are silently ignored. This lets the 3x3 blanking
        /// around an edge cell skip bounds checks.
        /// </summary>
        private static void setArrayElement(ushort[,] array, int lenX, int lenZ, int x, int z, ushort val)
        {
            if ((x >= 0) && (z >= 0) && (x < lenX) && (z < lenZ))
            {
                array[x, z] = val;
            }
        }

        /// <summary>
        /// Loads the text asset named after the template from Resources/RealmTemplates,
        /// base64-decodes it and reads the fields in the order SaveRealmTemplate writes them. It
        /// returns true whenever it finishes without throwing.
        /// </summary>
        public static bool LoadRealmTemplate(RealmTemplate realmTemplate, bool computeBestAreaCoverage)
        {

            TextAsset ta = Resources.Load($"RealmTemplates/{realmTemplate.RealmTemplateName}") as TextAsset;
            byte[] bytes = Convert.FromBase64String(ta.text);

            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                    realmTemplate.MinX = binaryReader.ReadSingle();
                    realmTemplate.MaxX = binaryReader.ReadSingle();
                    realmTemplate.MinZ = binaryReader.ReadSingle();
                    realmTemplate.MaxZ = binaryReader.ReadSingle();

                    // The camera path count is stored as two bytes.
                    int cameraPathLen = binaryReader.ReadInt16();
                    realmTemplate.CameraPath = new Vector3[cameraPathLen];
                    for (int i = 0; i < cameraPathLen; i++)
                    {
                        float x = binaryReader.ReadSingle();
                        float y = binaryReader.ReadSingle();
                        float z = binaryReader.ReadSingle();
                        realmTemplate.CameraPath[i] = new Vector3(x, y, z);
                    }



                    // The grid size comes from the bounds rather than from the file. With bounds
                    // 0..20 and a cell size of 2, lenX is 11. This must match the number of cells
                    // SaveTowerPosAreaCoverage wrote, or every later read shifts.
                    int lenX = Mathf.RoundToInt((realmTemplate.MaxX - realmTemplate.MinX) / Constants.REALM_GRID_CELL_SIZE) + 1;
                    int lenZ = Mathf.RoundToInt((realmTemplate.MaxZ - realmTemplate.MinZ) / Constants.REALM_GRID_CELL_SIZE) + 1;
                    ushort[,] towerPosAreaCoverage = new ushort[lenX, lenZ];
                    for (int x = 0; x < lenX; x++)
                    {
                        for (int z = 0; z < lenZ; z++)
                        {
                            // Reads go x outer, z inner, the same nesting the save loop writes in.
                            towerPosAreaCoverage[x, z] = binaryReader.ReadUInt16();
                        }
                    }
                    realmTemplate.TowerPosAreaCoverage = towerPosAreaCoverage;
                    // When this step is skipped, BestTowerPositions keeps its earlier contents.
                    // For a new template that is the 300-zero array from its field initializer.
                    if (computeBestAreaCoverage)
                    {
                        realmTemplate.BestTowerPositions = ComputeBestTowerPositions(towerPosAreaCoverage);

                        for (int i = 0; i < realmTemplate.BestTowerPositions.Length; i++)
                        {
                            // Each value is scaled by the configured player efficiency and
                            // rounded. For example, 80 with an efficiency of 0.5 becomes 40.
                            realmTemplate.BestTowerPositions[i] = (ushort)Mathf.RoundToInt(realmTemplate.BestTowerPositions[i] * AppConfig.Instance.BestAreaCoveragePlayerEff);
                        }
                    }

                    int pathCount = binaryReader.ReadInt32();
                    for (int i = 0; i < pathCount; i++)
                    {
                        // Only the first path is built into the scene and spline. Any later path's
                        // points are read past, so the object reading that follows stays aligned.
                        int pathPointsCount = binaryReader.ReadInt32();
                        if (i == 0)
                        {

                            Cache.Instance.PathArray = new Vector2[pathPointsCount];

                            for (int j = 0; j < pathPointsCount; j++)
                            {
                                GameObject pathPointGo = new GameObject("PathPoint");
                                // Points are parented to Cache.Path1 so that InitPathFollower,
                                // called after the last point is placed, can build the spline from
                                // that transform's children.
                                pathPointGo.transform.parent = Cache.Path1.transform;
                                float x = binaryReader.ReadSingle();
                                float z = binaryReader.ReadSingle();
                                // Only x and z are stored, so path points sit at y = 0.
                                pathPointGo.transform.position = new Vector3(x, 0f, z);
                                Cache.Instance.PathArray[j] = new Vector2(x, z);
                            }

                            Cache.Instance.LTSpline = PathUtils.InitPathFollower(Cache.Path1.transform, out Cache.Instance.PathTotalStraightDistance);
                        }
                        else binaryReader.ReadBytes(pathPointsCount * 8);
                    }
                    // Each saved top-level child became one object group. Groups are read until
                    // the stream has no bytes left.
                    while (binaryReader.BaseStream.Position != binaryReader.BaseStream.Length)
                    {
                        LoadObjects(binaryReader);
                    }

                    if (binaryReader.BaseStream.Position != binaryReader.BaseStream.Length)
                    {
                        Debug1.Log("LoadRealmTemplate: MemoryStream not ended when expected");
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Reads one group: an Int32 count followed by that many object records. Colliders under
        /// all cache roots are destroyed after each group.
        /// </summary>
        private static void LoadObjects(BinaryReader binaryReader)
        {
            int count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LoadObject(binaryReader);
            }

            DestroyAllColliders();
        }

        /// <summary>
        /// Each record is a 1-byte resource id followed by position, local scale and Euler rotation
        /// as nine floats, 37 bytes in all, mirroring SaveObject.
        /// </summary>
        private static void LoadObject(BinaryReader binaryReader)
        {
            byte id = binaryReader.ReadByte();
            Vector3 position = new Vector3(binaryReader.ReadSingle(), binaryReader.ReadSingle(), binaryReader.ReadSingle());
            Vector3 localScale = new Vector3(binaryReader.ReadSingle(), binaryReader.ReadSingle(), binaryReader.ReadSingle());
            Vector3 rotationEuler = new Vector3(binaryReader.ReadSingle(), binaryReader.ReadSingle(), binaryReader.ReadSingle());

            ResourceInfo resInfo = RealmResources.ResourcesById[id];
            GameObject o = (GameObject)UnityEngine.Object.Instantiate(resInfo.Resource);
            o.transform.parent = Folders.GetFolder(resInfo.GameFolder).transform;
            o.transform.localScale = localScale;
            o.transform.position = position;
            o.transform.rotation = Quaternion.Euler(rotationEuler);

            // The sphere collider is read before the collider cleanup at the end of the group,
            // while its radius is still there. Objects without one get no fast shadow.
            SphereCollider sphereCollider = o.GetComponentInChildren<SphereCollider>();
            if (sphereCollider != null)
            {
                // The shadow radius scales with localScale.x, so a radius of 1.5 at scale 2 gives
                // 3.
                Shadows.CreateStaticFastShadow(o, resInfo, sphereCollider.radius * localScale.x);
            }
        }

        /// <summary>
        /// Removes colliders under each of the cached scenery, portal, building, tower and cloud
        /// roots.
        /// </summary>
        public static void DestroyAllColliders()
        {
            DestroyColliders(Cache.PortalsRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.TreesRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.RocksRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.NearRoadRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.MushsRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.BuildingsRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.TowersRoot.GetComponentsInChildren<Collider>());
            DestroyColliders(Cache.CloudsRoot.GetComponentsInChildren<Collider>());
        }

        private static void DestroyColliders(Collider[] colliders)
        {
            for (int i = 0; i < colliders.Length; i++)
                UnityEngine.Object.Destroy(colliders[i]);
        }

        #endregion

        #region Save RealmTemplate

        /// <summary>
        /// Bounds are taken as the box around the root BoxCollider's position plus its center, half
        /// its size to each side, with both corners snapped to the realm grid. CameraPath stays
        /// null when the root has no CameraPath component.
        /// </summary>
        public static RealmTemplate GetRealmTemplateBasics(GameObject realmTemplateRoot)
        {
            RealmTemplate realmTemplate = new RealmTemplate();
            BoxCollider realmCollider = realmTemplateRoot.GetComponent<BoxCollider>();
            Vector3 colliderWorldPos = realmCollider.transform.position + realmCollider.center;
            Vector3 min = GameObjectsDragDrop.JumpToGrid(new Vector3(colliderWorldPos.x - (realmCollider.size.x / 2.0f), 0.0f, colliderWorldPos.z - (realmCollider.size.z / 2.0f)), Constants.REALM_GRID_CELL_SIZE);
            Vector3 max = GameObjectsDragDrop.JumpToGrid(new Vector3(colliderWorldPos.x + (realmCollider.size.x / 2.0f), 0.0f, colliderWorldPos.z + (realmCollider.size.z / 2.0f)), Constants.REALM_GRID_CELL_SIZE);

            CameraPath cameraPath = realmTemplateRoot.GetComponent<CameraPath>();

            realmTemplate.MinX = min.x;
            realmTemplate.MaxX = max.x;
            realmTemplate.MinZ = min.z;
            realmTemplate.MaxZ = max.z;
            realmTemplate.RealmTemplateName = realmTemplateRoot.name;
            if (cameraPath != null)
            {
                realmTemplate.CameraPath = cameraPath.Path;
            }

            return realmTemplate;
        }

        /// <summary>
        /// Writes the fields in exactly the order LoadRealmTemplate reads them. The bytes are
        /// base64-encoded into a .txt file named after the root.
        /// </summary>
        public static void SaveRealmTemplate(GameObject realmTemplateRoot)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    RealmTemplate realmTemplateBasics = GetRealmTemplateBasics(realmTemplateRoot);

                    binaryWriter.Write(realmTemplateBasics.MinX);
                    binaryWriter.Write(realmTemplateBasics.MaxX);
                    binaryWriter.Write(realmTemplateBasics.MinZ);
                    binaryWriter.Write(realmTemplateBasics.MaxZ);

                    // The count is written as 16 bits to match the two-byte read on load.
                    binaryWriter.Write((UInt16)realmTemplateBasics.CameraPath.Length);
                    for (int i = 0; i < realmTemplateBasics.CameraPath.Length; i++)
                    {
                        binaryWriter.Write(realmTemplateBasics.CameraPath[i].x);
                        binaryWriter.Write(realmTemplateBasics.CameraPath[i].y);
                        binaryWriter.Write(realmTemplateBasics.CameraPath[i].z);
                    }

                    // The path data is taken from the first child named PathsRoot.
                    GameObject pathRoot = null;
                    for (int i = 0; i < realmTemplateRoot.transform.childCount; i++)
                    {
                        if (realmTemplateRoot.transform.GetChild(i).gameObject.name == "PathsRoot")
                        {
                            pathRoot = realmTemplateRoot.transform.GetChild(i).gameObject;
                            break;
                        }
                    }

                    // The coverage grid must be written before the path data because the loader
                    // reads it in that position.
                    SaveTowerPosAreaCoverage(binaryWriter, realmTemplateRoot, pathRoot, realmTemplateBasics);

                    // Path and point counts are written as Int32, matching ReadInt32 on load.
                    binaryWriter.Write(pathRoot.transform.childCount);
                    for (int i = 0; i < pathRoot.transform.childCount; i++)
                    {
                        GameObject pathGo = pathRoot.transform.GetChild(i).gameObject;
                        binaryWriter.Write(pathGo.transform.childCount);
                        for (int j = 0; j < pathGo.transform.childCount; j++)
                        {
                            binaryWriter.Write(pathGo.transform.GetChild(j).transform.position.x);
                            binaryWriter.Write(pathGo.transform.GetChild(j).transform.position.z);
                        }
                    }

                    // Every other top-level child becomes one object group, except the paths root
                    // and the road and no-tower helper groups. The loader reads groups until the
                    // stream ends.
                    for (int i = 0; i < realmTemplateRoot.transform.childCount; i++)
                    {
                        if (realmTemplateRoot.transform.GetChild(i).gameObject != pathRoot
                            && realmTemplateRoot.transform.GetChild(i).gameObject.name != "SmallRoadColliders"
                            && realmTemplateRoot.transform.GetChild(i).gameObject.name != "BigRoadColliders"
                            && realmTemplateRoot.transform.GetChild(i).gameObject.name != "AreasWithNoTowers")
                        {
                            SaveObjects(binaryWriter, realmTemplateRoot.transform.GetChild(i).gameObject);
                        }
                    }
                }
                // MemoryStream.ToArray still works after the writer has closed the stream, which
                // is why the bytes are taken outside the inner using.
                byte[] bytes = memoryStream.ToArray();
                string base64String = Convert.ToBase64String(bytes);

                // The file goes to a fixed absolute folder under the project's
                // Resources/RealmTemplates, where LoadRealmTemplate's Resources.Load finds it by
                // name.
                System.IO.File.WriteAllText(@"D:\Work\GarvaNo\Assets\Resources\RealmTemplates\" + realmTemplateRoot.name + ".txt", base64String);
            }
        }

        private static void SaveTowerPosAreaCoverage(BinaryWriter binaryWriter, GameObject realmTemplateRoot, GameObject pathsRoot, RealmTemplate realmTemplateBasics)
        {
            GameObject smallRoadColliders = GameObjectUtils.GetChildByName(realmTemplateRoot, "SmallRoadColliders");
            GameObject bigRoadColliders = GameObjectUtils.GetChildByName(realmTemplateRoot, "BigRoadColliders");
            GameObject towerBasesRoot = GameObject.Find("TowerBasesRoot");
            // The road groups are deactivated while colliders are collected, so
            // GetComponentsInChildren leaves them out of the occupancy list. The root's own bounds
            // box is removed next. Colliders under any other child, including AreasWithNoTowers,
            // count as occupying.
            smallRoadColliders.SetActive(false);
            bigRoadColliders.SetActive(false);
            var allOtherColliders = new List<Collider>(realmTemplateRoot.GetComponentsInChildren<Collider>());
            allOtherColliders.Remove(realmTemplateRoot.GetComponent<BoxCollider>());
            smallRoadColliders.SetActive(true);
            bigRoadColliders.SetActive(true);

            // The 0.01 tolerance keeps the last row and column despite float drift from repeated
            // addition. The cell count must equal the rounded count computed in LoadRealmTemplate.
            for (float x = realmTemplateBasics.MinX; x <= realmTemplateBasics.MaxX + 0.01f; x += Constants.REALM_GRID_CELL_SIZE)
            {
                for (float z = realmTemplateBasics.MinZ; z <= realmTemplateBasics.MaxZ + 0.01f; z += Constants.REALM_GRID_CELL_SIZE)
                {
                    ushort result = GetTowerPointCoverageArea(x, z, smallRoadColliders, towerBasesRoot, allOtherColliders);
                    binaryWriter.Write(result);
                }
            }
        }

        /// <summary>
        /// Coverage counts the small-road children lying at least
        /// MIN_TOWER_DISTANCE_FROM_ROAD_CENTER and less than MAX_TOWER_DISTANCE_FROM_ROAD_CENTER
        /// from the point. Any child closer than the minimum stops the count and makes the result
        /// 0. Example with a range above 20: children at 10, 20 and 5 count two, then the 5 marks
        /// the point as near the road, so 0 is returned.
        /// </summary>
        public static ushort GetTowerPointCoverageArea(float x, float z, GameObject smallRoadColliders, GameObject towerBasesRoot, List<Collider> allOtherColliders)
        {
            Vector3 towerPosition = new Vector3(x, 0.0f, z);
            bool nearRoad = false;
            ushort coverageArea = 0;
            bool candidatePlace = false;
            for (int i = 0; i < smallRoadColliders.transform.childCount; i++)
            {
                float distance = Vector3.Distance(towerPosition, smallRoadColliders.transform.GetChild(i).transform.position);
                if (distance < RealmTemplate.MIN_TOWER_DISTANCE_FROM_ROAD_CENTER)
                {
                    nearRoad = true;
                    break;
                }
                else if (distance < RealmTemplate.MAX_TOWER_DISTANCE_FROM_ROAD_CENTER)
                {
                    // The count saturates at UInt16.MaxValue instead of wrapping.
                    if (coverageArea < UInt16.MaxValue) coverageArea++;
                }
            }

            if (coverageArea > 0 && !nearRoad)
            {
                // A probe tower place is created at the point to test for overlap with scenery.
                GameObject tp = UnityEngine.Object.Instantiate(ResCache.TowerPlaceResource);
                tp.transform.parent = towerBasesRoot.transform;
                tp.transform.position = towerPosition;

                BoxCollider towerPlaceCollider = tp.GetComponentInChildren<BoxCollider>();
                bool occupied = false;
                for (int j = 0; j < allOtherColliders.Count; j++)
                {
                    Collider collider = allOtherColliders[j];
                    if (collider is SphereCollider)
                    {
                        SphereCollider sphereCollider = (SphereCollider)collider;
                        // Sphere colliders are tested as spheres: one of radius half the probe
                        // box's x size against the collider's radius times its largest lossy
                        // scale. All other colliders use an axis-aligned bounds intersection.
                        float boundsCollSphereRadius = towerPlaceCollider.size.x / 2f;
                        float sphereCollSphereRadius = (Mathf.Max(sphereCollider.gameObject.transform.lossyScale.x, sphereCollider.gameObject.transform.lossyScale.y, sphereCollider.gameObject.transform.lossyScale.z)) * sphereCollider.radius;
                        if (Vector3.Distance(sphereCollider.transform.position + sphereCollider.center, tp.transform.position) < (sphereCollSphereRadius + boundsCollSphereRadius))
                        {
                            occupied = true;
                            break;
                        }
                    }
                    else
                    {
                        if (collider.bounds.Intersects(towerPlaceCollider.bounds))
                        {
                            occupied = true;
                            break;
                        }
                    }
                }
                if (!occupied)
                {
                    candidatePlace = true;
                    // A free place at or above the threshold keeps its probe instance under
                    // TowerBasesRoot. Free places below the threshold still return their nonzero
                    // count, but lose the instance.
                    if (coverageArea < RealmTemplate.MIN_TOWER_POSITION_COVERAGE)
                    {
                        UnityEngine.Object.DestroyImmediate(tp);
                    }
                }
                else
                {
                    UnityEngine.Object.DestroyImmediate(tp);
                }
            }
            // Points that are near the road, have no road in range or are occupied all return 0.
            if (!candidatePlace) coverageArea = 0;
            return coverageArea;
        }

        /// <summary>
        /// Writes the child count as Int32, then one record per child, which forms one group for
        /// LoadObjects.
        /// </summary>
        private static void SaveObjects(BinaryWriter binaryWriter, GameObject root)
        {
            binaryWriter.Write(root.transform.childCount);
            for (int i = 0; i < root.transform.childCount; i++)
            {
                SaveObject(binaryWriter, root.transform.GetChild(i).gameObject);
            }
        }

        private static void SaveObject(BinaryWriter binaryWriter, GameObject gameObject)
        {
            // The name is cut at the first parenthesis, so "Rock (3)" and "Tree(Clone)" look up
            // "Rock" and "Tree".
            string name = gameObject.name.Trim();
            int parenIndex = name.IndexOf("(");
            if (parenIndex != -1)
            {
                name = name.Substring(0, parenIndex).Trim();
            }

            ResourceInfo resInfo;
            if (RealmResources.ResourcesByName.TryGetValue(name, out resInfo))
            {
                binaryWriter.Write(resInfo.Id);
                binaryWriter.Write(gameObject.transform.position.x);
                binaryWriter.Write(gameObject.transform.position.y);
                binaryWriter.Write(gameObject.transform.position.z);
                binaryWriter.Write(gameObject.transform.localScale.x);
                binaryWriter.Write(gameObject.transform.localScale.y);
                binaryWriter.Write(gameObject.transform.localScale.z);
                var rotationEuler = gameObject.transform.rotation.eulerAngles;
                binaryWriter.Write(rotationEuler.x);
                binaryWriter.Write(rotationEuler.y);
                binaryWriter.Write(rotationEuler.z);
            }
            else throw new Exception("Not saved OK! Resource not found for " + gameObject.name);
        }
        #endregion

        #endregion
    }

    #endregion
}
