/*
 * On click, publishes its Wave as UI.Instance.SelectedMonster.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	public class SelectMonstersItemButton : MonoBehaviour {

		public Wave Monster;

		
		public void OnClick() {
			UI.Instance.SelectedMonster = Monster;
		}


	}
}
