/*
 * Models one building placed in a realm and derives its player-facing texts and hourly production
 * from its BuildingType and Level. The core is CalculateCollectAndPlunder. It replays the owning
 * Realm's Attacks in list order against the time since LastCollectUtc, splitting produced goods
 * into what can be collected and what was plundered. ToCollectNowExpensiveFunc,
 * CollectHourlyRewardNow and GetBuildingInfo each run that replay afresh. The replay can remove
 * entries from Realm.Attacks, so even reading the collectable amount changes shared realm state.
 * Within this class only CollectHourlyRewardNow moves the production window forward and shrinks
 * the remaining stock.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace GarvaNo
{
    public class Building
    {
        //-------------------------------------------------------
        // properties
        public BuildingType BuildingType;
        /// <summary>
        /// Passed to the BuildingType's reward function to get the hourly output for this level,
        /// and shown in Description.
        /// </summary>
        public UInt16 Level;
        /// <summary>
        /// Start of the current production window; attacks at or before this time are ignored by
        /// the replay, and only a collection with a positive amount moves it forward to the NTP
        /// time.
        /// </summary>
        public DateTime LastCollectUtc;
        /// <summary>
        /// Stock left to produce as of LastCollectUtc; every production step is clamped to what
        /// remains of it, and a collection subtracts both the collected and the plundered amounts,
        /// floored at zero.
        /// </summary>
        public int QuantityAvailableAtLastCollect;

        /// <summary>
        /// Owning realm, read for its Attacks list; the replay dereferences it for every
        /// hourly-reward building, so it must be linked before any collect or info call.
        /// </summary>
        public Realm Realm;

        //-------------------------------------------------------
        // implement Building methods
        public string DescriptionWithReward
        {
            get
            {
                string description = Description;

                // Only types with a reward function add the second line; instant-reward types
                // return Description unchanged.
                if (this.RewardPerHour != null)
                {
                    description += $"\n( {RewardPerHour} per hour )";
                }

                return description;
            }
        }

        public string ExploreDescription
        {
            get
            {
                // == compares BuildingType references here, since the class defines no equality,
                // so only the shared instances held by BalanceParams match.
                if (this.BuildingType == BalanceParams.BuildingTypeLostTemple)
                {
                    // The <MONSTERS> token is returned as literal text; nothing in this property
                    // replaces it.
                    return string.Format("You found a <color=lightblue>{0}</color>.\nThe wild monsters noticed your presence and are attacking.\nDefend against <color=lightblue><MONSTERS></color> to get the hidden <color=lightblue>treasures</color> from the temple.", BuildingType.Name);
                }

                if (this.BuildingType == BalanceParams.BuildingTypeAbandonedCamp)
                {
                    return string.Format("You found a <color=lightblue>{0}</color>.\nThe wild monsters are attacking you.\nDefend against <color=lightblue><MONSTERS></color> to be able to search the camp for <color=lightblue>resources</color>.", BuildingType.Name);
                }

                if (this.BuildingType == BalanceParams.BuildingTypeTreasureChest)
                {
                    return string.Format("You found a <color=lightblue>{0}</color>.\nThe wild monsters are attacking you.\nDefend against <color=lightblue><MONSTERS></color> to get the <color=lightblue>treasure</color> locked in the chest.", BuildingType.Name);
                }

                if (this.BuildingType == BalanceParams.BuildingTypeBlueCrystalMine || this.BuildingType == BalanceParams.BuildingTypeGreenCrystalMine || this.BuildingType == BalanceParams.BuildingTypeRedCrystalMine)
                {
                    // Mines show Description (name and level) rather than the bare type name, plus
                    // the hourly reward for this level.
                    return string.Format("You found a <color=lightblue>{0}</color>.\nThe wild monsters are attacking.\nDefend against <color=lightblue><MONSTERS></color> to make this realm yours.\nThe mine with produce <color=lightblue>{1} per hour</color>.", this.Description, this.RewardPerHour);
                }


                // Any other type is logged and falls back to the name, the level and the optional
                // hourly line.
                Debug1.Log("Error - Missing ExploreDescription for " + this.BuildingType);
                return this.DescriptionWithReward;
            }
        }

        /// <summary>
        /// The temple, camp and chest texts embed inventoryRewardsString; the mine text ignores it
        /// and reports the hourly output instead.
        /// </summary>
        public string WinDescription(string inventoryRewardsString)
        {
            if (BuildingType == BalanceParams.BuildingTypeLostTemple)
            {
                return string.Format("You defeated the monsters and found some treasures in the lost temple:\n<color=lightblue>{0}</color>", inventoryRewardsString);
            }
            if (BuildingType == BalanceParams.BuildingTypeAbandonedCamp)
            {
                return string.Format("You defeated the monsters and found some items in the camp:\n<color=lightblue>{0}</color>", inventoryRewardsString);
            }
            if (BuildingType == BalanceParams.BuildingTypeTreasureChest)
            {
                return string.Format("You defeated the monsters and found some treasures in the chest:\n<color=lightblue>{0}</color>", inventoryRewardsString);
            }

            if (BuildingType == BalanceParams.BuildingTypeBlueCrystalMine || BuildingType == BalanceParams.BuildingTypeGreenCrystalMine || BuildingType == BalanceParams.BuildingTypeRedCrystalMine)
            {
                return string.Format("You defeated the monsters and got a\n<color=lightblue>{0}</color>\nThe mine with produce <color=lightblue>{1} per hour</color>. Collect them from Realms menu.", this.Description, this.RewardPerHour);
            }

            Debug1.Log("Error - Missing WinDescription for " + BuildingType);
            return "You defeated the monsters and got the reward.";
        }

        // has instant reward
        public bool HasInstantReward
        {
            get { return this.BuildingType.HasInstantReward; }
        }

        public bool HasRewardPerHour
        {
            get { return this.BuildingType.HasRewardPerHour; }
        }

        // reward per hour for this building level
        public InventoryItem RewardPerHour
        {
            get
            {
                // Types without a reward function yield null; code that formats or dereferences
                // the result needs HasRewardPerHour to be true first.
                if (this.BuildingType.RewardPerHour == null)
                {
                    return null;
                }
                // The delegate is invoked on every read of this property.
                return this.BuildingType.RewardPerHour(this.Level);
            }
        }

        /// <summary>
        /// Splits the time since LastCollectUtc into segments at each later attack. Each segment
        /// produces floor(hourly quantity × hours), with hours capped at MineMaxProductionHours and
        /// the amount capped by the stock left and the storage room left; an attack's plunder is
        /// then subtracted if the pending amount covers it. Example at 10/hour, a 24 h cap (storage
        /// 240) and 100 in stock: an attack 3 h in that plundered 5 yields 30, minus 5 leaves 25
        /// pending and 70 in stock; 2 more hours up to now add 20, giving 45 to collect and 5
        /// plundered.
        /// </summary>
        private void CalculateCollectAndPlunder(out InventoryItem toCollectNow, out InventoryItem plunderedSinceLastCollect)
        {
            // Both outputs stay null for instant-reward buildings, and callers test for that
            // before using them.
            toCollectNow = null;
            plunderedSinceLastCollect = null;
            if (this.HasInstantReward)
            {
                return;
            }

            DateTime lastCollect = this.LastCollectUtc;
            InventoryItem rewardPerHour = this.RewardPerHour;

            // Fresh items of the reward's type accumulate the totals, so the item returned by
            // RewardPerHour is not modified here.
            toCollectNow = new InventoryItem() { InventoryItemType = rewardPerHour.InventoryItemType, Quantity = 0 };
            plunderedSinceLastCollect = new InventoryItem() { InventoryItemType = rewardPerHour.InventoryItemType, Quantity = 0 };

            int localQuantityAvailableAtLastCollect = this.QuantityAvailableAtLastCollect;

            // The storage cap is the hourly quantity times the maximum production hours, truncated
            // to int; the pending amount never exceeds it.
            int maxStorage = (int)(AppConfig.Instance.MineMaxProductionHours * rewardPerHour.Quantity);
            // get attacks from after last collect date
            List<Attack> attacks = new List<Attack>(this.Realm.Attacks);
            // Iterates a copy because matching attacks may be removed from Realm.Attacks inside
            // the loop. Attacks count in list order: lastCollect advances to each counted attack,
            // so an attack listed after a later-timed one is skipped.
            foreach (Attack attack in attacks)
            {
                if (attack.DateTimeUtc > lastCollect)
                {
                    // generated since last attack                    
                    float numHours = Mathf.Min(AppConfig.Instance.MineMaxProductionHours, (float)(attack.DateTimeUtc - lastCollect).TotalHours);
                    // Flooring drops fractional output, e.g. 10/hour over 2.5 h yields 25, and
                    // over 0.05 h yields 0.
                    int amountGenerated = (int)Mathf.Floor(rewardPerHour.Quantity * numHours);

                    // limit with available amount
                    amountGenerated = Mathf.Clamp(amountGenerated, 0, localQuantityAvailableAtLastCollect);
                    // limit with max storage
                    amountGenerated = Mathf.Clamp(amountGenerated, 0, (int)(maxStorage - toCollectNow.Quantity));

                    // The first clamp keeps total production within the stock left and the second
                    // keeps the pending amount within storage; plunder subtracted below frees room
                    // again for later segments.
                    toCollectNow.Quantity += amountGenerated;
                    localQuantityAvailableAtLastCollect -= amountGenerated;

                    // An attack that plundered more than is pending at its time is removed from
                    // the realm's list for good and costs nothing, even when this runs only to
                    // read the amount.
                    if (attack.plundered > toCollectNow.Quantity)
                    {
                        // plundering not added

                        // remove old attack
                        this.Realm.Attacks.Remove(attack);
                    }
                    else
                    {
                        toCollectNow.Quantity -= attack.plundered;
                        plunderedSinceLastCollect.Quantity += attack.plundered;
                    }

                    // The next segment starts at this attack, whether or not its plunder was
                    // counted.
                    lastCollect = attack.DateTimeUtc;
                }
            }

            // generated since last attack                    
            float numHoursUntilNow = Mathf.Min(AppConfig.Instance.MineMaxProductionHours, (float)(NTP.DateTimeUtc - lastCollect).TotalHours);
            // Same rules for the tail up to the NTP time; if that time is earlier than
            // lastCollect, the negative result is clamped to 0.
            int amountGeneratedUntilNow = (int)Mathf.Floor(rewardPerHour.Quantity * numHoursUntilNow);
            // limit with available amount
            amountGeneratedUntilNow = Mathf.Clamp(amountGeneratedUntilNow, 0, localQuantityAvailableAtLastCollect);
            // limit with max storage
            amountGeneratedUntilNow = Mathf.Clamp(amountGeneratedUntilNow, 0, (int)(maxStorage - toCollectNow.Quantity));
            toCollectNow.Quantity += amountGeneratedUntilNow;
        }

        /// <summary>
        /// Runs the full replay on every read and can remove attacks from Realm.Attacks as a side
        /// effect; returns null for instant-reward buildings.
        /// </summary>
        public InventoryItem ToCollectNowExpensiveFunc
        {
            get
            {
                InventoryItem toCollectNow;
                InventoryItem plunderedSinceLastCollect;
                this.CalculateCollectAndPlunder(out toCollectNow, out plunderedSinceLastCollect);
                return toCollectNow;
            }
        }

        /// <summary>
        /// Adds the pending amount to the current player's inventory and restarts the window. Later
        /// replays then ignore attacks before the new LastCollectUtc, so plunder already counted is
        /// not charged again. With the example above, the stock drops from 100 to 100 − 45 − 5 =
        /// 50.
        /// </summary>
        public void CollectHourlyRewardNow()
        {
            InventoryItem toCollectNow;
            InventoryItem plunderedSinceLastCollect;
            this.CalculateCollectAndPlunder(out toCollectNow, out plunderedSinceLastCollect);

            if (toCollectNow != null && toCollectNow.Quantity > 0)
            {
                Player.Current.AddInventoryItem(toCollectNow);

                // only update if we have something collectable (we may not have anything if we plunder stuff that we haven't had time to produce)
                this.LastCollectUtc = NTP.DateTimeUtc;
                // The stock shrinks by both what was collected and what was plundered.
                this.QuantityAvailableAtLastCollect = this.QuantityAvailableAtLastCollect - (int)toCollectNow.Quantity - (int)plunderedSinceLastCollect.Quantity;
                if (this.QuantityAvailableAtLastCollect < 0)
                {
                    this.QuantityAvailableAtLastCollect = 0;
                }
            }
        }


        // get building info
        public BuildingInfo GetBuildingInfo()
        {
            // calculate to collect and plundered amounts
            InventoryItem toCollectNow = null;
            InventoryItem plunderedSinceLastCollect = null;
            // Runs the same replay, so it shares the side effect on Realm.Attacks.
            this.CalculateCollectAndPlunder(out toCollectNow, out plunderedSinceLastCollect);

            InventoryItem remainingQuantity = null;
            // Instant-reward buildings leave RemainingQuantity null, which also avoids touching
            // the null plunder output.
            if (HasRewardPerHour)
            {
                // Remaining subtracts only the plunder and not the pending amount, e.g. 100 in
                // stock with 5 plundered and 45 pending reports 95.
                remainingQuantity = new InventoryItem() { InventoryItemType = this.RewardPerHour.InventoryItemType, Quantity = this.QuantityAvailableAtLastCollect - plunderedSinceLastCollect.Quantity };
            }

            return new BuildingInfo()
            {
                BuildingType = this.BuildingType,
                Level = this.Level,
                RewardPerHour = this.RewardPerHour,
                PlunderedSinceLastCollect = plunderedSinceLastCollect,
                RemainingQuantity = remainingQuantity,
                ToCollectNow = toCollectNow
            };
        }

        public string Description
        {
            get
            {
                // Formats as name, "Lvl" and level, e.g. level 3 gives "<name> Lvl 3".
                return string.Format("{0} Lvl {1}", this.BuildingType.Name, this.Level);
            }
        }

        //-------------------------------------------------------
        // Object overrides
        public override string ToString()
        {
            return this.Description;
        }
    }
}
