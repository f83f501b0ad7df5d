/*
 * Lets the player drag the selected tower over the terrain and decides whether the new spot needs
 * confirming. Drag start puts the tower on hold; each move snaps the terrain point to a fine grid,
 * moves the tower, revalidates the spot and shows confirm and cancel buttons, unless the tower is
 * back at its last firing place, where it resumes at once. The static helpers for snapping,
 * placement checks and distance-sorted offsets around a centre work without a drag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GarvaNo
{
    public class GameObjectsDragDrop : MonoBehaviour
    {
        /// <summary>
        /// Built on first access by PositionsAroundCenter and reused afterwards.
        /// </summary>
        static Vector2[] positionsAroundCenter = null;

        // Use this for initialization
        void Start()
		{
            TouchManager.Instance.OnDragStart += Touch_OnDragStart;
            TouchManager.Instance.OnDragMove += Touch_OnDragMove;
            TouchManager.Instance.OnDragEnd += Touch_OnDragEnd;
        }

        /// <summary>
        /// The drag handlers read UI.SelectedTowerBase without a null check, so they expect a tower
        /// to be selected.
        /// </summary>
        private void Touch_OnDragStart()
        {
            UI.SelectedTowerBase.Tower.PutOnHold();
            UI.SelectedTowerBase.Tower.PreparePendingResume();
            AlignConfirmAndCancelWithSelectedTower();
        }

        private void Touch_OnDragMove(Vector2 position)
        {
            Vector3 towerTransformPosition = UI.SelectedTowerBase.transform.position;

            //Convert the point (x,y) from screen to global 3d top-right reference system the point is in the ground 
            Vector3? pos_v3 = CameraControl.GetScreenToGroundPosition(position);
            if (pos_v3 != null)
            {
                // Snaps to 0.3 units, not the 3-unit realm cell; the tower moves only when the
                // snapped point differs by over 0.01 in x or z, so jitter doesn't repeat the
                // checks.
                pos_v3 = JumpToGrid(pos_v3.Value, .3f);

                if(Mathf.Abs(pos_v3.Value.x - towerTransformPosition.x) > 0.01f || Mathf.Abs(pos_v3.Value.z - towerTransformPosition.z) > 0.01f)
                {
                    UI.SelectedTowerBase.transform.position = new Vector3(pos_v3.Value.x, towerTransformPosition.y, pos_v3.Value.z);
                    CheckSelectedTowerBasePlacement();

                    // Unity's Vector3 equality allows a tiny tolerance; the tower keeps its own y,
                    // so the match also needs LastActualFirePlace at that height.
                    if (UI.SelectedTowerBase.transform.position == UI.SelectedTowerBase.Tower.LastActualFirePlace)
                    {
                        UI.SelectedTowerBase.Tower.CancelPreparePendingResume();
                        Cache.ConfirmTowerButton.gameObject.SetActive(false);
                        Cache.CancelTowerButton.gameObject.SetActive(false);
                        UI.SelectedTowerBase.Tower.NeedsConfirmation = false;
                        UI.SelectedTowerBase.Tower.Resume();
                    }
                    else
                    {
                        UI.SelectedTowerBase.Tower.PutOnHold();
                        UI.SelectedTowerBase.Tower.PreparePendingResume();

                        Cache.ConfirmTowerButton.gameObject.SetActive(true);
                        Cache.CancelTowerButton.gameObject.SetActive(true);
                        UI.SelectedTowerBase.Tower.NeedsConfirmation = true;
                    }
                    AlignConfirmAndCancelWithSelectedTower();
                }
            }
        }

        public static void AlignConfirmAndCancelWithSelectedTower()
        {
            if (UI.SelectedTowerBase != null)
            {
                if (UI.SelectedTowerBase.Tower.NeedsConfirmation)
                {
                    // At FOV 37 the cancel button sits 55 × SIZE_FACTOR pixels left of and above
                    // the tower's screen point at height 3 and the confirm button the same
                    // distance right, each 30 × SIZE_FACTOR wide; at FOV 18.5 all these double.
                    float FOVStandardNormalized = (37 / Cache.MainCamera.fieldOfView); //37 is standard
                    float SIZE_FACTOR = Screen.width / ResCache.referenceWidth;

                    Vector3 towerTransformPosition = UI.SelectedTowerBase.transform.position;
                    Vector2 positionOnScreen = Cache.MainCamera.WorldToScreenPoint(new Vector3(towerTransformPosition.x, 3f, towerTransformPosition.z));

                    Cache.CancelTowerButton.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(positionOnScreen.x - FOVStandardNormalized * 55f * SIZE_FACTOR, positionOnScreen.y + FOVStandardNormalized * 55f * SIZE_FACTOR);
                    Cache.CancelTowerButton.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(FOVStandardNormalized * 30f * SIZE_FACTOR, FOVStandardNormalized * 30f * SIZE_FACTOR);

                    Cache.ConfirmTowerButton.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(positionOnScreen.x + FOVStandardNormalized * 55f * SIZE_FACTOR, positionOnScreen.y + FOVStandardNormalized * 55f * SIZE_FACTOR);
                    Cache.ConfirmTowerButton.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(FOVStandardNormalized * 30f * SIZE_FACTOR, FOVStandardNormalized * 30f * SIZE_FACTOR);
                }
            }
        }

        /// <summary>
        /// Acts only when the tower ends back on its last firing place; otherwise it stays on hold
        /// with the buttons shown for an explicit choice.
        /// </summary>
        void Touch_OnDragEnd()
        {
            if (UI.SelectedTowerBase.transform.position == UI.SelectedTowerBase.Tower.LastActualFirePlace)
            {
                UI.SelectedTowerBase.Tower.CancelPreparePendingResume();
                Cache.ConfirmTowerButton.gameObject.SetActive(false);
                Cache.CancelTowerButton.gameObject.SetActive(false);
                UI.SelectedTowerBase.Tower.NeedsConfirmation = false;
                UI.SelectedTowerBase.Tower.Resume();
            }
        }

        public static Vector3 JumpToGrid(Vector3 groundPosition, float gridSize = Constants.REALM_GRID_CELL_SIZE)
        {
            //Align to grid
            float newX = (float)(Math.Round(groundPosition.x / gridSize) * gridSize);
            float newZ = (float)(Math.Round(groundPosition.z / gridSize) * gridSize);

            return new Vector3(newX, groundPosition.y, newZ);
        }

        public static bool CheckSelectedTowerBasePlacement()
        {
            Vector3 pos = UI.SelectedTowerBase.transform.position;
            bool OK = CheckTowerPosition(pos, UI.SelectedTowerBase.gameObject);
            Cache.SelectionCircle.GetComponent<SelectionCircle>().OK = OK;
            UI.SelectedTowerBase.Tower.IsInGoodPosition = OK;
            if (OK)
            {
                Cache.ConfirmTowerButton.interactable = true;

            }
            else
            {
                Cache.ConfirmTowerButton.interactable = false;
            }
            return OK;
        }

        public static bool CheckTowerPosition(Vector3 pos, GameObject thisTowerGO)
        {
            // Uses the defence challenge realm; the spot must reach the minimum area coverage
            // before neighbours are checked.
            bool OK = Player.Current.CurrentRealmDefCha.Realm.GetPositionAreaCoverage(pos.x, pos.z) >= RealmTemplate.MIN_TOWER_POSITION_COVERAGE;

            //Check if tower is in valid position by comparing its x and z with the x and z of every other tower
            if (OK)
            {
                for (int i = 0; i < Cache.TowersRoot.transform.childCount; i++)
                {
                    GameObject child = Cache.TowersRoot.transform.GetChild(i).gameObject;
                    if (child != thisTowerGO)
                    {
                        Vector3 p = child.transform.position;

                        // A square test: towers 3 units apart on one axis clash if also within
                        // 3.001 on the other, while 3.3 apart do not.
                        if (Mathf.Abs(pos.x - p.x) < 3.001 && Mathf.Abs(pos.z - p.z) < 3.001)
                        {
                            OK = false;
                            break;
                        }
                    }
                }
            }
            return OK;
        }

        public static Vector2[] PositionsAroundCenter
        {
            get
            {
                if (positionsAroundCenter == null)
                {
                    List<Vector2> positions = new List<Vector2>();
                    // ncols is 30 / 3 = 10, so a 21 × 21 grid is filtered to points within 30.01,
                    // which keeps points exactly on the circle such as (30, 0). Sorting puts (0,
                    // 0) first; List.Sort is unstable, so equal-distance points have no fixed
                    // order.
                    int ncols = Mathf.RoundToInt(Constants.REALM_RADIUS_AROUND_CENTER_FOR_AUTO_TOWER_PLACEMENT / Constants.REALM_GRID_CELL_SIZE);
                    for (int i = -ncols; i <= ncols; i++)
                    {
                        for (int j = -ncols; j <= ncols; j++)
                        {
                            Vector2 pos = new Vector2(i * Constants.REALM_GRID_CELL_SIZE, j * Constants.REALM_GRID_CELL_SIZE);
                            if (pos.magnitude <= (Constants.REALM_RADIUS_AROUND_CENTER_FOR_AUTO_TOWER_PLACEMENT + 0.01f))
                            {
                                positions.Add(pos);
                            }
                        }
                    }
                    positions.Sort((pos1, pos2) => pos1.magnitude.CompareTo(pos2.magnitude));
                    positionsAroundCenter = new Vector2[positions.Count];
                    for (int i = 0; i < positions.Count; i++)
                    {
                        positionsAroundCenter[i] = positions[i];
                    }
                }
                return positionsAroundCenter;
            }
        }
    }
}
