/*
 * Keeps a perspective camera over the current realm and moves it across the ground plane in
 * response to touch drags and zooms from TouchManager. Start places the camera at the first point
 * of the realm's camera path and subscribes the handlers. Each handler shifts the transform or
 * changes the field of view, marks the camera as possibly out of bounds, runs the bounds check and
 * raises OnViewChanged. KeepCameraInBounds raycasts screen points onto the terrain, nudges the
 * camera back toward the realm limits and sets per-direction block times that the drag handler
 * reads to refuse motion toward an edge just crossed.
 */
using GarvaNo;
using UnityEngine;

namespace GarvaNo
{
    public class CameraControl : MonoBehaviour
    {
        private Camera mainCamera;

        /// <summary>
        /// Time.time values until which drag movement in each direction is discarded;
        /// KeepCameraInBounds sets one to now plus TIME_TO_BLOCK_MOVE_SECS when that edge is
        /// crossed.
        /// </summary>
        private float blockUpUntil;
        private float blockDownUntil;
        private float blockLeftUntil;
        private float blockRightUntil;

        //Touch & Zoom
        private float moveSensitivityFactor = 45; 
        private float zoomMoveFactor = 0.008f;

        /// <summary>
        /// Edge-scroll speed in world units per second; the margin is a fraction of the screen
        /// size, so on a 1920-pixel-wide screen 0.0005 gives a band under one pixel wide.
        /// </summary>
        private float moveWithMouseMarginMove = 64; 
        private float moveWithMouseMarginSize = 0.0005f;

        //The minimum and maximum field of view that can be reached
        private float minFOV = 10;
        private float maxFOV = 45;
        //How fast should we change the field of view when pinching/zooming?
        private float fovChangeSpeed = 1;

        /// <summary>
        /// Starts true so the first Update runs the check; it stays true while there is no realm
        /// template or a ray misses the terrain, and is cleared only by a pass that finds every
        /// edge inside.
        /// </summary>
        private bool cameraMightBeOutsideBounds = true;

        private float TIME_TO_BLOCK_MOVE_SECS = 0.3f;

        public event OnViewChanged OnViewChanged;

        void Start()
		{
            mainCamera = this.gameObject.GetComponent<Camera>();

            RealmTemplate currentRealmTemplate = CurrentRealmTemplate;
            if (currentRealmTemplate != null)
            {
                // Only the position comes from the realm; CameraPath needs at least one point.
                mainCamera.transform.position = new Vector3(currentRealmTemplate.CameraPath[0].x, currentRealmTemplate.CameraPath[0].y, currentRealmTemplate.CameraPath[0].z);
            }            

            TouchManager.Instance.OnMove += Touch_OnMove;
            TouchManager.Instance.OnZoom += Touch_OnZoom;

            this.KeepCameraInBounds();
        }

        void Update()
        {
            this.KeepCameraInBounds();
        }

        private void MoveWithTheMouse()
        {
            Vector3 mousePosition = Input.mousePosition;

            float deltaX = 0;
            float deltaZ = 0;

            if (mousePosition.x >= 0 && mousePosition.x < Screen.width * this.moveWithMouseMarginSize)
            {
                deltaX = -1;
            }
            else if (mousePosition.x > Screen.width - Screen.width * this.moveWithMouseMarginSize && mousePosition.x <= Screen.width)
            {
                deltaX = 1;
            }
            if (mousePosition.y >= 0 && mousePosition.y < Screen.height * this.moveWithMouseMarginSize)
            {
                deltaZ = -1;
            }
            else if (mousePosition.y > Screen.height - Screen.height * this.moveWithMouseMarginSize && mousePosition.y <= Screen.height)
            {
                deltaZ = 1;
            }

            // Time.deltaTime makes the speed per second: at 64 units and 60 frames per second the
            // camera moves about 1.07 units per frame.
            float xx = this.moveWithMouseMarginMove * deltaX * Time.deltaTime;
            float zz = this.moveWithMouseMarginMove * deltaZ * Time.deltaTime;

            mainCamera.transform.position += new Vector3(xx, 0, zz);
            cameraMightBeOutsideBounds = true;
            this.KeepCameraInBounds();
            if (OnViewChanged != null)
            {
                OnViewChanged();
            }
        }

        /// <summary>
        /// Moves the camera opposite to the finger. Sensitivity grows with the field of view, so a
        /// wider view pans farther per pixel, and it is scaled by the cube of the
        /// reference-to-actual screen width ratio.
        /// </summary>
        private void Touch_OnMove(Vector2 deltaMove)
        {
            //Move the camera based on the touch movement
            float sensitivity = mainCamera.fieldOfView / moveSensitivityFactor * (ResCache.referenceWidth / Screen.width)*(ResCache.referenceWidth / Screen.width) * (ResCache.referenceWidth / Screen.width);
            float x = -deltaMove.x * sensitivity;
            float z = -deltaMove.y * sensitivity;

            // Movement toward an edge that was just corrected is zeroed until its block time
            // passes: after a left-edge correction, negative x is dropped for 0.3 seconds while
            // positive x still applies.
            if (x < 0f && Time.time < blockLeftUntil)
            {
                x = 0f;
            }

            if (x > 0 && Time.time < blockRightUntil)
            {
                x = 0;
            }

            if (z < 0 && Time.time < blockDownUntil)
            {
                z = 0;
            }

            if (z > 0 && Time.time < blockUpUntil)
            {
                z = 0;
            }

            if (x != 0f || z != 0f)
            {
                mainCamera.transform.position += new Vector3(x, 0, z);
                cameraMightBeOutsideBounds = true;
                this.KeepCameraInBounds();
                if (OnViewChanged != null)
                {
                    OnViewChanged();
                }
            }            
        }

        /// <summary>
        /// A positive deltaMagnitude widens the view (zooms out), a negative one narrows it; after
        /// clamping to minFOV..maxFOV a gesture at a limit changes nothing and raises no event.
        /// </summary>
        private void Touch_OnZoom(float deltaMagnitude, Vector2 zoomCenter)
        {
            //Zoom in/out based on the mouse wheel (or in the future pinch)
            float previousFOV = this.mainCamera.fieldOfView;
            float newFOV = previousFOV;

            newFOV += deltaMagnitude * fovChangeSpeed * (ResCache.referenceWidth / Screen.width);
            newFOV = Mathf.Clamp(newFOV, minFOV, maxFOV);

            if (newFOV != previousFOV)
            {
                //Correctly assign the new FOV
                this.mainCamera.fieldOfView = newFOV;

                //Move the camera in the direction of the zoomCenter for the zoom-in effect
                //If the FOV has decreased we know that we zoomed in.
                if (newFOV < previousFOV)
                {
                    Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);

                    // A point 200 pixels right of the screen centre gives 200 × 0.008 = 1.6 units
                    // times the width ratio, so zooming in drifts toward where the gesture
                    // happened.
                    float xx = (zoomCenter.x - centre.x) * zoomMoveFactor * (ResCache.referenceWidth / Screen.width);
                    float zz = (zoomCenter.y - centre.y) * zoomMoveFactor * (ResCache.referenceWidth / Screen.width);

                    mainCamera.transform.position += new Vector3(xx, 0, zz);

                    
                }
                cameraMightBeOutsideBounds = true;
                this.KeepCameraInBounds();
                if (OnViewChanged != null)
                {
                    OnViewChanged();
                }
            }            
        }

        /// <summary>
        /// Ray through the given pixel of Camera.main against the active terrain's collider, up to
        /// 300 units; null when it misses, such as a pixel showing sky.
        /// </summary>
        public static Vector3? GetScreenToGroundPosition(Vector2 position)
        {
            Ray ray = Camera.main.ScreenPointToRay(position);
            RaycastHit hit;
            if (Terrain.activeTerrain.GetComponent<Collider>().Raycast(ray, out hit, 300))
            {
                return hit.point;
            }
            return null;
        }

        /// <summary>
        /// Priority is a defence challenge, then an attack challenge, then the player's own viewed
        /// realm; with no current player it falls back to the realm editor's template. Null means
        /// no bounds apply.
        /// </summary>
        private RealmTemplate CurrentRealmTemplate
        {
            get
            {
                if (Player.Current != null)
                {
                    if (Player.Current.CurrentRealmDefCha != null)
                    {
                        return Player.Current.CurrentRealmDefCha.Realm;
                    }
                    else if (Player.Current.CurrentRealmAttCha != null)
                    {
                        return Player.Current.CurrentRealmAttCha.Realm;
                    }
                    else if (Player.Current.CurrentViewMyRealm != null)
                    {
                        return Player.Current.CurrentViewMyRealm;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if(RealmEditorManager.Instance != null)
                    {
                        return RealmEditorManager.Instance.CurrentRealmTemplate;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        private void KeepCameraInBounds()
        {
            if(cameraMightBeOutsideBounds)
            {
                RealmTemplate currentRealmTemplate = CurrentRealmTemplate;
                if (currentRealmTemplate != null)
                {
                    // Samples the top-centre pixel and both bottom corners: x limits are tested on
                    // the bottom corners, the lower z limit on the bottom-left corner and the
                    // upper z limit on the top-centre point.
                    Vector3? middleScreenPos = GetScreenToGroundPosition(new Vector2(mainCamera.pixelWidth / 2, mainCamera.pixelHeight));
                    Vector3? bottomLeftScreenPos = GetScreenToGroundPosition(new Vector2(0, 0));
                    Vector3? bottomRightScreenPos = GetScreenToGroundPosition(new Vector2(mainCamera.pixelWidth, 0));

                    // If any ray misses, the camera is left as is and the flag stays set, so the
                    // check repeats next frame.
                    if (middleScreenPos != null && bottomLeftScreenPos != null && bottomRightScreenPos != null)
                    {
                        Vector3 screenMiddle = middleScreenPos.Value;
                        Vector3 screenBottomLeft = bottomLeftScreenPos.Value;
                        Vector3 screenBottomRight = bottomRightScreenPos.Value;

                        // Each pass moves a fifth of the overshoot, clamped to 0.5..1000 units,
                        // spreading correction over frames: an overshoot of 10 moves 2 units, an
                        // overshoot of 1 moves the 0.5 minimum.
                        float CORRECTION_FACTOR = 0.2f;
                        float MIN_CORRECTION = 0.5f;

                        var currPos = mainCamera.transform.position;
                        bool somethingOut = false;

                        // Left/right and bottom/top are each exclusive, so at most one correction
                        // per axis per pass.
                        if (screenBottomLeft.x < currentRealmTemplate.MinX)
                        {
                            somethingOut = true;
                            blockLeftUntil = Time.time + TIME_TO_BLOCK_MOVE_SECS;
                            currPos.x += Mathf.Clamp(CORRECTION_FACTOR * (currentRealmTemplate.MinX - screenBottomLeft.x), MIN_CORRECTION, 1000f);
                        }
                        else if (screenBottomRight.x > currentRealmTemplate.MaxX)
                        {
                            somethingOut = true;
                            blockRightUntil = Time.time + TIME_TO_BLOCK_MOVE_SECS;
                            currPos.x -= Mathf.Clamp(CORRECTION_FACTOR * (screenBottomRight.x - currentRealmTemplate.MaxX), MIN_CORRECTION, 1000f);
                        }

                        if (screenBottomLeft.z < currentRealmTemplate.MinZ)
                        {
                            somethingOut = true;
                            blockDownUntil = Time.time + TIME_TO_BLOCK_MOVE_SECS;
                            currPos.z += Mathf.Clamp(CORRECTION_FACTOR * (currentRealmTemplate.MinZ - screenBottomLeft.z), MIN_CORRECTION, 1000f);
                        }
                        else if (screenMiddle.z > currentRealmTemplate.MaxZ)
                        {
                            somethingOut = true;
                            blockUpUntil = Time.time + TIME_TO_BLOCK_MOVE_SECS;
                            currPos.z -= Mathf.Clamp(CORRECTION_FACTOR * (screenMiddle.z - currentRealmTemplate.MaxZ), MIN_CORRECTION, 1000f);
                        }

                        // The flag clears only on a pass that moved nothing, so it lasts at least
                        // one frame after the last correction.
                        if (somethingOut)
                        {
                            mainCamera.transform.position = currPos;
                        }
                        else
                        {
                            cameraMightBeOutsideBounds = false;
                        }
                    }
                }
            }
        }
    }
}
