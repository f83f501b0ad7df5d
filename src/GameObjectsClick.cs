/*
 * Turns taps from TouchManager into tower selection: the tap is projected onto the terrain, the
 * nearest tower under TowersRoot within a click radius is picked, and the UI is told which tower
 * was hit (with a sound) or that empty space was tapped.
 */
using UnityEngine;

namespace GarvaNo
{
    class GameObjectsClick : MonoBehaviour
    {
		// Use this for initialization
		void Start()
		{
            TouchManager.Instance.OnClick += Touch_OnClick;
        }

        // Update is called once per frame
        void Update()
        {
        }

        //Handler for our touch onclick event
        private void Touch_OnClick(Vector2 position)
        {
            HandleClick(position, false);
        }

        private static void HandleClick(Vector2 position, bool isMouseClick)
        {
            TowerBase closestTowerBase = GetClosestTowerBase(position, isMouseClick);
            if (closestTowerBase != null)
            {
                Cache.EffectsAudioSource.Play();
                UI.Instance.ClickedOnTowerBase(closestTowerBase);
            }
            else
            {
                UI.Instance.ClickedOnEmptySpace();
            }
        }

        public static TowerBase GetClosestTowerBase(Vector2 position, bool isMouseClick)
        {
            float clickDistance = GetClickDistance(isMouseClick);

            TowerBase retObject = null;

            //Convert the point (x,y) from screen to global 3d top-right reference system the point is in the ground 
            Vector3? pos_v3 = CameraControl.GetScreenToGroundPosition(position);
            if (pos_v3 != null)
            {
                float minDistance = float.MaxValue;
                for (int e = 0; e < Cache.TowersRoot.transform.childCount; e++)
                {
                    GameObject child = Cache.TowersRoot.transform.GetChild(e).gameObject;
                    float distance = Vector3.Distance(pos_v3.Value, child.transform.position);
                    // Both tests are strict, so a tower exactly at the radius is ignored and on
                    // equal distances the earlier child wins.
                    if (distance < clickDistance && distance < minDistance)
                    {
                        minDistance = distance;
                        retObject = child.GetComponent<TowerBase>();
                    }
                }

                return retObject;
            }
            return null;
        }

        public static float GetClickDistance(bool isMouseClick)
        {
            if (isMouseClick)
            {
                return 7f;
            }
            
            // FOV 37 gives a radius of 10 units, FOV 10 about 7.0 and FOV 45 about 10.2, so a
            // tighter zoom needs a closer tap; mouse clicks use a fixed 7.
            float FOVStandardNormalized = (37 / Cache.MainCamera.fieldOfView); //37 is standard
            return (-1.11f * FOVStandardNormalized + 11.11f);
        }      
    }
}
