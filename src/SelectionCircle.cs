using UnityEngine;

namespace GarvaNo
{
	/// <summary>
	/// The selection circle under Tower Objects, specifically for determining
	/// the blue/red color of the circle, depending on whether or not the monster
	/// can be placed on the tower's base.
	/// </summary>
	public class SelectionCircle : MonoBehaviour {

		public GameObject SelectionCircleBlue;
		public GameObject SelectionCircleRed;

		bool ok = true;

		/// <summary>
		/// Write-only; blue when placement is allowed, red otherwise, and exactly one is active.
		/// </summary>
		public bool OK {
			set {
				ok = value;
				if (ok) {
					SelectionCircleBlue.SetActive(true);
					SelectionCircleRed.SetActive(false);
				} else {
					SelectionCircleBlue.SetActive(false);
					SelectionCircleRed.SetActive(true);
				}
			}
		}

	}
}
