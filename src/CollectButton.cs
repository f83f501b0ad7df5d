using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	/// <summary>
	/// The MyRealms UI contains a list of MyRealmsItem UI items, which contain a CollectButton.
	/// </summary>
	public class CollectButton : MonoBehaviour {


		public Realm Realm;


		/// <summary>
		/// Collects the realm's hourly reward and drops the realm once nothing is left to collect.
		/// </summary>
		public void OnClick() {

			Cache.EffectsAudioSource.Play();

			Realm.Building.CollectHourlyRewardNow();

            // A realm with nothing left at the last collect is removed and the whole list rebuilt.
            if (Realm.Building.QuantityAvailableAtLastCollect <= 0) {
                Player.Current.RemoveRealm(Realm);
                UI.Instance.RefreshMyRealms();
            } else {
                // Effectively refresh the Realm info.
                UI.RefreshRealmInfo((gameObject.transform.parent).gameObject, Realm);
            }

			// Saved after every collect so the collected reward is not lost.
			Player.Current.SaveCurrentPlayer(false);
		}


	
		
		
	
	}
}
