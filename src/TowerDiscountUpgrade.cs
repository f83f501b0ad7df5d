/*
 * Lowers a tower's gold price by one per purchase, where the stored discount counts as both the
 * level and the gold taken off. Cost items and the cost multiplier come from the tower type, which
 * a subclass selects through TowerTypeId. Display text subtracts the discount from the tower's
 * base Cost. Purchases stop at half the cost, and they are offered only once the player's level
 * for that tower is above zero.
 */
using UnityEngine;

namespace GarvaNo
{
    public abstract class TowerDiscountUpgrade : Upgrade
    {

        public override InventoryItemType PrimaryCostItem { 
            get { return this.TowerType.PrimaryDiscountUpgradeInventoryItem; } 
        }
        public override InventoryItemType SecondaryCostItem { 
            get { return this.TowerType.SecondaryDiscountUpgradeInventoryItem; }
        }
        public override float CostMultiplier { 
            get { return this.TowerType.DiscountUpgradeCostMultiplier; }
        }

        public override string Description { 
            get
            {
                if (Available) 
                {
                    // Shows the price the player would pay after this purchase, which is the base
                    // cost minus the next discount.
                    return "Discount\nReduce cost to " + (this.TowerType.Cost - this.NextValue);
                }
                
                // Reached whenever Available is false, which includes the case where the tower
                // level is still zero.
                return "Discount\nMaximum discount reached";
            } 
        }

        public override int CurrentValue 
        { 
            get { return Player.Current.GetTowerDiscount(this.TowerTypeId); }
        }

        public override int NextValue 
        {
            get
            {
                return (this.CurrentValue + 1);
            }
        }

        public override string CurrentValueDescription
        {
            get
            {
                // For example, with a base cost of 25 and a discount of 3, this shows "22 Gold".
                return string.Format("{0} Gold", this.TowerType.Cost - this.CurrentValue);
            }
        }

        public override string NextValueDescription
        {
            get
            {
                return string.Format("{0} Gold", this.TowerType.Cost - this.NextValue);
            }
        }

        public override int CurrentLevel 
        { 
            get{ return this.CurrentValue; }
        }

        public override int MaxLevel 
        {
            get
            {
                // Halves and then truncates; with a cost of 25 the cap is (int)12.5 = 12, so the
                // cheapest price is 13 gold.
                return (int)(this.TowerType.Cost / 2f);
            }
        }

        public override bool Available 
        {
            get
            {
                // Both checks must pass: the discount must be below the cap, and the player must
                // have a level above zero for this tower.
                return CurrentLevel < MaxLevel && Player.Current.GetTowerLevel(TowerTypeId) > 0;
            }
        }

        public override void Apply(bool savePlayerData)
        {
            // The increment is done by Player, so this class holds no discount state of its own.
            Player.Current.IncreaseTowerDiscount (TowerTypeId);

            // With false, the new discount is not saved by this call.
            if (savePlayerData) 
            {
                Player.Current.SaveCurrentPlayer (false);
            }
        }

    }
}
