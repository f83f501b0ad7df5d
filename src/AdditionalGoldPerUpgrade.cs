/*
 * Raises the player's extra gold percentage by one point per purchase, paid in blue crystals at a
 * cost multiplier of 1. The level, the current value and the number on screen are all the same
 * Player.Current.AdditionalGoldPerc counter. So Apply advances the level and the reward together,
 * and Available turns false once that counter reaches 50.
 */
using UnityEngine;
using System;

namespace GarvaNo
{
    public class AdditionalGoldPerUpgrade : Upgrade
    {
        /// <summary>
        /// Returns -1 instead of a tower type id, since every value here comes from player-wide
        /// data.
        /// </summary>
        public override int TowerTypeId { get { return -1; } }

        public override string Description { 
            get { return "Get 1% additional gold when defending a realm"; } 
        }
        public override InventoryItemType PrimaryCostItem { 
            get { return BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL; } 
        }
        public override InventoryItemType SecondaryCostItem { 
			get { return BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL; }
        }
        public override float CostMultiplier { 
            get { return 1; }
        }

        public override int CurrentValue { 
            get { return Player.Current.AdditionalGoldPerc; }
        }

        public override int NextValue 
        {
            get
            {
                return (Player.Current.AdditionalGoldPerc + 1);
            }
        }

        public override string CurrentValueDescription
        {
            get
            {
                // A zero counter gets its own wording instead of showing "+0% Additional Gold".
                if(CurrentValue == 0)
                    return "No Additional Gold";

                return String.Format ("+{0}% Additional Gold", CurrentValue);
            }
        }

        public override string NextValueDescription
        {
            get
            {
                return String.Format ("+{0}% Additional Gold", NextValue);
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
                return 50;
            }
        }

        public override void Apply(bool savePlayerData)
        {
            // This line does no bound check; the 50-level cap holds only through Available.
            Player.Current.AdditionalGoldPerc += 1;

            // With false, the increment stays in memory and this call does not save it.
            if (savePlayerData) 
            {
                Player.Current.SaveCurrentPlayer (false);
            }
        }

        /// <summary>
        /// For example, at 49 the upgrade is still offered; after one more Apply the counter is 50
        /// and 50 &lt; 50 fails.
        /// </summary>
        public override bool Available 
        {
            get
            {
                return this.CurrentLevel < this.MaxLevel;
            }
        }

    }

}
