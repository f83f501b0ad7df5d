using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace GarvaNo
{
    /// <summary>
    /// A single item bar similar to the item in Monster shop or Attack Queue,
    /// but which defines an action which can be taken with respect to a Special Monster,
    /// such as the mining action of Crystal Dwarves.
    /// </summary>
    public class SpecialMonsterActionButton : MonoBehaviour {

		/// <summary>
		/// Both animations take half a second, so the width grows or shrinks at initialWidth per
		/// 0.5 s.
		/// </summary>
		const float SPECIAL_MONSTER_ITEM_APPEARING_DURATION_SECS = 0.5f;
		const float SPECIAL_MONSTER_ITEM_DISAPPEARING_DURATION_SECS = 0.5f;

	

		MonsterAction monsterAction;


		/// <summary>
		/// All monsters that this one button acts on; a click applies the action to each.
		/// </summary>
		private List<Monster> monsters = new List<Monster>();
		public List<Monster> Monsters {
			get {
				return monsters;
			}
		}



		SpecialMonsterListItemStatusEnum status;

		float? createdTime = null;
		float? lastClickTime = null;

		float? startDisappearingTime = null;

		Image image;
		Button button;
		LayoutElement layoutElement;
		GameObject specialMonsterIcon;

		/// <summary>
		/// Disabled image used when the action is undergoing cooldown.
		/// </summary>
		Image disableImage;

		float initialWidth;


		/// <summary>
		/// Drops all state but leaves the cached UI references.
		/// </summary>
		public void Reset() {
			monsters = new List<Monster>();
			monsterAction = null;
			status = SpecialMonsterListItemStatusEnum.None;
			createdTime = null;
			lastClickTime = null;
			startDisappearingTime = null;
		}


		/// <summary>
		/// Uses only the first action of the monster type; the item starts at zero width and grows.
		/// </summary>
		public void Initialise(Monster monster) {

			monsters.Add(monster);
			monsterAction = monster.MonsterType.MonsterActionsDelegate()[0];
			status = SpecialMonsterListItemStatusEnum.Appearing;
			createdTime = Cache.GameRealmEngine.time;

            // Expects the prefab to have image and button at child 0, icon at 1 and cooldown
            // overlay at 2.
            image = transform.GetChild(0).GetComponent<Image>();
            image.sprite = monster.MonsterType.SpriteNoFrame;
            image.gameObject.SetActive(false); // will set to true when fully appeared.
			
            button = transform.GetChild(0).GetComponent<Button>();
            button.interactable = false;

            specialMonsterIcon = transform.GetChild(1).gameObject; // green gem gui
			specialMonsterIcon.SetActive(false); // will set to true when fully appeared.
			
			layoutElement = GetComponent<LayoutElement>();

			// Read before any change, so this is the full width that the animations scale from.
			initialWidth = layoutElement.preferredWidth;

			disableImage = gameObject.transform.GetChild(2).GetComponent<Image>();
			disableImage.gameObject.SetActive(false); // will set to true when attack action ready.
		}


		public void AddMonsterToGroup(Monster monster) {
			monsters.Add(monster);
		}


		/// <summary>
		/// Update the display, e.g. by rescaling the widths.
		/// </summary>
		public void Update() {

			// Each state is driven by elapsed engine time, so the animations stop advancing while
			// engine time does not move.
			if (status == SpecialMonsterListItemStatusEnum.Appearing) {
				// Update the width gradually, until certain amount of time has passed.
				float relProgress = (Cache.GameRealmEngine.time - (float)createdTime) / SPECIAL_MONSTER_ITEM_APPEARING_DURATION_SECS;

				// Example: 0.25 s after creation relProgress is 0.5, giving half the width.
				if (relProgress >= 1) {
					// Complete by changing the width to initial width.
					status = SpecialMonsterListItemStatusEnum.Enabled;

					/// Enable the button.
					button.interactable = true;

					// Set initial button dimensions so players can see button (alignment of attack button causes button to disappear).
					layoutElement.preferredWidth = initialWidth;
					layoutElement.minWidth = initialWidth;

					// Enable image.
					image.gameObject.SetActive(true);
					specialMonsterIcon.SetActive(true);
					disableImage.gameObject.SetActive(true);

					disableImage.raycastTarget = false;
				} else {
					// Adjust the width and minwidth.
					layoutElement.preferredWidth = initialWidth * relProgress;
					layoutElement.minWidth = initialWidth * relProgress;
				}
			} else if (status == SpecialMonsterListItemStatusEnum.Recharging) {
				// Update the the colour image gradually to indicate cooldown.
				float relProgress = ((Cache.GameRealmEngine.time - (float)lastClickTime)) / monsterAction.CooldownSecs;

				// Example with a 4 s cooldown, 1 s after the click: the overlay fill is 0.75.
				if (relProgress >= 1) {
					// Complete and re-enable.
					lastClickTime = null;
					status = SpecialMonsterListItemStatusEnum.Enabled;
					
					button.interactable = true;
					disableImage.fillAmount = 0;

					disableImage.raycastTarget = false;
				} else if (disableImage.fillAmount != (1 - relProgress)) {
					disableImage.fillAmount = 1 - relProgress;
				}
				
			} else if (status == SpecialMonsterListItemStatusEnum.Disappearing) {
				// Update the width gradually, until certain amount of time has passed.
				float relProgress = 1 - ((Cache.GameRealmEngine.time - (float)startDisappearingTime) / SPECIAL_MONSTER_ITEM_DISAPPEARING_DURATION_SECS);

				// relProgress runs from 1 down to 0, so the width shrinks to nothing before
				// destruction.
				if (relProgress <= 0) {
					Reset();
					Destroy(gameObject);
				} else {
					// Adjust the width and minwidth.
					layoutElement.preferredWidth = initialWidth * relProgress;
					layoutElement.minWidth = initialWidth * relProgress;
				}
			}
			
		}


		/// <summary>
		/// One click applies the action to every grouped monster, then starts the cooldown.
		/// </summary>
		public void OnClick() {

			Cache.EffectsAudioSource.Play();

			lastClickTime = Cache.GameRealmEngine.time;

			for (int i = 0; i < monsters.Count; i++) {
				// Invoke the delegate.
				monsterAction.OnApply(monsters[i]);
			}

			status = SpecialMonsterListItemStatusEnum.Recharging;
			button.interactable = false;

			// Prevent the mouse from being so aware that now it's hovering over a specific UI.
			disableImage.raycastTarget = true;
		}
		
		
		

		/// <summary>
		/// Hiding the children first keeps the clickable parts out of the shrinking item.
		/// </summary>
		public void StartDisappearing() {

			status = SpecialMonsterListItemStatusEnum.Disappearing;
			startDisappearingTime = Cache.GameRealmEngine.time;
			button.interactable = false;


			// Disable button press GUI by making image inactive.
			image.gameObject.SetActive(false);
			specialMonsterIcon.SetActive(false);
			disableImage.gameObject.SetActive(false);
        }
		
		


	}
}
