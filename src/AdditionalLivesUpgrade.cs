/*
 * Adds one extra life per purchase, paid in blue crystals at a 0.65 cost multiplier. Level and
 * value are both Player.Current.AdditionalLives, so each Apply moves the level and the granted
 * lives together. The display text handles the singular form. Available stops further purchases
 * once the counter reaches 10.
 */
using UnityEngine;
using System;

namespace GarvaNo
{
    public class AdditionalLivesUpgrade : Upgrade
    {
        /// <summary>
        /// Returns -1 rather than a tower type id, because the value read is player-wide.
        /// </summary>
        public override int TowerTypeId { get { return -1; } }

        public override string Description { 
            get { return "Get additional lives when defending a realm"; } 
        }
        public override InventoryItemType PrimaryCostItem { 
			get { return BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL; }
        }
        public override InventoryItemType SecondaryCostItem { 
			get { return BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL; }
        }
        public override float CostMultiplier { 
            get { return 0.65f; }
        }

        public override int CurrentValue { 
            get { return Player.Current.AdditionalLives; }
        }

        public override int NextValue 
        {
            get
            {
                return (Player.Current.AdditionalLives + 1);
            }
        }

        public override string CurrentValueDescription
        {
            get
            {
                // Only exactly one life uses the singular form; zero falls through to "0 Lives".
                if(CurrentValue == 1)
                return "1 Live";

                return String.Format ("{0} Lives", CurrentValue);
            }
        }

        public override string NextValueDescription
        {
            get
            {
                // NextValue equals 1 only when the current counter is 0, so this is the
                // first-purchase case.
                if (NextValue == 1)
                    return "1 Live";
                
                return String.Format ("{0} Lives", NextValue);
            }
        }

        public override int CurrentLevel 
        { 
            get
            {
                return CurrentValue;
            }
        }

        public override int MaxLevel 
        {
            get
            {
                return 10;
            }
        }

        public override void Apply(bool savePlayerData)
        {
            // This line does no bound check; the cap of 10 holds only through Available.
            Player.Current.AdditionalLives += 1;

            // With false, the new count is not saved by this call.
            if (savePlayerData) 
            {
                Player.Current.SaveCurrentPlayer (false);
            }
        }

        public override bool Available 
        {
            get
            {
                return this.CurrentLevel < this.MaxLevel;
            }
        }

    }

}
