using UnityEngine;
using UnityEngine.UI;


namespace GarvaNo
{
    /// <summary>
    /// TowerBase is the base GameObject of the tower upon which a tower can sit.
    /// It is a child of the Terrain.
    /// </summary>
    public class TowerBase : MonoBehaviour {


        /// <summary>
        /// Shared by every tower base; a translucent black backdrop behind the level number.
        /// </summary>
        private static Color LEVEL_BG_COLOR = new Color(0f, 0f, 0f, 0.6f);
        private static Color RESUME_CIRCLE_COLOR = new Color(1f, 0.0f, 0.0f, 0.7f);


        // Some stuff for displaying the tower's level and resume countdown.
        Image towerLevelCircle;
        /// <summary>
        /// These three are created together on first need and destroyed together, so code checks
        /// all three for null before touching any.
        /// </summary>
        Text towerLevelText;
        Image towerPendingResumeCircle;


        /// <summary>
        /// Looked up lazily among the children and cached; stays null until a Tower child exists.
        /// </summary>
        Tower tower;
        public Tower Tower {
	        get {
		        if(tower==null) { 
			        tower = gameObject.GetComponentInChildren<Tower>();
		        }

		        return tower;
	        }
        }


        /// <summary>
        /// Starts at -1 so the first frame always writes the level text, since a real level never
        /// matches it.
        /// </summary>
        int lastTowerLevel = -1;


        /// <summary>
        /// Returns the Transform to be used as the parent of a new instance of Tower.
        /// </summary>
        public Transform GetParentTransformForTower() {
            // Assumes the first child is the mount point; a tower base with no children throws
            // here.
            return gameObject.transform.GetChild(0).transform;
        }



        /// <summary>
        /// Runs after Update so the overlay follows the camera and tower positions already settled
        /// this frame.
        /// </summary>
        private void LateUpdate() {


            // First, update creation/destruction of the canvas objects to display the
            // tower's upgrade level and resume countdown.
            if (Tower != null &&
                towerLevelCircle == null &&
                towerLevelText == null &&
                towerPendingResumeCircle == null &&
                Tower.DisplayTowerLevelAndPendingResume)
            {
                // We need to create the UI objects.
                CreateLevelCircle(out towerLevelCircle, out towerLevelText, out towerPendingResumeCircle);
            }



            // Now, display the UI objects if the Tower object exists and the camera is close enough.
            if (Tower != null) {

                if (Tower.DisplayTowerLevelAndPendingResume) {

                    // Scales overlays inversely with zoom: at a 37 degree field of view the factor
                    // is 1, at 74 it is 0.5.
                    float cameraScreenChange = 37f / Cache.MainCamera.fieldOfView;
                    // Scales overlays with the screen width relative to 960 pixels, so 1920 wide
                    // doubles them.
                    float screenSizeFactor = Screen.width / ResCache.referenceWidth;


                    // Display the circle.
                    towerLevelCircle.enabled = true;
                    towerLevelText.enabled = true;


                    // The base's position is used, not the tower's, so the overlay stays put while
                    // the tower child animates.
                    Vector3 towerPosition = transform.position;


                    //
                    // First, calculate the anchored position of the level circle and text.
                    //
                    Vector3 circlePositionInWorldSpaceOfCenter = new Vector3(
                        towerPosition.x,
                        towerPosition.y + 3.3288422f,
                        towerPosition.z - 2.219228f);
                    // Screen pixels become the anchored position directly because the anchors are
                    // set to the bottom-left corner on creation.
                    Vector2 circlePositionInScreenSpaceOfCenter = Cache.MainCamera.WorldToScreenPoint(circlePositionInWorldSpaceOfCenter);


                    // Update the level circle position, texts.  
                    towerLevelCircle.rectTransform.anchoredPosition = circlePositionInScreenSpaceOfCenter;
                    // At factor 1 on a 960-wide screen this is a 30 by 30 pixel square.
                    towerLevelCircle.rectTransform.sizeDelta = new Vector2(cameraScreenChange * 30 * screenSizeFactor, cameraScreenChange * 30 * screenSizeFactor); // Size of the squares didn't play well with size of texts, thus making square bigger.


                    // Update the level text size and position.
                    if (Tower.Level != lastTowerLevel) {
                        // Only rebuilt when the level changes, to avoid allocating a string each
                        // frame.
                        towerLevelText.text = Tower.Level.ToString();
                        lastTowerLevel = Tower.Level;
                    }
                    // Matches the circle's size so the centred text fills the square.
                    towerLevelText.rectTransform.sizeDelta = new Vector2(cameraScreenChange * 30 * screenSizeFactor, cameraScreenChange * 30 * screenSizeFactor);
                    // 16 at factor 1; the cast truncates, so very wide zoom-outs can reach a font
                    // size of 0.
                    towerLevelText.fontSize = (int)(cameraScreenChange * 16 * screenSizeFactor);


                    //
                    // Now show the resume countdown only if the Tower has a resume countdown pending.
                    //
                    if (Tower.PendingResumeSecs > 0f) {

	                    // Enable the visual indications of pending resume countdown.
	                    towerPendingResumeCircle.enabled = true;


	                    // We use the position of the tower as the center of the resume countdown bar
	                    // (and of the level display circle).
	                    // Calculate the center position in 3d world space.
	                    Vector3 countdownPositionInWorldSpaceOfCenter = new Vector3(
	                        towerPosition.x,
	                        towerPosition.y + 3.3288422f,
	                        towerPosition.z);


	                    // From the world space position, convert it to 2d screen space.
	                    Vector2 countdownPositionInScreenSpaceOfCenter = Cache.MainCamera.WorldToScreenPoint(countdownPositionInWorldSpaceOfCenter);


	                    // Same height as the level circle but without the z offset, so it sits
	                    // centred on the tower while the level circle is shifted towards the
	                    // camera.
	                    towerPendingResumeCircle.rectTransform.anchoredPosition = countdownPositionInScreenSpaceOfCenter;
	                    // 40 against the level circle's 30, so the red ring shows around the level
	                    // square.
	                    towerPendingResumeCircle.rectTransform.sizeDelta = new Vector2(cameraScreenChange * 40 * screenSizeFactor, cameraScreenChange * 40 * screenSizeFactor);



	                    //
	                    // Update the fill percentage of the red pending resume circle accordingly.
	                    //
	                    towerPendingResumeCircle.fillAmount = Tower.PendingResumeSecs / AppConfig.Instance.TowerPauseAfterMovedSecs;

                    }
                    else {
	                    // Disable the visual indications of pending resume countdown.
	                    towerPendingResumeCircle.enabled = false;
                    }

                }

            } else {
                // Only hides the overlays; they are destroyed solely by DestroyCircleAndText.
                if (towerLevelCircle != null &&
                    towerLevelText != null &&
                    towerPendingResumeCircle != null)
                {
                    // Disable the display, as the tower might have been destroyed.
                    towerLevelCircle.enabled = false;
                    towerLevelText.enabled = false;
                    towerPendingResumeCircle.enabled = false;
                }
            }
        }


        


        /// <summary>
        /// Create the tower level circle UI object.
        /// </summary>
        static void CreateLevelCircle(out Image towerLevelCircle, out Text towerLevelText, out Image towerPendingResumeCircle) {
            // Create the tower level indication circle object.
            GameObject towerLevelCircleGameObject = new GameObject("TowerLevelCircle");
            // Parented to a shared panel, not to this base, so they do not move with the base's
            // transform and must be destroyed explicitly.
            towerLevelCircleGameObject.transform.parent = Cache.TowerLevelsPanel.transform;
            towerLevelCircle = towerLevelCircleGameObject.AddComponent<Image>();

            // Bottom-left anchors make anchoredPosition equal to the screen point returned by
            // WorldToScreenPoint.
            towerLevelCircle.rectTransform.anchorMin = Vector2.zero;    // anchor point should be the same across all resolutions, hence setting to zero.
            towerLevelCircle.rectTransform.anchorMax = Vector2.zero;


            // We effectively want to disable the raycast of the circle otherwise pressing the circle will cause the tower
            // to be selected.
            towerLevelCircle.color = LEVEL_BG_COLOR;
            towerLevelCircle.rectTransform.sizeDelta = new Vector2(20, 20);
            towerLevelCircle.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            towerLevelCircle.sprite = Cache.CalibrationRectangle.GetComponent<Image>().sprite;
            // Without this, touches on the circle reach the UI instead of selecting the tower.
            towerLevelCircle.raycastTarget = false;


            // The text lives under the circle so it is positioned relative to it.
            GameObject towerLevelTextGameObject = new GameObject();
            towerLevelTextGameObject.transform.parent = towerLevelCircleGameObject.transform;


            towerLevelText = towerLevelTextGameObject.AddComponent<Text>();
            towerLevelText.rectTransform.anchoredPosition = new Vector2(0, 0);
            towerLevelText.rectTransform.sizeDelta = new Vector2(15, 15);
            towerLevelText.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            towerLevelText.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            towerLevelText.color = Color.white;
            towerLevelText.font = ResCache.ArialFont;
            towerLevelText.fontSize = 10;
            towerLevelText.supportRichText = false;
            towerLevelText.alignment = TextAnchor.MiddleCenter;
            towerLevelText.raycastTarget = false;


            // Create the tower pending resume indication circle and countdown objects.
            GameObject towerPendingResumeCircleGameObject = new GameObject("TowerPendingResumeCircle");
            // Sibling of the level circle, not its child, and drawn before it, so its fill does not
            // cover the level text's hierarchy.
            towerPendingResumeCircleGameObject.transform.parent = Cache.TowerLevelsPanel.transform;
            towerPendingResumeCircleGameObject.transform.SetAsFirstSibling();
            towerPendingResumeCircle = towerPendingResumeCircleGameObject.AddComponent<Image>();

            towerPendingResumeCircle.rectTransform.anchorMin = Vector2.zero;    // anchor point should be the same across all resolutions, hence setting to zero.
            towerPendingResumeCircle.rectTransform.anchorMax = Vector2.zero;


            towerPendingResumeCircle.color = RESUME_CIRCLE_COLOR;
            towerPendingResumeCircle.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            towerPendingResumeCircle.sprite = Cache.CalibrationRectangle.GetComponent<Image>().sprite;
            towerPendingResumeCircle.raycastTarget = false;

            // Radial fill shows remaining pause as a shrinking pie; fillAmount 1 is full, 0 is
            // gone.
            towerPendingResumeCircle.type = Image.Type.Filled;
            towerPendingResumeCircle.fillMethod = Image.FillMethod.Radial360;
            // Fill options are set once here; LateUpdate only changes fillAmount and size.
            towerPendingResumeCircle.fillOrigin = 90;
            towerPendingResumeCircle.fillAmount = 0f;
            towerPendingResumeCircle.fillClockwise = false;

        }
        
        
        /// <summary>
        /// Destroy the level circle and countdown circle and text.
        /// Should only be called when the Tower is destroyed, to clean
        /// up existing UI GameObjects.
        /// </summary>
        public void DestroyCircleAndText() {
	        // Destroys nothing if any one object is already missing, which never happens when they
	        // are only made by CreateLevelCircle.
	        if (towerLevelCircle != null && towerLevelText != null && towerPendingResumeCircle != null) {
                Destroy(towerLevelCircle.gameObject);
                Destroy(towerLevelText.gameObject);
                Destroy(towerPendingResumeCircle.gameObject);
                towerLevelCircle = null;
                towerLevelText = null;
                towerPendingResumeCircle = null;
	        }
        }


        /// <summary>
        /// The overlays live under another panel, so without this they would outlive the tower
        /// base.
        /// </summary>
        private void OnDestroy() {
	        DestroyCircleAndText();
        }


    }
}
