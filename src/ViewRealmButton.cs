using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	public class ViewRealmButton : MonoBehaviour
	{
		public Realm Realm;

		public void OnClick()
		{
			Cache.EffectsAudioSource.Play ();
			Cache.MainCamera.gameObject.SetActive(true);

			// First load the extended data required
			if (Realm.RealmTowers == null || Realm.RealmTowers.Length == 0) 
			{
				// Shown before the request starts; the load can take a while, so the loading panel
				// covers the wait.
				System.Action begin = () => 
				{ 
					Cache.LoadingPanel.SetActive(true);
					UI.Instance.StartMovingLoadingBarFull2();
				};

				// Hides the loading panel even when the result is not a Realm, so a failed load
				// never leaves the bar spinning.
				FuncVoidObject complete = (obj) => 
				{ 
					Cache.LoadingPanel.SetActive(false);
					UI.Instance.StopMovingLoadingBarFull2();

					Realm realm = obj as Realm;

					if (realm != null) 
					{
						// Update the realm with the data we just loaded
						Realm.RealmTowers = realm.RealmTowers;
						// Only the extended fields are copied, so the button keeps its own Realm
						// instance and later clicks skip the load.
						Realm.MonsterTypes = realm.MonsterTypes;

						// Switch current realm to view
						Player.Current.CurrentViewMyRealm = Realm; 

						// Display the view realm panel
						UI.Instance.LoadRealmInViewMode (Realm);
					}
				};

				// Load the realm info
				DataAccess.LoadRealm (Realm.Level, Player.Current.UniqueID, Realm.RealmIndex, begin, complete);   
			} 
			else
				{ // No need to request all realm data
					
				// Switch current realm to view
				Player.Current.CurrentViewMyRealm = Realm; 

				// Display the view realm panel
				UI.Instance.LoadRealmInViewMode (Realm);
			}

		}

	}

}
