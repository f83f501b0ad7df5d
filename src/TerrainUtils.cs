/*
 * Paints terrain texture layers: ResetTerrain fills layer 0 everywhere, and DrawRoads switches
 * cells along each road spline to layer 1. Both read the whole alphamap of the active terrain,
 * edit the array in memory and write it back with one SetAlphamaps call. DrawRoads only ever sets
 * road cells, so roads drawn earlier stay until ResetTerrain runs.
 */
using UnityEngine;

namespace GarvaNo
{
    public class TerrainUtils
    {
        /// <summary>
        /// Every grid point within this world distance of a sampled spline point is painted as
        /// road.
        /// </summary>
        private static float ROAD_POINT_RADIUS = 4;

        /// <summary>
        /// Sets the color of the ground to grass.
        /// </summary>
        public static void ResetTerrain()
        {
            TerrainData td = Terrain.activeTerrain.terrainData;
            float[,,] alphas = td.GetAlphamaps(0, 0, td.alphamapWidth, td.alphamapHeight);

            for (int x = 0; x < td.alphamapWidth; x++)
            {
                for (int y = 0; y < td.alphamapHeight; y++)
                {
                    // Each cell gets full weight on layer 0 and none on layer 1, so the two still
                    // sum to 1.
                    alphas[x, y, 0] = 1;
                    alphas[x, y, 1] = 0;
                }
            }

            td.SetAlphamaps(0, 0, alphas);
        }

        /// <summary>
        /// Draws the roads that are children of a GameObject.
        /// </summary>
        public static void DrawRoads(GameObject roadsParent)
        {
            // A null parent does nothing; otherwise its direct children are passed on as the
            // roads.
            if (roadsParent != null)
            {
                GameObject[] roads = new GameObject[roadsParent.transform.childCount];
                for (int i = 0; i < roadsParent.transform.childCount; i++)
                {
                    roads[i] = roadsParent.transform.GetChild(i).gameObject;
                }

                DrawRoads(roads);
            }
        }

        /// <summary>
        /// Draws roads along the terrain. Roads should be LeanSpline components (aka they should also work with LTSpline).
        /// </summary>
        public static void DrawRoads(GameObject[] roads)
        {
            TerrainData td = Terrain.activeTerrain.terrainData;
            float[,,] alphas = td.GetAlphamaps(0, 0, td.alphamapWidth, td.alphamapHeight);
            // Temporary object that the spline moves to each completion value; it is destroyed
            // before the alphamap is written.
            GameObject placer = new GameObject();

            for (int i = 0; i < roads.Length; i++)
            {
                LTSpline roadSpline = PathUtils.InitPathFollower(roads[i].transform);

                // Samples about 1000 evenly spaced completion values per road, from 0 to just
                // below 1.
                for (float completion = 0f; completion < 1; completion += 0.001f)
                {
                    roadSpline.place(placer.transform, completion);
                    Vector3 placerPosition = placer.transform.position;
                    // Scans a 0.5-unit grid around the point; with radius 4 that is 17 values per
                    // axis, from x-4 to x+4, and the 0.0001 slack keeps the last value despite
                    // float rounding.
                    for (float batX = placerPosition.x - ROAD_POINT_RADIUS; batX <= placerPosition.x + ROAD_POINT_RADIUS + 0.0001; batX += 0.5f)
                    {
                        for (float batZ = placerPosition.z - ROAD_POINT_RADIUS; batZ <= placerPosition.z + ROAD_POINT_RADIUS + 0.0001; batZ += 0.5f)
                        {
                            // Only x and z are compared, so each sample paints a flat disk rather
                            // than a square.
                            if (Vector2.Distance(new Vector2(placerPosition.x, placerPosition.z), new Vector2(batX, batZ)) <= ROAD_POINT_RADIUS)
                            {
                                // Maps world -250..250 to alphamap index 0..511. For example, 0
                                // maps to round(255.5) = 256. Points outside that range are off
                                // the terrain and skipped.
                                int x = (int)Mathf.Round(((batX + 250f)) * 511 / 500);
                                int y = (int)Mathf.Round(((batZ + 250f)) * 511 / 500);
                                if (x < 0 || y < 0 || y >= alphas.GetLength(0) || x >= alphas.GetLength(1)) continue;

                                // The array is indexed [z, x], so the row comes first.
                                alphas[y, x, 0] = 0;
                                alphas[y, x, 1] = 1;
                            }
                        }
                    }
                }
            }

            GameObject.DestroyImmediate(placer);
            td.SetAlphamaps(0, 0, alphas);
        }
    }
}
