using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    /// <summary>
    /// Button associated with each Upgrade, in TowerBuyUpgradeList.
    /// </summary>
    public class BuyUpgradeButton : MonoBehaviour {

		/// <summary>
		/// The upgrade bought by this button.
		/// </summary>
		public Upgrade Upgrade;

        public void OnClick() {

			//
			// Check that the player has enough gold.
			//
			bool ok = Player.Current.Pay(Upgrade.Cost);

			// Pay returns false when gold is short; the UI is refreshed either way.
			if (ok) { // Purchase the upgrade.
				Upgrade.Apply(true);
			}

			// Refresh appropriate UI elements.
			UI.Instance.RefreshTowers();
			// Refreshed even on failure so button states match the current gold.
			UI.Instance.RefreshUpgrades();
			UI.Instance.RefreshTowerDetails();

		}
	
	}
}
