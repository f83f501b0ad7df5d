using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	/// <summary>
	/// Button associated with InventoryItem templates in my realm menu.
	/// </summary>
	public class SelectInventoryItemButton : MonoBehaviour {

		/// <summary>
		/// The inventory item this button selects.
		/// </summary>
		public InventoryItem InventoryItem;

			

        public void OnClick() {

			UI.Instance.SelectedInventoryItem = InventoryItem;

		}
	
	}
}
