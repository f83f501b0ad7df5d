/*
 * Draws a two-layer monster health bar on a UI panel: a red Image spans the full width and a green
 * Image over it shows the remaining health fraction. Instances come from a static pool;
 * StoreHealthBar hides both Images before returning one, and the reset callback shows them again.
 * ResizeHB must run before UpdateHB, since it sets the base width and height that UpdateHB scales
 * by the camera's field of view and re-centers on a screen point each call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class HealthBar
    {
        private Image redHB;
        private Image greenHB;

        GameObject redHBGo;
        GameObject greenHBGo;

        private RectTransform redRT; // init
        private RectTransform greenRT; // init

        /// <summary>
        /// Base bar size in screen pixels, set only by ResizeHB; both stay 0 until it runs, which
        /// makes UpdateHB produce zero-size bars.
        /// </summary>
        private float hbWidth;
        private float hbHeight;

        /// <summary>
        /// Channels are given on a 0 to 255 scale and divided by 255 because Color takes 0 to 1
        /// values.
        /// </summary>
        private static Color RED_HB_COLOR = new Color(201f / 255f, 3f / 255f, 3f / 255f, 1f);
        
        private static Color GREEN_HB_COLOR = new Color(5f / 255f, 193f / 255f, 31f / 255f, 1f);

        public HealthBar() 
        {
            this.redHBGo = new GameObject("RedHB");
            this.redHBGo.transform.parent = Cache.MonsterHBPanelTransform;
            this.redHB = this.redHBGo.AddComponent<Image>();
            this.redRT = this.redHB.rectTransform;
            // Zero anchors and pivot make anchoredPosition the offset from the panel's bottom-left
            // corner to the bar's bottom-left corner, which UpdateHB relies on.
            this.redRT.anchorMin = Vector2.zero;
            this.redRT.anchorMax = Vector2.zero;
            this.redRT.pivot = Vector2.zero;
            this.redHB.color = RED_HB_COLOR;
            this.redHB.raycastTarget = false; // otherwise it creates system lag

            // Created after the red bar under the same parent, so it is the later sibling and is
            // drawn over it.
            this.greenHBGo = new GameObject("GreenHB");
            this.greenHBGo.transform.parent = Cache.MonsterHBPanelTransform;
            this.greenHB = this.greenHBGo.AddComponent<Image>();
            this.greenRT = this.greenHB.rectTransform;
            this.greenRT.anchorMin = Vector2.zero;
            this.greenRT.anchorMax = Vector2.zero;
            this.greenRT.pivot = Vector2.zero;
            this.greenHB.color = GREEN_HB_COLOR;
            this.greenHB.raycastTarget = false; // otherwise it creates system lag
        }

        #region pool

        private static ObjectPool<HealthBar> healthBarPool = new ObjectPool<HealthBar>(75, ResetUsedHealthBar);

        public static HealthBar GetHealthBar()
        {
            return healthBarPool.New();
        }

        /// <summary>
        /// Hides both Images so a stored bar disappears from the panel while it waits for reuse;
        /// ResetUsedHealthBar reverses this.
        /// </summary>
        public static void StoreHealthBar(HealthBar healthBar)
        {
            healthBar.redHBGo.SetActive(false);
            healthBar.greenHBGo.SetActive(false);

            healthBarPool.Store(healthBar);
        }

        private static void ResetUsedHealthBar(HealthBar healthBar)
        {
            healthBar.redHBGo.SetActive(true);
            healthBar.greenHBGo.SetActive(true);
        }

        #endregion pool

        public void ResizeHB(HBSize hbSize)
        {
            if (hbSize == HBSize.Small)
            {
                // Small and Big use integer arithmetic, so sizes are truncated to whole pixels: at
                // Screen.width 1000, Small gives 15000 / 960 = 15 by 2000 / 960 = 2, and Big gives
                // 52 by 4.
                var hbWpixelRelScreen = 15 * Screen.width / 960;
                var hbHpixelRelScreen = 2 * Screen.width / 960;
                
                this.hbWidth = hbWpixelRelScreen;
                this.hbHeight = hbHpixelRelScreen;
            }
            else if (hbSize == HBSize.Big)
            {
                var hbWpixelRelScreen = 50 * Screen.width / 960;
                var hbHpixelRelScreen = 4 * Screen.width / 960;
                
                this.hbWidth = hbWpixelRelScreen;
                this.hbHeight = hbHpixelRelScreen;
            }
            else
            {
                // Any other size uses float math against ResCache.referenceWidth, so fractions are
                // kept.
                var wRelScreen = 30f * Screen.width / ResCache.referenceWidth;
                var hRelScreen = 3f * Screen.width / ResCache.referenceWidth;

                this.hbWidth = wRelScreen;
                this.hbHeight = hRelScreen;
            }

            this.redHB.rectTransform.sizeDelta = new Vector2(this.hbWidth, this.hbHeight);
            this.greenHB.rectTransform.sizeDelta = new Vector2(this.hbWidth, this.hbHeight);
        }

        /// <summary>
        /// hbMiddle is relative to the full screen (not canvas)
        /// </summary>
        public void UpdateHB(Vector2 hbMiddle, float healthPercent)
        {
            // Scales the bar inversely with field of view: 1 at 37 degrees, 0.5 at 74, 2 at 18.5.
            float distanceToHbCoefficient = 37f / Cache.MainCamera.fieldOfView;

            // anchored position is relative to left bottom corner
            Vector2 anchoredStartPos = new Vector2(hbMiddle.x - distanceToHbCoefficient * hbWidth / 2,
                hbMiddle.y - distanceToHbCoefficient * hbHeight / 2);
            // Assignments happen only when a value differs, so a bar that has not changed leaves
            // its RectTransforms untouched.
            if (this.redRT.anchoredPosition != anchoredStartPos)
            {
                this.redRT.anchoredPosition = anchoredStartPos;
            }
            if (this.greenRT.anchoredPosition != anchoredStartPos)
            {
                this.greenRT.anchoredPosition = anchoredStartPos;
            }

            // empty bar
            Vector2 sizeDelta = new Vector2(hbWidth * distanceToHbCoefficient, hbHeight * distanceToHbCoefficient);
            if (this.redRT.sizeDelta != sizeDelta)
            {
                this.redRT.sizeDelta = sizeDelta;
            }

            // healthPercent acts as a 0 to 1 fraction: at 0.25 with a scaled width of 40 the green
            // bar is 10 wide, left-aligned with the red one because both share the same start
            // position.
            Vector2 sizeDeltaHealth = new Vector2(healthPercent * hbWidth * distanceToHbCoefficient, hbHeight * distanceToHbCoefficient);
            if (this.greenRT.sizeDelta != sizeDeltaHealth)
            {
                this.greenRT.sizeDelta = sizeDeltaHealth;
            }
        }
    }
}
