/*
 * On click, stores its TowerType as the UI's selected tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	public class SelectTowerItemButton : MonoBehaviour {

		public TowerType TowerType;

		public void OnClick() {
				
			  UI.Instance.SelectedTowerType = TowerType;

		}


	}
}
