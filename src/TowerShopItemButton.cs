/*
 * Keeps a tower shop button's interactable state and look in step with the player's gold and any
 * pending tower confirmation. Start caches the Button, cost and level outlines and gold icon by
 * child name, and Update checks every frame, calling EnableDisable only when the state must flip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class TowerShopItemButton : MonoBehaviour {

		public float Cost;

		private Button button;

		/// <summary>
		/// Holds the state last applied by EnableDisable, and Update compares the wanted state
		/// against it.
		/// </summary>
		private bool button_interactable;

		private Outline costOutline;
		private Outline levelOutline;

		private Image goldIcon;

		private static Color GOLD_ICON_ENABLED_COLOR = new Color(1f, 1f, 1f, 1f);
		private static Color GOLD_ICON_DISABLED_COLOR = new Color(0.3f, 0.3f, 0.3f, 1f);

		void Start ()
		{
			// Initialise to enabled.
			button = gameObject.GetComponent<Button>();
			button.interactable = true;
			button_interactable = true;

			// Background tower level and cost.
			costOutline = GameObjectUtils.GetChildByName(button.gameObject, "Cost").GetComponent<Outline>();
			levelOutline = GameObjectUtils.GetChildByName(button.gameObject, "Level").GetComponent<Outline>();

			goldIcon = GameObjectUtils.GetChildByName(button.gameObject, "GoldIcon").GetComponent<Image>();
		}
	
		void Update () {

			// Enable or disable based on availability of gold.
			if (Player.Current.CurrentRealmDefCha != null) {

                // True when the selected tower base's tower still needs confirmation, which blocks
                // buying even when there is enough gold.
                bool towerNeedsConfirmation =
	                UI.Instance != null &&
	                UI.SelectedTowerBase != null &&
	                UI.SelectedTowerBase.Tower.NeedsConfirmation;

				// Example: with Cost 100 and Gold 80 the button is disabled, and it is enabled
				// again once Gold reaches 100 and no confirmation is pending.
				if (button_interactable) {
	                // Check if gold still available.
	                if (Player.Current.CurrentRealmDefCha.Gold < Cost ||
	                    towerNeedsConfirmation) {
		                // Disable.
		                EnableDisable(false);
	                }
				} else {
					// Check if gold available again.
					if (Player.Current.CurrentRealmDefCha.Gold >= Cost &&
	                    towerNeedsConfirmation == false) {
						EnableDisable(true);
                    }
				}

			}

		}

		void EnableDisable(bool enable) {

			button.interactable = enable;
			button_interactable = enable;
			
			if (enable) {
				levelOutline.enabled = true;
				costOutline.enabled = true;
                goldIcon.color = GOLD_ICON_ENABLED_COLOR;
            } else {
                goldIcon.color = GOLD_ICON_DISABLED_COLOR;
                levelOutline.enabled = false;
				costOutline.enabled = false;
			}
		
		}
	
	

	}
}
