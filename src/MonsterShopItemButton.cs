using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	/// <summary>
	/// Buys a group of monsters for mana and queues them; special monsters share one cooldown.
	/// </summary>
	public class MonsterShopItemButton : MonoBehaviour {

		public Wave MonsterWave;


		/// <summary>
		/// Static, so one special purchase puts every special button on cooldown; null means no
		/// cooldown running.
		/// </summary>
		public static float? lastSpecialMonsterClick = null;

		

		/// <summary>
		/// The semi-transparent white image overlay to represent the "cooldown"
		/// of the button, if the Monster that it buys is special.
		/// </summary>
		public Image disableImage;


		public Button button;

		private bool buttonInteractable;


		/// <summary>
		/// Call this method to reset the "cooldown" period of the buttons.
		/// </summary>
		public static void ResetLastSpecialMonsterClick() {
			lastSpecialMonsterClick = null;
		}



		public void Start () {
			// Relies on the prefab having the overlay at child index 4.
			disableImage = transform.GetChild(4).GetComponent<Image>();
			button = gameObject.GetComponent<Button>();
			buttonInteractable = true;

		}
	
	
		/// <summary>
		/// Press the attack button.
		/// </summary>
		public void OnClick() {

			Cache.EffectsAudioSource.Play();

			// Clicks with too little mana only play the sound and do nothing else.
			if (Player.Current.CurrentRealmAttCha.Mana >= MonsterWave.ManaCostRounded) {

				// Subtract the mana cost.
				Player.Current.CurrentRealmAttCha.Mana -= MonsterWave.ManaCostRounded;

				// Reset attack button "interactable" status.
				UI.Instance.RefreshAttackButtonsAvailability();




				// Add the monster to the queue.
				int index = Player.Current.CurrentRealmAttCha.MonstersQueue.Count;

				// Add it directly to queue if there is at least one monster in the queue and
				// the previous one is the same.
				if (index > 0 &&
					Player.Current.CurrentRealmAttCha.MonstersQueue[index - 1].MonsterType.Id == MonsterWave.MonsterType.Id &&
					Player.Current.CurrentRealmAttCha.MonstersQueue[index - 1].IsSpecial == false &&
					MonsterWave.IsSpecial == false) {

					// Increment the number of the monster in the queue.
					Player.Current.CurrentRealmAttCha.MonstersQueue[index - 1].Number += MonsterWave.MonsterType.MonstersInAGroup;


					// Add another item to the queue UI. Refreshing the queue is far too CPU expensive.
					UI.Instance.RefreshAttackQueue(UI.RefreshAttackQueueReasonEnum.MonsterAddedToQueueRefreshItem);
				
				} else {
					// Create the wave.
					Wave wave = MonsterWave.GetClone();
					// Each purchase adds a whole group, never a single monster.
					wave.Number = MonsterWave.MonsterType.MonstersInAGroup;

					// Assign a unique wave ID. This will be used to quickly find / remove a particular wave from UI when it is killed.
					wave.WaveId = Player.Current.CurrentRealmAttCha.NextAttackWaveId;
					// Ids only increase, so a wave id is never reused within one attack.
					Player.Current.CurrentRealmAttCha.NextAttackWaveId += 1;
					// Add to the queue and refresh the UI.
					Player.Current.CurrentRealmAttCha.MonstersQueue.Add(wave);

					// Add another item to the queue UI. Refreshing the queue is far too CPU expensive.
					UI.Instance.RefreshAttackQueue(UI.RefreshAttackQueueReasonEnum.MonsterAddedToQueueAddItem);
				}

				// Stamp taken after queuing; Update compares it against this monster's own
				// cooldown.
				if (MonsterWave.IsSpecial) {
					// Set the last special monster click time, to disable further clicks.
					lastSpecialMonsterClick = Cache.GameRealmEngine.time;
				}
	
			}
		}
	
	
		/// <summary>
		/// Non-special buttons skip all of this and keep whatever interactable state they have.
		/// </summary>
		public void Update () {

			// Only do this for special monsters - check its cooldown against the last time a similar monster was
			// bought (!!).

			if (MonsterWave.IsSpecial) {
	
				// Once the cooldown has elapsed the shared stamp is cleared, which releases every
				// special button at once.
				if(lastSpecialMonsterClick != null && Cache.GameRealmEngine.time > (float)lastSpecialMonsterClick + MonsterWave.MonsterType.AttackSpecialMonsterCooldown) {
					lastSpecialMonsterClick = null;
					buttonInteractable = Player.Current.CurrentRealmAttCha.Mana >= MonsterWave.ManaCostRounded;
				} else if (lastSpecialMonsterClick != null) {

					// Disable from being clicked again.
					buttonInteractable = false;



				// Upate the UI so that the image overlay becomes more transparent (white) gradually.
				float cooldownFillAmount = 1 - (Cache.GameRealmEngine.time - (float)lastSpecialMonsterClick) / MonsterWave.MonsterType.AttackSpecialMonsterCooldown;

				// Example with a 10 s cooldown, 4 s after the click: the overlay is 1 - 4/10 = 0.6
				// filled.
				if (disableImage.fillAmount != cooldownFillAmount) {
					disableImage.fillAmount = cooldownFillAmount;
				}

				} else {
					buttonInteractable = Player.Current.CurrentRealmAttCha.Mana >= MonsterWave.ManaCostRounded;

					if (disableImage.fillAmount != 0) {
						disableImage.fillAmount = 0;
					}
				}




			
				// Set the button to interactable or not, based on if it's not on a cooldown and if the mana is sufficient.
				if (button.interactable != buttonInteractable) {
					// Only assigned on change to avoid needless UI rebuilds.
					button.interactable = buttonInteractable;
				}
			}
	
	
		}

		

	}
}
